/*
 * Updates a scaler's SPI flash over I2C through default interface methods; the implementing class
 * supplies the I2CWrite, I2CRead and I2CReadAndCheck calls, GetBootFlagAddress and the flash
 * properties. By the progress values they set, the OTAFlow steps go from entering ISP and reading
 * a four-byte flash ID, through lifting hardware then software write protection, erasing the
 * boot-flag sector, and erasing, writing and CRC-checking each 64 KB block, to writing the boot
 * flag, restoring software protection and resetting. BootFlagAddress and DetectedFlashType must be
 * filled before the steps that read them. Most sequences stop at the first failed bus call,
 * leaving earlier writes applied.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Reflection.Metadata;

namespace Zalmenia.MacOTA.Lib.Model.Scaler
{
    /// <summary>
    /// The members without bodies are what an implementing class must provide, and every other
    /// member has a default body built on them. Default interface bodies are reached through an
    /// IRTKScaler or IScaler reference, not through the implementing class's own type, and the
    /// OTAFlow members implement IScaler explicitly.
    /// </summary>
    internal interface IRTKScaler : IScaler
    {
        /// <summary>
        /// Each value is a flash ID as DetectFlashType assembles it: DetectedFlashType bytes 0 to 3
        /// joined big-endian, so MX25V1606F corresponds to the bytes C2 20 15 14. Being private and
        /// nested, the enum is read only by GetBytesOfDisableFlashHardwareWriteProtection.
        /// </summary>
        private enum FlashType : uint
        {
            GD25Q80    = 0xC8401413,
            MX25L32XX  = 0xC2201615,
            MX25V1606F = 0xC2201514,
        }

        // 根据Flash型号，获取 Flash寄存器 和 值。 用于关闭SPI Flash硬件写保护 或者 开启SPI Flash硬件写保护
        private static (bool, byte, byte) GetBytesOfDisableFlashHardwareWriteProtection(byte[] detectedFlashType)
        {
            {   // 处理参数传入不正确时，返回默认值。
                // A missing or wrong-length ID cannot be matched, so the method falls back to the
                // pair 0x29, 0x19, which is also what an unlisted ID gets below.
                if (detectedFlashType == null || detectedFlashType.Length != 4)
                {
                    Logger.Debug("由于 detectedFlashType 不正确，将返回默认值 (true, 0x29, 0x19)");
                    return (true, 0x29, 0x19);
                }
            }

            // Joins the four bytes big-endian: C2 20 16 15 gives 0xC2201615, the MX25L32XX value.
            // Each byte is promoted to int before shifting, so a top byte of 0x80 or more makes a
            // negative int, which the uint cast in the default unchecked context turns back into
            // the same bit pattern.
            uint detectedFlashTypeValue = (uint)(detectedFlashType[0] << 24) + (uint)(detectedFlashType[1] << 16) + (uint)(detectedFlashType[2] << 8) + (uint)detectedFlashType[3];
            // Starts as two zero bytes; the returned flag is true only if a branch below replaced
            // both with nonzero values, which every case of the switch does.
            byte[] falseBytes = new byte[2];

            // Enum.TryParse takes a string, so the ID goes in as decimal text. A numeric string
            // parses even when it names no member, so an unlisted ID still enters the switch and
            // takes the default case rather than the else branch.
            if (Enum.TryParse(detectedFlashTypeValue.ToString(), out FlashType flashType))
            {
                // Maps each known ID to the two selector values that
                // DisableFlashHardwareWriteProtection_ later writes to 0xF4. The pairs match ones
                // hard-coded in chip routines: 0x29/0x19 in the RTD2785/RTD2775 routine, 0x64/0x54
                // in the RTD2798 group routine and 0x12/0x02 in the RTD27x8R routine.
                switch (flashType)
                {
                    case FlashType.MX25V1606F: // 0xC2201514
                        {
                            falseBytes[0] = 0x29;
                            falseBytes[1] = 0x19;
                        }
                        break;
                    case FlashType.MX25L32XX: // 0xC2201615
                        {
                            falseBytes[0] = 0x64;
                            falseBytes[1] = 0x54;
                        }
                        break;
                    case FlashType.GD25Q80: // 0xC8401413
                        {
                            falseBytes[0] = 0x12;
                            falseBytes[1] = 0x02;
                        }
                        break;
                    // IDs parsed from a number outside the three members land here and get the
                    // same 0x29, 0x19 pair as MX25V1606F.
                    default:
                        {
                            falseBytes[0] = 0x29;
                            falseBytes[1] = 0x19;
                        }
                        break;
                }
            }
            else
            {
                // Reached only if TryParse rejects the text; the result is the same fallback pair
                // as for a bad argument.
                Logger.Debug("由于 detectedFlashType 不正确，将返回默认值 (true, 0x29, 0x19)");
                return (true, 0x29, 0x19);
            }

            // Returns the flag with the two bytes; GD25Q80, for example, yields (true, 0x12,
            // 0x02). The caller stops with an error code when the flag is false.
            return (falseBytes[0] != 0x00 && falseBytes[1] != 0x00, falseBytes[0], falseBytes[1]);
        }

        // 根据TypeListDoc.xml文件数据修改，用于生成一个 CRC8 校验码。
        private byte CRC8(byte[] buffer, int iBeginAddr, uint iEndAddr_NotInclude)
        {
            // Starts at zero and is never inverted at the end; the bit loop below gives the same
            // result as the common CRC-8 with polynomial 0x07, no reflection and no final XOR, so
            // a single byte 0x01 yields 0x07 and an empty range yields 0.
            byte crc = 0;

            // Covers buffer[iBeginAddr] up to but not including iEndAddr_NotInclude; the int index
            // and the uint end are compared after both widen to long, so an end of 65536 stops at
            // index 65535. WriteData passes one 64 KB block of ProgramData per call, e.g. 65536 to
            // 131072 for the second block.
            for (int iAddr = iBeginAddr; iAddr < iEndAddr_NotInclude; iAddr++)
            {
                // Walks the data byte's bits from 0x80 down to 0x01; halving 0x01 gives 0, which
                // ends the loop after exactly eight passes.
                for (byte i = 0x80; i != 0x00; i = (byte)(i / 2))
                {
                    // Shifts the CRC left by one and, if the bit shifted out was 1, folds in the
                    // polynomial 0x07; the byte casts drop the ninth bit.
                    if ((crc & 0x80) != 0)
                    {
                        crc = (byte)(crc * 2);
                        crc = (byte)(crc ^ 0x07);
                    }
                    else
                    {
                        crc = (byte)(crc * 2);
                    }

                    // Folds in 0x07 again when the current data bit is 1, so when both the
                    // outgoing CRC bit and the data bit are 1 the two XORs cancel. Example for the
                    // byte 0x80: the first bit gives 0x07, five clear bits shift it to 0xE0, and
                    // the last two bits, both with the top CRC bit set, give 0xC7 and then 0x89.
                    if ((buffer[iAddr] & i) != 0)
                    {
                        crc = (byte)(crc ^ 0x07);
                    }
                }
            }

            // WriteData compares this value with the CRC the chip reports for the same block.
            return crc;
        }

        /// <summary>
        /// Every call in this interface puts the register number first and its data after it, as in
        /// I2CWrite(0x6F, 0x80); the array form used by WriteData and WriteBootFlag_ sends 0x70
        /// followed by a run of flash data bytes. All callers treat false as a failed step and
        /// stop.
        /// </summary>
        internal bool I2CWrite(params byte[] ucValue);

        /// <summary>
        /// Callers read only readData[0], so a successful call must deliver at least one byte; on
        /// false they return before touching readData.
        /// </summary>
        internal bool I2CRead(byte ucValue, out byte[] data);

        /// <summary>
        /// Called with a register, a value, an expected result and a timeout; this interface passes
        /// timeouts of 3, 10 and 30, the 30 only for block erase and CRC reads, and treats false as
        /// a failed step.
        /// </summary>
        internal bool I2CReadAndCheck(byte ucValue, byte checkValue, byte checkResult = 0, double timeout = 3d);

        /// <summary>
        /// 检测到的Flash类型（4字节）
        /// </summary>
        byte[] DetectedFlashType { get; set; }

        /// <summary>
        /// Boot Flag 地址
        /// </summary>
        int BootFlagAddress { get; set; }

        /// <summary>
        /// Data Bank 起始 Block
        /// </summary>
        ushort DualImageBank { get; }

        /// <summary>
        /// Scaler名称
        /// </summary>
        string ScalerName { get; }
        
        /// <summary>
        /// Bin文件实际的Program部分，该长度为 1 MB。
        /// </summary>
        public uint ProgramSize { get; }
        
        /// <summary>
        /// Bin文件实际的Program部分，长度总计1M Bytes
        /// </summary>
        public byte[] ProgramData { get;}

        /// <summary>
        /// 每次写入数据的最大长度
        /// </summary>
        int MaxWriteDataLength { get; }

        /// <summary>
        /// Must set BootFlagAddress. OTAFlow_ActionBeforeEnterISP calls it and logs the result, and
        /// EraseBootFlagSector, WriteBootFlag and WriteBootFlag_ act on the address only when it is
        /// above zero and DualImageBank is nonzero. DualImageBank is also the first block WriteData
        /// programs.
        /// </summary>
        internal void GetBootFlagAddress();

        /// <summary>
        /// Scaler App进入ISP模式之前相关动作流程
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP()
        {
            Logger.Debug("===== OTAFlow_ActionBeforeEnterISP =====");
            // Each OTAFlow step writes fixed progress values: 5 here, then 10, 15 and 18, 20 and
            // 22, 28, 30 and 65, 95 and 100 in the later steps, with WriteData adding a share per
            // block after the 30.
            OTAService.Instance.otaProgress = 5;
            // Fills BootFlagAddress, which OTAFlow_ClearData and OTAFlow_ProgramData read later
            // through EraseBootFlagSector and WriteBootFlag; with the address at zero or below,
            // both skip their boot-flag work.
            GetBootFlagAddress();
            Logger.Debug($"RTK-Scaler Boot Flag Address: 0x{BootFlagAddress:X}");
            // Returns Success whatever address was found, so an unusable address shows up only as
            // skipped boot-flag steps later.
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 让Scaler进入ISP模式
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_EnterISP()
        {
            OTAService.Instance.otaProgress = 10;
            // Any of the six bus steps in EnterISP failing maps to the single code
            // Fail_OTAFlow_EnterISP, so the caller cannot tell which step failed.
            if(!EnterISP())
            {
                return Constant.ErrorCode.Fail_OTAFlow_EnterISP;
            }
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 读取并检测Scaler FlashID
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_GetFlashID()
        {
            OTAService.Instance.otaProgress = 15;

            Logger.Debug("===== OTAFlow_GetFlashID =====");

            Logger.Debug($"SetDefaultValue...");
            // SetDefaultValue runs first, and its failure ends the step before the flash ID is
            // read; its register writes are not read back.
            if (!SetDefaultValue())
            {
                return Constant.ErrorCode.Fail_OTAFlow_SetDefaultValue;
            }
            OTAService.Instance.otaProgress = 18;
            Logger.Debug($"SetDefaultValue Passed");

            Logger.Debug($"DetectFlashType...");
            // Fills DetectedFlashType, which the generic hardware-unprotect routine in the next
            // step maps to register selectors. A failure here ends the step, and any bytes read
            // before the failure stay in DetectedFlashType.
            if(!DetectFlashType())
            {
                return Constant.ErrorCode.Fail_OTAFlow_DetectFlashType;
            }
            Logger.Debug($"DetectFlashType Passed");

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 解除Scaler Flash写保护
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_DisableWriteProtect()
        {
            OTAService.Instance.otaProgress = 20;

            Logger.Debug($"DisableFlashHardwareWriteProtection...");
            // Hardware protection is lifted before software protection, and the hardware routine's
            // own error code is passed through unchanged, so callers see whether an I2CWrite,
            // I2CRead or false-bytes code applied.
            var errCode = DisableFlashHardwareWriteProtection();
            if(errCode != Constant.ErrorCode.Success)
            {
                return errCode;
            }
            OTAService.Instance.otaProgress = 22;
            Logger.Debug($"DisableFlashHardwareWriteProtection Passed");

            Logger.Debug($"DisableFlashSoftwareWriteProtection...");
            // Sends the same command as EnableFlashSoftwareWriteProtection but with 0x00 in
            // register 0x64 instead of 0xFF; OTAFlow_ExitISP later sends the 0xFF form.
            if(!DisableFlashSoftwareWriteProtection())
            {
                return Constant.ErrorCode.Fail_OTAFlow_DisableFlashSoftwareWriteProtection;
            }
            Logger.Debug($"DisableFlashSoftwareWriteProtection Passed");

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// Scaler OTA特殊处理
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_ExtraAction()
        {
            // No extra work for this chip family: always Success, with no bus traffic.
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 清楚Scaler BinFile Data Bank区域
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_ClearData()
        {
            OTAService.Instance.otaProgress = 28;

            Logger.Debug($"ClearData...");
            // Erases and CRC-checks only the sector that holds the boot flag; the data blocks are
            // erased one by one inside WriteData. When DualImageBank is 0 or BootFlagAddress is
            // not positive, nothing is erased.
            var errCode = EraseBootFlagSector();
            if(errCode == Constant.ErrorCode.Success)
            {
                Logger.Debug($"ClearData Passed");
            }

            // Returns EraseBootFlagSector's code as is, including Success for the skipped case.
            return errCode; 
        }

        /// <summary>
        /// 检查Scaler Bin文件数据是否清楚⼲净
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_CheckClearResult()
        {
            // Always Success; the erase results are checked elsewhere, by EraseBootFlagSector's
            // CRC compare and by WriteData's 0xDE check after each block erase.
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 向Scaler写入MTK Bin文件数据
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_ProgramData()
        {
            OTAService.Instance.otaProgress = 30;

            // --- write data
            Logger.Debug($"WriteData...");
            // WriteData erases, writes and CRC-checks every block from DualImageBank on, raising
            // progress as it goes, and returns the code of its first failing step.
            var errCode = WriteData();
            if (errCode != Constant.ErrorCode.Success)
            {
                return errCode;
            }
            Logger.Debug($"WriteData Passed");
            // Sets progress to 65 after the block loop, whatever value the per-block increments
            // reached.
            OTAService.Instance.otaProgress = 65;

            // --- 写入 Boot Flag，用于切换Client Bank区域.
            Logger.Debug($"WriteBootFlag...");
            // The boot flag is written only after every block passed its CRC check, since any
            // WriteData failure returns above; WriteBootFlag skips the write under the same
            // single-bank condition as EraseBootFlagSector.
            errCode = WriteBootFlag();
            if (errCode != Constant.ErrorCode.Success)
            {
                return errCode;
            }
            Logger.Debug($"WriteBootFlag Passed");

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 让Scaler退出进入ISP模式
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_ExitISP()
        {
            OTAService.Instance.otaProgress = 95;
            Logger.Debug($"EnableFlashSoftwareWriteProtection...");
            // Restores software write protection with 0xFF in register 0x64; failure maps to
            // Fail_OTAFlow_EnableFlashSoftwareProtection.
            if (!EnableFlashSoftwareWriteProtection())
            {
                return Constant.ErrorCode.Fail_OTAFlow_EnableFlashSoftwareProtection;
            }
            Logger.Debug($"EnableFlashSoftwareWriteProtection Passed");

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// Scaler退出ISP模式之后特殊流程，省略升级流程：ac on/off；升级TV软件版本
        /// </summary>
        /// <returns></returns>
        Constant.ErrorCode IScaler.OTAFlow_ActionAfterExitISP()
        {
            Logger.Debug($"Reset...");
            // Reset's result is ignored and progress is set to 100 either way, so this step always
            // reports Success.
            Reset();
            OTAService.Instance.otaProgress = 100;
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 让Scaler进入ISP模式
        /// </summary>
        /// <returns>成功返回 true ， 失败返回 false</returns>
        bool EnterISP()
        {
            // Writes 0x80 to 0x6F and checks 0x6F against 0x80 and 0x80 with timeout 3 before any
            // 0xF4/0xF5 access. ReadFlashData starts with the same write, and ExitISP writes 0x00
            // to the same register.
            if (!I2CWrite(0x6F, 0x80))
            {
                return false;
            }

            if (!I2CReadAndCheck(0x6F, 0x80, 0x80, 3))
            {
                return false;
            }

            // Two selector and data pairs then go through 0xF4 and 0xF5: selector 0x9F gets 0x06
            // and selector 0xA0 gets 0x74. The 0x9F/0x06 pair recurs in
            // DisableFlashHardwareWriteProtection_.
            if (!I2CWrite(0xF4, 0x9F))
            {
                return false;
            }

            if (!I2CWrite(0xF5, 0x06))
            {
                return false;
            }

            if (!I2CWrite(0xF4, 0xA0))
            {
                return false;
            }

            if (!I2CWrite(0xF5, 0x74))
            {
                return false;
            }

            // True only when all six bus steps succeeded; a failure part way leaves the earlier
            // writes applied.
            return true;
        }

        /// <summary>
        /// 让Scaler退出ISP模式
        /// </summary>
        /// <returns></returns>
        bool ExitISP()
        {
            // Writes 0x00 to 0x6F, the register EnterISP set to 0x80.
            if(!I2CWrite(0x6F, 0x00))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 设置一些默认值
        /// </summary>
        /// <returns></returns>
        bool SetDefaultValue()
        {
            // Sixteen fixed register writes in a fixed order, each checked and none read back; the
            // first failure returns false with the earlier values already written. The registers
            // are 0x1B to 0x20, 0x2C to 0x2E, 0x62 and 0x63, 0x6A to 0x6C, 0xED and 0xEE.
            if (!I2CWrite(0x1B, 0x02))
            {
                return false;
            }

            if (!I2CWrite(0x1C, 0x30))
            {
                return false;
            }

            if (!I2CWrite(0x1D, 0x1C))
            {
                return false;
            }

            if (!I2CWrite(0x1E, 0x02))
            {
                return false;
            }

            if (!I2CWrite(0x1F, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x20, 0x1C))
            {
                return false;
            }

            if (!I2CWrite(0x2C, 0x02))
            {
                return false;
            }

            if (!I2CWrite(0x2D, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x2E, 0x1C))
            {
                return false;
            }

            if (!I2CWrite(0x62, 0x06))
            {
                return false;
            }

            if (!I2CWrite(0x63, 0x50))
            {
                return false;
            }

            // 0x6A gets 0x03 here, the value ReadFlashData also writes to it before each byte
            // read.
            if (!I2CWrite(0x6A, 0x03))
            {
                return false;
            }

            if (!I2CWrite(0x6B, 0x0B))
            {
                return false;
            }

            if (!I2CWrite(0x6C, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0xED, 0x88))
            {
                return false;
            }

            // 0xEE gets 0x04; Reset later reads 0xEE and sets bit 1, so if the value is still 0x04
            // it writes 0x06.
            if (!I2CWrite(0xEE, 0x04))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Detect Flash Type，并将得到的类型存入 变量 DetectedFlashTypeString
        /// </summary>
        /// <returns></returns>
        public bool DetectFlashType()
        {
            // --- 工程师后台抄过来第⼀部分
            // -----------------------------
            if (!I2CWrite(0x60, 0x46))
            {
                return false;
            }

            // Each flash command in this interface follows one pattern: an even value goes to
            // 0x60, a command byte to 0x61 and any address to 0x64 to 0x66, then the same value
            // plus one goes to 0x60 and 0x60 is checked against 0x01 and 0x00. Here the pair is
            // 0x46/0x47 with 0x9F in 0x61, checked with the longer timeout of 10.
            if (!I2CWrite(0x61, 0x9F))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0x47))
            {
                return false;
            }

            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 10))
            {
                return false;
            }

            // 工程师后台抄过来第⼀部分中的，“Read Flash value， and save into Attr67, Attr68, Attr69　+　”段代码

            byte[] readData;  	//定义读取数据类型
            // Bytes 0 to 2 of the ID come from registers 0x67, 0x68 and 0x69 after the first
            // command. DetectedFlashType is written into, not replaced, so the implementing class
            // must already hold an array of at least four bytes there.
            if (!I2CRead(0x67, out readData))
            {
                return false;
            }
            DetectedFlashType[0] = readData[0];  //首先读出0x67 的值，存储到‘Attr67’

            Logger.Debug($"[DetectFlashType] | INFO | Read 67 Data (1) : {readData[0]:X2}");

            if (!I2CRead(0x68, out readData))
            {
                return false;
            }
            DetectedFlashType[1] = readData[0];  //其次读出0x68 的值，存储到‘Attr68’

            Logger.Debug($"[DetectFlashType] | INFO | Read 68 Data (2) : {readData[0]:X2}");

            if (!I2CRead(0x69, out readData))
            {
                return false;
            }
            DetectedFlashType[2] = readData[0];  //最后读出0x69 的值，存储到‘Attr69’

            Logger.Debug($"[DetectFlashType] | INFO | Read 69 Data (3) : {readData[0]:X2}");


            // --- 工程师后台抄过来第二部分
            // -----------------------------
            if (!I2CWrite(0x60, 0x5A))
            {
                return false;
            }

            // Second command: pair 0x5A/0x5B with 0xAB in 0x61 and all three address registers
            // zeroed; afterwards register 0x67 supplies the fourth ID byte. The FlashType enum
            // expects C2 20 15 in bytes 0 to 2 and 14 in byte 3 for MX25V1606F.
            if (!I2CWrite(0x61, 0xAB))
            {
                return false;
            }

            if (!I2CWrite(0x64, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x65, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x66, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0x5B))
            {
                return false;
            }

            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 3))
            {
                return false;
            }

            // 工程师后台抄过来第⼆部分中的，“Read Flash value， and value to Attr67 + 3”段代码
            if (!I2CRead(0x67, out readData))
            {
                return false;
            }
            // Byte 3 is stored last; a failure before this point leaves DetectedFlashType holding
            // new bytes next to whatever it held before.
            DetectedFlashType[3] = readData[0];  //读出0x67 的值，存储到‘Attr70’

            Logger.Debug($"[DetectFlashType] | INFO | Read 67 Data (4) : {readData[0]:X2}");

            // True means all four bytes were read; they are not compared with the FlashType list
            // here, which happens only in the generic hardware-unprotect path.
            return true;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection()
        {
            // Chooses a routine by regular expression on ScalerName, the first match winning;
            // matching ignores case and has no anchors, so a pattern may match anywhere in the
            // name. A null or empty name skips matching and uses the generic routine driven by
            // DetectedFlashType.
            if (string.IsNullOrEmpty(ScalerName))
            {
                return DisableFlashHardwareWriteProtection_();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD25\w{2}AR(-CG)?", RegexOptions.IgnoreCase))
            {
                // RTD25 plus any two word characters plus AR, with an optional -CG, such as
                // RTD2556AR-CG. RTD2556R does not fit because the A must follow the two
                // characters; it reaches the RTD25xxR branch.
                return DisableFlashHardwareWriteProtection_RTD25xxAR_CG();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2785)|(RTD2775)", RegexOptions.IgnoreCase))
            {
                // Matches RTD2785 or RTD2775 anywhere in the name, so a longer name such as
                // RTD2775X takes this branch too.
                return DisableFlashHardwareWriteProtection_RTD2785_RTD2775_series();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD27\w8R", RegexOptions.IgnoreCase))
            {
                // Any RTD27 name with one word character then 8R. Because this test comes early,
                // RTD2718R lands here rather than in the RTD2718/RTD2719 branch, and RTD2798R here
                // rather than in the RTD2798 group.
                return DisableFlashHardwareWriteProtection_RTD27x8R_series();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2798)|(RTD2727Q)|(RTD2788M)|(RTD2727LQ)", RegexOptions.IgnoreCase))
            {
                // RTD2727LQ needs its own alternative: the RTD2727Q alternative cannot match it
                // because of the L.
                return DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2718)|(RTD2719)", RegexOptions.IgnoreCase))
            {
                // Reached by RTD2718 and RTD2719 names except RTD2718R, which the RTD27x8R test
                // takes first.
                return DisableFlashHardwareWriteProtection_RTD2718_RTD2719_series();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2721)|(RTD2722-VM-CG)", RegexOptions.IgnoreCase))
            {
                // RTD2722-VM-CG shares the RTD2721 routine; a plain RTD2722 matches none of the
                // patterns and falls through to the generic routine.
                return DisableFlashHardwareWriteProtection_RTD2721_series();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2799(-CG)?)|(RTD2797PM(-CG)?)|(RTD2797UPM(-CG)?)", RegexOptions.IgnoreCase))
            {
                // Accepts RTD2799, RTD2797PM and RTD2797UPM; since the pattern is unanchored, the
                // optional -CG does not change which names match.
                return DisableFlashHardwareWriteProtection_RTD2799_CG_RTD2797PM_CG_RTD2797UPM_CG();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD2738", RegexOptions.IgnoreCase))
            {
                // Any name containing RTD2738 lands here, including RTD2738AM-VS-CG, which this
                // test catches before the RTD27x8AM-VS-CG test below.
                return DisableFlashHardwareWriteProtection_RTD2738_series();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2742)", RegexOptions.IgnoreCase))
            {
                // RTD2742 names, with or without a suffix.
                return DisableFlashHardwareWriteProtection_RTD2742_CG_series();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD27\w8AM-VS-CG", RegexOptions.IgnoreCase))
            {
                // Reached by names such as RTD2728AM-VS-CG; the RTD2738 and RTD2718 forms are
                // taken by earlier tests.
                return DisableFlashHardwareWriteProtection_RTD27x8AM_VS_CG_series();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD2795QT", RegexOptions.IgnoreCase))
            {
                // RTD2795QT names only; a plain RTD2795 matches no pattern and uses the generic
                // routine.
                return DisableFlashHardwareWriteProtection_RTD2795QT_series();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD25\w{2}BR", RegexOptions.IgnoreCase))
            {
                // The BR form cannot match the RTD25xxR pattern below because B follows the two
                // characters, so the order of these two tests does not change the result.
                return DisableFlashHardwareWriteProtection_RTD25xxBR_series();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD25\w{2}R", RegexOptions.IgnoreCase))
            {
                // RTD25 plus two word characters plus R, such as RTD2556R or RTD2556R-CG.
                return DisableFlashHardwareWriteProtection_RTD25xxR_CG();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD2525CR-FS-CG", RegexOptions.IgnoreCase))
            {
                // RTD2525CR-FS-CG reaches this test because none of the RTD25 patterns above fits
                // it: after RTD2525 comes C, not AR, BR or R.
                return DisableFlashHardwareWriteProtection_RTD2525CR_FS_CG();
            }
            else if (Regex.IsMatch(ScalerName, @"(RTD2710)|(RTD2711)", RegexOptions.IgnoreCase))
            {
                // RTD2710 and RTD2711 share one routine.
                return DisableFlashHardwareWriteProtection_RTD2711();
            }
            else if (Regex.IsMatch(ScalerName, @"RTD2723", RegexOptions.IgnoreCase))
            {
                return DisableFlashHardwareWriteProtection_RTD2723();
            }
            else
            {
                // Names matching no pattern use the generic routine, which depends on
                // DetectedFlashType rather than on the name.
                return DisableFlashHardwareWriteProtection_();
            }
        }

        /// <summary>
        /// 最通用的关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_()
        {
            (bool pass, byte firstByte, byte secondByte) = GetBytesOfDisableFlashHardwareWriteProtection(DetectedFlashType);
            // Every path of GetBytesOfDisableFlashHardwareWriteProtection returns a true flag, so
            // this code would come only from a pair with a zero byte. firstByte and secondByte are
            // the selector values written to 0xF4 below, 0x29 and 0x19 for an unknown ID.
            if (!pass)
            {
                // This routine uses the double-underscore error codes throughout, which are named
                // apart from the single-underscore codes of the chip routines.
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__FalseBytes;
            }

            // reg[0]F5 | bit7  | RF2 | DA打开register group  | R | 1 = write to register is used for OSD      | 0-1 | 1
            // reg[0]F5 | Bit43 | RF2 | DA打开register group  | W | 0 = read DA side ; 1 = read O side         | 0-2 | 0

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[2]=0
            // REG(0xF5) 	REG(0xF5)|BIT7	RF2.F4[7]=1
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // 0xF4 takes a selector and 0xF5 then reads or writes the byte it selects; every
            // hardware routine here works this way. The reads in this routine are only logged, and
            // none of them feeds a later write.
            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[2]=0
            // REG(0xF5) 	0x00	RF2.F4[7]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // Writes 0x00 through selector 0x9F; selector 0x00 is then read for the log.
            if (!I2CWrite(0xF5, 0x00))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // set DA_REG_ON = 0
            if (!I2CWrite(0xF4, 0x00))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (2) : {readData[0]:X2}");

            // --- 切换为RBUS，否则wdma unlock无法写入，这⾥切换为直通模式
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x0F)	
            // REG(0xF5) 	REG(0xF5)|0x0F	0x0F配置输⼊滤波器S/HIN0/SOG_M0的2个尖峰脉冲滤波选择
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // Selector 0x0F is read and logged only; nothing is written to it in this routine.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (3) : {readData[0]:X2}");

            // unlock setting
            //直通模式
            // RF2.9F[7:0] 写0x10 暂时关闭DMA_READ(用于解旁路写保护)
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // Two writes through selector 0x9F follow: 0x06, the value EnterISP also writes there,
            // and then 0x10.
            if (!I2CWrite(0xF5, 0x06))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // write register 0xf5f4 0x10 for WDMA Un-lock Start
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // write register 0xf5f4 0x14 for FW Write Status Register Start
            if (!I2CWrite(0xF4, firstByte))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // firstByte picks the byte read here and then set to 0x01; for GD25Q80 that is
            // selector 0x12, for MX25L32XX 0x64.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (4) : {readData[0]:X2}");

            // The selector is written again before the write, so 0xF5 addresses the same byte that
            // was just read; the write is a fixed 0x01, not a changed copy of the value read.
            if (!I2CWrite(0xF4, firstByte))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            if (!I2CWrite(0xF5, 0x01))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // 0xFE goes through selector 0x9F before secondByte is used, the same value most chip
            // routines write before their second target.
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            if (!I2CWrite(0xF4, secondByte))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // secondByte is read, logged and then set to 0x01 the same way; for an unknown ID it
            // is 0x19.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (5) : {readData[0]:X2}");

            if (!I2CWrite(0xF4, secondByte))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            if (!I2CWrite(0xF5, 0x01))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            }

            // Success means every write and read went through; nothing is read back to confirm the
            // 0x01 values.
            return Constant.ErrorCode.Success;	
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD25xxR_CG()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Each access to a target byte is a triplet: selector 0x9F, the value 0x10 through
            // 0xF5, then the target selector 0x28; the byte at 0x28 is then read or written
            // through 0xF5.
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x28))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            // First read of the target; the value stays in readData[0] so that the write below can
            // keep its upper bits.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // The whole triplet is sent again before the write, so the write reaches the same byte
            // that was read.
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x28))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Keeps the upper four bits, clears bits 1 to 3 and sets bit 0: a read of 0x3C becomes
            // 0x31, and 0xA7 becomes 0xA1.
            readData[0] = (byte)((readData[0] & 0xF0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // The second target is reached with 0xFE through selector 0x9F and target selector
            // 0x18.
            if (!I2CWrite(0xF4, 0x18))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // The second read also feeds the log and the bit-0 update below.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x18))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Sets only bit 0 and keeps the rest, since 0xFE keeps bits 1 to 7: 0x3C becomes 0x3D,
            // and 0x3D stays 0x3D.
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // Success after both read-modify-write passes; neither result is read back.
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2711()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Same two-pass read-modify-write, but the first target is selector 0x9B under 0x10
            // and the second is selector 0x3B under 0x22 rather than 0xFE. The RTD2738 routine
            // sends the same selectors and values.
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x9B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2711] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x9B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Keeps the upper four bits of the 0x9B byte, clears bits 1 to 3 and sets bit 0: 0xA7
            // becomes 0xA1.
            readData[0] = (byte)((readData[0] & 0xF0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2711] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x22)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // 0x22 goes through selector 0x9F here, where most other chip routines use 0xFE for
            // their second target.
            if (!I2CWrite(0xF5, 0x22))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x3B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2711] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x22)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x22))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x3B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Sets bit 0 of the 0x3B byte and keeps the other bits.
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2711] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2723()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Both passes use target selector 0x0F, first under 0x10 and then under 0xFE; the
            // RTD2721 routine sends exactly the same register traffic.
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2723] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Keeps only the top three bits and sets bit 0, clearing bits 1 to 4: 0x3C becomes
            // 0x21.
            readData[0] = (byte)((readData[0] & 0xE0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2723] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // Second read of selector 0x0F, this time under 0xFE; only bit 0 of it is changed
            // below.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2723] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // (x & 0xFE) | 1 equals x | 1: 0x20 becomes 0x21.
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2723] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2525CR_FS_CG()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Target selector 0x2F serves both passes, under 0x10 and then under 0xFE, unlike the
            // RTD25xxAR and RTD25xxR routines whose second target differs from the first.
            if (!I2CWrite(0xF4, 0x2F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2525CR_FS_CG] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x2F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // First pass keeps the upper four bits and sets bit 0: 0x3C becomes 0x31.
            readData[0] = (byte)((readData[0] & 0xF0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2525CR_FS_CG] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x2F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2525CR_FS_CG] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x2F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Second pass sets bit 0 of the byte read under 0xFE and keeps the rest.
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2525CR_FS_CG] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD25xxAR_CG()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Targets selector 0x2A under 0x10 and then 0x1A under 0xFE. The second selector is
            // the first minus 0x10, as in the RTD25xxR (0x28, 0x18), RTD2785 (0x29, 0x19),
            // RTD27x8R, RTD2798, RTD2799, RTD2795QT and RTD25xxBR routines.
            if (!I2CWrite(0xF4, 0x2A))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x2A))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Upper four bits kept, bits 1 to 3 cleared, bit 0 set: 0xA7 becomes 0xA1.
            readData[0] = (byte)((readData[0] & 0xF0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x1A))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // The second target is read for the log and for the bit-0 update below.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x1A))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxAR_CG] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2785_RTD2775_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Targets selector 0x29 under 0x10 and then 0x19 under 0xFE, the same selectors the
            // generic routine uses for MX25V1606F and unknown flash IDs.
            if (!I2CWrite(0xF4, 0x29))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2785_RTD2775_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x29))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // 0xF8 keeps bits 3 to 7, so this pass clears bits 1 and 2 and sets bit 0: 0x3C
            // becomes 0x39, and 0xA7 becomes 0xA1.
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2785_RTD2775_series] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x19))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2785_RTD2775_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x19))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // The second pass changes only bit 0.
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2785_RTD2775_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD27x8R_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Target selectors 0x12 then 0x02, with the 0xF8 mask on the first; the generic
            // routine uses the same pair for GD25Q80.
            if (!I2CWrite(0xF4, 0x12))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD27x8R_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x12))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Same 0xF8 rule: 0x3C becomes 0x39.
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD27x8R_series] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x02))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD27x8R_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x02))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD27x8R_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Target selectors 0x64 then 0x54; the generic routine uses this pair for MX25L32XX.
            if (!I2CWrite(0xF4, 0x64))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x64))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // 0xF8 mask on the first byte, and only bit 0 on the second.
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x54))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x54))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD27x8AM_VS_CG_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Only one pass goes through 0xF4/0xF5 here, on selector 0x02 under 0x10, and nothing
            // is logged; the second change is made directly on register 0xE2.
            if (!I2CWrite(0xF4, 0x02))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x02))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Bits 1 and 2 cleared and bit 0 set, as in the other 0xF8 routines: a read of 0xFF
            // becomes 0xF9.
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // Register 0xE2 is read and written directly, with no selector writes in between.
            if (!I2CRead(0xE2, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            // (x & 0xFB) | 4 sets bit 2 and keeps the rest: 0x30 becomes 0x34, and 0x34 stays
            // 0x34.
            readData[0] = (byte)((readData[0] & 0xFB) | 4);
            if (!I2CWrite(0xE2, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2718_RTD2719_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Selector 0x0A under 0x10 gets the 0xF8 update, then register 0xE3 has bit 2 set
            // directly; the RTD27x8AM-VS-CG routine does the same with selector 0x02 and register
            // 0xE2.
            if (!I2CWrite(0xF4, 0x0A))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2718_RTD2719_series Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0A))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2718_RTD2719_series Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // The 0xE3 value is logged both before and after the change, so both appear in the
            // debug log.
            if (!I2CRead(0xE3, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2718_RTD2719_series Read E3 Data (2) : {readData[0]:X2}");
            readData[0] = (byte)((readData[0] & 0xFB) | 4);
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2718_RTD2719_series Write E3 Data (2) : {readData[0]:X2}");
            if(!I2CWrite(0xE3, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2721_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Selector 0x0F for both passes with masks 0xE0 and 0xFE; the register traffic matches
            // the RTD2723 routine.
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2721_series Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // Keeps bits 5 to 7 and sets bit 0: 0xA7 becomes 0xA1, and 0x3C becomes 0x21.
            readData[0] = (byte)((readData[0] & 0xE0) | 1);
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2721_series Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // This second read is not logged, unlike the first; only the value written after it
            // appears in the log.
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x0F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"DisableFlashHardwareWriteProtection_RTD2721_series Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2799_CG_RTD2797PM_CG_RTD2797UPM_CG()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Selector 0x38 under 0x10 gets the 0xF8 mask, then selector 0x28 under 0xFE gets bit
            // 0 set.
            if (!I2CWrite(0xF4, 0x38))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2799_CG_RTD2797PM_CG_RTD2797UPM_CG] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x38))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2799_CG_RTD2797PM_CG_RTD2797UPM_CG] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[1:4]=1111
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x28))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2799_CG_RTD2797PM_CG_RTD2797UPM_CG] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x28))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2799_CG_RTD2797PM_CG_RTD2797UPM_CG] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2738_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Same selectors, values and masks as the RTD2711 routine: 0x9B under 0x10 with 0xF0,
            // then 0x3B under 0x22 with bit 0 set.
            if (!I2CWrite(0xF4, 0x9B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x9B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xF0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x22))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x3B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x22)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x22))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x3B))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2742_CG_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Selector 0x57 serves both passes, first under 0x10 with the 0xE0 mask, then under
            // 0xFE with bit 0 set.
            if (!I2CWrite(0xF4, 0x57))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x57))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Top three bits kept and bit 0 set: a read of 0xFF becomes 0xE1.
            readData[0] = (byte)((readData[0] & 0xE0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x57))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x57))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2738_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD2795QT_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Selector 0x36 under 0x10 with the 0xF8 mask, then 0x26 under 0xFE with bit 0 set.
            if (!I2CWrite(0xF4, 0x36))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2795QT_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x36))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // A read of 0xFF becomes 0xF9.
            readData[0] = (byte)((readData[0] & 0xF8) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2795QT_series] Write F5 Data (1) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x26))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2795QT_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x26))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD2795QT_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 关闭SPI Flash硬件写保护
        /// </summary>
        /// <returns>如果成功，返回 true ；如果失败，返回 false</returns>
        public Constant.ErrorCode DisableFlashHardwareWriteProtection_RTD25xxBR_series()
        {
            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0x10)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // Selector 0x2D under 0x10 with the 0xE0 mask, then 0x1D under 0xFE; 0xE0 clears bit 4
            // as well, which the 0xF0 mask of the RTD25xxAR and RTD25xxR routines keeps.
            if (!I2CWrite(0xF4, 0x2D))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxBR_series] Read F5 Data (1) : {readData[0]:X2}");

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0x10))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x2D))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            // A read of 0x3C becomes 0x21 here, where the 0xF0 routines would give 0x31.
            readData[0] = (byte)((readData[0] & 0xE0) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxBR_series] Write F5 Data (1) : {readData[0]:X2}");

            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            // ADDR	DATA	
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x1D))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            if (!I2CRead(0xF5, out readData))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CRead;
            }
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxBR_series] Read F5 Data (2) : {readData[0]:X2}");

            // ADDR	DATA	
            // REG(0xF4) 	MSA(0x9F)	MSA=RF2.9F[4]=1
            // REG(0xF5) 	MSA(0xFE)	RF2.F4[4]=0
            if (!I2CWrite(0xF4, 0x9F))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF5, 0xFE))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            if (!I2CWrite(0xF4, 0x1D))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }
            readData[0] = (byte)((readData[0] & 0xFE) | 1);
            Logger.Debug($"[DisableFlashHardwareWriteProtection_RTD25xxBR_series] Write F5 Data (2) : {readData[0]:X2}");
            if (!I2CWrite(0xF5, readData[0]))
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection_I2CWrite;
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 解除SPI Flash软件写保护
        /// </summary>
        /// <returns></returns>
        public bool DisableFlashSoftwareWriteProtection()
        {
            // Command pair 0x68/0x69 on register 0x60, with 0x01 in 0x61 and 0x00 in 0x64; the
            // address registers 0x65 and 0x66 are not written.
            if (!I2CWrite(0x60, 0x68))
            {
                return false;
            }

            if (!I2CWrite(0x61, 0x01))
            {
                return false;
            }

            if (!I2CWrite(0x64, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0x69))
            {
                return false;
            }

            // Checks 0x60 against 0x01 and 0x00 with timeout 3, as after the other commands.
            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 3))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Erase 1 block (64KB)
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        public bool EraseBlock(byte blockIndex)
        {
            // The block goes to 0x64 with page and byte 0, so the address is the start of the
            // block: block 0x12 starts at 0x120000.
            if (!I2CWrite(0x64, blockIndex))
            {
                return false;
            }

            if (!I2CWrite(0x65, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x66, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0xB8))
            {
                return false;
            }

            // Command byte 0xD8 inside the 0xB8/0xB9 pair on 0x60; EraseSector differs in writing
            // 0x20 here and a page into 0x65.
            if (!I2CWrite(0x61, 0xD8))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0xB9))
            {
                return false;
            }

            // Timeout 30 here, against 3 for a sector erase.
            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 30))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Erase 1 sector (4KB)
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <param name="sectorIndex"></param>
        /// <returns></returns>
        public bool EraseSector(byte blockIndex, byte sectorIndex)
        {
            if (!I2CWrite(0x64, blockIndex))
            {
                return false;
            }

            // sectorIndex goes into the page register 0x65; EraseBootFlagSector passes page bits
            // masked with 0xF0, such as 0x70.
            if (!I2CWrite(0x65, sectorIndex))
            {
                return false;
            }

            if (!I2CWrite(0x66, 0x00))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0xB8))
            {
                return false;
            }

            if (!I2CWrite(0x61, 0x20))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0xB9))
            {
                return false;
            }

            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 3))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check CRC
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <param name="blockEnd"></param>
        /// <param name="checkValue"></param>
        /// <param name="enableBlockEnd"></param>
        /// <param name="pageIndexStart"></param>
        /// <param name="pageIndexEnd"></param>
        /// <param name="enablePageIndex"></param>
        /// <param name="byteIndexStart"></param>
        /// <param name="byteIndexEnd"></param>
        /// <param name="enableByteIndex"></param>
        /// <returns></returns>
        public bool CheckCRC(byte blockIndex, byte blockEnd = 0x00, byte checkValue = 0xDE, bool enableBlockEnd = false
            , byte pageIndexStart = 0x00, byte pageIndexEnd = 0x00, bool enablePageIndex = false
            , byte byteIndexStart = 0x00, byte byteIndexEnd = 0x00, bool enableByteIndex = false)
        {
            byte crc;

            // ReadCRC does the bus work. With only blockIndex given, the range is that whole block
            // and the expected value is 0xDE, the form WriteData uses right after erasing a block.
            if (!ReadCRC(out crc, blockIndex, blockEnd, enableBlockEnd, pageIndexStart, pageIndexEnd, enablePageIndex, byteIndexStart, byteIndexEnd, enableByteIndex))
            {
                return false;
            }

            // A read failure and a mismatch both give false, so callers cannot tell them apart;
            // WriteData logs the expected value only for its post-write check.
            if(crc != checkValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read CRC
        /// </summary>
        /// <param name="crc"></param>
        /// <param name="blockIndex"></param>
        /// <param name="blockEnd"></param>
        /// <param name="enableBlockEnd"></param>
        /// <param name="pageIndexStart"></param>
        /// <param name="pageIndexEnd"></param>
        /// <param name="enablePageIndex"></param>
        /// <param name="byteIndexStart"></param>
        /// <param name="byteIndexEnd"></param>
        /// <param name="enableByteIndex"></param>
        /// <returns></returns>
        public bool ReadCRC(out byte crc, byte blockIndex, byte blockEnd = 0x00, bool enableBlockEnd = false
            , byte pageIndexStart = 0x00, byte pageIndexEnd = 0x00, bool enablePageIndex = false
            , byte byteIndexStart = 0x00, byte byteIndexEnd = 0x00, bool enableByteIndex = false)
        {
            // crc is 0 on every failure path, since it is set before any bus call.
            crc = 0;

            // The start address goes to 0x64 to 0x66 and the end address to 0x72 to 0x74. With
            // every enable flag false the range is (block, 0x00, 0x00) to (block, 0xFF, 0xFF), one
            // full 64 KB block; EraseBootFlagSector enables pages to narrow it to (block, 0x70,
            // 0x00) to (block, 0x7F, 0xFF) for a flag page of 0x70.
            if (!I2CWrite(0x64, blockIndex))
            {
                return false;
            }

            if (!I2CWrite(0x65, (enablePageIndex == false ? (byte)0x00 : pageIndexStart )))
            {
                return false;
            }

            if (!I2CWrite(0x66, (enableByteIndex == false ? (byte)0x00 : byteIndexStart)))
            {
                return false;
            }

            // With enableBlockEnd false the end block equals the start block, so a range spans
            // several blocks only when the flag is set and blockEnd is larger.
            if (!I2CWrite(0x72, (enableBlockEnd == false ? blockIndex : blockEnd)))
            {
                return false;
            }

            if (!I2CWrite(0x73, (enablePageIndex == false ? (byte)0xFF : pageIndexEnd)))
            {
                return false;
            }

            if (!I2CWrite(0x74, (enableByteIndex == false ? (byte)0xFF : byteIndexEnd)))
            {
                return false;
            }

            byte[] readData;
            // Only bit 2 of 0x6F is changed: the register is read, 0x04 is ORed in and the result
            // written back, so 0x80 becomes 0x84.
            if (!I2CRead(0x6F, out readData))
            {
                return false;
            }
            if (!I2CWrite(0x6F, (byte)((readData[0] & 0xFB) | 0x04)))
            {
                return false;
            }

            // Checks 0x6F against 0x04 and 0x00 with timeout 30 before register 0x75 is read.
            if (!I2CReadAndCheck(0x6F, 0x04, 0x00, 30))
            {
                return false;
            }

            if (!I2CRead(0x75, out readData))
            {
                return false;
            }
            // The single byte from 0x75 is the value CheckCRC compares.
            crc = readData[0];

            return true;
        }

        /// <summary>
        /// 获取时间之差（单位：秒）
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public double GetTimeSpan(DateTime startTime, DateTime endTime)
        {
            // Builds TimeSpans from the raw tick counts, so DateTime.Kind plays no part.
            TimeSpan firstTimeSpan = new TimeSpan(startTime.Ticks);
            TimeSpan twoTimeSpan = new TimeSpan(endTime.Ticks);
            // Duration makes the difference non-negative, so the argument order does not matter.
            TimeSpan ts = firstTimeSpan.Subtract(twoTimeSpan).Duration();
            // Milliseconds divided by 1000: values 25,000,000 ticks apart give 2.5.
            return ts.TotalMilliseconds / 1000.0;
        }

        /// <summary>
        /// 擦除 Boot Flag 所在 Sector。 使用条件必须先通过 GetBootFlagAddress 获取到 Boot Flag 地址。
        /// </summary>
        /// <returns></returns>
        public Constant.ErrorCode EraseBootFlagSector()
        {
            // 如果 Flash 是单 bank 升级，需跳过 erase boot flag 地址的操作
            if ((DualImageBank != 0) && (BootFlagAddress > 0))
            {
                // The block is bits 16 to 23 of the address: 0x1E7080 gives 0x1E.
                byte BootBlockIndex = (byte)(BootFlagAddress >> 16);
                // Page bits 8 to 15 with the low four bits cleared give the first page of the 4 KB
                // sector: 0x1E7080 gives 0x70.
                byte BootSectorIndex = (byte)((BootFlagAddress >> 8) & 0XF0);
                // The same page bits with the low four bits set give the last page; the byte cast
                // drops the block bits, so 0x1E70 | 0x0F = 0x1E7F becomes 0x7F. Pages 0x70 to 0x7F
                // are sixteen 256-byte pages, 4096 bytes.
                byte BootSectorEnd = (byte)((BootFlagAddress >> 8) | 0x0F);
                // The indexes are logged in decimal, e.g. 30, 112 and 127 for the address above.
                Logger.Debug($"OTAFlow : bootFlagAddress EraseSector Start, bootFlagAddress = 0x{BootFlagAddress:X8}" +
                    $"parameters : bootBlockIndex = {BootBlockIndex}, bootSectorIndex = {BootSectorIndex}, bootSectorEnd = {BootSectorEnd}.");
                if (!EraseSector(BootBlockIndex, BootSectorIndex))
                {
                    return Constant.ErrorCode.Fail_OTAFlow_EraseBootFlagSector;
                }

                byte oTAFlowEraseBootFlagBlockIndex = BootBlockIndex;
                byte oTAFlowEraseBootFlagBlockEnd = BootBlockIndex;
                // 0x09 is the CRC this check expects over the erased sector, against 0xDE for a
                // whole erased block.
                byte oTAFlowEraseBootFlagCheckValue = 0x09;
                bool oTAFlowEraseBootFlagEnableBlockEnd = true;
                byte oTAFlowEraseBootFlagPageIndexStart = BootSectorIndex;
                byte oTAFlowEraseBootFlagPageIndexEnd = BootSectorEnd;
                bool oTAFlowEraseBootFlagEnablePageIndex = true;
                byte oTAFlowEraseBootFlagByteIndexStart = 0x00;
                byte oTAFlowEraseBootFlagByteIndexEnd = 0x00;
                bool oTAFlowEraseBootFlagEnableByteIndex = false;
                // The range is one block, pages BootSectorIndex to BootSectorEnd, bytes 0x00 to
                // 0xFF since byte indexing is off; a mismatch gives
                // Fail_OTAFlow_CheckEraseBootFlagCRC.
                if (!CheckCRC(oTAFlowEraseBootFlagBlockIndex, oTAFlowEraseBootFlagBlockEnd, oTAFlowEraseBootFlagCheckValue
                    , oTAFlowEraseBootFlagEnableBlockEnd
                    , oTAFlowEraseBootFlagPageIndexStart, oTAFlowEraseBootFlagPageIndexEnd, oTAFlowEraseBootFlagEnablePageIndex
                    , oTAFlowEraseBootFlagByteIndexStart, oTAFlowEraseBootFlagByteIndexEnd, oTAFlowEraseBootFlagEnableByteIndex))
                {
                    return Constant.ErrorCode.Fail_OTAFlow_CheckEraseBootFlagCRC;
                }
                Logger.Debug("OTAFlow : bootFlagAddress EraseSector Passed.");
            }
            else
            {
                // Single-bank layout or no usable address: nothing is erased and Success is
                // returned.
                Logger.Debug("OTAFlow : no bootFlagAddress to erase.");
            }

            return Constant.ErrorCode.Success;
        }

        // 写⼊MTK Bin文件数据
        public Constant.ErrorCode WriteData()
        {
            // OTAFlow 向TV发送每⼀个Block数据之前，先对该Block进⾏擦除操作

            int blockSize = 64 * 1024; // 块 Block 大小为 64 KB
            // DualImageBank is the first block written, and offset 0 of ProgramData lands at its
            // start; with DualImageBank 0 the image goes to block 0.
            int startBlock = DualImageBank;
            // The block count is ProgramSize divided by 64 KB, rounded down: 0x100000 (1 MB) gives
            // 16, and any tail under 64 KB is not written.
            int endBlock = startBlock + (int)(ProgramSize / blockSize);
            int blockCount = endBlock - startBlock; // 本次更新的 Block 个数
            // Each block gets a share of 64 progress points, 4 for 16 blocks. If ProgramSize is
            // under 64 KB, blockCount is 0, the double division gives infinity without throwing,
            // and the loop below never runs.
            double addProgress = (double)64 / blockCount;
            Logger.Debug($"WriteData : WriteData Start. " +
                $"Parameters : startBlock = " + startBlock.ToString("X2") + ", endBlock = " + endBlock.ToString("X2") + $", blockCount = {blockCount}");

            // MaxWriteDataLength is read once and must be between 1 and 256: 0 would never advance
            // the byte loop, and the value minus one is written as a single byte to 0x71.
            int maxWriteDataLength = MaxWriteDataLength;
            Logger.Debug($"[WriteData] maxWriteDataLength = 0x{MaxWriteDataLength:X}");

            // 每次循环擦除一块Block，再将数据写入这个Block
            for (int iBlockIndex = startBlock; iBlockIndex < endBlock; iBlockIndex++)
            {
                // Each block runs in turn: erase, CRC compare against 0xDE, set 0x6D and 0x71,
                // write 256 pages in chunks, then compare the block's CRC8 with the chip's; the
                // first failure ends the whole write with its code.
                Logger.Debug($"Program: {(iBlockIndex - startBlock)} / {blockCount}");
                // Progress goes up by one share before each block while it is below 99; for 16
                // blocks starting from 30 it reaches 94.
                if(OTAService.Instance.otaProgress < 99)
                {
                    OTAService.Instance.otaProgress += addProgress;
                }
                // 擦除「Data Bank区域」，擦除⼀个Block（64⾏，共计64 Kbytes）
                if (!EraseBlock((byte)iBlockIndex))
                {
                    Logger.Debug($"EraseBlock Failed in WriteData! Parameters : blockIndex = {iBlockIndex.ToString("X2")}");
                    return Constant.ErrorCode.Fail_WriteData_EraseBlock;
                }

                // 检测第一步的CRC是否正确
                if (!CheckCRC((byte)iBlockIndex))
                {
                    Logger.Debug($"EraseBlock CheckCRC Failed in WriteData! Parameters : blockIndex = {iBlockIndex.ToString("X2")}");
                    return Constant.ErrorCode.Fail_WriteData_CheckEraseBlockCRC;
                }

                // 获取 Bank Offset
                if (!I2CWrite(0x6D, 0x02))
                {
                    return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                }

                // enable mcu rw spi data mode
                if (!I2CWrite(0x71, (byte)(maxWriteDataLength - 1)))
                {
                    return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                }

                // ISP命令0x64 blockIndex 开始
                byte[] writeMCUData = new byte[maxWriteDataLength + 1];	//定义写入数据类型
                // Register 0x71 now holds the chunk length minus one (15 for 16-byte chunks), and
                // writeMCUData holds 0x70 plus one chunk, reused for every chunk of this block.
                for (int iPageIndex = 0; iPageIndex <= 255; iPageIndex++)
                {
                    // Chunks start at byte offsets 0, n, 2n and so on below 256 for chunk length
                    // n, so n = 16 gives 16 chunks per page and 4096 per block; each chunk resends
                    // its full block, page and byte address.
                    for (int ucByteIndex = 0; ucByteIndex <= 255; ucByteIndex += maxWriteDataLength)
                    {
                        if (!I2CWrite(0x64, (byte)iBlockIndex))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                        }

                        if (!I2CWrite(0x65, (byte)iPageIndex))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                        }

                        if (!I2CWrite(0x66, (byte)ucByteIndex))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                        }

                        // Before each chunk 0x6F is checked against 0x10 and 0x10; after it 0xA0
                        // is written to 0x6F and 0x6F is checked against 0x20 and 0x00.
                        // WriteBootFlag_ uses the same handshake.
                        if (!I2CReadAndCheck(0x6F, 0x10, 0x10, 3))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CReadAndCheck;
                        }

                        Array.Clear(writeMCUData);
                        // Byte 0 is register 0x70, the register ReadFlashData reads single bytes
                        // from; the chunk follows it.
                        writeMCUData[0] = 0x70;
                        // The source offset is (block - startBlock) * 65536 + page * 256 + byte:
                        // second block, page 3, byte 32 gives 65536 + 768 + 32 = 66336.
                        // ProgramData must hold at least blockCount * 65536 bytes, or Array.Copy
                        // throws.
                        Array.Copy(
                            ProgramData, 
                            (iBlockIndex - startBlock) * 65536 + iPageIndex * 256 + ucByteIndex, 
                            writeMCUData, 
                            1, 
                            maxWriteDataLength);
                        if (!I2CWrite(writeMCUData))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                        }

                        // 0xA0 replaces the whole 0x6F value rather than setting one bit; it holds
                        // the 0x80 EnterISP wrote plus 0x20, the bit checked next.
                        if (!I2CWrite(0x6F, 0xA0))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CWrite;
                        }
                        
                        if (!I2CReadAndCheck(0x6F, 0x20, 0x00, 3))
                        {
                            return Constant.ErrorCode.Fail_WriteData_I2CReadAndCheck;
                        }
                    }
                }

                // 8 bit CRC
		        byte BinCRC = this.CRC8(ProgramData, (iBlockIndex - startBlock) * 65536, (uint)((iBlockIndex - startBlock + 1) * 65536));

                // The chip's CRC over the full written block is compared with BinCRC, the CRC8
                // computed just above over the matching 65536 bytes of ProgramData; for the first
                // block those are bytes 0 to 65535.
                if (!CheckCRC((byte)iBlockIndex, 0x00, BinCRC, false
                    , 0x00, 0x00, false
				    , 0x00, 0x00, false))
                {
                    Logger.Debug($"WriteData CheckCRC Failed! BinCRC = {BinCRC:X2}");
                    return Constant.ErrorCode.Fail_WriteData_CheckWriteDataCRC;
                }
            }

            // Success means every block was erased, written and matched its CRC.
            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 写入 boot flag
        /// </summary>
        /// <returns></returns>
        public bool WriteBootFlag_()
        {
            // 0x6D and 0x71 are set as in WriteData, but 0x71 gets 0x01, so the transfer below
            // carries two data bytes after the 0x70 register byte.
            if (!I2CWrite(0x6D, 0x02))
            {
                return false;
            }

            if (!I2CWrite(0x71, 0x01))
            {
                return false;
            }

            // The defaults of block 0x00, page 0x70 and byte 0x00 stay only when DualImageBank is
            // 0 or BootFlagAddress is not positive; WriteBootFlag calls this method only when both
            // conditions on the address hold, so from there they are always replaced.
            byte BootBlockIndex = 0x00;
            byte BootPageIndex = 0x70;
            byte BootByteIndex = 0x00;
            if ((DualImageBank != 0) && (BootFlagAddress > 0))
            {
                // Splits the address into block, page and byte: 0x1E7080 gives 0x1E, 0x70 and
                // 0x80. The page falls inside the sector EraseBootFlagSector cleared from the same
                // address, pages 0x70 to 0x7F.
                BootBlockIndex = (byte)((BootFlagAddress & 0xFF0000) >> 16);
                BootPageIndex = (byte)((BootFlagAddress & 0xFF00) >> 8);
                BootByteIndex = (byte)(BootFlagAddress & 0xFF);	
            }

            if (!I2CWrite(0x64, BootBlockIndex))
            {
                return false;
            }
            if (!I2CWrite(0x65, BootPageIndex))
            {
                return false;
            }
            if (!I2CWrite(0x66, BootByteIndex))
            {
                return false;
            }

            // Same pre-write check of 0x6F as for each data chunk.
            if (!I2CReadAndCheck(0x6F, 0x10, 0x10, 3))
            {
                return false;
            }

            // Write Boot Flag
            byte[] writeMcuData = new byte[]{ 0x70, 0xAA, 0x55 };
            // Writes the two bytes 0xAA and 0x55 starting at the flag address.
            if (!I2CWrite(writeMcuData))
            {
                return false;
            }
            if (!I2CWrite(0x6F, 0xA0))
            {
                return false;
            }
            if (!I2CReadAndCheck(0x6F, 0x20, 0x00, 3))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 写Boot Flag
        /// </summary>
        /// <returns></returns>
        public Constant.ErrorCode WriteBootFlag()
        {
            // Data Bank单Bank升级，跳过write boot flag
            if ((DualImageBank != 0) && (BootFlagAddress > 0))
            {
                // Same condition as in EraseBootFlagSector, so the flag is written under the
                // condition that made that method erase its sector.
                Logger.Debug($"OTAFlow : WriteBootFlag...");
                if (!WriteBootFlag_())
                {
                    return Constant.ErrorCode.Fail_OTAFlow_WriteBootFlag_;
                }
                Logger.Debug($"OTAFlow : WriteBootFlag_ Passed.");
            }
            else
            {
                // The skipped case still returns Success.
                Logger.Debug($"OTAFlow : no bootFlagAddress to write.");
            }

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// 使能SPI Flash软件写保护
        /// </summary>
        /// <returns></returns>
        public bool EnableFlashSoftwareWriteProtection()
        {
            if (!I2CWrite(0x60, 0x68))
            {
                return false;
            }

            if (!I2CWrite(0x61, 0x01))
            {
                return false;
            }

            // 0xFF in 0x64 is the only difference from DisableFlashSoftwareWriteProtection, which
            // writes 0x00 there.
            if (!I2CWrite(0x64, 0xFF))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0x69))
            {
                return false;
            }

            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 3))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets bit 1 of register 0xEE by read-modify-write and returns true in every case: a
        /// failed read skips the write, and the write's own result is discarded.
        /// </summary>
        public bool Reset()
        {
            byte[] readData;
            if (I2CRead(0xEE, out readData))
            {
                // (x & 0xFD) | 0x02 equals x | 0x02: 0x04, the value SetDefaultValue wrote,
                // becomes 0x06.
                I2CWrite(0xEE, (byte)((readData[0] & 0xFD) | 0x02));
            }

            return true;
        }

        /// <summary>
        /// for test
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public string ReadFlashData(uint start, uint end)
        {
            // Builds a space-separated hex dump of the flash bytes from start to end inclusive,
            // one bus read sequence per byte; a start above end returns an empty string.
            StringBuilder sb = new();
            byte readValue = 0;

            for (uint addr = start; addr <= end; addr++)
            {
                // Splits each address into block, page and byte, using only the low 24 bits:
                // 0x1E7080 reads block 0x1E, page 0x70, byte 0x80.
                byte addr1 = (byte)(addr >> 16);
                byte addr2 = (byte)(addr >> 8);
                byte addr3 = (byte)(addr >> 0);
                if (!ReadFlashData(addr1, addr2, addr3, ref readValue))
                {
                    // On the first failed read the bytes gathered so far are returned with a note
                    // naming the address, such as "(Error occur when read 0x001E7081.) ", and no
                    // later address is tried.
                    sb.Append($"(Error occur when read 0x00{addr1:X2}{addr2:X2}{addr3:X2}.) ");
                    return sb.ToString();
                }
                // Each byte adds two hex digits and a space: reads of 0xFF and 0x00 give "FF 00 ".
                sb.Append($"{readValue:X2} ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// 读取Flash数据
        /// </summary>
        /// <param name="ucBlockIndex"></param>
        /// <param name="PageIndex"></param>
        /// <param name="ByteIndex"></param>
        /// <returns></returns>
        public bool ReadFlashData(byte ucBlockIndex, byte PageIndex, byte ByteIndex, ref byte readValue)
        {
            // Writes 0x80 to 0x6F first, as EnterISP does, then runs a command with pair
            // 0x46/0x47, 0x03 in 0x61 and the address in 0x64 to 0x66; 0x6A is also set to 0x03,
            // the value SetDefaultValue gave it.
            if (!I2CWrite(0x6F, 0x80))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0x46))
            {
                return false;
            }

            if (!I2CWrite(0x61, 0x03))
            {
                return false;
            }

            if (!I2CWrite(0x64, ucBlockIndex))
            {
                return false;
            }

            if (!I2CWrite(0x65, PageIndex))
            {
                return false;
            }

            if (!I2CWrite(0x66, ByteIndex))
            {
                return false;
            }

            if (!I2CWrite(0x6A, 0x03))
            {
                return false;
            }

            if (!I2CWrite(0x60, 0x47))
            {
                return false;
            }

            // Checks 0x60 against 0x01 and 0x00 with timeout 3, then takes the byte from register
            // 0x70.
            if (!I2CReadAndCheck(0x60, 0x01, 0x00, 3))
            {
                return false;
            }

            byte[] readData;  	//定义读取数据类型
            if (!I2CRead(0x70, out readData))
            {
                return false;
            }
            // readValue keeps the value passed in on every failure path, since it is assigned only
            // here.
            readValue = readData[0];
            return true;
        }
    }
}
