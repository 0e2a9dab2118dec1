using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zalmenia.MacOTA.Lib;
using Zalmenia.MacOTA.Lib.Model;

namespace RenmeBex.Tests.OTA;

/// <summary>
/// The DDC/CI framing ICommand builds and checks, seen through MonitorService on a bridge that
/// keeps the frames written to it and answers with a prepared reply.
/// </summary>
public class DdcFrameTests
{
    private class RecordingBridge : MonitorDeviceData, ICommand
    {
        public readonly List<byte[]> Written = new();
        public byte[] Reply = new byte[32];

        public RecordingBridge() : base(0x2109, 0x2817) { }

        public bool I2CWrite_BaseCommand(byte[] pData, ushort length)
        {
            Written.Add(pData.Take(length).ToArray());
            return true;
        }

        public bool I2CRead_BaseCommand(ref byte[] pData, ushort length)
        {
            System.Array.Copy(Reply, pData, length);
            return true;
        }
    }

    /// <summary>A monitor reply 6E, 0x80|n, payload, checksum over 0x50 and every byte before it.</summary>
    private static byte[] MonitorReply(params byte[] payload)
    {
        var reply = new byte[32];
        reply[0] = 0x6E;
        reply[1] = (byte)(0x80 | payload.Length);
        payload.CopyTo(reply, 2);
        byte chk = 0x50;
        for (int i = 0; i < payload.Length + 2; i++) chk ^= reply[i];
        reply[payload.Length + 2] = chk;
        return reply;
    }

    [Fact]
    public void GetStandardDDC_SendsChecksummedRequestAndReadsValueFromCheckedReply()
    {
        var bridge = new RecordingBridge { Reply = MonitorReply(0x02, 0x00, 0x10, 0x00, 0x00, 0x64, 0x00, 0x32) };

        var code = MonitorService.Instance.GetStandardDDC(bridge, 0x10, out var value, out var max);

        Assert.Equal(Constant.ErrorCode.Success, code);
        Assert.Equal(new byte[] { 0x6E, 0x51, 0x82, 0x01, 0x10, 0x6E ^ 0x51 ^ 0x82 ^ 0x01 ^ 0x10 }, bridge.Written.Single());
        Assert.Equal(0x32, value);
        Assert.Equal(0x64, max);
    }

    [Fact]
    public void GetStandardDDC_RetriesFiveTimesThenFailsOnABadReplyChecksum()
    {
        var reply = MonitorReply(0x02, 0x00, 0x10, 0x00, 0x00, 0x64, 0x00, 0x32);
        reply[10] ^= 0x01;
        var bridge = new RecordingBridge { Reply = reply };

        var code = MonitorService.Instance.GetStandardDDC(bridge, 0x10, out var value, out _);

        Assert.Equal(Constant.ErrorCode.Fail_GetDDC_Exception, code);
        Assert.Equal(5, bridge.Written.Count);
        Assert.Equal(0, value);
    }

    [Fact]
    public void SetStandardDDC_WritesValueHighByteFirstInAChecksummedFrame()
    {
        var bridge = new RecordingBridge();

        var code = MonitorService.Instance.SetStandardDDC(bridge, 0x10, 0x0132);

        Assert.Equal(Constant.ErrorCode.Success, code);
        Assert.Equal(new byte[] { 0x6E, 0x51, 0x84, 0x03, 0x10, 0x01, 0x32, 0x6E ^ 0x51 ^ 0x84 ^ 0x03 ^ 0x10 ^ 0x01 ^ 0x32 }, bridge.Written.Single());
    }

    [Theory]
    [InlineData("PHL 243V7", "243V7", false, true)]
    [InlineData("AOC_24G2", "AOC 24G2", false, true)]
    [InlineData("24G2X", "24G2", false, false)]
    [InlineData("24G2X", "24G2", true, true)]
    [InlineData("Q27G2", "24G2", true, false)]
    [InlineData("", "24G2", true, false)]
    public void MatchWithEDID_AllowsBrandPrefixAndTrailingModelLettersOnlyWhenFuzzy(string factory, string edid, bool fuzzy, bool expected)
    {
        Assert.Equal(expected, MonitorService.Instance.MatchWithEDID(factory, edid, fuzzy));
    }
}
