using System;
using System.Text.RegularExpressions;
using System.Threading;
using Zalmenia.MacOTA.Lib.Helper;

namespace Zalmenia.MacOTA.Lib.Model.Scaler;

/// <summary>
///     NTK (Novatek) Scaler 类型
///     包含 NTK ISP 流程: 握手进入 ISP、解锁、读 Flash ID、解除写保护、擦除、按 4 KB 批量烧录并校验页校验和、退出 ISP
/// </summary>
/// <remarks>
/// Commands go to the DDC/CI slave 0x6E as [0x6E, n, command, n-1 arguments, XOR of all bytes
/// before it] and are answered on 0x6F with the command's complement in byte 1. Bulk data and the
/// step status go through the SRAM window at slave 0xB0/0xB1: [0xB0, 0xFF, bank] selects a bank,
/// [0xB0, offset, data…] writes at an offset and [0xB0, offset] followed by a read of 0xB1 reads
/// from it.
/// </remarks>
internal interface INTKScaler : IScaler
{
    public const byte CmdSlaveAddr = 0x6E;
    public const byte CmdReplyAddr = 0x6F;
    public const byte SRAMWriteAddr = 0xB0;
    public const byte SRAMReadAddr = 0xB1;

    /// <summary>
    /// Sub-functions of comMultiFunc: enter ISP (the handshake) and leave it with a reset.
    /// </summary>
    public const byte MultiFuncEnterISP = 0x01;
    public const byte MultiFuncExitISP = 0x00;
    public const int HandShakeTime = 3;

    /// <summary>
    /// SRAM banks of the bulk program: F2 holds the target address, length and the step status
    /// (offset 5: 0x55 done, 0x05 failed), F3 the program mode, D0 the 4 KB data buffer.
    /// </summary>
    public const byte BankParam = 0xF2;
    public const byte BankMode = 0xF3;
    public const byte BankData = 0xD0;
    public const byte StepStatusOffset = 0x05;
    public const byte StepDone = 0x55;
    public const byte StepFailed = 0x05;

    /// <summary>
    /// SR1 bits that must read clear before erasing: BP0-BP2 and SRP0.
    /// </summary>
    public const byte SR1ProtectMask = 0x9C;

