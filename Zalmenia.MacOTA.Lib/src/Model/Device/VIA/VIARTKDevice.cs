/*
 * Sends Realtek scaler commands through a VIA hub. Every command gets a fixed prefix byte in front
 * of the caller's bytes and goes out through VIAHub's segment writes, split into 32-byte pieces
 * when it is longer than 32 bytes. A read sends a register byte, reads 32 bytes and then closes
 * the transfer. I2CReadAndCheck polls a register until a bit mask matches or the time runs out.
 */
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Device.VIA;

/// <summary>
/// Realtek Scaler IC
/// </summary>
public class VIARTKDevice : VIAHub, IRTKScaler, IScaler
{
    public byte[] DetectedFlashType { get; set; } = new byte[4];
    public int MaxWriteDataLength { get; } = 256;

    public VIARTKDevice(VIAHub parent) : base(parent)
    {
    }

    public int BootFlagAddress { get; set; }

    /// <summary>
    /// Stores the result of the ICommand query in BootFlagAddress.
    /// </summary>
    void IRTKScaler.GetBootFlagAddress() => BootFlagAddress = ((ICommand)this).GetBootFlagAddress();

    /// <summary>
    /// 升级时调用的方法
    /// </summary>
    internal override Constant.ErrorCode FirmwareUpdate(string binFile)
    {
        var ns = base.FirmwareUpdate(binFile);
        if (ns != Constant.ErrorCode.Success)
        {
            return ns;
        }

        return ((IScaler)this).OTAFlow();
    }

    bool IRTKScaler.I2CWrite(params byte[] ucValue)
    {
        var length = ucValue.Length + 1;
        var buffer = new byte[length];
        buffer[0] = 0x94;
        ucValue.CopyTo(buffer, 1);

        var hub = this;
        // Longer frames go out as a 2-byte start segment, then full 32-byte middle segments, then
        // a final closing segment. For 40 values, length 41 splits into 2, 32 and 7 bytes, and for
        // length 33 it is 2 and 31.
        if (length > 32)
        {
            byte[] newBuffer = new byte[32];
            newBuffer[0] = buffer[0];
            newBuffer[1] = buffer[1];
            if (!hub.I2CWrite_S(newBuffer, 2))
            {
                return false;
            }

            for (var index = 2; index < length; index += 32)
            {
                if ((index + 32) >= length)
                {
                    Array.Copy(buffer, index, newBuffer, 0, length - index);
                    if (!hub.I2CWrite_P(newBuffer, (ushort)(length - index)))
                    {
                        return false;
                    }

                    break;
                }

                Array.Copy(buffer, index, newBuffer, 0, 32);
                if (!hub.I2CWrite_nSnP(newBuffer, 32))
                {
                    return false;
                }
            }

            return true;
        }

        return hub.I2CWrite_SP(buffer, (ushort)length);
    }

    bool IRTKScaler.I2CRead(byte ucValue, out byte[] data)
    {
        ushort dataSize = 2;
        // The 32-byte array serves as both the write frame and the read target, so callers get the
        // register content in data.
        data = new byte[32];
        data[0] = 0x94;
        data[1] = ucValue;

        var hub = this;
        if (!hub.I2CWrite_S(data, dataSize))
        {
            return false;
        }

        if (!hub.I2CRead_SP(data, 0x95, 0x20))
        {
            return false;
        }

        // An empty closing segment ends the transfer that the start write left open.
        if (!hub.I2CWrite_P(Array.Empty<byte>(), 0x00))
        {
            return false;
        }

        return true;
    }

    bool IRTKScaler.I2CReadAndCheck(byte ucValue, byte checkValue, byte checkResult, double timeout)
    {
        var result = false;
        var startTime = DateTime.Now;
        IRTKScaler scaler = this;

        // A failed read returns false at once rather than polling again. A timeout of zero or less
        // returns false without reading.
        while (scaler.GetTimeSpan(startTime, DateTime.Now) < timeout)
        {
            if (!scaler.I2CRead(ucValue, out var data))
            {
                Thread.Sleep(2);
                return false;
            }

            if ((data[0] & checkValue) == checkResult)
            {
                result = true;
                break;
            }

            Thread.Sleep(2);
        }

        return result;
    }
}
