/*
 * Programs a scaler chip behind a Realtek hub by sending ISP command frames over the hub's HID I2C
 * channel. FirmwareUpdate first runs the hub's own update step and then hands control to the
 * IScaler OTA flow, which uses the IMTKScaler members implemented here.
 * OTAFlow_ActionBeforeEnterISP sets FWBaseAddrInFlash. ISP_ChipProgram and ISP_VerifyCheck both
 * start their flash addresses from that value, so it has to be set before either of them runs.
 * Programming and verifying each walk ProgramData in fixed-size chunks. Together they move the
 * shared OTAService progress value through two 35-point bands, capped at 64 and 99.
 */
using Zalmenia.MacOTA.Lib.Helper;
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Device.RTK;

/// <summary>
/// Scaler IC (Mstar)
/// </summary>
public class RTKMTKDevice : RTKHub, IMTKScaler, IScaler
{
    /// <summary>
    /// Delegates to RTKHub's copy constructor, which takes the parent's VID and PID and queries the
    /// scaler IC again.
    /// </summary>
    public RTKMTKDevice(RTKHub parent) : base(parent)
    {
    }

    /// <summary>
    /// FirmwareUpdate 的起始地址
    /// 如果有做双备份 那就是 FirmwareUpdate 再加一个备份的大小
    /// </summary>
    public int FWBaseAddrInFlash { get; set; }

    public byte OriginalStatus1 { get; set; }
    public byte OriginalStatus2 { get; set; }
    public byte OriginalStatus3 { get; set; }

    public int MTKScalerFlashID { get; set; }

    /// <summary>
    /// 升级时调用的方法
    /// </summary>
    internal override Constant.ErrorCode FirmwareUpdate(string binFile)
    {
        // The hub-level update runs first. Any failure code is returned unchanged and the scaler
        // OTA flow is skipped; only Success lets control pass to IScaler.OTAFlow.
        var ns = base.FirmwareUpdate(binFile);
        if (ns != Constant.ErrorCode.Success)
        {
            return ns;
        }

        return ((IScaler)this).OTAFlow();
    }

    bool IMTKScaler.I2CRead_SP(byte[] data, byte slaveAddr, ushort length)
    {
        // Reads into a private copy, so a failed read leaves the caller's data untouched. data
        // must hold at least length bytes, or Array.Copy throws.
        byte[] pData = new byte[length];
        Array.Copy(data, pData, length);
        var retry = false;
        var number = 0;

        // Makes up to 10 attempts. After each failure pData is restored from data and the method
        // pauses 177 ms, including after the last attempt. Only a successful read copies into data
        // and returns true.
        while (number++ < 10)
        {
            if (!RTKAPI.ReadHIDI2C(0x00, 0x00, pData, (byte)length, slaveAddr, 0x00))
            {
                Array.Copy(data, pData, length);
                Thread.Sleep(126 + 41 + 10);
                retry = false;
                continue;
            }

            Array.Copy(pData, data, length);
            retry = true;
            break;
        }

        return retry;
    }

