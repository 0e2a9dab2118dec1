/*
 * Lets an MTK scaler behind a Genesys hub be driven over I2C by turning each read or write into a
 * USB vendor control transfer through GenesysAPI.SendControlPipe, with request 0x7A to read and
 * 0x7B to write, whose wValue is the shared _wValue. Outside programming, the I2C wrappers derive
 * _wValue from the command byte; while _programming is set they keep whatever WriteFlashPage
 * chose. ISP_ChipProgram streams the image in 4 KiB chunks through WriteFlashPage, which clears
 * _programming around each register check.
 */
using System.Runtime.CompilerServices;
using ErrorCode = Zalmenia.MacOTA.Lib.Constant.ErrorCode;
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Device.Genesys;

public class GenesysMTKDevice : GenesysHub, IMTKScaler {

    /// <summary>
    /// Kept between calls, so a command byte that matches no case reuses the previous value.
    /// </summary>
    private ushort _wValue;
    /// <summary>
    /// While true, I2CWrite_SP also sends its first byte instead of stripping it.
    /// </summary>
    private bool _programming;

    public GenesysMTKDevice(GenesysHub parent) : base(parent) {
    }
    public int FWBaseAddrInFlash { get; set; }
    public byte OriginalStatus1 { get; set; }
    public byte OriginalStatus2 { get; set; }
    public byte OriginalStatus3 { get; set; }
    public int MTKScalerFlashID { get; set; }
    internal override ErrorCode FirmwareUpdate(string binFile) {
        ErrorCode ret = base.FirmwareUpdate(binFile);
        if (ret != ErrorCode.Success) {
            return ret;
        }
        return ((IScaler)this).OTAFlow();
    }

    /// <summary>
    /// Skips pData[0] and places the following bytes in a buffer of length+1; on success the reply
    /// is copied over pData from index 0. For example, 5 bytes with length 4 put bytes 1..4 in the
    /// buffer and write the reply to pData[0..3]. Exceptions are logged and give false.
    /// </summary>
    public bool I2CRead_ISP(byte[] pData, ushort length) {
        try {
            byte[] buffer = new byte[length+1];
            Array.Copy(pData, 1, buffer, 0, pData.Length>length?length:pData.Length-1);
            UsbSetupPacket setupPacket = new UsbSetupPacket {
                bmRequest = 0xC0,
                bRequest = 0x7A,
                wValue = _wValue,
                wIndex = 0,
                wLength = length
            };
            var ret = GenesysAPI.SendControlPipe(DeviceInterface, setupPacket, buffer);
            if (ret != ERROR_CODE.ERROR_CODE_OK) return false;
            Array.Copy(buffer, 0, pData, 0, pData.Length >= length ? length : pData.Length);
            return true;
        } catch (Exception e) {
            Logger.Exception(e);
        }

        return false;
    }


    /// <summary>
    /// Data shorter than length throws inside the try, which logs the exception and returns false.
    /// </summary>
    public bool I2CWrite_ISP(byte[] data, ushort length) {
        try {
            byte[] buffer = new byte[length];
            Array.Copy(data, buffer, buffer.Length);
            UsbSetupPacket setupPacket = new UsbSetupPacket {
                bmRequest = 0x40,
                bRequest = 0x7B,
                wValue = _wValue,
                wIndex = 0,
                wLength = (ushort)buffer.Length
            };
           var ret= GenesysAPI.SendControlPipe(DeviceInterface, setupPacket, buffer);
            return ret == ERROR_CODE.ERROR_CODE_OK;
        } catch (Exception exception) {
            Logger.Exception(exception);
        }

        return false;
    }

    /// <summary>
    /// Outside programming, 0xB3 selects wValue 3 and 0x93 selects 0. pData changes only when the
    /// read succeeds.
    /// </summary>
    bool IMTKScaler.I2CRead_SP(byte[] pData, byte slaveAddr, ushort length) {
        if (!_programming) {
            if (pData[0] == 0xB3) {
                _wValue = 0x03;
            } else if (pData[0] == 0x93) {
                _wValue = 0x00;
            }
        }
        byte[] buffer = new byte[pData.Length];
        Array.Copy(pData, buffer, pData.Length);

        if (!I2CRead_ISP(buffer, length)) {
            Array.Copy(pData, buffer, pData.Length);

            return false;
        }
        Array.Copy(buffer, pData, pData.Length);
        return true;
    }

