/*
 * Drives an NTK scaler behind an RTK hub through RTKAPI HID I2C calls, wrapped in retrying read
 * and write primitives that the reply and data steps build on. Writes take the target address from
 * the first byte of the buffer. Replies are read from CmdReplyAddr or SRAMReadAddr and accepted
 * only when the acknowledge byte is the bitwise complement of the command code.
 * Cmd_T_ClearBulkProgram sends a command sequence, writes a 4 KiB block built from
 * Param.BinFilePageBuffer, polls a status byte and checks page checksums read back against locally
 * computed ones. OTAFlow_ActionBeforeEnterISP sets Param, which the ISP steps here read and fill.
 */
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;
using ErrorCode = Zalmenia.MacOTA.Lib.Constant.ErrorCode;

namespace Zalmenia.MacOTA.Lib.Model.Device.RTK;

/// <summary>
/// RTK-NTK设备类
/// </summary>
public class RTKNTKDevice : RTKHub, INTKScaler {
    public NTKISPParam Param { get; set; } = new NTKISPParam();

    public RTKNTKDevice(RTKHub parent) : base(parent) {
    }

    public int FWBaseAddrInFlash { get; set; }

    /// <summary>
    /// Returns this same object typed as ICommand.
    /// </summary>
    public ICommand Hub => this;

    /// <summary>
    /// The scaler OTA flow runs only when the base update returns Success.
    /// </summary>
    internal override ErrorCode FirmwareUpdate(string binFile) {
        ErrorCode ret = base.FirmwareUpdate(binFile);
        if (ret != ErrorCode.Success) {
            return ret;
        }
        return ((IScaler)this).OTAFlow();
    }

    /// <summary>
    /// Tries up to 10 times, 177 ms apart. The first length bytes of pData go out as the request
    /// buffer and are overwritten by the reply only on success.
    /// </summary>
    bool INTKScaler.I2CRead_SP(byte[] pData, byte slaveAddr, ushort length) {
        byte[] dataBuff = new byte[length];
        Array.Copy(pData, dataBuff, length);        
        bool bState = false;
        int nTimeOutCount = 0;
        while (nTimeOutCount++ < 10) {
            if (!RTKAPI.ReadHIDI2C(0, 0, dataBuff, (byte)length, slaveAddr, 0)) {
                Array.Copy(pData, dataBuff, length);
                Thread.Sleep(177);
                bState = false;
            } else {
                Array.Copy(dataBuff, pData, length);
                bState = true;
                break;
            }
        }
        return bState;
    }

    bool INTKScaler.I2CRead_P(byte[] pData, byte slaveAddr, ushort length) {
        return ((INTKScaler)this).I2CRead_SP(pData, slaveAddr, length);
    }

