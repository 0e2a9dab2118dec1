/*
 * Common fields of every profile (identity, linked executable and icon, creation time) plus a hook
 * for filling in device-specific defaults. T_DeviceProfile calls InitDefData on each profile it
 * creates.
 */
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
namespace RenmeBex.KeyLink.Entity.Lib.Profile
{

    public class T_Profile_Base
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string ExePath { get; set; }
        public string ExeIcon { get; set; }
        public long CreateTime { get; set; }

        /// <summary>
        /// Does nothing here; subclasses override it to fill in defaults for the given device type.
        /// </summary>
        public virtual void InitDefData(DeviceType deviceType)
        {

        }
    }

}
