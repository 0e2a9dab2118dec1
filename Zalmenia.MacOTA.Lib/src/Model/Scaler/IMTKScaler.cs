/*
 * A default-method interface that drives an MTK scaler's firmware-update flow over I2C.
 * Implementers supply only the eight I2C write and read primitives and the firmware properties.
 * The IScaler steps put the chip into serial debug and ISP mode, read the flash ID, and lift write
 * protection. They then save and clear the flash status registers, erase and program the image in
 * pages, read it back to verify, restore the saved status and leave ISP mode. MTKScalerFlashID and
 * the saved status bytes are written by earlier steps and read by later ones, so the steps must
 * run in that order.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Zalmenia.MacOTA.Lib.Helper;

namespace Zalmenia.MacOTA.Lib.Model.Scaler;

/// <summary>
///     MTK Scaler 类型
///     包含 MTK Constant, MTK 逻辑处理方法
/// </summary>
internal interface IMTKScaler : IScaler
{
    /// <summary>
    /// GPIO output and enable register pair that DisableWriteProtect_Default changes. Each is given
    /// as a high (bank) byte and a low (address) byte, for MST_ReadScalerReg and
    /// MST_WriteScalerReg.
    /// </summary>
    public const byte GPIOOutRegAddrH = 0x04;
    public const byte GPIOOutRegAddrL = 0x26;
    public const byte GPIOEnableRegAddrH = 0x04;
    public const byte GPIOEnableRegAddrL = 0x28;
    /// <summary>
    /// Bit mask that most write-protect routines set in the output register and clear in the enable
    /// register.
    /// </summary>
    public const byte RegAddrCtrlBit = 0x01;
    /// <summary>
    /// Block size in bytes used by ISP_VerifyCheck and ISP_ChipBlankingCheck; each block is read as
    /// 32 chunks of 32 bytes.
    /// </summary>
    public const uint VerifyCheckSize = 1024;

    /// <summary>
    /// Transport primitives every command in this interface goes through. Length counts bytes from
    /// the start of the buffer. ISP_ChipProgram and ISP_VerifyCheck combine the _S, _nSnP and _P
    /// forms to split one transfer across several calls, so the order of those calls must be kept.
    /// </summary>
    internal bool I2CWrite_S(byte[] pData, ushort Length);
    internal bool I2CWrite_P(byte[] pData, ushort Length);
    internal bool I2CWrite_nSnP(byte[] pData, ushort Length);
    internal bool I2CWrite_SP(byte[] data, ushort length);
    /// <summary>
    /// Read forms take the address byte to read from; this interface passes 0x93 after 0x92 flash
    /// commands and 0xB3 after 0xB2 register commands.
    /// </summary>
    internal bool I2CRead_P(byte[] pData, byte slaveAddr, ushort length);
    internal bool I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length);
    internal bool I2CRead_S(byte[] pData, byte slaveAddr, ushort length);
    internal bool I2CRead_SP(byte[] pData, byte slaveAddr, ushort length);

    /// <summary>
    /// Byte offset in flash where the image starts. It is set by OTAFlow_ActionBeforeEnterISP and
    /// sent as a 24-bit address by erase, program, verify and blanking check.
    /// </summary>
    int FWBaseAddrInFlash { get; set; }
    ushort DualImageBank { get; }
    string ScalerName { get; }
    uint ProgramSize { get; }
    byte[] ProgramData { get; }
    /// <summary>
    /// Status bytes saved by OTAFlow_ClearData before protection is cleared and written back by
    /// OTAFlow_ExitISP.
    /// </summary>
    byte OriginalStatus1 { get; set; }
    byte OriginalStatus2 { get; set; }
    byte OriginalStatus3 { get; set; }
    /// <summary>
    /// Filled by MST_ISPRead_ID from the first three ID bytes, high byte first; IsNewSeries depends
    /// on it, so it is only meaningful after the flash ID step.
    /// </summary>
    int MTKScalerFlashID { get; set; }

    /// <summary>
    /// The three values are decimal forms of 24-bit IDs as MST_ISPRead_ID assembles them. This flag
    /// selects the status-2 read, the SRP checks in OTAFlow_ClearData and the status write layout
    /// in MST_ISPWriteSR.
    /// </summary>
    public bool IsNewSeries => MTKScalerFlashID is 13123605 or 13123606 or 8724502;

    #region implement IScaler

    /// <summary>
    /// Derives the flash base from the bank number; bank 0 gives base 0, and bank n gives n times
    /// Constant.BankSize. It must run before any erase, program or verify, because they all add
    /// this base to their offsets.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP()
    {
        FWBaseAddrInFlash = DualImageBank * Constant.BankSize;
        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// Order matters: ConfigureGPIO opens serial debug and single-step mode on the 0xB2 channel
    /// before the ISP entry sequence is sent on 0x92.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_EnterISP()
    {
        OTAService.Instance.otaProgress = 5.0;

        Logger.Debug("1-2. Enter Serial Debug & Configure GPIO");
        if (ConfigureGPIO() == false)
        {
            Logger.Debug("ConfigureGPIO = FALSE");
            return Constant.ErrorCode.Fail_OTAFlow_ConfigureGPIO;
        }

        OTAService.Instance.otaProgress = 10.0;

        Logger.Debug("3. Enter ISP Mode");
        if (EnterISPMode() == false)
        {
            Logger.Debug("Enter_IspMode = FALSE");
            return Constant.ErrorCode.Fail_OTAFlow_Enter_IspMode;
        }

        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// Succeeds only when MST_ISPRead_ID returns 4 or more, i.e. the third ID byte is 0x15, 0x16 or
    /// 0x17; lower codes and unknown bytes (0) keep the helper retrying with the given arguments.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_GetFlashID()
    {
        OTAService.Instance.otaProgress = 15.0;

        Logger.Debug("4. Detect Flash Brand and Type");
        if (CommonHelper.TryActionRepeat(() => MST_ISPRead_ID() >= 4, 10, 177) == false)
        {
            Logger.Debug("wait for ready");
            return Constant.ErrorCode.Fail_OTAFlow_MST_ISPRead_ID;
        }

        Logger.Debug($"[MTKScalerFlashID]FlashID = 0x{MTKScalerFlashID:X}");

        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// The scaler-side protection is lifted here; flash status-register protection is handled later
    /// in OTAFlow_ClearData.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_DisableWriteProtect()
    {
        OTAService.Instance.otaProgress = 18.0;

        Logger.Debug("Disable Write Protect");
        if (DisableWriteProtect() == false)
        {
            Logger.Debug("DisableWriteProtect = FALSE");
            return Constant.ErrorCode.Fail_OTAFlow_DisableFlashHardwareWriteProtection;
        }

        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ExtraAction()
    {
        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// Erases the image range after clearing flash status protection. Status 1 is always saved and
    /// status 2 only for new-series chips. On older chips OriginalStatus2 keeps whatever it held
    /// before, which is harmless because MST_ISPWriteSR ignores sr2 for them.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_ClearData()
    {
        OTAService.Instance.otaProgress = 20.0;
        Logger.Debug("5.Erase");

        Logger.Debug("A. Read SPI flash status register setting value and keep it");
        if (IsNewSeries)
        {
            OriginalStatus2 = MST_ISPReadStatus2();
            Logger.Debug(
                $"[MTK_ISP_FLOW] OriginalStatus2 = {OriginalStatus2}({Convert.ToString(OriginalStatus2, 2).PadLeft(8, '0')})");
        }

        // Saved before the 0x00 write below, so OTAFlow_ExitISP can restore the original
        // protection.
        OriginalStatus1 = MST_ISPReadStatus1();
        Logger.Debug(
            $"[MTK_ISP_FLOW] OriginalStatus1 = {OriginalStatus1}({Convert.ToString(OriginalStatus1, 2).PadLeft(8, '0')})");

        OTAService.Instance.otaProgress = 21.0;

        Logger.Debug("B. Write 0x00 to status register to disable write protect in flash");
        // Clears the status bytes so erase and program are not blocked; MST_ISPWriteSR does its
        // own write enable for each write.
        MST_ISPWriteSR(0x00, 0x00);
        MST_ISPWriteDisable();

        OTAService.Instance.otaProgress = 22.0;

        Logger.Debug("C. Wait for flash ready");
        // Polls status 1 until its lowest bit reads clear; every erase, program and status write
        // is followed by this wait.
        if (CheckRegisterState() == false) return Constant.ErrorCode.Fail_ISPFlow_CheckRegisterState;

        OTAService.Instance.otaProgress = 23.0;

        if (IsNewSeries)
        {
            Logger.Debug("[MTK_ISP_FLOW] Check SRP0 & SRP1");
            // New-series chips must show status-2 bit 0 and status-1 bit 7 both clear after the
            // 0x00 write, or the erase is refused.
            if (CommonHelper.TryActionRepeat(() => CheckLowestBit(MST_ISPReadStatus2()) == false, ScalerMTKConstant.RepeatCount, ScalerMTKConstant.TimeoutReadState) == false)
            {
                Logger.Debug("Check SRP1(S8) Fail");
                return Constant.ErrorCode.Fail_ISPFlow_CheckWriteProtect;
            }

            if (CommonHelper.TryActionRepeat(() => CheckHighestBit(MST_ISPReadStatus1()) == false, ScalerMTKConstant.RepeatCount, ScalerMTKConstant.TimeoutReadState) == false)
            {
                Logger.Debug("Check SRP0(S7) Fail");
                return Constant.ErrorCode.Fail_ISPFlow_CheckWriteProtect;
            }

            OTAService.Instance.otaProgress = 24.0;
        }

        Logger.Debug("D. Erase");
        // This write enable is followed by another one inside ISP_ProgramErase before each of its
        // commands.
        if (MST_ISPWriteEnable() == false)
        {
            Logger.Debug("MST_ISPWriteEnable = FALSE");
            return Constant.ErrorCode.Fail_OTAFlow_WriteEnable;
        }

        // On failure the flash may already be partly erased, and no status restore is done on this
        // path.
        if (ISP_ProgramErase() == false)
        {
            Logger.Debug("ISP_ProgramErase = FALSE");
            return Constant.ErrorCode.Fail_OTAFlow_ISP_ProgramErase;
        }

        OTAService.Instance.otaProgress = 25.0;

        Logger.Debug("E. Wait for flash ready");
        if (CheckRegisterState() == false) return Constant.ErrorCode.Fail_ISPFlow_CheckRegisterState;

        OTAService.Instance.otaProgress = 30.0;

        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// Performs no blank check; it only advances the progress value and reports success.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_CheckClearResult()
    {
        Logger.Debug("6. Blanking Check(Ignore)");
        OTAService.Instance.otaProgress = 60.0;

        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// Programming then verification; a verify failure is reported separately from a program
    /// failure so the caller can tell them apart.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_ProgramData()
    {
        OTAService.Instance.otaProgress = 30.0;

        Logger.Debug("7. Program");
        
        if (ISP_ChipProgram() == false)
            return Constant.ErrorCode.Fail_OTAFlow_ISP_Program;

        Logger.Debug("8. Verify");
        OTAService.Instance.otaProgress = 65.0;
        // Reads every byte back and compares it with ProgramData, stopping at the first mismatch.
        if (ISP_VerifyCheck() == false) return Constant.ErrorCode.Fail_OTAFlow_ISP_VerifyCheck;

        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// Restores the saved status bytes before leaving ISP mode, and always reports success because
    /// neither call's result is checked.
    /// </summary>
    Constant.ErrorCode IScaler.OTAFlow_ExitISP()
    {
        Logger.Debug("9. Write Protect");
        MST_ISPWriteSR(OriginalStatus1, OriginalStatus2);

        Logger.Debug("10. Exit ISP Mode");
        MST_ExitIspMode();

        OTAService.Instance.otaProgress = 100.0;

        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ActionAfterExitISP()
    {
        return Constant.ErrorCode.Success;
    }

    #endregion

    #region internal method

    /// <summary>
    ///     Enters the isp mode.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    internal bool EnterISPMode()
    {
        // A 32-byte buffer is used for every transfer in this interface; only the first Length
        // bytes are sent.
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = (byte)'M';
        pData[2] = (byte)'S';
        pData[3] = (byte)'T';
        pData[4] = (byte)'A';
        pData[5] = (byte)'R';
        
        // The same entry sequence is sent twice; the second send's result is the return value, and
        // a failed first send stops early.
        if (I2CWrite_SP(pData, 6) == false) return false;
        return I2CWrite_SP(pData, 6);
    }

    /// <summary>
    ///     Configures the GPIO.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    internal bool ConfigureGPIO()
    {
        // Both modes must be entered before the channel and bus commands below take effect; a
        // failure in either aborts with false.
        if (Entry_SerialDebugMode() == false) return false;
        if (Enter_SingleStepMode() == false) return false;

        // The pattern with IgnoreCase finds the first character that is neither a digit nor a
        // letter; the name is cut there, so "MT9700-XY" becomes "MT9700". A null name is treated
        // as empty and matches nothing.
        Match match = Regex.Match(ScalerName ?? string.Empty, @"[^\dA-Z]", RegexOptions.IgnoreCase);
        string st = ScalerName ?? string.Empty;
        Logger.Debug("[DisableWriteProtect] st = " + st);

        if (match.Success)
        {
            st = ScalerName[..match.Index];
            Logger.Debug("[DisableWriteProtect][match] st = " + st);
        }

        // Only MT9700 and MT9701 get the channel 3 setup; every other name goes straight to
        // MST_IICBusCtrl.
        if (Regex.IsMatch(st, @"(MT9700)|(MT9701)", RegexOptions.IgnoreCase))
        {
            if (I2C_Channel_3_Config() == false) return false;
        }

        if (MST_IICBusCtrl() == false) return false;

        return true;
    }

    /// <summary>
    ///     Disables the write protect.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    internal bool DisableWriteProtect()
    {
        // 若未获取到 scalerType，则使用默认方法
        if (string.IsNullOrEmpty(ScalerName))
        {
            // An empty or null name falls back to the same default GPIO routine used for unmatched
            // names.
            Logger.Debug("[DisableWriteProtect] 未获取 scalerType，将使用默认方法");
            return DisableWriteProtect_Default();
        }

        // The same cut as in ConfigureGPIO, so suffix anchors below test the last character before
        // any separator; "TSUMabcV_1" becomes "TSUMabcV" and takes the V branch.
        Match match = Regex.Match(ScalerName, @"[^\dA-Z]", RegexOptions.IgnoreCase);
        string st = ScalerName;
        Logger.Debug("[DisableWriteProtect] st = " + st);

        if (match.Success)
        {
            st = ScalerName[..match.Index];
            Logger.Debug("[DisableWriteProtect][match] st = " + st);
        }

        // Tests run in order and the first match wins. MST9U and the MT98xx/MT97xx names match
        // anywhere in the cut name, while the TSUM patterns need the given letter as the last
        // character.
        if (Regex.IsMatch(st, @"(MST9U)|(TSUM\w+G$)|(MT9700)|(MT9701)|(MT9800)|(MT9802)|(MT9810)|(MT9811)",
                RegexOptions.IgnoreCase))
            return DisableWriteProtect_0426_0428();

        if (Regex.IsMatch(st, @"(TSUM\w+C$)|(TSUM\w+D$)", RegexOptions.IgnoreCase))
        {
            return DisableWriteProtect_0226_0228();
        }

        if (Regex.IsMatch(st, @"TSUM\w+2$", RegexOptions.IgnoreCase))
        {
            return DisableWriteProtect_0202_0203();
        }

        if (Regex.IsMatch(st, @"TSUM\w+V$", RegexOptions.IgnoreCase))
        {
            return DisableWriteProtect_1B26_1B28_1_2();
        }

        if (Regex.IsMatch(st, @"TSUM\w+B$", RegexOptions.IgnoreCase))
        {
            return DisableWriteProtect_1B26_1B28_0();
        }

        // MST8556 matches anywhere in the cut name, and TSUM needs a trailing U. Both use bit 7
        // rather than bit 0 of the 0x0200/0x0201 pair.
        if (Regex.IsMatch(st, @"(MST8556)|(TSUM\w+U$)", RegexOptions.IgnoreCase))
        {
            return DisableWriteProtect_0200_0201_7();
        }

        // scalerType 未匹配任何已知规则，所有 DWP 方法均不适用，使用默认
        Logger.Debug($"[DisableWriteProtect] scalerType {ScalerName} 不匹配任何已知 scaler，将尝试默认方法");
        // Reached when no pattern matches; this makes the default routine the catch-all for
        // unknown scalers.
        return DisableWriteProtect_Default();
    }

    /// <summary>
    /// Read-modify-write of the GPIO pair through MST_ReadScalerReg and MST_WriteScalerReg. Only
    /// the last write's result is returned; read results are not checked.
    /// </summary>
    private bool DisableWriteProtect_Default()
    {
            byte ReadData;

            // Example: a read of 0x3A becomes 0x3B after OR with RegAddrCtrlBit, so only bit 0
            // changes.
            ReadData = MST_ReadScalerReg(GPIOOutRegAddrH, GPIOOutRegAddrL);
            Logger.Debug($"[DisableWriteProtect_] Read Data (0) : {ReadData:X2}.");
            ReadData |= RegAddrCtrlBit;
            Logger.Debug($"[DisableWriteProtect_] Write Data (0) : {ReadData:X2}.");
            MST_WriteScalerReg(GPIOOutRegAddrH, GPIOOutRegAddrL, ReadData);

            ReadData = MST_ReadScalerReg(GPIOEnableRegAddrH, GPIOEnableRegAddrL);
            Logger.Debug($"[DisableWriteProtect_] Read Data (1) : {ReadData:X2}.");
            // Example: 0x0F becomes 0x0E; the unchecked cast keeps the complement in byte range.
            ReadData &= unchecked((byte)~RegAddrCtrlBit);
            Logger.Debug($"[DisableWriteProtect_] Write Data (1) : {ReadData:X2}.");
            return MST_WriteScalerReg(GPIOEnableRegAddrH, GPIOEnableRegAddrL, ReadData);
    }

    /// <summary>
    /// Sends payload bytes after a 0xB2 prefix in one _SP write. Null returns false, and more than
    /// 0x1F bytes returns false, so prefix plus payload always fits the 32-byte buffer.
    /// </summary>
    private bool I2CWrite_DWP(params byte[] ucValue)
    {
        if (ucValue == null)
        {
            Logger.Debug($"[I2CWrite_DWP] | FATAL | I2CWrite parameter is null!");
            return false;
        }

        if (ucValue.Length > 0x1f)
        {
            Logger.Debug($"[I2CWrite_DWP] | FATAL | I2CWrite bytes {ucValue} over than 0x{0x1f:X2}.");
            return false;
        }

        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        Array.Copy(ucValue, 0, pData, 1, ucValue.Length);

        return I2CWrite_SP(pData, (ushort)(ucValue.Length + 1));
    }

    /// <summary>
    /// Reads one byte from 0xB3; the out value is taken from the buffer even when the read reports
    /// failure.
    /// </summary>
    private bool I2CRead_DWP(out byte ucReadValue)
    {
        byte[] pData = new byte[32];

        bool ret = I2CRead_SP(pData, 0xb3, 1);
        ucReadValue = pData[0];
        return ret;
    }

    /// <summary>
    /// Same register pair and bit changes as DisableWriteProtect_Default. Here each step goes
    /// through I2CWrite_DWP/I2CRead_DWP, and the first failed transfer returns false. A three-byte
    /// 0x10-prefixed write selects the register, the next read returns its value, and a four-byte
    /// write stores the new value.
    /// </summary>
    private bool DisableWriteProtect_0426_0428()
    {
        byte SendBuffData;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x04, 0x26 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_MST9U_series_TSUMxxxG_series] Read Data (0) : {SendBuffData:X2}.");
        // Example: 0x80 read becomes 0x81 before being written back to 0x0426.
        SendBuffData |= RegAddrCtrlBit;
        Logger.Debug(
            $"[DisableWriteProtect_MST9U_series_TSUMxxxG_series] Write Data (0) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x04, 0x26, SendBuffData }) == false)
            return false;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x04, 0x28 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_MST9U_series_TSUMxxxG_series] Read Data (1) : {SendBuffData:X2}.");
        // Example: 0x03 read from 0x0428 becomes 0x02.
        SendBuffData &= unchecked((byte)~RegAddrCtrlBit);
        Logger.Debug(
            $"[DisableWriteProtect_MST9U_series_TSUMxxxG_series] Write Data (1) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x04, 0x28, SendBuffData }) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Same select/read/write pattern as DisableWriteProtect_0426_0428, applied to the
    /// 0x0226/0x0228 pair with bit 0.
    /// </summary>
    private bool DisableWriteProtect_0226_0228()
    {
        byte SendBuffData;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x26 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxC_series_TSUMxxxD_series] Read Data (0) : {SendBuffData:X2}.");
        SendBuffData |= RegAddrCtrlBit;
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxC_series_TSUMxxxD_series] Write Data (0) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x26, SendBuffData }) == false)
            return false;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x28 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxC_series_TSUMxxxD_series] Read Data (1) : {SendBuffData:X2}.");
        SendBuffData &= unchecked((byte)~RegAddrCtrlBit);
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxC_series_TSUMxxxD_series] Write Data (1) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x28, SendBuffData }) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Same pattern on the adjacent 0x0202/0x0203 pair with bit 0.
    /// </summary>
    private bool DisableWriteProtect_0202_0203()
    {
        byte SendBuffData;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x02 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxx2_series] Read Data (0) : {SendBuffData:X2}.");
        SendBuffData |= RegAddrCtrlBit;
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxx2_series] Write Data (0) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x02, SendBuffData }) == false)
            return false;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x03 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxx2_series] Read Data (1) : {SendBuffData:X2}.");
        SendBuffData &= unchecked((byte)~RegAddrCtrlBit);
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxx2_series Write Data (1) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x03, SendBuffData }) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Same pattern on 0x1B26/0x1B28, but with mask 0x06, so bits 1 and 2 are set and then cleared
    /// instead of bit 0.
    /// </summary>
    private bool DisableWriteProtect_1B26_1B28_1_2()
    {
        byte SendBuffData;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x26 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxV_series] Read Data (0) : {SendBuffData:X2}.");
        // Example: 0x01 read becomes 0x07; 0x06 is ORed in, not RegAddrCtrlBit.
        SendBuffData |= 0x06;
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxV_series] Write Data (0) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x26, SendBuffData }) == false)
            return false;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x28 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxV_series] Read Data (1) : {SendBuffData:X2}.");
        // Example: 0x0F becomes 0x09, clearing bits 1 and 2 only.
        SendBuffData &= unchecked((byte)~0x06);
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxV_series] Write Data (1) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x28, SendBuffData }) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Same 0x1B26/0x1B28 pair as the V routine but with bit 0, matching the _0 in its name.
    /// </summary>
    private bool DisableWriteProtect_1B26_1B28_0()
    {
        byte SendBuffData;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x26 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxB_series] Read Data (0) : {SendBuffData:X2}.");
        SendBuffData |= RegAddrCtrlBit;
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxB_series] Write Data (0) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x26, SendBuffData }) == false)
            return false;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x28 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxB_series] Read Data (1) : {SendBuffData:X2}.");
        SendBuffData &= unchecked((byte)~RegAddrCtrlBit);
        Logger.Debug(
            $"[DisableWriteProtect_TSUMxxxB_series] Write Data (1) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x1B, 0x28, SendBuffData }) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Same pattern on 0x0200/0x0201, using bit 7.
    /// </summary>
    private bool DisableWriteProtect_0200_0201_7()
    {
        byte SendBuffData;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x00 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_MST8556_TSUMxxxU_series] Read Data (0) : {SendBuffData:X2}.");
        // Example: 0x12 read becomes 0x92.
        SendBuffData |= 0x80;
        Logger.Debug(
            $"[DisableWriteProtect_MST8556_TSUMxxxU_series] Write Data (0) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x00, SendBuffData }) == false)
            return false;

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x01 }) == false)
            return false;

        if (I2CRead_DWP(out SendBuffData) == false)
            return false;

        Logger.Debug(
            $"[DisableWriteProtect_MST8556_TSUMxxxU_series] Read Data (1) : {SendBuffData:X2}.");
        // 0x7F clears only bit 7; for example, 0x92 becomes 0x12.
        SendBuffData &= 0x7F;
        Logger.Debug(
            $"[DisableWriteProtect_MST8556_TSUMxxxU_series] Write Data (1) : {SendBuffData:X2}.");

        if (I2CWrite_DWP(new byte[] { 0x10, 0x02, 0x01, SendBuffData }) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Undoes ConfigureGPIO's modes in reverse order, then sends two 0x92 commands. Only the final
    /// write's result is returned.
    /// </summary>
    internal bool MST_ExitIspMode()
    {
        Exit_SingleStepMode();
        Exit_SerialDebugMode();

        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x24;
        I2CWrite_SP(pData, 2);

        pData[0] = 0x92;
        pData[1] = 0x12;
        return I2CWrite_SP(pData, 2);
    }

    /// <summary>
    /// Reads the flash ID and returns a size code. A 0x10 write carries the command byte, 0x11
    /// switches to reading, and 0x12 ends the command. Status, enable and erase routines use the
    /// same framing.
    /// </summary>
    internal byte MST_ISPRead_ID()
    {
        byte[] pData = new byte[32];
        byte rltn_value = 0;
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x9F;
        I2CWrite_SP(pData, 3);

        pData[0] = 0x92;
        pData[1] = 0x11;
        I2CWrite_SP(pData, 2);
        // Fixed 77 ms pause between the read request and the read.
        Thread.Sleep(77);

        Array.Clear(pData);
        // The buffer is cleared first, so bytes the read does not fill stay 0.
        I2CRead_SP(pData, 0x93, 32);

        Logger.Debug($"[MST_ISPRead_ID] | INFO | pData = {pData}");

        byte rltn_data = pData[2];
        // Example: bytes 0x12, 0x34, 0x16 give 0x123416. Only the first three of the 32 bytes read
        // are used.
        MTKScalerFlashID = pData[0] << 16 | pData[1] << 8 | pData[2];
        pData[0] = 0x92;
        pData[1] = 0x12;
        I2CWrite_SP(pData, 2);

        // Maps the third ID byte 0x12..0x17 to 1..6. Any other byte returns 0, which
        // OTAFlow_GetFlashID treats as not ready.
        switch (rltn_data)
        {
            case 0x12:
                rltn_value = 1;
                break;
            case 0x13:
                rltn_value = 2;
                break;
            case 0x14:
                rltn_value = 3;
                break;
            case 0x15:
                rltn_value = 4;
                break;
            case 0x16:
                rltn_value = 5;
                break;
            case 0x17:
                rltn_value = 6;
                break;
        }

        return rltn_value;
    }

    /// <summary>
    /// Reads one status byte with command 0x05. I/O results are ignored, and the closing 0x12 write
    /// is sent after the byte is taken from the buffer.
    /// </summary>
    internal byte MST_ISPReadStatus1()
    {
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x05;
        I2CWrite_SP(pData, 3);

        pData[0] = 0x92;
        pData[1] = 0x11;
        I2CWrite_SP(pData, 2);

        I2CRead_SP(pData, 0x93, 1);

        byte rltn_data = pData[0];
        pData[0] = 0x92;
        pData[1] = 0x12;
        I2CWrite_SP(pData, 2);
        return rltn_data;
    }

    /// <summary>
    /// Same framing as MST_ISPReadStatus1 with command 0x35; it is read only for new-series chips
    /// in this flow.
    /// </summary>
    internal byte MST_ISPReadStatus2()
    {
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x35;
        I2CWrite_SP(pData, 3);

        pData[0] = 0x92;
        pData[1] = 0x11;
        I2CWrite_SP(pData, 2);

        I2CRead_SP(pData, 0x93, 1);

        byte rltn_data = pData[0];
        pData[0] = 0x92;
        pData[1] = 0x12;
        I2CWrite_SP(pData, 2);
        return rltn_data;
    }

    /// <summary>
    /// Same framing with command 0x15.
    /// </summary>
    internal byte MST_ISPReadStatus3()
    {
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x15;
        I2CWrite_SP(pData, 3);

        pData[0] = 0x92;
        pData[1] = 0x11;
        I2CWrite_SP(pData, 2);

        I2CRead_SP(pData, 0x93, 1);

        byte rltn_data = pData[0];
        pData[0] = 0x92;
        pData[1] = 0x12;
        I2CWrite_SP(pData, 2);
        return rltn_data;
    }

    /// <summary>
    /// Sends command 0x06 and then the 0x12 close; only the close's result is returned. Erase,
    /// program and status writes each call this first.
    /// </summary>
    internal bool MST_ISPWriteEnable()
    {
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x06;
        I2CWrite_SP(pData, 3);

        pData[0] = 0x92;
        pData[1] = 0x12;
        return I2CWrite_SP(pData, 2);
    }

    /// <summary>
    ///     Disables the isp write.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool MST_ISPWriteDisable()
    {
        // Sends command 0x04; unlike MST_ISPWriteEnable, a failed first write returns false
        // without sending the close.
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x04;
        if (I2CWrite_SP(pData, 3) == false) return false;

        pData[0] = 0x92;
        pData[1] = 0x12;
        return I2CWrite_SP(pData, 2);
    }

    internal bool CheckRegisterState()
    {
        // Each poll reads status 1 again; the wait ends once its lowest bit reads clear, and the
        // repeat count and timeout come from ScalerMTKConstant.
        return CommonHelper.TryActionRepeat(() => CheckLowestBit(MST_ISPReadStatus1()) == false, ScalerMTKConstant.RepeatCount, ScalerMTKConstant.TimeoutReadState);
    }
    
    /// <summary>
    /// Bit 7 test; OTAFlow_ClearData uses it on status 1.
    /// </summary>
    internal static bool CheckHighestBit(byte data)
    {
        return (data & 0x80) == 0x80;
    }

    /// <summary>
    /// Bit 0 test, used for the ready wait and for status 2 in OTAFlow_ClearData.
    /// </summary>
    internal static bool CheckLowestBit(byte data)
    {
        return (data & 0x01) == 0x01;
    }

    /// <summary>
    /// Writes the status bytes in the layout the chip needs. Each write is sent only if its write
    /// enable succeeded, and failures are silent.
    /// </summary>
    internal void MST_ISPWriteSR(byte sr1, byte sr2)
    {
        if (IsNewSeries)
        {
            // This ID gets two separate enabled writes: 0x01 with sr1, then 0x31 with sr2.
            if (MTKScalerFlashID == 13123606)
            {
                if (MST_ISPWriteEnable())
                {
                    byte[] pData = new byte[32];
                    pData[0] = 0x92;
                    pData[1] = 0x10;
                    pData[2] = 0x01;
                    pData[3] = sr1;
                    I2CWrite_SP(pData, 4);

                    pData[0] = 0x92;
                    pData[1] = 0x12;
                    I2CWrite_SP(pData, 2);
                }

                if (MST_ISPWriteEnable())
                {
                    byte[] pData = new byte[32];
                    pData[0] = 0x92;
                    pData[1] = 0x10;
                    pData[2] = 0x31;
                    pData[3] = sr2;
                    I2CWrite_SP(pData, 4);

                    pData[0] = 0x92;
                    pData[1] = 0x12;
                    I2CWrite_SP(pData, 2);
                }
            }
            else
            {
                // Other new-series chips take sr1 and sr2 together in one five-byte 0x01 write.
                if (MST_ISPWriteEnable())
                {
                    byte[] pData = new byte[32];
                    pData[0] = 0x92;
                    pData[1] = 0x10;
                    pData[2] = 0x01;
                    pData[3] = sr1;
                    pData[4] = sr2;
                    I2CWrite_SP(pData, 5);

                    pData[0] = 0x92;
                    pData[1] = 0x12;
                    I2CWrite_SP(pData, 2);
                }
            }
        }
        else
        {
            // Older chips get sr1 only; sr2 is ignored.
            if (MST_ISPWriteEnable())
            {
                byte[] pData = new byte[32];
                pData[0] = 0x92;
                pData[1] = 0x10;
                pData[2] = 0x01;
                pData[3] = sr1;
                I2CWrite_SP(pData, 4);

                pData[0] = 0x92;
                pData[1] = 0x12;
                I2CWrite_SP(pData, 2);
            }
        }
    }
    
    /// <summary>
    ///     MSt the iic bus ctrl.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool MST_IICBusCtrl()
    {
        // Two 0xB2 commands; only the second write's result is returned.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x35;
        I2CWrite_SP(pData, 2);

        pData[0] = 0xb2;
        pData[1] = 0x71;
        return I2CWrite_SP(pData, 2);
    }

    /// <summary>
    ///     From the bank and register is internal read and return.
    /// </summary>
    /// <param name="bank">The bank.</param>
    /// <param name="addr">The adder.</param>
    /// <returns>System.Byte.</returns>
    public byte MST_ReadScalerReg(byte bank, byte addr)
    {
        // A four-byte 0x10 write selects bank and address, then one byte is read from 0xB3. The
        // write and read results are not checked, so the caller always gets a byte.
        byte[] pData = new byte[32];

        pData[0] = 0xB2;
        pData[1] = 0x10;
        pData[2] = bank;
        pData[3] = addr;
        I2CWrite_SP(pData, 4);

        I2CRead_SP(pData, 0xB3, 1);

        return pData[0];
    }

    /// <summary>
    ///     Writes the scaler register from bank, address and value.
    /// </summary>
    /// <param name="bank">The bank.</param>
    /// <param name="addr">The Address.</param>
    /// <param name="val">The Value.</param>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool MST_WriteScalerReg(byte bank, byte addr, byte val)
    {
        // One five-byte write carries bank, address and value together, unlike the separate select
        // and write of the DWP routines.
        byte[] pData = new byte[32];

        pData[0] = 0xB2;
        pData[1] = 0x10;
        pData[2] = bank;
        pData[3] = addr;
        pData[4] = val;

        return I2CWrite_SP(pData, 5);
    }

    internal bool ISP_ChipProgram()
    {
        bool result = true;

        // Progress step per 32-byte chunk. For ProgramSize 0x10000 it is 35 / 2048 ≈ 0.017, so
        // 2048 chunks add about 35 points; additions stop once progress reaches 64.
        float rate = 35f / (ProgramSize / 32);
        byte[] pData = new byte[32];
        // Writes the image in 32-byte chunks grouped into 256-byte pages. Each page gets one write
        // enable and one page-program header, takes eight chunks, and is closed after the chunk at
        // page offset 0xE0 or after the image's last chunk.
        for (uint offset = 0; offset < ProgramSize; offset += 0x20)
        {
            // Page start: a new write enable and a page header carrying the 24-bit address, sent
            // with _S so the data chunks that follow continue the same transfer.
            if (offset % 0x100 == 0)
            {
                if (MST_ISPWriteEnable() == false) return false;

                pData[0] = 0x92;
                pData[1] = 0x10;
                pData[2] = 0x02;
                // Example: base 0x10000 plus offset 0x120 gives address bytes 0x01, 0x01, 0x20.
                pData[3] = (byte)((FWBaseAddrInFlash + offset) >> 16);
                pData[4] = (byte)((FWBaseAddrInFlash + offset) >> 8);
                pData[5] = (byte)((FWBaseAddrInFlash + offset));
                if (I2CWrite_S(pData, 6) == false) return false;
            }

            // ProgramData must hold a full 32 bytes from each chunk offset below ProgramSize, or
            // Array.Copy throws.
            Array.Copy(ProgramData, offset, pData, 0, 0x20);

            if (I2CWrite_nSnP(pData, 0x20) == false) return false;

            // 0xE0 is the eighth chunk of a 256-byte page; a last chunk that ends the image early
            // closes a partial page.
            if (offset % 0x100 == 0xE0 || offset + 0x20 >= ProgramSize)
            {
                if (I2CWrite_P(pData, 0) == false) return false;

                pData[0] = 0x92;
                pData[1] = 0x12;
                if (I2CWrite_SP(pData, 2) == false) return false;

                Thread.Sleep(1);
                if (CheckRegisterState() == false) return false;
            }

            // Progress is checked before adding, so the final value may pass 64 by at most one
            // step.
            if (OTAService.Instance.otaProgress < 64.0)
            {
                OTAService.Instance.otaProgress += rate;
            }

            Logger.Debug($"Program: {100f * offset / ProgramSize}%");
        }

        return result;
    }

    /// <summary>
    /// Sends a whole-flash 0x60 command after a write enable and waits for ready. It then issues a
    /// 0x20 command at each 4 KB step from the base, each with its own write enable and ready wait.
    /// </summary>
    internal bool ISP_ProgramErase()
    {
        if (MST_ISPWriteEnable() == false)
            return false;

        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = 0x10;
        pData[2] = 0x60;
        // The result of this write is not checked; only the ready wait after it can fail the
        // erase.
        I2CWrite_SP(pData, 3);

        if (CheckRegisterState() == false)
            return false;

        uint ClearOffset = 0x1000;  // 4k

        uint offset = 0;
        while (offset < ProgramSize)
        {
            if (MST_ISPWriteEnable() == false)
                return false;

            pData[0] = 0x92;
            pData[1] = 0x10;
            pData[2] = 0x20;
            // The low address byte is forced to 0x00; for example, base 0x10000 plus offset 0x2000
            // gives 0x01, 0x20, 0x00.
            pData[3] = (byte)((FWBaseAddrInFlash + offset) >> 16);
            pData[4] = (byte)((FWBaseAddrInFlash + offset) >> 8);
            pData[5] = 0x00;
            I2CWrite_SP(pData, 6);

            pData[0] = 0x92;
            pData[1] = 0x12;
            I2CWrite_SP(pData, 2);

            // Fixed 47 ms pause per step before ready polling starts.
            Thread.Sleep(47);
            if (CheckRegisterState() == false)
                return false;

            Logger.Debug($"ClearData: {100.0f * offset / ProgramSize}");

            offset += ClearOffset;
        }

        // Example: ProgramSize 0x2800 erases at offsets 0, 0x1000 and 0x2000; the loop then ends
        // with offset 0x3000, and true is returned.
        if (offset >= ProgramSize)
            return true;

        return false;
    }

    /// <summary>
    /// Reads the image back in 1024-byte blocks and compares every byte with ProgramData. It
    /// returns false on the first read failure or mismatch, and true once the whole range has been
    /// read.
    /// </summary>
    internal bool ISP_VerifyCheck()
    {
        bool result = true;
        Logger.Debug("===================== Enter ISP_VerifyCheck ===================");
        Logger.Debug($"DataLength: {32}");
        Logger.Debug($"VerifyCheckSize: {VerifyCheckSize}");
        Logger.Debug($"MonitorDeviceData.ProgramSize: {ProgramSize}");

        // ProgramSize / VerifyCheckSize is integer division; for ProgramSize 0x10000 it is 64
        // blocks, so each block adds 35/64 ≈ 0.55 until progress reaches 99.
        float rate = 35f / (ProgramSize / VerifyCheckSize);
        byte[] pData = new byte[32];

        uint offset, i;
        for (offset = 0; offset < ProgramSize; offset += VerifyCheckSize)
        {
            // Each block begins with command 0x03 and the 24-bit block address, as in
            // ISP_ChipProgram.
            pData[0] = (byte)0x92;
            pData[1] = (byte)0x10;
            pData[2] = (byte)0x03;
            pData[3] = (byte)((FWBaseAddrInFlash + offset) >> 16);
            pData[4] = (byte)((FWBaseAddrInFlash + offset) >> 8);
            pData[5] = (byte)((FWBaseAddrInFlash + offset));
            I2CWrite_SP(pData, 6);

            pData[0] = (byte)0x92;
            pData[1] = (byte)0x11;
            // The _S writes of 0x92 0x11 and then 0x93 start the read transfer that the chunk
            // reads continue.
            I2CWrite_S(pData, 2);

            pData[0] = (byte)0x93;
            I2CWrite_S(pData, 1);

            for (i = 0; i < VerifyCheckSize; i += 32)
            {
                // Stops inside a block at the end of the image. Example: ProgramSize 1056 reads
                // block 0 fully, then one chunk of block 1, and breaks at i = 32.
                if (offset + i >= ProgramSize)
                    break;

                // Chunks before offset 992 in a block use _nSnP; the block's 32nd chunk uses _P. A
                // block cut short by the image end never reaches the _P read and is closed by the
                // _P write below.
                if (i < (VerifyCheckSize - 32))
                {
                    if (I2CRead_nSnP(pData, 0x93, 0x20) == false)
                    {
                        Logger.Debug("+++++ result:false [I2CRead_nSnP] +++++");
                        return false;
                    }
                }
                else
                {
                    if (I2CRead_P(pData, 0x93, 0x20) == false)
                    {
                        Logger.Debug("+++++ result:false [I2CRead_P] +++++");
                        return false;
                    }
                }

                // ProgramData must cover the full 32 bytes of every chunk read, including the last
                // one.
                for (int iIndex = 0; iIndex < 32; iIndex++)
                {
                    if (pData[iIndex].Equals(ProgramData[offset + i + iIndex]) == false)
                    {
                        long Index = offset + i + iIndex;
                        Logger.Debug($"+++++ result:false [pData[{iIndex}] != MonitorDeviceData.ProgramData[{Index}])] +++++");
                        Logger.Debug($"+++++ LoopCunt: {offset} | LoopCunt1: {i} | iIndex: {iIndex} +++++");
                        string st = "MonitorDeviceData.ProgramData = [";
                        for (long i1 = Index; i1 < 32; i1++)
                        {
                            st += ProgramData[i1];
                            st += i1 < 31 ? ", " : "]";
                        }
                        Logger.Debug(st);
                        Logger.Debug($"pData = {pData}");
                        return false;
                    }
                }
            }

            // Closes the block's read transfer, then sends the 0x12 close before the next block's
            // command.
            if (I2CWrite_P(pData, 0) == false)
            {
                Logger.Debug("+++++ result:false [I2CWrite_DataP] +++++");
                return false;
            }

            pData[0] = 0x92;
            pData[1] = 0x12;
            I2CWrite_SP(pData, 2);

            // Continuing the 1056 example: block 1 ends with offset + i = 1056, so the loop stops
            // with true.
            if (offset + i >= ProgramSize)
            {
                Logger.Debug($"+++++ result:true[LoopCunt:{offset}|LoopCunt1:{i}] +++++");
                result = true;
                break;
            }

            if (i != VerifyCheckSize)
            {
                Logger.Debug($"+++++ result:false [LoopCunt1 != VerifyCheckSize] +++++");
                result = false;
                break;
            }

            // Progress is checked before adding, so it may pass 99 by at most one block's step.
            if (OTAService.Instance.otaProgress < 99.0)
            {
                OTAService.Instance.otaProgress += rate;
            }

            Logger.Debug($"Verify: {100.0f * offset / ProgramSize}%");
        }

        Logger.Debug("===================== Exit ISP_VerifyCheck ===================");
        return result;
    }

    /// <summary>
    ///     ISPs the chip blanking check.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool ISP_ChipBlankingCheck()
    {
        // Uses the same block framing as ISP_VerifyCheck and scans each chunk for bytes other than
        // 0xFF. It returns false when a read fails.
        byte[] pData = new byte[32];
        bool result = true;

        for (uint offset = 0; offset < ProgramSize; offset += VerifyCheckSize)
        {
            pData[0] = (byte)0x92;
            pData[1] = (byte)0x10;
            pData[2] = (byte)0x03;
            pData[3] = (byte)((FWBaseAddrInFlash + offset) >> 16);
            pData[4] = (byte)((FWBaseAddrInFlash + offset) >> 8);
            pData[5] = (byte)((FWBaseAddrInFlash + offset) & 0xFF);
            I2CWrite_SP(pData, 6);

            pData[0] = (byte)0x92;
            pData[1] = (byte)0x11;
            I2CWrite_S(pData, 2);

            pData[0] = (byte)0x93;
            I2CWrite_S(pData, 1);

            uint i;
            // i ends at VerifyCheckSize after a full block, so the check after the block passes
            // unless a read fails and returns early.
            for (i = 0; i < VerifyCheckSize; i += 32)
            {
                if (i < VerifyCheckSize - 1)
                {
                    if (I2CRead_nSnP(pData, 0x93, 0x20) == false)
                        return false;
                }
                else
                {
                    if (I2CRead_P(pData, 0x93, 0x20) == false)
                        return false;
                }

                for (int j = 0; j < 32; j++)
                {
                    if (pData[j].Equals((byte)0xFF) == false)
                        break;
                }
            }

            I2CWrite_P(pData, 0);
            pData[0] = (byte)0x92;
            pData[1] = (byte)0x12;
            I2CWrite_SP(pData, 2);

            if (i != VerifyCheckSize)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    ///     Entries the serial debug mode.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool Entry_SerialDebugMode()
    {
        // A fixed five-byte sequence after the 0xB2 prefix; Exit_SerialDebugMode sends the
        // matching single-byte exit.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x53;
        pData[2] = 0x45;
        pData[3] = 0x52;
        pData[4] = 0x44;
        pData[5] = 0x42;

        return I2CWrite_SP(pData, 6);
    }

    /// <summary>
    ///     Enters the single step mode.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool Enter_SingleStepMode()
    {
        // Two 0x10 writes to register pairs c0/c1 and 1f/c1 with 0x53. Exit_SingleStepMode sends
        // the same two writes with 0xFF; a failed first write here returns false.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x10;
        pData[2] = 0xc0;
        pData[3] = 0xc1;
        pData[4] = 0x53;
        if (I2CWrite_SP(pData, 5) == false) return false;

        pData[0] = 0xb2;
        pData[1] = 0x10;
        pData[2] = 0x1f;
        pData[3] = 0xc1;
        pData[4] = 0x53;

        return I2CWrite_SP(pData, 5);
    }

    /// <summary>
    ///     Exits the single step mode.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool Exit_SingleStepMode()
    {
        // Mirrors Enter_SingleStepMode with 0xFF as the last byte; the first write's result is
        // ignored.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x10;
        pData[2] = 0xc0;
        pData[3] = 0xc1;
        pData[4] = 0xff;
        I2CWrite_SP(pData, 5);

        pData[0] = 0xb2;
        pData[1] = 0x10;
        pData[2] = 0x1f;
        pData[3] = 0xc1;
        pData[4] = 0xff;

        return I2CWrite_SP(pData, 5);
    }

    /// <summary>
    ///     Is to be i2c channel 0 config.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool I2C_Channel_0_Config()
    {
        // A chain of 0xB2 commands that stops at the first failed write. Reallocating pData
        // between writes only zeroes bytes beyond the two that are sent.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x80;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData[0] = 0xb2;
        pData[1] = 0x82;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x84;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData[0] = 0xb2;
        pData[1] = 0x51;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x7f;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x37;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x61;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x10;
        pData[2] = 0x10;
        pData[3] = 0x10;
        pData[4] = 0x10;

        return I2CWrite_SP(pData, 5);
    }

    /// <summary>
    ///     Is to be i2c channel 3 config.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool I2C_Channel_3_Config()
    {
        // Called by ConfigureGPIO for MT9700/MT9701. Compared with channel 0 it sends 0x81/0x83
        // first and ends after 0x7F, without the 0x37, 0x61 and register writes.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x81;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData[0] = 0xb2;
        pData[1] = 0x83;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x84;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData[0] = 0xb2;
        pData[1] = 0x51;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x7f;

        return I2CWrite_SP(pData, 2);
    }

    /// <summary>
    ///     Is to be i2c channel 4 config.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool I2C_Channel_4_Config()
    {
        // Like channel 0's first steps but with 0x85 and 0x53 in place of 0x84 and 0x51, ending at
        // 0x7F.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x80;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData[0] = 0xb2;
        pData[1] = 0x82;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x85;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData[0] = 0xb2;
        pData[1] = 0x53;

        if (I2CWrite_SP(pData, 2) == false) return false;
        pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x7f;

        return I2CWrite_SP(pData, 2);
    }

    /// <summary>
    ///     Exits the serial debug mode.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool Exit_SerialDebugMode()
    {
        // Single 0xB2 command that leaves the mode opened by Entry_SerialDebugMode;
        // MST_ExitIspMode calls it after leaving single-step mode.
        byte[] pData = new byte[32];
        pData[0] = 0xb2;
        pData[1] = 0x45;

        return I2CWrite_SP(pData, 2);
    }

    /// <summary>
    ///     MNT the entry isp mode.
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public bool MNT_EntryISPMode()
    {
        // Sends the same six-byte sequence as EnterISPMode but only once.
        byte[] pData = new byte[32];
        pData[0] = 0x92;
        pData[1] = (byte)'M';
        pData[2] = (byte)'S';
        pData[3] = (byte)'T';
        pData[4] = (byte)'A';
        pData[5] = (byte)'R';

        return I2CWrite_SP(pData, 6);
    }

    #endregion internal method

}
