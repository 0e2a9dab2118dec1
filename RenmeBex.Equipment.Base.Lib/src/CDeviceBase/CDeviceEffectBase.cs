/*
 * Places the IEffect interface between the profile layer and the button layer, adding nothing
 * beyond passing the device type on.
 */
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.KeyLink.Entity.Lib.Profile;

namespace RenmeBex.Equipment.Base.Lib.CDeviceBase
{
    public class CDeviceEffectBase<T> : CDeviceProfileBase<T>, IEffect where T : T_Profile_Base, new()
    {
        public CDeviceEffectBase(KeyLink.Entity.Lib.Equipment.Device.Enums.DeviceType device) : base(device)
        {
        }
    }
}
