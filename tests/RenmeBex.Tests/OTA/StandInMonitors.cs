using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using Zalmenia.MacOTA.Lib;
using Zalmenia.MacOTA.Lib.Model;

namespace RenmeBex.Tests.OTA;

/// <summary>
/// Stand-in monitors behind each hub kind (VIA with an MTK and a Novatek scaler, Realtek with a Realtek and a
/// Novatek scaler, Genesys with an MTK and a Realtek scaler), written to a monitors file of its own that the
/// IOKit, libiUSB2I2C and libGL_SDK stand-ins read; listed and read once through OTAService for the whole
/// collection. The Realtek bridge library talks to the bridge opened last (it keeps no handle per monitor), so
/// a monitor behind one is opened again, by its location, before it is read or updated.
/// </summary>
public class StandInMonitors : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "rbx-ota-" + Guid.NewGuid().ToString("N"));
    public readonly List<MonitorDeviceData> Monitors;
    private readonly Dictionary<MonitorDeviceData, uint> _realtekLocations;

    public StandInMonitors()
    {
        Directory.CreateDirectory(Dir);
        File.WriteAllLines(Path.Combine(Dir, "monitors.txt"), new[]
        {
            "monitor hub=via scaler=mtk vid=2109 pid=2817 bcd=0110 class=09 protocol=02 model=27M1N5500 bom=100GPM27M1N55 version=V0.15 scalername=TSUM9G bank=1 flash=mtk.bin flashid=EF4016 sn=UK02236012345X caps=(prot(monitor)type(lcd)model(27M1N5500)cmds(01_02_03_07_0C_E3_F3)vcp(10_12_14(05_06_08)_60(0F_11)_FE)mccs_ver(2.2)) vcp=10:64:32,14:0C:05,FEE10A:FF:01",
            "monitor hub=via scaler=ntk vid=2109 pid=2813 bcd=0120 class=09 protocol=02 model=24E1N3300 bom=100GAPN24E1N33 version=V0.07 scalername=NT68500 bank=1 mcuid=A500 flash=ntk.bin flashid=C84014 vcp=10:64:46,14:0C:06",
            "monitor hub=rtk scaler=rtk vid=0BDA pid=1100 location=14100000 model=27E1N8900 bom=100GAAR27E1N89 version=V1.02 scalername=RTD2785 bank=1 bootflag=7000 flash=rtk.bin flashsize=262144 flashid=C8401413 vcp=10:64:50,14:0C:05",
            "monitor hub=rtk scaler=ntk vid=0BDA pid=1100 location=14200000 model=24E1N5300 bom=100GAAN24E1N53 version=V0.09 scalername=NT68500 bank=1 flash=rtkntk.bin flashid=C84014 vcp=10:64:40,14:0C:05",
            "monitor hub=genesys scaler=mtk vid=05E3 pid=0610 bcd=0656 class=09 protocol=01 location=13200000 model=32E1N3600 bom=100GAAG32E1N36 version=V0.21 scalername=MT9700 flash=genesys.bin flashid=EF4016 vcp=10:64:28,14:0C:05",
            "monitor hub=genesys scaler=rtk vid=05E3 pid=0610 bcd=0656 class=09 protocol=01 location=13300000 model=34E1C5600 bom=100GAAR34E1C56 version=V0.30 scalername=RTD2785 bank=1 bootflag=7000 flash=genesys-rtk.bin flashsize=262144 flashid=C8401413 vcp=10:64:60,14:0C:05",
            "usb vid=046D pid=0825 bcd=0012 class=EF protocol=01",
        });
        // The flash images start with old firmware, so an update must erase before it programs.
        var random = new Random(1);
        foreach (var (name, size) in new[] { ("mtk.bin", 1 << 20), ("ntk.bin", 1 << 20), ("rtk.bin", 1 << 18), ("rtkntk.bin", 1 << 20), ("genesys.bin", 1 << 20), ("genesys-rtk.bin", 1 << 18) })
        {
            var old = new byte[size];
            random.NextBytes(old);
            File.WriteAllBytes(Path.Combine(Dir, name), old);
        }

        // The stand-ins read the variable with getenv, which Environment.SetEnvironmentVariable does not reach.
        NativeEnv.Set("ZALMENIA_MONITORS", Path.Combine(Dir, "monitors.txt"));

        OTAService.Instance.GetAvailableUSBDevice();
        Monitors = OTAService.Instance.EnumerateMonitorScalers();
        var locations = new uint[32];
        RTKAPI.ListAvailableDevices(null, locations, null, null);
        _realtekLocations = Monitors.Where(m => m.HubType == Constant.HubType.RTK).Select((m, i) => (m, i)).ToDictionary(r => r.m, r => locations[r.i]);
        foreach (var monitor in Monitors)
        {
            Open(monitor);
            OTAService.Instance.ReadOTAInfo(monitor);
        }
    }

    public MonitorDeviceData Get(string model) => Open(Monitors.Single(m => m.ModelName == model));

    private MonitorDeviceData Open(MonitorDeviceData monitor)
    {
        if (_realtekLocations.TryGetValue(monitor, out var location))
        {
            RTKAPI.OpenDevice(1, location);
        }
        return monitor;
    }

    public byte[] Flash(string name) => File.ReadAllBytes(Path.Combine(Dir, name));

    /// <summary>A firmware zip named after the model holding one .bin of random bytes, returned too.</summary>
    public (string zip, byte[] image) Firmware(string zipName, string binName, int size)
    {
        var image = new byte[size];
        new Random(zipName.GetHashCode()).NextBytes(image);
        var zip = Path.Combine(Dir, zipName);
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        using (var stream = archive.CreateEntry(binName).Open())
        {
            stream.Write(image);
        }
        return (zip, image);
    }

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}

[CollectionDefinition("ZalmeniaOTA")]
public class ZalmeniaOTACollection : ICollectionFixture<StandInMonitors>
{
}
