/*
 * Drives an RTK scaler behind an RTK hub through RTKAPI HID I2C calls with a fixed 0x94 device
 * argument. It hooks into the scaler OTA flow to fetch the boot flag address before ISP and reset
 * the scaler afterwards, setting the shared OTA progress to 5 and then 100.
 */
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;
using ErrorCode = Zalmenia.MacOTA.Lib.Constant.ErrorCode;

namespace Zalmenia.MacOTA.Lib.Model.Device.RTK;

public class RTKRTKDevice : RTKHub, IRTKScaler {
    public byte[] DetectedFlashType { get; set; } = new byte[4];
    public int MaxWriteDataLength { get; } = 128;

    public RTKRTKDevice(RTKHub parent) : base(parent) {
    }


    public int BootFlagAddress { get; set; }

    void IRTKScaler.GetBootFlagAddress() {
        BootFlagAddress = ((ICommand)this).GetBootFlagAddress();
    }

    internal override ErrorCode FirmwareUpdate(string binFile) {
        ErrorCode ret = base.FirmwareUpdate(binFile);
        if (ret != ErrorCode.Success) {
            return ret;
        }
        return ((IScaler)this).OTAFlow();
    }
    /// <summary>
    /// ucValue[0] is passed as the leading argument and the remaining bytes as payload, so a call
    /// needs at least one byte.
    /// </summary>
    bool IRTKScaler.I2CWrite(params byte[] ucValue) {
        return RTKAPI.WriteHIDI2C(ucValue[0], 1, ucValue[^(ucValue.Length - 1)..], (byte)(ucValue.Length - 1), 0x94, 1);
    }

    /// <summary>
    /// Reads a single byte into a new one-byte array.
    /// </summary>
    bool IRTKScaler.I2CRead(byte ucValue, out byte[] data) {
        data = new byte[1];
        return RTKAPI.ReadHIDI2C(ucValue, 1, data, 1, 0x94, 1);
    }

    /// <summary>
    /// Polls until (data[0] &amp; checkValue) == checkResult or the timeout passes; a failed read
    /// ends the wait at once with false.
    /// </summary>
    bool IRTKScaler.I2CReadAndCheck(byte ucValue, byte checkValue, byte checkResult, double timeout) {
        bool ret = false;
        var startTime = DateTime.Now;
        var data = new byte[32];
        IRTKScaler rtk = this;
        while (rtk.GetTimeSpan(startTime, DateTime.Now) < timeout) {
            if (!RTKAPI.ReadHIDI2C(ucValue, 1, data, 32, 0x94, 1)) {
                Thread.Sleep(2);
                Logger.Debug("RTK Read Error");
                return false;
            }

            if ((data[0] & checkValue) == checkResult) {
                ret = true;
                break;
            }
            Thread.Sleep(2);
        }
        return ret;
    }

    ErrorCode IScaler.OTAFlow_ActionBeforeEnterISP() {
        Logger.Debug("===== OTAFlow_ActionBeforeEnterISP =====");
        OTAService.Instance.otaProgress = 5;
        IRTKScaler rtk = this;
        rtk?.GetBootFlagAddress();
        Logger.Debug($"RTK-Scaler Boot Flag Address: 0x{BootFlagAddress:X}");
        return ErrorCode.Success;
    }

    ErrorCode IScaler.OTAFlow_ActionAfterExitISP() {
        Logger.Debug("Reset...");
        IRTKScaler rtk = this;
        rtk?.Reset();
        OTAService.Instance.otaProgress=100;
        return ErrorCode.Success;
    }
}