    internal bool I2CWrite_S(byte[] pData, ushort length);
    internal bool I2CWrite_P(byte[] pData, ushort length);
    internal bool I2CWrite_nSnP(byte[] pData, ushort length);
    internal bool I2CWrite_SP(byte[] pData, ushort length);
    internal bool I2CRead_P(byte[] pData, byte slaveAddr, ushort length);
    internal bool I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length);
    internal bool I2CRead_S(byte[] pData, byte slaveAddr, ushort length);
    internal bool I2CRead_SP(byte[] pData, byte slaveAddr, ushort length);

    NTKISPParam Param { get; set; }
    int FWBaseAddrInFlash { get; set; }
    ushort DualImageBank { get; }
    string ScalerName { get; }
    uint ProgramSize { get; }
    byte[] ProgramData { get; }

    #region implement IScaler

    Constant.ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP()
    {
        Logger.Debug("=================== NTK ISP Flow Start ===================");
        Param = new NTKISPParam();
        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_EnterISP()
    {
        OTAService.Instance.otaProgress = 5.0;

        Logger.Debug("1. HandShake & Get MCU ID");
        if (CommonHelper.TryActionRepeat(() =>
            {
                T_HandShake(HandShakeTime);
                return T_ISPStatusReply();
            }, 10, 10) == false)
        {
            Logger.Debug("T_ISPStatusReply = FALSE");
            return Constant.ErrorCode.Fail_OTAFlow_NTK_GetMcuID;
        }

        Logger.Debug($"[{ScalerNTKConstant.Scope}] McuID = 0x{Param.McuID:X4}, BlockFWSeries = {Param.BlockFWSeries}");
        OTAService.Instance.otaProgress = 8.0;

        Logger.Debug("2. Unlock ISP Mode");
        ushort[] table = GetUnlockTable(ScalerName);
        for (int i = 0; i + 1 < table.Length; i += 2)
        {
            if (Cmd_T_SetRegSRAM(table[i], (byte)table[i + 1]) == false)
            {
                Logger.Debug($"Cmd_T_SetRegSRAM(0x{table[i]:X4}) = FALSE");
                return Constant.ErrorCode.Fail_OTAFlow_NTK_SendSpecialCommand;
            }
        }

        OTAService.Instance.otaProgress = 10.0;
        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_GetFlashID()
    {
        OTAService.Instance.otaProgress = 12.0;

        Logger.Debug("3. Get Flash ID");
        // The JEDEC ID (SPI 0x9F) lands in the SPI command buffer and is read back byte by byte.
        byte[] id = new byte[3];
        if (Cmd_T_SPICommand(3, 0x9F) == false)
        {
            return Constant.ErrorCode.Fail_OTAFlow_NTK_GetFlashID;
        }

        for (int i = 0; i < id.Length; i++)
        {
            if (Cmd_T_GetRegSRAM((ushort)(ScalerNTKConstant.SPICmdBufAddr + i), out id[i]) == false)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_GetFlashID;
            }
        }

        // Row 0 is the fallback for embedded or unknown parts; the scan stops at the END row. An
        // ID3 of 0xFF in the table matches any third byte.
        byte index = 0;
        for (byte i = 1; ScalerNTKConstant.FlashIDTable[i].En; i++)
        {
            NTKFlash flash = ScalerNTKConstant.FlashIDTable[i];
            if (flash.ID1 == id[0] && flash.ID2 == id[1] && (flash.ID3 == id[2] || flash.ID3 == 0xFF))
            {
                index = i;
                break;
            }
        }

        Param.FlashIDIndex = index;
        Param.Flash = ScalerNTKConstant.FlashIDTable[index];
        Param.MaxPages = Param.Flash.Page;
        Logger.Debug($"[{ScalerNTKConstant.Scope}] FlashID = {id[0]:X2} {id[1]:X2} {id[2]:X2}, {Param.Flash.Name}");

        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_DisableWriteProtect()
    {
        OTAService.Instance.otaProgress = 15.0;

        Logger.Debug("4. Disable Write Protect");
        // Write enable, then write 0 to status register 1 to clear the block protection.
        if (Cmd_T_SPICommand(0, 0x06) == false || Cmd_T_SPICommand(0, 0x01, 0x00) == false)
        {
            return Constant.ErrorCode.Fail_OTAFlow_NTK_WPEnable;
        }

        if (Cmd_T_SPICommand(1, 0x05) == false || Cmd_T_GetRegSRAM(ScalerNTKConstant.SPICmdBufAddr, out byte sr1) == false)
        {
            return Constant.ErrorCode.Fail_OTAFlow_NTK_BlockProtect;
        }

        Logger.Debug($"[{ScalerNTKConstant.Scope}] SR1 = 0x{sr1:X2}");
        if ((sr1 & SR1ProtectMask) != 0)
        {
            return Constant.ErrorCode.Fail_ISPFlow_NTK_CheckSR1;
        }

        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ExtraAction()
    {
        // The image is taken page by page; ProgramSize is a whole number of KB, so of pages. Each
        // dual-image bank is 64 KiB, as in the MTK flow; bank 1 starts at 0x10000. Set here, since a
        // device's own ActionBeforeEnterISP (RTKNTKDevice) replaces the one above.
        FWBaseAddrInFlash = DualImageBank * Constant.BankSize;
        Param.StartAddr = (ulong)FWBaseAddrInFlash;
        Param.CodePages = (ushort)((ProgramSize + ScalerNTKConstant.PageSize - 1) / ScalerNTKConstant.PageSize);
        if (Param.StartAddr / ScalerNTKConstant.PageSize + Param.CodePages > Param.MaxPages)
        {
            Logger.Debug($"[{ScalerNTKConstant.Scope}] Image of {Param.CodePages} pages at 0x{Param.StartAddr:X} does not fit {Param.MaxPages} pages");
            return Constant.ErrorCode.Fail_ISPFlow_NTK_StartAddress;
        }

        Buffer.BlockCopy(ProgramData, 0, Param.BinFilePageBuffer, 0, Param.CodePages * ScalerNTKConstant.PageSize);
        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ClearData()
    {
        OTAService.Instance.otaProgress = 20.0;

        Logger.Debug("5. Erase");
        // 64 KB blocks where the flash has a block erase and a whole aligned block is left,
        // otherwise 4 KB sectors.
        ulong addr = Param.StartAddr;
        ulong end = Param.StartAddr + (ulong)Param.CodePages * ScalerNTKConstant.PageSize;
        while (addr < end)
        {
            if (Cmd_T_SetExtend(addr / ScalerNTKConstant.PageSize, false) == false)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_SetExtend;
            }

            bool block = Param.Flash.BE64K_Code != 0 && addr % 0x10000 == 0 && end - addr >= 0x10000;
            bool ok = block
                ? Cmd_T_Erase(ScalerNTKConstant.comBlock64KErase, Param.Flash.BE64K_Code, addr, Param.Flash.BE64K_TimeOut)
                : Cmd_T_Erase(ScalerNTKConstant.comBlockErase, Param.Flash.SE_Code, addr, Param.Flash.SE_Time);
            if (ok == false)
            {
                Logger.Debug($"Erase 0x{addr:X} = FALSE");
                return Constant.ErrorCode.Fail_OTAFlow_NTK_Erase;
            }

            addr += block ? 0x10000u : 0x1000u;
        }

        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_CheckClearResult()
    {
        OTAService.Instance.otaProgress = 25.0;

        Logger.Debug("6. Blanking Check");
        // An erased page sums to 512 × 0xFF, kept to 16 bits.
        ushort blank = unchecked((ushort)(0xFF * ScalerNTKConstant.PageSize));
        ushort firstPage = (ushort)(Param.StartAddr / ScalerNTKConstant.PageSize);
        for (int i = 0; i < Param.CodePages; i++)
        {
            if (Cmd_T_GetPageChecksum((ushort)(firstPage + i), out ushort checksum) == false)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_PageChecksum;
            }

            if (checksum != blank)
            {
                Logger.Debug($"Page 0x{firstPage + i:X4} Not Blank: 0x{checksum:X4}");
                return Constant.ErrorCode.Fail_OTAFlow_NTK_Erase;
            }
        }

        OTAService.Instance.otaProgress = 30.0;
        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ProgramData()
    {
        OTAService.Instance.otaProgress = 30.0;

        Logger.Debug("7. Program");
        int bulks = (Param.CodePages + ScalerNTKConstant.BulkPages - 1) / ScalerNTKConstant.BulkPages;
        float rate = 65f / bulks;
        byte[] bulkBuffer = new byte[ScalerNTKConstant.BulkSize];
        for (int page = 0; page < Param.CodePages; page += ScalerNTKConstant.BulkPages)
        {
            ulong addr = Param.StartAddr + (ulong)page * ScalerNTKConstant.PageSize;
            if (Cmd_T_SetExtend(addr / ScalerNTKConstant.PageSize, false) == false)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_SetExtend;
            }

            // Pages past the image are sent erased (0xFF), so they stay as the erase left them.
            for (int i = 0; i < ScalerNTKConstant.BulkPages; i++)
            {
                for (int j = 0; j < ScalerNTKConstant.PageSize; j++)
                {
                    bulkBuffer[i * ScalerNTKConstant.PageSize + j] = page + i < Param.CodePages ? Param.BinFilePageBuffer[page + i, j] : (byte)0xFF;
                }
            }

            Constant.ErrorCode ret = Cmd_T_BulkProgram(addr, bulkBuffer);
            if (ret != Constant.ErrorCode.Success)
            {
                Logger.Debug($"Bulk Program 0x{addr:X} = {ret}");
                return ret;
            }

            if (OTAService.Instance.otaProgress < 95.0)
            {
                OTAService.Instance.otaProgress += rate;
            }

            Logger.Debug($"Program: {100f * page / Param.CodePages}%");
        }

        // Dual-image parts that set their tag addresses get the other image's tag cleared and
        // this one's marked valid.
        if (Param.DualFwEnable && Param.ValidTagAddress != Param.InvalidTagAddress)
        {
            ushort invalidPage = (ushort)(Param.InvalidTagAddress / ScalerNTKConstant.PageSize);
            if (Cmd_T_ClearTag(invalidPage, invalidPage) == false)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_ClearTag;
            }

            if (Cmd_T_SetExtend((ulong)Param.ValidTagAddress / ScalerNTKConstant.PageSize, false) == false
                || Cmd_T_WriteOne(Param.ValidTagAddress, ScalerNTKConstant.TAG_VALID) == false)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_WriteValidFlag;
            }
        }

        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ExitISP()
    {
        OTAService.Instance.otaProgress = 98.0;

        Logger.Debug("8. Exit ISP Mode");
        // The scaler resets on this command, so no reply is read.
        if (Cmd_T_Send(ScalerNTKConstant.comMultiFunc, MultiFuncExitISP) == false)
        {
            return Constant.ErrorCode.Fail_OTAFlow_NTK_ExitISP;
        }

        OTAService.Instance.otaProgress = 100.0;
        return Constant.ErrorCode.Success;
    }

    Constant.ErrorCode IScaler.OTAFlow_ActionAfterExitISP()
    {
        return Constant.ErrorCode.Success;
    }

    #endregion

    #region T protocol

    /// <summary>
    /// Sends the enter-ISP command time times.
    /// </summary>
    internal void T_HandShake(int time)
    {
        for (int i = 0; i < time; i++)
        {
            Cmd_T_Send(ScalerNTKConstant.comMultiFunc, MultiFuncEnterISP);
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Reads the ISP status; reply bytes 1 and 2 are the MCU ID, high byte first.
    /// </summary>
    internal bool T_ISPStatusReply()
    {
        var data_buffer = new byte[32];
        if (I2CRead_SP(data_buffer, CmdReplyAddr, 3) == false)
        {
            return false;
        }

        Param.McuID = (ushort)(data_buffer[1] << 8 | data_buffer[2]);
        return true;
    }

    /// <summary>
    /// Value read by comGetRegSRAM; 0 when the read fails or the ACK is not ~0x87.
    /// </summary>
    internal byte T_GetRegSRAMReply()
    {
        var data_buffer = new byte[32];
        if (I2CRead_SP(data_buffer, CmdReplyAddr, 3) == false)
        {
            return 0;
        }

        if ((data_buffer[1] ^ ScalerNTKConstant.comGetRegSRAM) != 0xFF)
        {
            return 0;
        }

        return data_buffer[2];
    }

    internal bool T_SetExtendAddrReply()
    {
        return T_Reply(ScalerNTKConstant.comSetExtendAddr);
    }

    /// <summary>
    /// A reply is valid only when byte 1 is the complement of checkCode.
    /// </summary>
    internal bool T_Reply(byte checkCode)
    {
        var data_buffer = new byte[32];
        if (I2CRead_SP(data_buffer, CmdReplyAddr, 2) == false)
        {
            return false;
        }

        return (data_buffer[1] ^ checkCode) == 0xFF;
    }

    /// <summary>
    /// Reply of comGetChecksum: the ACK ~0x36, then the 16-bit page checksum, high byte first.
    /// </summary>
    internal bool T_GetPageChecksumReply(out ushort checksum)
    {
        checksum = 0;
        var data_buffer = new byte[32];
        if (I2CRead_SP(data_buffer, CmdReplyAddr, 4) == false)
        {
            return false;
        }

        if ((data_buffer[1] ^ ScalerNTKConstant.comGetChecksum) != 0xFF)
        {
            return false;
        }

        checksum = (ushort)(data_buffer[2] << 8 | data_buffer[3]);
        return true;
    }

    /// <summary>
    /// Reads one byte of the SRAM window at the offset last written.
    /// </summary>
    internal bool T_GetStepChecksum(out ushort stepChecksum)
    {
        stepChecksum = 0;
        var data_buffer = new byte[32];
        if (I2CRead_SP(data_buffer, SRAMReadAddr, 1) == false)
        {
            return false;
        }

        stepChecksum = data_buffer[0];
        return true;
    }

    /// <summary>
    /// Sends the 4096 bytes of bulkBuffer into the data bank, 32 bytes per frame.
    /// </summary>
    internal bool T_WriteData(byte[] bulkBuffer)
    {
        byte[] cmdBuff = new byte[34];
        for (int w_addr = 0; w_addr < ScalerNTKConstant.BulkSize; w_addr += 32)
        {
            cmdBuff[0] = SRAMWriteAddr;
            cmdBuff[1] = 0x00;
            Array.Copy(bulkBuffer, w_addr, cmdBuff, 2, 32);
            if (I2CWrite_SP(cmdBuff, (ushort)cmdBuff.Length) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Erases the sector holding the tag at page startAddr.
    /// </summary>
    internal bool Cmd_T_ClearTag(ulong page, ushort startAddr)
    {
        if (Cmd_T_SetExtend(page, false) == false)
        {
            return false;
        }

        return Cmd_T_Erase(ScalerNTKConstant.comBlockErase, Param.Flash.SE_Code, (ulong)startAddr * ScalerNTKConstant.PageSize, Param.Flash.SE_Time);
    }

    /// <summary>
    /// Sets the extend address, the flash address bits above 24, for the given page.
    /// </summary>
    internal bool Cmd_T_SetExtend(ulong page, bool fe2pMode)
    {
        byte extend = (byte)((page * ScalerNTKConstant.PageSize) >> 24);
        if (Cmd_T_Send(ScalerNTKConstant.comSetExtendAddr, extend, (byte)(fe2pMode ? 1 : 0)) == false)
        {
            return false;
        }

        return T_SetExtendAddrReply();
    }

    internal bool Cmd_T_GetPageChecksum(ushort page, out ushort checksum)
    {
        checksum = 0;
        if (Cmd_T_Send(ScalerNTKConstant.comGetChecksum, (byte)(page >> 8), (byte)page) == false)
        {
            return false;
        }

        return T_GetPageChecksumReply(out checksum);
    }

    /// <summary>
    /// Frames a command as [0x6E, n, command and arguments, XOR of all bytes before it].
    /// </summary>
    private bool Cmd_T_Send(params byte[] cmd)
    {
        byte[] frame = new byte[cmd.Length + 3];
        frame[0] = CmdSlaveAddr;
        frame[1] = (byte)cmd.Length;
        Array.Copy(cmd, 0, frame, 2, cmd.Length);
        frame[^1] = frame.CalcChecksum(frame.Length - 1);
        return I2CWrite_SP(frame, (ushort)frame.Length);
    }

    private bool Cmd_T_SetRegSRAM(ushort addr, byte value)
    {
        if (Cmd_T_Send(ScalerNTKConstant.comSetRegSRAM, (byte)(addr >> 8), (byte)addr, value) == false)
        {
            return false;
        }

        return T_Reply(ScalerNTKConstant.comSetRegSRAM);
    }

    private bool Cmd_T_GetRegSRAM(ushort addr, out byte value)
    {
        value = 0;
        if (Cmd_T_Send(ScalerNTKConstant.comGetRegSRAM, (byte)(addr >> 8), (byte)addr) == false)
        {
            return false;
        }

        value = T_GetRegSRAMReply();
        return true;
    }

    /// <summary>
    /// Runs one SPI command on the flash; readLength bytes of its answer are left in the SPI
    /// command buffer (SPICmdBufAddr).
    /// </summary>
    private bool Cmd_T_SPICommand(byte readLength, params byte[] spi)
    {
        byte[] cmd = new byte[spi.Length + 2];
        cmd[0] = ScalerNTKConstant.comSPICmd;
        cmd[1] = readLength;
        Array.Copy(spi, 0, cmd, 2, spi.Length);
        if (Cmd_T_Send(cmd) == false)
        {
            return false;
        }

        return T_Reply(ScalerNTKConstant.comSPICmd);
    }

    /// <summary>
    /// Erases at addr with the flash's own erase opcode and waits up to timeout ms for the ACK.
    /// </summary>
    private bool Cmd_T_Erase(byte command, byte spiCode, ulong addr, int timeout)
    {
        if (Cmd_T_Send(command, spiCode, (byte)(addr >> 16), (byte)(addr >> 8), (byte)addr) == false)
        {
            return false;
        }

        int tries = timeout / 10 + 1;
        while (tries-- > 0)
        {
            if (T_Reply(command))
            {
                return true;
            }

            Thread.Sleep(10);
        }

        return false;
    }

    private bool Cmd_T_WriteOne(ulong addr, byte value)
    {
        if (Cmd_T_Send(ScalerNTKConstant.comWriteOne, (byte)(addr >> 16), (byte)(addr >> 8), (byte)addr, value) == false)
        {
            return false;
        }

        return T_Reply(ScalerNTKConstant.comWriteOne);
    }

    /// <summary>
    /// Writes the bank-select frame [0xB0, 0xFF, bank].
    /// </summary>
    private bool Cmd_T_SelectBank(byte bank)
    {
        return I2CWrite_SP(new byte[] { SRAMWriteAddr, 0xFF, bank }, 3);
    }

    /// <summary>
    /// Programs 8 pages (4 KB) at startAddr: address and length into bank F2, the mode into bank
    /// F3, the data into bank D0, then the program command. The step status is polled, and each
    /// page checksum read back must match the data sent.
    /// </summary>
    private Constant.ErrorCode Cmd_T_BulkProgram(ulong startAddr, byte[] bulkBuffer)
    {
        if (Cmd_T_SelectBank(BankParam) == false
            || I2CWrite_SP(new byte[]
            {
                SRAMWriteAddr, 0x00,
                (byte)(startAddr >> 16), (byte)(startAddr >> 8), (byte)startAddr,
                (byte)(ScalerNTKConstant.BulkSize >> 8), unchecked((byte)ScalerNTKConstant.BulkSize), 0x00
            }, 8) == false
            || Cmd_T_SelectBank(BankMode) == false
            || I2CWrite_SP(new byte[] { SRAMWriteAddr, 0xE2, ScalerNTKConstant.comGetRegSRAM }, 3) == false
            || Cmd_T_SelectBank(BankData) == false
            || T_WriteData(bulkBuffer) == false
            || Cmd_T_Send(0xB5, 0xF0, 0x0F, 0x6E, 0x91, 0x13, 0xEC) == false
            || Cmd_T_SelectBank(BankParam) == false)
        {
            return Constant.ErrorCode.Fail_OTAFlow_NTK_BulkProgram;
        }

        // Polls every 20 ms; an SE_Time of 104 gives 100 polls.
        int unTimeOut = (Param.Flash.SE_Time + 96) / 2;
        while (true)
        {
            if (I2CWrite_SP(new byte[] { SRAMWriteAddr, StepStatusOffset }, 2) == false
                || T_GetStepChecksum(out ushort stepStatus) == false
                || stepStatus == StepFailed)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_BulkProgram;
            }

            if (stepStatus == StepDone)
            {
                break;
            }

            if (--unTimeOut <= 0)
            {
                return Constant.ErrorCode.Fail_OTAFlow_NTK_BulkProgram;
            }

            Thread.Sleep(20);
        }

        for (int i = 0; i < ScalerNTKConstant.BulkPages; i++)
        {
            ushort pageChecksum = 0;
            for (int j = 0; j < ScalerNTKConstant.PageSize; j++)
            {
                pageChecksum += bulkBuffer[i * ScalerNTKConstant.PageSize + j];
            }

            ushort page = (ushort)((startAddr + (ulong)i * ScalerNTKConstant.PageSize) / ScalerNTKConstant.PageSize);
            if (Cmd_T_GetPageChecksum(page, out ushort checksumRead) == false || checksumRead != pageChecksum)
            {
                Logger.Debug($"Page 0x{page:X4} Checksum 0x{checksumRead:X4} != 0x{pageChecksum:X4}");
                return Constant.ErrorCode.Fail_OTAFlow_NTK_PageChecksum;
            }
        }

        return Constant.ErrorCode.Success;
    }

    /// <summary>
    /// The unlock table is chosen by the scaler name the monitor reports (e.g. "NT68500"); names
    /// of no listed family use the NT68283 table.
    /// </summary>
    private static ushort[] GetUnlockTable(string scalerName)
    {
        string name = scalerName ?? string.Empty;
        if (Regex.IsMatch(name, "(68370)|(68380)")) return ScalerNTKConstant.NT68370_380Table;
        if (Regex.IsMatch(name, "(NT\\w*810)|(NT\\w*870)", RegexOptions.IgnoreCase)) return ScalerNTKConstant.NT810_870Table;
        if (Regex.IsMatch(name, "68390")) return ScalerNTKConstant.NT68390_Table;
        if (Regex.IsMatch(name, "68500")) return ScalerNTKConstant.NT68500_Table;
        if (Regex.IsMatch(name, "68100")) return ScalerNTKConstant.NT68100_Table;
        return ScalerNTKConstant.NT_Table;
    }

    #endregion
}
