using System.Linq;
using Xunit;
using Zalmenia.MacOTA.Lib;
using Zalmenia.MacOTA.Lib.Helper;

namespace RenmeBex.Tests.OTA;

[Collection("ZalmeniaOTA")]
public class OTAServiceTests
{
    private readonly StandInMonitors _standIn;

    public OTAServiceTests(StandInMonitors standIn) => _standIn = standIn;

    [Fact]
    public void EnumerateMonitorScalers_ListsAMonitorThroughEachHubKind()
    {
        Assert.Equal(new[] { "2109:2817", "2109:2813", "0BDA:1100", "0BDA:1100", "05E3:0610", "05E3:0610", "046D:0825" },
            IOKitHelper.IOKit_Devices.Select(d => $"{d.vid:X4}:{d.pid:X4}"));
        Assert.True(OTAService.Instance.CheckUpstreamCable(Constant.HubType.VIA));
        Assert.True(OTAService.Instance.CheckUpstreamCable(Constant.HubType.Genesys));

        Assert.Equal(new[] { "VIA-MTK 27M1N5500", "VIA-NTK 24E1N3300", "Genesys-MTK 32E1N3600", "Genesys-RTK 34E1C5600", "RTK-RTK 27E1N8900", "RTK-NTK 24E1N5300" },
            _standIn.Monitors.Select(m => $"{m.HubType}-{m.ScalerType} {m.ModelName}"));
    }

    [Fact]
    public void ReadOTAInfo_FillsModelBomBrandVersionBankAndScalerName()
    {
        var monitor = _standIn.Get("27E1N8900");

        Assert.Equal(("100GAAR27E1N89", "AOC", "V1.02", (ushort)1, "RTD2785"),
            (monitor.Bom, monitor.Brand, monitor.Version, monitor.DualImageBank, monitor.ScalerName));
        Assert.Equal("PHILIPS", _standIn.Get("27M1N5500").Brand);
        Assert.True(monitor.IsReadyForFirmwareUpdate);
    }

    [Theory]
    [InlineData("27M1N5500", "mtk.bin", 0x10000, 0x8000)]     // MTK flow through a VIA hub, bank 1
    [InlineData("32E1N3600", "genesys.bin", 0, 0x8000)]       // MTK flow through a Genesys hub, bank 0
    [InlineData("24E1N3300", "ntk.bin", 0x10000, 0x5000)]     // Novatek flow through a VIA hub
    [InlineData("24E1N5300", "rtkntk.bin", 0x10000, 0x5000)]  // Novatek flow through a Realtek bridge
    public void FirmwareUpdate_MTKAndNovatekFlowsWriteTheImageAtItsBank(string model, string flashFile, int bankAddress, int size)
    {
        var (zip, image) = _standIn.Firmware($"FW_{model}_V1.00.zip", $"{model}_V1.00.bin", size);

        var result = OTAService.Instance.FirmwareUpdate(_standIn.Get(model), zip);

        Assert.Equal(Constant.ErrorCode.Success, result);
        Assert.Equal(image, _standIn.Flash(flashFile).Skip(bankAddress).Take(image.Length));
    }

    [Theory]
    [InlineData("27E1N8900", "rtk.bin")]           // through a Realtek bridge
    [InlineData("34E1C5600", "genesys-rtk.bin")]   // through a Genesys hub
    public void FirmwareUpdate_RealtekFlowWritesTheImageAndTheBootFlag(string model, string flashFile)
    {
        var (zip, image) = _standIn.Firmware($"FW_{model}_V1.00.zip", $"{model}_V1.00.bin", 0x10000);

        var result = OTAService.Instance.FirmwareUpdate(_standIn.Get(model), zip);

        Assert.Equal(Constant.ErrorCode.Success, result);
        var flash = _standIn.Flash(flashFile);
        Assert.Equal(image, flash.Skip(0x10000).Take(image.Length));
        Assert.Equal(new byte[] { 0xAA, 0x55 }, flash.Skip(0x7000).Take(2));
    }

    [Fact]
    public void FirmwareUpdate_RefusesAFileNotNamedForTheMonitorsModel()
    {
        var monitor = _standIn.Get("24E1N3300");
        var before = _standIn.Flash("ntk.bin");
        var (zipForOtherModel, _) = _standIn.Firmware("FW_27M1N5500_V9.zip", "24E1N3300_V9.bin", 0x1000);
        var (zipWithOtherBin, _) = _standIn.Firmware("FW_24E1N3300_V9.zip", "27M1N5500_V9.bin", 0x1000);

        Assert.Equal(Constant.ErrorCode.Fail_FirmwareUpdate_InvalidFileName, OTAService.Instance.FirmwareUpdate(monitor, zipForOtherModel));
        Assert.Equal(Constant.ErrorCode.Fail_FirmwareUpdate_InvalidFileName, OTAService.Instance.FirmwareUpdate(monitor, zipWithOtherBin));
        Assert.Equal(before, _standIn.Flash("ntk.bin"));
    }
}