    bool IMTKScaler.I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length)
        => ((IMTKScaler)this).I2CRead_SP(pData, slaveAddr, length);

    bool IMTKScaler.I2CRead_P(byte[] pData, byte slaveAddr, ushort length) =>
        ((IMTKScaler)this).I2CRead_SP(pData, slaveAddr, length);

    bool IMTKScaler.I2CRead_S(byte[] pData, byte slaveAddr, ushort length) =>
        ((IMTKScaler)this).I2CRead_SP(pData, slaveAddr, length);

    bool IMTKScaler.I2CWrite_SP(byte[] data, ushort length)
    {
        // Byte 0 of data is used as the slave address and only bytes 1 to length-1 as payload, so
        // length counts the address byte. A null or empty array is refused before it is indexed.
        if (null == data || data.Length == 0)
        {
            return false;
        }

        var number = 0;
        // Makes up to 3 attempts with a 177 ms pause after each failure. For EnterISPMode's length
        // of 6, this sends 5 payload bytes to the address in byte 0.
        while (number++ < 3)
        {
            if (RTKAPI.WriteHIDI2C(0x00, 0x00, data[1..], (byte)(length - 1), data[0], 0x00))
            {
                return true;
            }

            Thread.Sleep(126 + 41 + 10);
        }

        return false;
    }

    bool IMTKScaler.I2CWrite_nSnP(byte[] pData, ushort length) =>
        ((IMTKScaler)this).I2CWrite_SP(pData, length);

    bool IMTKScaler.I2CWrite_P(byte[] pData, ushort length) => ((IMTKScaler)this).I2CWrite_SP(pData, length);

    bool IMTKScaler.I2CWrite_S(byte[] pData, ushort length) => ((IMTKScaler)this).I2CWrite_SP(pData, length);

    bool IMTKScaler.EnterISPMode()
    {
        // Only the first 6 of the 32 bytes are sent: the address byte in pData[0] plus a fixed
        // 5-byte sequence.
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x4D;
        pData[2] = 0x53;
        pData[3] = 0x54;
        pData[4] = 0x41;
        pData[5] = 0x52;
        return ((IMTKScaler)this).I2CWrite_SP(pData, 6);
    }

    bool IMTKScaler.ISP_ChipProgram()
    {
        // Each frame is the ISP command header followed by one WriteLength chunk of ProgramData.
        const byte dataLength = (byte)OperationCMD.ISPCMD_Length + (byte)OperationCMD.WriteLength;
        byte[] pData = new byte[dataLength];
        var writeAddr = FWBaseAddrInFlash;

        // Each chunk's share of progress is 35 points spread over ProgramSize / WriteLength
        // chunks; for example, 1024 chunks add about 0.034 each.
        float pg = 35f / (ProgramSize / (uint)OperationCMD.WriteLength);
        IMTKScaler scaler = this;
        for (uint offset = 0; offset < ProgramSize; offset += (uint)OperationCMD.WriteLength)
        {
            // The write enable is sent again before every chunk, not once per image.
            if (!scaler.MST_ISPWriteEnable())
            {
                return false;
            }

            byte i = 0;

            // Write command 02
            pData[i++] = 0x92;
            pData[i++] = 0x10;
            pData[i++] = 0x02;

            // Write address
            pData[i++] = (byte)(writeAddr >> 16);
            // The address goes out as three bytes, high byte first, so only its low 24 bits are
            // used; 0x012345 becomes 0x01, 0x23, 0x45.
            pData[i++] = (byte)(writeAddr >> 8);
            pData[i++] = (byte)writeAddr;

            // Write 64 Bytes Data in SRAM
            Array.Copy(ProgramData, offset, pData, i, (byte)OperationCMD.WriteLength);

            // The header fills indices 0 to 5, so i is 6 and the chunk was copied in directly
            // after it; header and chunk go out as one frame.
            if (!scaler.I2CWrite_SP(pData, dataLength))
            {
                return false;
            }

            // SPI Write
            pData[0] = 0x92;
            // This two-byte command overwrites only bytes 0 and 1. The rest of the buffer is not
            // sent now, and the next pass rewrites it.
            pData[1] = 0x12;

            if (!scaler.I2CWrite_SP(pData, 2))
            {
                return false;
            }

            // Short pause before polling CheckRegisterState, which must succeed before the next
            // chunk is started.
            Thread.Sleep(1);

            // Block Write --> Done Flag Check (WIP Bit)
            if (!scaler.CheckRegisterState())
            {
                return false;
            }

            // Progress stops growing once it reaches 64, so programming fills the band below it;
            // the last step can overshoot 64 by one increment.
            if (OTAService.Instance.otaProgress < 64)
            {
                OTAService.Instance.otaProgress += pg;
            }

            Logger.Debug(($"Program: {100.0f * offset / ProgramSize}%"));

            // The flash address advances by the same chunk size as offset, so the address and the
            // source data stay in step.
            writeAddr += (byte)OperationCMD.WriteLength;
        }

        return true;
    }

    bool IMTKScaler.ISP_VerifyCheck()
    {
        Logger.Debug(($"===================== Enter ISP_VerifyCheck ==================="));
        Logger.Debug(($"VerifyCheckSize: {(byte)OperationCMD.VerifyLength}"));
        Logger.Debug(($"MonitorDeviceData.ProgramSize: {ProgramSize}"));

        // Uses the same 35-point share as programming, here per VerifyLength chunk, with the cap
        // at 99 further down.
        float pg = 35f / (ProgramSize / (uint)OperationCMD.VerifyLength);

        // VerifyLength must be at least 6, because the six-byte read command header is built in
        // this same buffer before the read overwrites it.
        byte[] Verify_Data = new byte[(byte)OperationCMD.VerifyLength];
        var readAddr = FWBaseAddrInFlash;
        IMTKScaler scaler = this;

        // Read Data From Flash Then Verify
        for (uint i = 0; i < ProgramSize; i += (uint)OperationCMD.VerifyLength)
        {
            Verify_Data[0] = 0x92;
            Verify_Data[1] = 0x10;
            Verify_Data[2] = 0x03;

            Verify_Data[3] = (byte)(readAddr >> 16);
            Verify_Data[4] = (byte)(readAddr >> 8);
            Verify_Data[5] = (byte)(readAddr);
            // The results of these command writes are not checked; a failure shows up only as a
            // failed read or a byte mismatch.
            scaler.I2CWrite_SP(Verify_Data, 6);

            Verify_Data[0] = 0x92;
            Verify_Data[1] = 0x11;
            scaler.I2CWrite_SP(Verify_Data, 2);

            Verify_Data[0] = 0x93;

            // Reads VerifyLength bytes from slave 0x93 and compares them byte by byte with
            // ProgramData at the same offset. The first mismatch logs both sides and fails the
            // whole verify.
            if (!scaler.I2CRead_P(Verify_Data, 0x93, (byte)OperationCMD.VerifyLength))
            {
                Logger.Debug(("+++++ result:false [I2CReadCmd_DataNACK] +++++"));
                return false;
            }

            for (byte j = 0; j < (byte)OperationCMD.VerifyLength; j++)
            {
                if (!Verify_Data[j].Equals(ProgramData[i + j]))
                {
                    Logger.Debug(($"+++++ result:false [pData[{j}] != MonitorDeviceData.ProgramData[{i + j}])] +++++"));
                    Logger.Debug(($"+++++ LoopCunt: {i} | iIndex: {j} +++++"));

                    string message = "MonitorDeviceData.ProgramData = [";
                    for (int j2 = 0; j2 < (byte)OperationCMD.VerifyLength; j2++)
                    {
                        message += ProgramData[j2 + i];
                        message += (j2 < (byte)OperationCMD.VerifyLength - 1 ? ", " : "]");
                    }

                    Logger.Debug((message));
                    Logger.Debug(($"pData = {Verify_Data}"));
                    return false;
                }
            }

            // A closing two-byte command for this chunk, sent before the address advances.
            Verify_Data[0] = 0x92;
            Verify_Data[1] = 0x12;
            scaler.I2CWrite_SP(Verify_Data, 2);

            if (OTAService.Instance.otaProgress < 99)
            {
                OTAService.Instance.otaProgress += pg;
            }

            Logger.Debug(($"Verify: {100.0f * i / ProgramSize}%"));

            readAddr += (byte)OperationCMD.VerifyLength;
        }

        Logger.Debug(($"===================== Exit ISP_VerifyCheck ==================="));
        return true;
    }

    Constant.ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP()
    {
        // Bank 0 gives address 0 and bank 1 gives one BankSize, so the image goes into the
        // selected bank of a dual-image layout.
        FWBaseAddrInFlash = DualImageBank * Constant.BankSize;
        return Constant.ErrorCode.Success;
    }
}
