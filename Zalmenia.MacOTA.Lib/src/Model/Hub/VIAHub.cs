/*
 * Carries I2C traffic to a monitor through IOKit vendor requests on a stored device interface
 * pointer. The request code chooses the bus framing: A3/B2 is a complete transfer, A7/B7 a start
 * segment, A8/B8 a middle segment and A9/B9 a closing segment. The ICommand base commands split
 * frames longer than 32 bytes into such segments and pause after each call; their reads always
 * address slave 0x6F. The public read and write methods send a single segment with no splitting
 * and no pause, so the caller chains them. Child objects share the parent's interface pointer and
 * query the scaler IC again.
 */
using Zalmenia.MacOTA.Lib.Helper;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Hub;

/// <summary>
/// VIA Hub 的 Virtual Class.
/// </summary>
public class VIAHub : MonitorDeviceData, ICommand
{
    /// <summary>
    /// Opaque IOKit device interface pointer that is passed to every request; the child constructor
    /// copies it from the parent.
    /// </summary>
    private readonly nint _ppDeviceInterface;

    public VIAHub(nint ppDeviceInterface, ushort vid, ushort pid) : base(vid, pid)
    {
        _ppDeviceInterface = ppDeviceInterface;
        HubType = Constant.HubType.VIA;

        ScalerType = ((ICommand)this).GetScalerIC();
    }

    public VIAHub(VIAHub parent) : base(parent.VID, parent.PID)
    {
        _ppDeviceInterface = parent._ppDeviceInterface;
        HubType = Constant.HubType.VIA;

        ScalerType = ((ICommand)this).GetScalerIC();
    }

    #region function defines.

    /// <summary>
    /// 通過 I2C 命令讀取資料
    /// </summary>
    /// <param name="pData">讀到的資料將會儲存在此處</param>
    /// <param name="length">資料長度</param>
    bool ICommand.I2CRead_BaseCommand(ref byte[] pData, ushort length)
    {
        // Up to 32 bytes are read in one complete read directly into pData.
        if (length <= 32)
        {
            var result = IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA3, 0x6F, length, ref pData) == 0;
            Thread.Sleep(50);
            return result;
        }
        else if (length <= 64)
        {
            // The split paths need room for length bytes up front; if there isn't room, they fail
            // without any transfer.
            if (pData.Length < length)
            {
                return false;
            }

            // For 33 to 64 bytes, a 32-byte start read is followed by a closing read of the rest;
            // length 50 reads 32 bytes and then 18 bytes at offset 32.
            byte[] bs = new byte[32];
            if (IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA7, 0x6F, 32, ref bs) != 0)
            {
                Thread.Sleep(50);
                return false;
            }

