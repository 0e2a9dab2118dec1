/*
 * Attribute that tags an enum, property or field with a DeviceType and an integer Index; Index is
 * 1 when not given.
 */
using System;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Attributes
{
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class MainDeviceTypeAttribute : Attribute
    {
        public DeviceType Target { get; }

        public int Index { get; }

        public MainDeviceTypeAttribute(DeviceType mainDeviceType, int index = 1)
        {
            Target = mainDeviceType;
            Index = index;
        }
    }
}
