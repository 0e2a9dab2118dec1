/*
 * Keeps the list of known device records and finds one by its DeviceType.
 */
using System.Collections.Generic;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device
{
    public class Data_DeviceInfo
    {
        public List<DeviceInfo> Records { get; set; }

        public DeviceInfo GetDeviceInfoItem(DeviceType deviceType)
        {
            // Returns null when Records is null or when no record matches. When several records
            // share a DeviceType, List.Find returns the first.
            return Records?.Find(x => x.DeviceType == deviceType);
        }
    }
}