    /// <summary>
    /// Forces wValue 0 even while programming; pData must be exactly length bytes or one of the
    /// copies throws.
    /// </summary>
    bool IMTKScaler.I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length) {
        byte[] buffer = new byte[length];
        Array.Copy(pData, buffer, pData.Length);
        _wValue = 0x00;
        if (!I2CRead_ISP(buffer, length)) {
            Array.Copy(pData, buffer, length);
            return false;
        }
        Array.Copy(buffer, pData, length);
        return true;
    }

    bool IMTKScaler.I2CRead_P(byte[] pData, byte slaveAddr, ushort length) {
        if (!((IMTKScaler)this).I2CRead_nSnP(pData, slaveAddr, length)) {
            return false;
        }
        return true;
    }

    bool IMTKScaler.I2CRead_S(byte[] pData, byte slaveAddr, ushort length) {
        if (!((IMTKScaler)this).I2CRead_SP(pData, slaveAddr, length)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Outside programming, byte 0 only chooses wValue and is not sent: 0xB2 gives 3 if data[1] is
    /// 0x10, else 1, and 0x92 gives 0. A call with length 1 sends nothing and reports success.
    /// </summary>
    bool IMTKScaler.I2CWrite_SP(byte[] data, ushort length) {
        byte[] pData = new byte[length];
        Array.Copy(data, pData, pData.Length);
        if (!_programming) {
            pData = pData[1..];
            if (pData.Length == 0) {
                return true;
            }
            if (data[0] == 0xB2) {
                if (data[1] == 0x10) {
                    _wValue = 0x03;
                } else {
                    _wValue = 0x01;
                }
            } else if (data[0] == 0x92) {
                _wValue = 0x00;
            }
        }
        if (!I2CWrite_ISP(pData, (ushort)pData.Length)) {
            Array.Copy(data, pData, pData.Length);
            return false;
        }
        return true;
    }

    bool IMTKScaler.I2CWrite_nSnP(byte[] pData, ushort Length) {
        return ((IMTKScaler)this).I2CWrite_SP(pData, Length);
    }

    /// <summary>
    /// Succeeds without sending anything.
    /// </summary>
    bool IMTKScaler.I2CWrite_P(byte[] pData, ushort Length) {
        return true;
    }

    bool IMTKScaler.I2CWrite_S(byte[] pData, ushort Length) {
        return ((IMTKScaler)this).I2CWrite_SP(pData, Length);
    }
    ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP() {
        _programming = false;
        FWBaseAddrInFlash = DualImageBank * Constant.BankSize;
        return ErrorCode.Success;
    }

    /// <summary>
    /// Rounds the base down to 4 KiB, e.g. 0x12345 becomes 0x12000. Each copy takes a full 0x1000
    /// bytes, so ProgramData must reach the next 4 KiB multiple past ProgramSize.
    /// </summary>
    bool IMTKScaler.ISP_ChipProgram() {
        _programming = true;
        ushort read_size = 0x40;
        uint flash_addr = (uint)FWBaseAddrInFlash / 0x1000;
        bool ret = true;
        
        byte[] programBuffer = new byte[0x1000];
        uint writeAddress = flash_addr * 0x1000;
        for (uint single_cnt = 0x00; single_cnt < ProgramSize; single_cnt += 0x1000)
        {
            Array.Copy(ProgramData, single_cnt, programBuffer, 0, 0x1000);
            ret = WriteFlashPage(programBuffer, 0x1000, read_size, writeAddress);
            if (!ret) return ret;
            writeAddress += 0x1000;
            Logger.Debug($"Program: {100f*single_cnt/ProgramSize}");
        }
        _programming = false;
        return ret;
    }
    /// <summary>
    /// When trf_size is 64, each 256-byte page goes out as five writes. The first carries 0x10
    /// 0x02, the 24-bit address high byte first, and bytes 0..58 with wValue 0x10. The next three
    /// carry bytes 59..122, 123..186 and 187..250 with 0x20, 0x30 and 0x40. The last carries bytes
    /// 251..255 with 0x50 | 0x80 = 0xD0.
    /// </summary>
    private bool WriteFlashPage(byte[] w_buf, uint size_write, ushort trf_size, uint start_addr)
    {
        ushort page_size = 0x100;
        byte[] outbuf = new byte[trf_size];
        bool ret = true;
        uint read_block = size_write / page_size;
        for (ushort i = 0; i < read_block; i++)
        {
            uint addr = (uint)(start_addr + i * page_size);
            outbuf[0] = 0x10;
            outbuf[1] = 0x02;
            outbuf[2] = (byte)((addr >> 16) & 0xFF);
            outbuf[3] = (byte)((addr >> 8) & 0xFF);
            outbuf[4] = (byte)((addr >> 0) & 0xFF);
            Array.Copy(w_buf, i * page_size, outbuf, 5, (trf_size - 5));
            _wValue = 0x10;
            if (!((IMTKScaler)this).I2CWrite_SP(outbuf, trf_size))
            { return false; }

            ushort block_loop_num = (ushort)(page_size / trf_size);
            ushort j = 1;
            for (; j < block_loop_num; j++)
            {
                _wValue = (ushort)(0x10 + 0x10 * j);
                Array.Copy(w_buf, i * page_size + j * trf_size - 5, outbuf, 0, trf_size);
                if (!((IMTKScaler)this).I2CWrite_SP(outbuf, trf_size))
                { return false; }

            }
            _wValue = (ushort)(0x10 + 0x10 * j | 0x80);
            Array.Copy(w_buf, i * page_size + j * trf_size - 5, outbuf, 0, 5);
            if (!((IMTKScaler)this).I2CWrite_SP(outbuf, 0x5))
            { return false; }
            // Polling runs outside programming so its I2C calls choose wValue themselves; an
            // exception is only logged, while a false result stops the write.
            _programming = false;
            try
            {
                if (!((IMTKScaler)this).CheckRegisterState())
                {
                    return false;
                }
            }
            catch (Exception e) { Logger.Exception(e); }
            _programming = true;
        }
        return ret;
    }
}
