using System.IO;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.KeyLink.Base.Lib.Tools;

/// <summary>
/// 设备字典
/// The device records (src/Tools/DeviceInfo.json, built into this assembly) looked up by model.
/// </summary>
public class DictMgr
{
    private const string DeviceInfoResource = "RenmeBex.KeyLink.Base.Lib.DeviceInfo.json";

    private readonly Data_DeviceInfo _data;

    public DictMgr()
    {
        using Stream stream = typeof(DictMgr).Assembly.GetManifestResourceStream(DeviceInfoResource);
        using StreamReader reader = new StreamReader(stream);
        _data = Extension.JsonDeserialize<Data_DeviceInfo>(reader.ReadToEnd());
    }

    /// <summary>
    /// 获取设备信息 (null when the model has no record)
    /// </summary>
    public DeviceInfo GetDeviceInfoItem(DeviceType deviceType)
    {
        return _data?.GetDeviceInfoItem(deviceType);
    }
}