    bool INTKScaler.I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length) {
        return ((INTKScaler)this).I2CRead_SP(pData, slaveAddr, length);
    }

    bool INTKScaler.I2CRead_S(byte[] pData, byte slaveAddr, ushort length) {
        return ((INTKScaler)this).I2CRead_SP(pData, slaveAddr, length);
    }

    /// <summary>
    /// pData[0] is the target address and the rest is the payload, with length-1 as its count; e.g.
    /// {0xB0, 0xFF, 0xF2} with length 3 sends 0xFF 0xF2 to 0xB0. Makes up to 3 tries, 177 ms apart.
    /// </summary>
    bool INTKScaler.I2CWrite_SP(byte[] pData, ushort length) {
        if (pData == null || pData.Length == 0) {
            return false;
        }
        int TryCount =0;
        while (TryCount++<3) {
            if (RTKAPI.WriteHIDI2C(0, 0, pData[^(pData.Length-1)..], (byte)(length-1), pData[0], 0)) {
                return true;
            }
            Thread.Sleep(177);
        }
        return false;
    }

    bool INTKScaler.I2CWrite_nSnP(byte[] pData, ushort length) {
        return ((INTKScaler)this).I2CWrite_SP(pData, length);
    }

    bool INTKScaler.I2CWrite_P(byte[] pData, ushort length) {
        return ((INTKScaler)this).I2CWrite_SP(pData, length);
    }

    bool INTKScaler.I2CWrite_S(byte[] pData, ushort length) {
        return ((INTKScaler)this).I2CWrite_SP(pData, length);
    }

    void INTKScaler.T_HandShake(int time) {
    }

    /// <summary>
    /// Builds McuID from reply bytes 1 and 2, high byte first, so 0x12 and 0x34 give 0x1234.
    /// </summary>
    bool INTKScaler.T_ISPStatusReply() {
        INTKScaler INTK = this;
        var data_buffer = new byte[32];
        if (!INTK.I2CRead_SP(data_buffer, INTKScaler.CmdReplyAddr, 3))
        {
            return false;
        }
        byte data5A = data_buffer[1];
        byte dataA5 = data_buffer[2];
        Param.McuID = data5A;
        Param.McuID <<= 8;
        Param.McuID |= dataA5;
        return true;
    }

    /// <summary>
    /// Returns 0 both on a failed read and on a bad acknowledge, so a register value of 0 cannot be
    /// told apart from failure.
    /// </summary>
    byte INTKScaler.T_GetRegSRAMReply() {
        var data_buffer = new byte[32];
        if (!((INTKScaler)this).I2CRead_SP(data_buffer, INTKScaler.CmdReplyAddr, 3))
        {
            return 0;
        }
        byte data5A = data_buffer[1];
        byte data = data_buffer[2];
        // Reply byte 1 must be the complement of the command, e.g. command 0x1C expects 0xE3.
        if ((data5A^ScalerNTKConstant.comGetRegSRAM) != 0xFF)
            return 0;
        return data;
    }

    bool INTKScaler.T_SetExtendAddrReply() {
        var data_buffer = new byte[32];
        if (!((INTKScaler)this).I2CRead_SP(data_buffer, INTKScaler.CmdReplyAddr, 3))
        {
            return false;
        }
        byte checkXOR = Convert.ToByte(data_buffer[1] ^ ScalerNTKConstant.comSetExtendAddr);
        if (checkXOR != 0xFF)//芯片ACK异常
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies the same complement check to a 2-byte reply, against the caller's checkCode.
    /// </summary>
    bool INTKScaler.T_Reply(byte checkCode) {
        var data_buffer = new byte[32];
        if (!((INTKScaler)this).I2CRead_SP(data_buffer, INTKScaler.CmdReplyAddr, 2))
        {
            return false;
        }
        byte checkXOR = Convert.ToByte(data_buffer[1] ^ checkCode);
        if (checkXOR != 0xFF)//芯片ACK异常
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reply bytes are acknowledge, checksum high and checksum low, so 0x12 and 0x34 give 0x1234.
    /// checksum stays 0 on any failure.
    /// </summary>
    bool INTKScaler.T_GetPageChecksumReply(out ushort checksum) {
        var data_buffer = new byte[32];
        checksum = 0;
        if (!((INTKScaler)this).I2CRead_SP(data_buffer, INTKScaler.CmdReplyAddr, 4))
        {
            return false;
        }
        byte dataChecksumFB=data_buffer[1];
        byte dataHigherChecksum=data_buffer[2];
        byte dataLowerChecksum=data_buffer[3];
        if ((dataChecksumFB ^ ScalerNTKConstant.comGetChecksum) != 0xFF)//芯片ACK异常
        {
            return false;
        }
        checksum = Convert.ToUInt16(dataHigherChecksum * 0x100 + dataLowerChecksum);
        return true;
    }

    /// <summary>
    /// Reads one status byte from SRAMReadAddr; Cmd_T_ClearBulkProgram treats 0x55 as done and 0x05
    /// as failed.
    /// </summary>
    bool INTKScaler.T_GetStepChecksum(out ushort stepChecksum) {
        stepChecksum = 0;
        var data_buffer = new byte[32];
        if (!((INTKScaler)this).I2CRead_SP(data_buffer, INTKScaler.SRAMReadAddr, 1))
        {
            return false;
        }
        stepChecksum = data_buffer[0];
        return true;
    }

    /// <summary>
    /// bulkBuffer must hold 4096 bytes. They go out as 128 writes of 34 bytes each: 0xB0 as target,
    /// then 0x00, then the next 32 data bytes.
    /// </summary>
    bool INTKScaler.T_WriteData(byte[] bulkBuffer) {
        ushort iWriteLength = 34;
        byte[] cmdBuff=new byte[iWriteLength];
        ushort w_addr = 0;
        INTKScaler iNTK = this;
        for (w_addr =  0; w_addr < 4096; w_addr+= 32)
        {
            byte nTmp=  0;
            cmdBuff[nTmp++] = 0xB0;
            cmdBuff[nTmp++] = 0x00;
            for (byte i = 0; i < 32; i++)
            {
                cmdBuff[i +  nTmp]= bulkBuffer[w_addr + i];
            }
            if (!iNTK.I2CWrite_SP(cmdBuff, iWriteLength)){
                return false;
            }
        }
           
        return true;
    }

    /// <summary>
    /// A startAddr above 0x70 picks 0x70*512 = 0xE000, otherwise 0x60*512 = 0xC000; these are the
    /// same tag addresses OTAFlow_ActionBeforeEnterISP stores in Param.
    /// </summary>
    bool INTKScaler.Cmd_T_ClearTag(ulong page, ushort startAddr) {
        if(!((INTKScaler)this).Cmd_T_SetExtend(page, false))             
        {                                                                  
            return false;                                                      
        }  
        int address = startAddr * 512 > 0x70*512 ? 0x70*512:0x60*512;
        Cmd_T_ClearBulkProgram((ulong)address);
        return true;
    }

    /// <summary>
    /// The steps run strictly in sequence and any failed write ends with false. The target is first
    /// set up, then the data block is written, then a frame is sent to 0x6E. Checksums are read
    /// back only after the status byte reports completion.
    /// </summary>
    private bool Cmd_T_ClearBulkProgram(ulong startAddr)
    {
        byte unBuffer0 = 0;
        byte[] bdata_Buffer = new byte[32];
        ushort[] pageChecksums = new ushort[8];
        ushort checksumTotal = 0;

        for (int i = 0; i < 8; i++)
        {
            pageChecksums[i] = 0;
        }
        INTKScaler NTK = this;
        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0xB0;
        bdata_Buffer[unBuffer0++] = 0xFF;
        bdata_Buffer[unBuffer0++] = 0xF2;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
            return false;
        }

        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0xB0;
        bdata_Buffer[unBuffer0++] = 0x00;
        bdata_Buffer[unBuffer0++] = (byte)((startAddr >> 16) & 0xFF);
        bdata_Buffer[unBuffer0++] = (byte)((startAddr >> 8) & 0xFF);
        bdata_Buffer[unBuffer0++] = (byte)((startAddr) & 0xFF);
        bdata_Buffer[unBuffer0++] = 0x10;
        bdata_Buffer[unBuffer0++] = 0x00;
        bdata_Buffer[unBuffer0++] = 0x00;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
            return false;
        }
        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0xB0;
        bdata_Buffer[unBuffer0++] = 0xFF;
        bdata_Buffer[unBuffer0++] = 0xF3;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
            return false;
        }
            

        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0xB0;
        bdata_Buffer[unBuffer0++] = 0xE2;
        bdata_Buffer[unBuffer0++] = 0x87;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
            return false;
        }
            
        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0xB0;
        bdata_Buffer[unBuffer0++] = 0xFF;
        bdata_Buffer[unBuffer0++] = 0xD0;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
            return false;
        }
        // Builds 8 pages of 512 bytes: pages 0..6 come from BinFilePageBuffer and page 7 is all
        // zero. Each page is summed into a 16-bit checksum that wraps, and those sums go into a
        // wrapping total.
        var buffer = new byte[32 * 128];
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 512; j++)
            {
                buffer[i * 512 + j] = (byte)(i == 7 ? 0x00 : Param.BinFilePageBuffer[i, j]);
                pageChecksums[i] += buffer[i * 512 + j];
            }
            checksumTotal += pageChecksums[i];
        }

        if (!NTK.T_WriteData(buffer))
        {
             return false;
        }
            

        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0x6E;
        bdata_Buffer[unBuffer0++] = 0x07;
        bdata_Buffer[unBuffer0++] = 0xB5;
        bdata_Buffer[unBuffer0++] = 0xF0;
        bdata_Buffer[unBuffer0++] = 0x0F;
        bdata_Buffer[unBuffer0++] = 0x6E;
        bdata_Buffer[unBuffer0++] = 0x91;
        bdata_Buffer[unBuffer0++] = 0x13;
        bdata_Buffer[unBuffer0++] = 0xEC;
        byte checksum=0;
        // The last byte of this frame is the XOR of the nine bytes before it, the 0x6E target byte
        // included.
        for(int i=0;i<unBuffer0;i++) checksum^=bdata_Buffer[i];
        bdata_Buffer[unBuffer0++] = checksum;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
            return false;
        }
        

        Thread.Sleep(200);

        unBuffer0 = 0;
        bdata_Buffer[unBuffer0++] = 0xB0;
        bdata_Buffer[unBuffer0++] = 0xFF;
        bdata_Buffer[unBuffer0++] = 0xF2;
        if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
        {
                return false;
        }

        // Sets the polling budget in 20 ms steps: an SE_Time of 104 gives 100 polls, about 2 s of
        // sleep. Running out returns false.
        int unTimeOut = (Param.Flash.SE_Time + 96) / 2;
        do
        {
            unBuffer0 = 0;
            bdata_Buffer[unBuffer0++] = 0xB0;
            bdata_Buffer[unBuffer0++] = 0x05;
            if (!NTK.I2CWrite_SP(bdata_Buffer, unBuffer0))
            {
                return false;
            }

            if (!NTK.T_GetStepChecksum(out ushort stepChecksum)) {
                return false;
            }
            
            if (stepChecksum == 0x55)
            {
                break;
            }
            else if (stepChecksum == 0x05)
            {
                return false;
            }
            Thread.Sleep(20);
            unTimeOut--;
        } while (unTimeOut != 0);
        if(unTimeOut == 0){
            return false;
        }
        
        ushort checksumRead = 0;
        for (int i = 0; i < 8; i++)
        {
            // Computes the page index of each 512-byte block, e.g. startAddr 0xE000 gives pages
            // 0x70..0x77. Each device checksum must match its local sum, and the totals must match
            // too.
            ulong page = (ulong)((long)startAddr + i * 512) / 512;
            if (!NTK.Cmd_T_GetPageChecksum((ushort)page, out ushort checksumPage)) {
                return false;
            }
            if (pageChecksums[i] != checksumPage)
            {
                return false;
            }
            checksumRead += checksumPage;
        }
        if (checksumTotal != checksumRead)
        {
            return false;
        }
        return true;
    }

    ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP() {
        Logger.Debug("=================== NTK ISP Flow Start ===================");
        // Replaces Param entirely, so any value set on the previous instance, such as McuID, is
        // discarded.
        Param = new NTKISPParam() {
            DualFwEnable=true,
            ValidTagAddress = 0x70*512,
            InvalidTagAddress = 0x60*512,
            ValidAddress = 0x7FFF,
            InvalidAddress = 0x6FFF
        };
        return ErrorCode.Success;
    }
}
