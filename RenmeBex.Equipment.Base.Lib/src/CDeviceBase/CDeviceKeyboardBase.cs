/*
 * Narrows the button base to keyboard profile types and marks it as IKeyboard, with no behaviour
 * of its own.
 */
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Profile;

namespace RenmeBex.Equipment.Base.Lib.CDeviceBase
{
    public class CDeviceKeyboardBase<T> : CDeviceButtonBase<T>, IKeyboard where T : T_KeyboardBaseProfile, new()
    {
        public CDeviceKeyboardBase(DeviceType device) : base(device)
        {
        }
    }

}
