using Xunit;
using Zalmenia.MacOTA.Lib;

namespace RenmeBex.Tests.OTA;

[Collection("ZalmeniaOTA")]
public class MonitorServiceTests
{
    private readonly StandInMonitors _standIn;

    public MonitorServiceTests(StandInMonitors standIn) => _standIn = standIn;

    [Fact]
    public void StandardDDC_SetThenGetOverUSBReadsTheNewValue()
    {
        var monitor = _standIn.Get("27M1N5500");

        Assert.Equal(Constant.ErrorCode.Success, MonitorService.Instance.SetStandardDDC(monitor, 0x10, 0x21));
        var code = MonitorService.Instance.GetStandardDDC(monitor, 0x10, out var value, out var max);

        Assert.Equal((Constant.ErrorCode.Success, (ushort)0x21, (ushort)0x64), (code, value, max));
    }

    [Fact]
    public void ExtendDDC_SetThenGetOverUSBReadsTheNewValue()
    {
        var monitor = _standIn.Get("27M1N5500");

        Assert.Equal(Constant.ErrorCode.Success, MonitorService.Instance.SetExtendDDC(monitor, 0xFE, 0xE1, 0x0A, 0x0003));
        var code = MonitorService.Instance.GetExtendDDC(monitor, 0xFE, 0xE1, 0x0A, out var value, out var max);

        Assert.Equal((Constant.ErrorCode.Success, (ushort)3, (ushort)0xFF), (code, value, max));
    }

    [Fact]
    public void ReadDisplayInfo_ReadsCapabilitiesAndSerialWhenTheMonitorAnswersUSBDDC()
    {
        var monitor = _standIn.Get("27M1N5500");

        MonitorService.Instance.ReadDisplayInfo(monitor);

        Assert.True(monitor.IsSupportUsbDDC);
        Assert.Equal("(prot(monitor)type(lcd)model(27M1N5500)cmds(01 02 03 07 0C E3 F3)vcp(10 12 14(05 06 08) 60(0F 11) FE)mccs ver(2.2))", monitor.CapString);
        Assert.Equal("UK02236012345X", monitor.SN);
    }
}
