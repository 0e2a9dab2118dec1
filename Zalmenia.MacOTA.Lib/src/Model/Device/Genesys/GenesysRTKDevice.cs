/*
 * Drives a scaler that sits behind the hub handled by the base class, reaching it through USB
 * vendor control transfers on the hub's DeviceInterface. The interface methods I2CWrite and
 * I2CRead put 0x94 before the caller's bytes. The _ISP methods then turn the first two bytes of
 * that buffer into the setup packet's wValue and send or receive the rest. Firmware update runs
 * the inherited hub update and then the scaler OTA flow. DetectedFlashType, set from outside,
 * picks the two parameter bytes used in the write-protection sequence.
 */
using System;
using System.Text.RegularExpressions;

namespace Zalmenia.MacOTA.Lib.Model.Device.Genesys
{
    public class GenesysRTKDevice : Hub.GenesysHub, Scaler.IRTKScaler
    {

        /// <summary>
        /// Four bytes packed most significant first into a FlashType by
        /// GetBytesOfDisableFlashHardwareWriteProtection; null or any other length makes that
        /// method fall back to its default pair.
        /// </summary>
        public byte[] DetectedFlashType { get; set; } = new byte[4];
        
        public int MaxWriteDataLength { get; } = 128;

        public GenesysRTKDevice(Hub.GenesysHub parent) : base(parent)
        {
        }

        /// <summary>
        /// Set only by the explicit IRTKScaler.GetBootFlagAddress call below; until that runs it
        /// holds 0.
        /// </summary>
        public int BootFlagAddress { get; set; }

        void Scaler.IRTKScaler.GetBootFlagAddress()
        {
            BootFlagAddress = ((ICommand)this).GetBootFlagAddress();
        }

        /// <summary>
        /// The hub firmware is updated first, and a non-Success code from it is returned as is, so
        /// the scaler OTA flow never starts after a failed hub update.
        /// </summary>
        internal override Constant.ErrorCode FirmwareUpdate(string binFile)
        {
            var updateHub = base.FirmwareUpdate(binFile);
            if (updateHub != Constant.ErrorCode.Success)
                return updateHub;

            return ((IScaler)this).OTAFlow();
        }

