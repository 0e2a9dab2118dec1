/*
 * Holds what is known about a detected USB device and, for a monitor component, runs its updater
 * program. DeviceData fixes VID and PID at construction and treats any non-empty Version as ready
 * to update. ComponentDeviceData also needs a connected monitor, starts the updater file as a
 * process and judges success by its exit code. JsonComponentData is the deserialised component
 * configuration and picks the entry whose hex IDs and monitor brand match.
 */
using Zalmenia.MacOTA.Lib.Helper;
using System.Diagnostics;

namespace Zalmenia.MacOTA.Lib.Model;

public class DeviceData
{
    private readonly ushort _vid;
    private readonly ushort _pid;

    public DeviceData(ushort vid, ushort pid, Constant.DeviceType deviceType)
    {
        _vid = vid;
        _pid = pid;
        DeviceType = deviceType;
        Brand = string.Empty;
        Version = string.Empty;
    }

    #region Properties

    /// <summary>
    /// 设备类型(USB)
    /// </summary>
    public Constant.DeviceType DeviceType { get; set; }

    /// <summary>
    /// 品牌，显示器具有品牌，Hub 根据 VID 进行获取
    /// </summary>
    public string Brand { get; set; }

    /// <summary>
    /// 设备当前版本号(4位按'.'分割)
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// 产品供应商编号
    /// </summary>
    public ushort VID { get => _vid; }

    /// <summary>
    /// 产品编号
    /// </summary>
    public ushort PID { get => _pid; }

    /// <summary>
    /// 是否可进行升级
    /// </summary>
    public virtual bool IsReadyForFirmwareUpdate
    {
        get
        {
            // Readiness depends only on Version; Brand and DeviceType are not checked.
            return !string.IsNullOrEmpty(Version);
        }
    }

    #endregion

    #region Public Function

    /// <summary>
    /// Only logs the file and reports success; the override calls it first.
    /// </summary>
    internal virtual Constant.ErrorCode FirmwareUpdate(string file)
    {
        Logger.Debug($"File = {file}");

        return Constant.ErrorCode.Success;
    }

    #endregion
}

public class ComponentDeviceData : DeviceData
{
    private readonly MonitorDeviceData _connectedMonitor;

    public ComponentDeviceData(ushort vid, ushort pid, MonitorDeviceData monitor, Constant.DeviceType deviceType) : base(vid, pid, deviceType)
    {
        _connectedMonitor = monitor;
        VersionRemark = string.Empty;
        DPComponentID = string.Empty;
    }

    #region Properties

    /// <summary>
    /// 是否可进行升级
    /// </summary>
    public override bool IsReadyForFirmwareUpdate 
    {
        get
        {
            return base.IsReadyForFirmwareUpdate && _connectedMonitor != null;
        }
    }
    
    /// <summary>
    /// 当前设备连接的显示器
    /// </summary>
    public MonitorDeviceData ConnectedMonitor
    {
        get => _connectedMonitor;
    }

    /// <summary>
    /// 版本描述备注
    /// </summary>
    public string VersionRemark { get; set; }

    /// <summary>
    /// 用于DP方式升级的版本号
    /// </summary>
    public int DPVersion { get; set; }

    /// <summary>
    /// 用于DP方式升级时的组件id
    /// </summary>
    public string DPComponentID { get; set; }

    #endregion

    #region Public Function

    internal override Constant.ErrorCode FirmwareUpdate(string appFile)
    {
        base.FirmwareUpdate(appFile);

        if (!File.Exists(appFile))
        {
            Logger.Error("File Not Found");
            return Constant.ErrorCode.Fail_FirmwareUpdate_ReadFile;
        }

        // Cameras get the /s argument, and every other type runs with no arguments.
        string para = DeviceType == Constant.DeviceType.Camera ? "/s" : string.Empty;

        // A USB hub whose Brand equals the text of HubType.VIA counts exit code 1 as success, and
        // every other device expects 0. Brand must therefore be set from that enum name for the
        // rule to apply.
        int exitCode = DeviceType == Constant.DeviceType.USBHub && Brand == Constant.HubType.VIA.ToString() ? 1 : 0;

        Process proc = new()
        {
            StartInfo =
            {
                FileName = appFile,
                Arguments = para,
                UseShellExecute = false
            }
        };

        proc.Start();

        // WaitForExit has no timeout, so this blocks until the updater ends.
        proc.WaitForExit();

        if (proc.ExitCode != exitCode)
        {
            Logger.Error($"Process Return: {proc.ExitCode}");
            return Constant.ErrorCode.Fail_FirmwareUpdate_ErrorReturnFromExe;
        }

        return Constant.ErrorCode.Success;
    }
    #endregion

}

public class JsonComponentData
{
    public List<JsonComponentConfig> Camera { get; set; } = new();
    public List<JsonComponentConfig> USBHub { get; set; } = new();
    public List<JsonComponentConfig> Audio { get; set; } = new ();
    public List<JsonComponentConfig> PDControl { get; set; } = new();
    public List<JsonComponentConfig> PowerSensor2 { get; set; } = new();

    /// <summary>
    /// IDs are formatted as four uppercase hex digits, so vid 0x0bda matches only "0BDA".
    /// Categories are searched in the order Camera, USBHub, Audio, PDControl, PowerSensor2, and the
    /// first match wins. The brand test is a substring search in MonitorBrand, so an empty
    /// monitorBrand matches any entry and a null one throws ArgumentNullException.
    /// </summary>
    public (Constant.DeviceType, JsonComponentConfig) GetJsonComponentData(ushort vid, ushort pid, string monitorBrand)
    {
        string jsonVID = vid.ToString("X4");
        string jsonPID = pid.ToString("X4");

        foreach (var config in Camera)
        {
            if(config.VID == jsonVID && config.PID == jsonPID && config.MonitorBrand.Contains(monitorBrand))
            {
                return (Constant.DeviceType.Camera, config);
            }
        }

        foreach (var config in USBHub)
        {
            if (config.VID == jsonVID && config.PID == jsonPID && config.MonitorBrand.Contains(monitorBrand))
            {
                return (Constant.DeviceType.USBHub, config);
            }
        }

        foreach(var config in Audio)
        {
            if(config.VID == jsonVID && config.PID == jsonPID && config.MonitorBrand.Contains(monitorBrand))
            {
                return (Constant.DeviceType.Audio, config);
            }
        }

        foreach(var config in PDControl)
        {
            if (config.VID == jsonVID && config.PID == jsonPID && config.MonitorBrand.Contains(monitorBrand))
            {
                return (Constant.DeviceType.PDControl, config);
            }
        }

        foreach (var config in PowerSensor2)
        {
            if (config.VID == jsonVID && config.PID == jsonPID && config.MonitorBrand.Contains(monitorBrand))
            {
                return (Constant.DeviceType.PowerSensor2, config);
            }
        }

        // With no match, the caller gets Unknown and a config whose strings are all empty.
        return (Constant.DeviceType.Unknown, new JsonComponentConfig());
    }
}

#region JsonComponentConfig

public class JsonComponentConfig
{
    /// <summary>
    /// VID and PID are compared as exact strings, so the JSON needs leading zeros and uppercase
    /// letters.
    /// </summary>
    public string VID { get; set; } = string.Empty;
    public string PID { get; set; } = string.Empty;
    public string Brand { get; set; } = string.Empty;
    public string MonitorBrand { get; set; } = string.Empty;
}

#endregion
