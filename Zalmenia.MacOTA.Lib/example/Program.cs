using Zalmenia.MacOTA.Lib;
using Zalmenia.MacOTA.Lib.Helper;

// The caller's part of Zalmenia.MacOTA.Lib: list USB devices and monitors, print each monitor's OTA info and a DDC value,
// and update the monitor whose model name each given firmware zip carries, printing the progress.
// Usage: Zalmenia.MacOTA.Example [-v] [firmware.zip ...]
var verbose = args.Contains("-v");
Logger.SetEnabledLevels(verbose ? Logger.LogLevel.All : Logger.LogLevel.Warning | Logger.LogLevel.Error | Logger.LogLevel.Fatal);
// Every argument other than -v, including any other dash option, is taken as a firmware path.
var firmwareFiles = args.Where(a => a != "-v").ToList();

var ota = OTAService.Instance;
ota.GetAvailableUSBDevice();
Console.WriteLine("USB devices:");
foreach (var device in IOKitHelper.IOKit_Devices)
{
    Console.WriteLine($"  {device.vid:X4}:{device.pid:X4} version 0x{device.version:X4}");
}
Console.WriteLine($"Upstream cable: VIA {ota.CheckUpstreamCable(Constant.HubType.VIA)}, RTK {ota.CheckUpstreamCable(Constant.HubType.RTK)}, Genesys {ota.CheckUpstreamCable(Constant.HubType.Genesys)}");

var monitors = ota.EnumerateMonitorScalers();
Console.WriteLine($"Monitors: {monitors.Count}");
foreach (var monitor in monitors)
{
    ota.ReadOTAInfo(monitor);
    MonitorService.Instance.ReadDisplayInfo(monitor);
    // VCP code 0x10 is brightness in MCCS; brightness and max are printed only on Success.
    var code = MonitorService.Instance.GetStandardDDC(monitor, 0x10, out var brightness, out var max);
    Console.WriteLine($"  {monitor.HubType}-{monitor.ScalerType} {monitor.VID:X4}:{monitor.PID:X4} model {monitor.ModelName}, BOM {monitor.Bom} ({monitor.Brand}), version {monitor.Version}, bank {monitor.DualImageBank}, scaler {monitor.ScalerName}");
    Console.WriteLine($"    SN {monitor.SN}, capabilities {monitor.CapString}");
    Console.WriteLine(code == Constant.ErrorCode.Success ? $"    brightness {brightness} of {max}" : $"    brightness: {code}");
    Console.WriteLine($"    components: {ota.EnumerateMonitorComponents(monitor).Count}, ready for update: {monitor.IsReadyForFirmwareUpdate}");
}

var failed = false;
foreach (var file in firmwareFiles)
{
    // This matches on the file name only and is case-sensitive, and the first match wins. Nameless
    // monitors are skipped, since Contains with an empty name would match every file.
    var monitor = monitors.FirstOrDefault(m => !string.IsNullOrEmpty(m.ModelName) && Path.GetFileName(file).Contains(m.ModelName));
    if (monitor == null)
    {
        Console.WriteLine($"{file}: no listed monitor's model name in the file name");
        failed = true;
        continue;
    }

    Console.WriteLine($"Updating {monitor.ModelName} ({monitor.HubType}-{monitor.ScalerType}) from {file}");
    var update = Task.Run(() => ota.FirmwareUpdate(monitor, file));
    // Wait returns false while the update runs, so progress prints every half second. An exception
    // thrown inside FirmwareUpdate surfaces here as an AggregateException.
    while (!update.Wait(500))
    {
        Console.WriteLine($"  progress {ota.OTAProgress:F0}%");
    }
    Console.WriteLine($"  result {update.Result}");
    // An unmatched file or a failed update sets exit code 1, but the remaining files are still
    // attempted.
    failed |= update.Result != Constant.ErrorCode.Success;
}

return failed ? 1 : 0;