            Array.Copy(bs, 0, pData, 0, 32);
            // bs is cleared between segments, so a shorter segment cannot carry over bytes from
            // the previous one into the copy.
            Array.Clear(bs);
            var remain = (ushort)(length - 32);
            if (IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA9, 0x6F, remain, ref bs) != 0)
            {
                Thread.Sleep(50);
                return false;
            }

            Array.Copy(bs, 0, pData, 32, remain);
            Thread.Sleep(50);
            return true;
        }
        else
        {
            if (pData.Length < length)
            {
                return false;
            }

            byte[] bs = new byte[32];
            if (IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA7, 0x6F, 32, ref bs) != 0)
            {
                Thread.Sleep(50);
                return false;
            }

            Array.Copy(bs, 0, pData, 0, 32);
            Array.Clear(bs);
            // Middle reads continue while a full 32-byte block still leaves more bytes after it.
            // For length 100 the reads are start 0-31, middle 32-63 and 64-95, and a closing 4
            // bytes at 96. For length 96 the loop stops after 32-63, and the closing read takes 32
            // bytes at 64.
            for (var i = (ushort)32; i + 32 < length; i += 32)
            {
                if (IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA8, 0x6F, 32, ref bs) != 0)
                {
                    Thread.Sleep(50);
                    return false;
                }

                Array.Copy(bs, 0, pData, i, 32);
                Array.Clear(bs);
            }

            var remain = (ushort)(length % 32 == 0 ? 32 : length % 32);
            if (IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA9, 0x6F, remain, ref bs) != 0)
            {
                Thread.Sleep(50);
                return false;
            }

            Array.Copy(bs, 0, pData, length - remain, remain);
            Array.Clear(bs);
            Thread.Sleep(50);
            return true;
        }
    }

    /// <summary>
    /// 通過 I2C 命令寫入資料
    /// </summary>
    /// <param name="pData">要寫入的資料</param>
    /// <param name="length">資料長度</param>
    bool ICommand.I2CWrite_BaseCommand(byte[] pData, ushort length)
    {
        // Writes use the same split as reads, with the B codes and a 100 ms pause, and no slave
        // address is passed to the write calls.
        if (length <= 32)
        {
            var result = IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB2, length, pData) == 0;
            Thread.Sleep(100);
            return result;
        }
        else if (length <= 64)
        {
            if (pData.Length < length)
            {
                return false;
            }

            if (IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB7, 32, pData[..32]) != 0)
            {
                Thread.Sleep(100);
                return false;
            }

            var remain = (ushort)(length - 32);
            if (IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB9, remain, pData[32..length]) != 0)
            {
                Thread.Sleep(100);
                return false;
            }

            Thread.Sleep(100);
            return true;
        }
        else
        {
            if (pData.Length < length)
            {
                return false;
            }

            if (IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB7, 32, pData[..32]) != 0)
            {
                Thread.Sleep(100);
                return false;
            }

            // For length 70: start 0-31, middle 32-63, closing 64-69. Each segment is sent from a
            // sliced copy of pData.
            for (var i = (ushort)32; i + 32 < length; i += 32)
            {
                if (IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB8, 32, pData[i..(i + 32)]) != 0)
                {
                    Thread.Sleep(100);
                    return false;
                }
            }

            var remain = (ushort)(length % 32 == 0 ? 32 : length % 32);
            if (IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB9, remain, pData[(length - remain)..length]) != 0)
            {
                Thread.Sleep(100);
                return false;
            }

            Thread.Sleep(100);
            return true;
        }
    }

    /// <summary>
    /// 讀取 I2C 且為 S + first PA + PD + P
    /// </summary>
    public bool I2CRead_SP(byte[] pData, byte slaveAddr, ushort length)
    {
        // Unlike the base command, this sends one complete read to the caller's slave address,
        // with no size check, no splitting and no pause.
        return IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA3, slaveAddr, length, ref pData) == 0;
    }

    /// <summary>
    /// 讀取 I2C 且為 S +PA + PD
    /// </summary>
    public bool I2CRead_S(byte[] pData, byte slaveAddr, ushort length)
    {
        return IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA7, slaveAddr, length, ref pData) == 0;
    }

    /// <summary>
    /// 讀取 I2C 且為 PD + P
    /// </summary>
    public bool I2CRead_P(byte[] pData, byte slaveAddr, ushort length)
    {
        return IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA9, slaveAddr, length, ref pData) == 0;
    }

    /// <summary>
    /// 讀取 I2C 且為 PA + PD
    /// </summary>
    public bool I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length)
    {
        return IOKitHelper.IOKit_I2CRead(_ppDeviceInterface, 0xA8, slaveAddr, length, ref pData) == 0;
    }

    /// <summary>
    /// 寫入 I2C 且為 S + first Pa +PD+P
    /// </summary>
    public bool I2CWrite_SP(byte[] pData, ushort length)
    {
        return IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB2, length, pData) == 0;
    }

    /// <summary>
    /// 寫入 I2C 且為 S +PA + PD
    /// </summary>
    public bool I2CWrite_S(byte[] pData, ushort length)
    {
        // Sends no stop condition; VIARTKDevice.I2CWrite follows it with nSnP and P segments.
        return IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB7, length, pData) == 0;
    }

    /// <summary>
    /// 寫入 I2C 且為 PD +P
    /// </summary>
    public bool I2CWrite_P(byte[] pData, ushort length)
    {
        return IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB9, length, pData) == 0;
    }

    /// <summary>
    /// 寫入 I2C 且為 PA + PD
    /// </summary>
    public bool I2CWrite_nSnP(byte[] pData, ushort length)
    {
        return IOKitHelper.IOKit_I2CWrite(_ppDeviceInterface, 0xB8, length, pData) == 0;
    }
    
    #endregion function defines.
}
