using System.Runtime.InteropServices;
using Xunit;
using Zalmenia.MacDDC.Lib;

namespace RenmeBex.Tests.Zalmenia;

/// <summary>
/// Writes the monitors file the libDDCWrapper.dylib stand-in reads (once, on first use) and points
/// ZALMENIA_DDC_MONITORS at it before any test of the collection runs.
/// </summary>
public class DDCMonitorsFixture
{
    /// <summary>
    /// Kept as a constant so the assembled capabilities can be compared against exactly what the
    /// file supplies.
    /// </summary>
    public const string Caps = "(prot(monitor)type(LCD)model(Q27G2G4)cmds(01 02 03 07 0C E3 F3)" +
        "vcp(10 12 14(05 06 08 0B) 16 18 1A 60(0F 11 12) 62 AC AE B6 C6 C8 CA CC(02 03 04 05 06 07 08 09 0A 0C 0D 14 16 1E) D6(01 05) DF)" +
        "mswhql(1)asset_eep(40)mccs_ver(2.2))";

    public DDCMonitorsFixture()
    {
        // A fresh GUID-named directory keeps each test run from reading or overwriting another
        // run's monitors file.
        string dir = Path.Combine(Path.GetTempPath(), "zalmenia-ddc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "monitors.txt");
        File.WriteAllText(file, $"""
            [monitor]
            id = 11
            name = AOC Q27G2
            pnp = AOC
            product = 2790
            serial = 1234567
            model = Q27G2G4
            firmware = V1.02
            sn = AOCQ27G2G40001
            caps = {Caps}
            vcp 10 = 50 100
            vcp 12 = 50 100
            vcp 14 = 5 13
            ext F0 01 02 = 1 3

            [monitor]
            id = 12
            name = PHL 27M1N5500Z
            pnp = PHL
            product = C22A
            model = 27M1N5500Z
            edid_sn = UK02134000123
            sn = SHORT
            vcp 10 = 70 100

            [monitor]
            id = 13
            name = AOC Office
            pnp = AOC
            product = 0241
            serial = 98765
            vcp 10 = 20 100
            """);
        // The stand-in reads the native environment, which Environment.SetEnvironmentVariable leaves alone.
        NativeEnv.Set("ZALMENIA_DDC_MONITORS", file);
    }

}

/// <summary>
/// Every test in this collection shares one fixture instance, so the environment variable is set
/// before the first scan.
/// </summary>
[CollectionDefinition("Zalmenia DDC")]
public class DDCCollection : ICollectionFixture<DDCMonitorsFixture> { }

[Collection("Zalmenia DDC")]
public class DDCTests
{
    /// <summary>
    /// Single throws unless exactly one scanned display has this id.
    /// </summary>
    private static DDCMacDisplayInfo Scan(string pnpId, uint displayId) =>
        DDCOper.ScanDisplays(pnpId).Single(d => d.DisplayId == displayId);

    [Fact]
    public void ScanDisplays_KeepsOnlyMonitorsWhosePnpIdMatches()
    {
        // Matching ignores case: "aoc" selects both AOC monitors.
        Assert.Equal(new uint[] { 11, 13 }, DDCOper.ScanDisplays("aoc").Select(d => d.DisplayId).ToArray());
        // The PnP id is the vendor code followed by the product code, so "PHL" plus "C22A" gives
        // "PHLC22A".
        Assert.Equal(new uint[] { 12 }, DDCOper.ScanDisplays("PHLC22A").Select(d => d.DisplayId).ToArray());
        Assert.Empty(DDCOper.ScanDisplays("XYZ"));
        // With no PnP id, no monitor is returned.
        Assert.Empty(DDCOper.ScanDisplays());
    }

    [Fact]
    public void ScanDisplays_ParsesEdidFields()
    {
        var phl = Scan("PHL", 12);
        Assert.Equal("PHLC22A", phl.EDID.FnPNPID);
        Assert.Equal("27M1N5500Z", phl.EDID.FnModelName);
        Assert.Equal("27M1N5500Z", phl.Name);
        // The DDC factory serial is too short, so the EDID's 0xFF descriptor stays.
        Assert.Equal("UK02134000123", phl.EDID.FnSerialNumber);
        Assert.False(phl.IsSupportDDCCI);

        // No 0xFC descriptor: the OS display name is used; no 0xFF descriptor: the numeric serial.
        var office = Scan("AOC0241", 13);
        Assert.Null(office.EDID.FnModelName);
        Assert.Equal("AOC Office", office.Name);
        Assert.Equal("98765", office.EDID.FnSerialNumber);
    }

    [Fact]
    public void ScanDisplays_FactorySerialOverDdcReplacesEdidSerial()
    {
        var aoc = Scan("AOC", 11);
        // The numeric serial 1234567 is replaced by the longer factory serial read over DDC.
        Assert.Equal("AOCQ27G2G40001", aoc.EDID.FnSerialNumber);
        Assert.True(aoc.IsSupportDDCCI);
    }

    [Fact]
    public void SetStandardDDC_ValueReadsBack()
    {
        var aoc = Scan("AOC", 11);
        Assert.True(aoc.SetStandardDDC(0x10, 30));
        Assert.True(aoc.GetStandardDDC(0x10, out ushort value, out ushort max));
        Assert.Equal(30, value);
        Assert.Equal(100, max);
    }

    [Fact]
    public void SetTPVExtendDDC_ValueReadsBack()
    {
        var aoc = Scan("AOC", 11);
        // With the ext entry "F0 01 02 = 1 3", the maximum is 3, so writing 2 stays in range.
        Assert.True(aoc.SetTPVExtendDDC(0xF0, 0x01, 0x02, 2));
        Assert.True(aoc.GetTPVExtendDDC(0xF0, 0x01, 0x02, out ushort value, out ushort max));
        Assert.Equal(2, value);
        Assert.Equal(3, max);
    }

    [Fact]
    public void GetCapabilities_AssemblesAllFragments()
    {
        var aoc = Scan("AOC", 11);
        Assert.True(aoc.GetCapabilities());
        Assert.Equal(DDCMonitorsFixture.Caps, aoc.Capabilities);
    }

    [Fact]
    public void GetDisplayFWVersion_ReturnsMonitorsVersion()
    {
        Assert.Equal("V1.02", Scan("AOC", 11).GetDisplayFWVersion());
    }
}