        /// <summary>
        /// Device-to-host vendor transfer (bmRequest 0xC0). pData[0] and pData[1] become the low
        /// and high bytes of wValue, so {0x94, 0xF5} gives 0xF594. Bytes past index 1 go to the
        /// front of the transfer buffer. On success the buffer is copied from index 1 over pData,
        /// so with a two-byte pData, pData[0] receives buf[1]. A failed transfer or an exception
        /// returns false without that copy.
        /// </summary>
        public bool I2CRead_ISP(byte[] pData, ushort length)
        {
            try
            {
                byte[] buf = new byte[length + 1];
                Array.Copy(pData, 2, buf, 0, pData.Length - 2);

                UsbSetupPacket setupPacket = new UsbSetupPacket();
                setupPacket.bmRequest = 0xC0;
                setupPacket.bRequest = 0xAA;
                setupPacket.wValue = (ushort)((pData[1] << 8) + pData[0]);
                setupPacket.wIndex = 0;
                setupPacket.wLength = length;

                var error = GenesysAPI.SendControlPipe(DeviceInterface, setupPacket, buf);
                if (error == ERROR_CODE.ERROR_CODE_OK)
                {
                    Array.Copy(buf, 1, pData, 0, pData.Length);
                    
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
            return false;
        }
        /// <summary>
        /// Host-to-device vendor transfer (bmRequest 0x40). data[0] and data[1] become wValue and
        /// everything from index 2 is the payload, so the payload size is data.Length - 2 whatever
        /// length says. I2CWrite(0xF4, 0x9F) builds {0x94, 0xF4, 0x9F}, giving wValue 0xF494 and
        /// the one-byte payload 0x9F. An array shorter than two bytes throws inside the try, is
        /// logged and returns false.
        /// </summary>
        public bool I2CWrite_ISP(byte[] data, ushort length)
        {
            try
            {
                byte[] writeData = new byte[length];

                writeData = new byte[data.Length - 2];

                Array.Copy(data, 2, writeData, 0, writeData.Length);

                UsbSetupPacket setupPacket = new UsbSetupPacket();
                setupPacket.bmRequest = 0x40;
                setupPacket.bRequest = 0xAB;
                setupPacket.wValue = (ushort)((data[1] << 8) + data[0]);
                setupPacket.wIndex = 0;
                setupPacket.wLength = (ushort)writeData.Length;

                return GenesysAPI.SendControlPipe(DeviceInterface, setupPacket, writeData) == ERROR_CODE.ERROR_CODE_OK;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// The write must come before the read. The write sends {0x94, ucValue} as wValue with an
        /// empty payload, and the read reuses the same header. On success data holds the two
        /// returned bytes and callers use data[0]. If either step fails the method returns false.
        /// </summary>
        bool Scaler.IRTKScaler.I2CRead(byte ucValue, out byte[] data)
        {
            data = new byte[2];
            data[0] = 0x94;
            data[1] = ucValue;
            if (!I2CWrite_ISP(data, (ushort)data.Length))
            {
                return false;
            }
            data[0] = 0x94;
            data[1] = ucValue;
            if (!I2CRead_ISP(data, (ushort)data.Length))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls I2CRead every 2 ms until (data[0] &amp; checkValue) == checkResult or GetTimeSpan
        /// reaches timeout. For example, checkValue 0x01 with checkResult 0x00 waits for bit 0 to
        /// clear. A failed read ends the wait at once with false instead of retrying, and an
        /// expired timeout also gives false.
        /// </summary>
        bool Scaler.IRTKScaler.I2CReadAndCheck(byte ucValue, byte checkValue, byte checkResult, double timeout)
        {
            bool result = false;

            DateTime startTime = DateTime.Now;
            while (((Scaler.IRTKScaler) this).GetTimeSpan(startTime, DateTime.Now) < timeout)
            {
                if (!((Scaler.IRTKScaler) this).I2CRead(ucValue, out var data))
                {
                    System.Threading.Thread.Sleep(2);
                    Logger.Debug("[I2CReadAndCheck] Fail: Genesys_RTK return false");
                    return false;
                }
                if ((data[0] & checkValue) == checkResult)
                {
                    result = true;

                    break;
                }
                System.Threading.Thread.Sleep(2);
            }

            return result;
        }

        /// <summary>
        /// With the 0x94 prefix, the first argument becomes the high byte of wValue and any further
        /// arguments form the payload.
        /// </summary>
        bool Scaler.IRTKScaler.I2CWrite(params byte[] ucValue)
        {
            byte[] data = new byte[ucValue.Length + 1];
            data[0] = 0x94;
            ucValue.CopyTo(data, 1);
            return I2CWrite_ISP(data, (ushort)data.Length);
        }

        /// <summary>
        /// Only when ScalerName is empty and ModelName is set can a matching model be handed to its
        /// own routine; everything else runs the generic sequence below. Each step writes a byte to
        /// 0xF4 and then writes or reads 0xF5. The steps run in order, and the first failing I2C
        /// call returns its own error code and skips the rest. Values read back are only logged;
        /// the result does not depend on them.
        /// </summary>
        Constant.ErrorCode Scaler.IRTKScaler.DisableFlashHardwareWriteProtection_()
        {
            var self = this as Scaler.IRTKScaler;

            if (string.IsNullOrEmpty(ScalerName) && !string.IsNullOrEmpty(ModelName))
            {
                if (Regex.IsMatch(ModelName, "(242B1)|(272B1)", RegexOptions.IgnoreCase))
                {
                    return self.DisableFlashHardwareWriteProtection_RTD25xxR_CG();
                }
                else if (Regex.IsMatch(ModelName, "(243B1)|(276B1)|(276P1)", RegexOptions.IgnoreCase))
                {
                    return self.DisableFlashHardwareWriteProtection_RTD2798_RTD2727Q_RTD2788M_series();
                }
            }

            // param1 and param2 come from the chip recorded in DetectedFlashType and are sent in
            // the later 0xF4 steps.
            var (ret, param1, param2) = GetBytesOfDisableFlashHardwareWriteProtection(DetectedFlashType);
            if (!ret)
            {
                return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__FalseBytes;
            }

            if (!self.I2CWrite(0xF4,0x9F)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CRead(0xF5, out var readBuffData)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (1) : {readBuffData[0]:X2}");

            if (!self.I2CWrite(0xF4,0x9F)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF5,0x00)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF4,0x00)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CRead(0xF5, out readBuffData)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (2) : {readBuffData[0]:X2}");
            if (!self.I2CWrite(0xF4,0x0F)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CRead(0xF5, out readBuffData)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (3) : {readBuffData[0]:X2}");

            if (!self.I2CWrite(0xF4,0x9F)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF5,0x06)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;

            if (!self.I2CWrite(0xF4,0x9F)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF5,0x10)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            // param1 goes to 0xF4 twice, once before reading 0xF5 and again before writing 0x01 to
            // it; param2 follows the same pattern further down.
            if (!self.I2CWrite(0xF4, param1)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CRead(0xF5, out readBuffData)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (4) : {readBuffData[0]:X2}");
            if (!self.I2CWrite(0xF4, param1)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF5,0x01)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;

            if (!self.I2CWrite(0xF4,0x9F)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF5,0xFE)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF4,param2)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CRead(0xF5, out readBuffData)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CRead;
            Logger.Debug($"DisableFlashHardwareWriteProtection_ Read F5 Data (5) : {readBuffData[0]:X2}");
            if (!self.I2CWrite(0xF4,param2)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;
            if (!self.I2CWrite(0xF5,0x01)) return Constant.ErrorCode.Fail_DisableFlashHardwareWriteProtection__I2CWrite;

            return Constant.ErrorCode.Success;
        }

        /// <summary>
        /// Packs the four bytes most significant first, so {0x12,0x34,0x56,0x78} gives 0x12345678,
        /// then parses its decimal text as a FlashType. Enum.TryParse accepts any numeric string,
        /// so a value with no named member still parses and lands on the default arms. Every arm
        /// yields a nonzero byte, so the returned flag is true on every path, and only the three
        /// listed chips move the pair away from 0x29/0x19.
        /// </summary>
        private static (bool ret, byte param1, byte param2) GetBytesOfDisableFlashHardwareWriteProtection(byte[] detectedFlashType)
        {
            const byte defaultParam1 = 0x29;
            const byte defaultParam2 = 0x19;

            if (detectedFlashType == null || detectedFlashType.Length != 4)
            {
                Logger.Debug($"由于 detectedFlashType 不正确，将返回默认值 (true, 0x29, 0x19)");
                return (true, defaultParam1, defaultParam2);
            }

            // When byte 0 is 0x80 or above the int shift goes negative; in the default unchecked
            // context the cast to uint keeps the same bits.
            var detectedFlashTypeValue = (uint) ((detectedFlashType[0] << 24) + (detectedFlashType[1] << 16) + (detectedFlashType[2] << 8) + detectedFlashType[3]);
            var ret = new byte[2];
            if (!Enum.TryParse(detectedFlashTypeValue.ToString(), out Constant.FlashType flashType))
            {
                Logger.Debug($"由于 detectedFlashType 不正确，将返回默认值 (true, 0x29, 0x19)");
                return (true, defaultParam1, defaultParam2);
            }

            ret[0] = flashType switch
            {
                Constant.FlashType.MX25V1606F => 0x29,
                Constant.FlashType.MX25L32XX => 0x64,
                Constant.FlashType.GD25Q80 => 0x12,
                _ => 0x29
            };

            ret[1] = flashType switch
            {
                Constant.FlashType.MX25V1606F => 0x19,
                Constant.FlashType.MX25L32XX => 0x54,
                Constant.FlashType.GD25Q80 => 0x02,
                _ => 0x19
            };

            return (ret[0] > 0 && ret[1] > 0, ret[0], ret[1]);
        }
    }
}
