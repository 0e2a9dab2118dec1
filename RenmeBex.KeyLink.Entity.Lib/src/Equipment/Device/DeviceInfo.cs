/*
 * Describes one device model: its equipment, device and factory types, its model name and USB
 * identifiers, per-platform connection strings, capability flags, and its current connection,
 * battery and enabled state. SupEffect, SupSync and DeviceEnable default to true, and ProfileCount
 * defaults to 1, so a record read from data that lacks those fields keeps these values.
 */
using Newtonsoft.Json;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device
{
    public class DeviceInfo
    {
        public EquipmentType EquipmentType { get; set; }
        public DeviceType DeviceType { get; set; }
        public FactoryType FactoryType { get; set; }
        public bool HasBattery { get; set; }
        public string ModelName { get; set; }
        public ushort Vid { get; set; }
        public ushort Pid { get; set; }
        /// <summary>
        /// One string per platform prefix (Win, Mac) and connection suffix (USB, 24G, BLE), six
        /// combinations in all.
        /// </summary>
        public string WinUSBStr { get; set; }
        public string Win24GStr { get; set; }
        public string WinBLEStr { get; set; }
        public string MacUSBStr { get; set; }
        public string Mac24GStr { get; set; }
        public string MacBLEStr { get; set; }
        public bool IsFirmwareSupported { get; set; }
        public bool SupGameMode { get; set; }
        public ConnectMode ConnectMode { get; set; }
        public int Battery { get; set; }
        public bool SupEffect { get; set; } = true;     //支持Light属性
        public bool SupSync { get; set; } = true;       //支持多设备同步
        public int ProfileCount { get; set; } = 1;      //编辑数
        public bool DeviceEnable { get; set; } = true; //设备是否启用，用户关闭键鼠驱动使用
    }
}
