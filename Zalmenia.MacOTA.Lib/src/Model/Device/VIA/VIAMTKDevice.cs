/*
 * Connects a scaler reached through a VIA hub to the IMTKScaler I2C operations by forwarding each
 * one unchanged to the VIAHub method of the same name, which issues a single IOKit request. Unlike
 * the Realtek variant, this class adds no retries and no pauses. FirmwareUpdate runs the hub-level
 * step and then the IScaler OTA flow.
 */
using Zalmenia.MacOTA.Lib.Helper;
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Device.VIA;

public class VIAMTKDevice : VIAHub, IMTKScaler, IScaler
{
    public VIAMTKDevice(VIAHub parent) : base(parent)
    {
    }

    /// <summary>
    /// 升級的起始地址
    /// 如果有做雙備份 那就是原本地址的基礎上再加一個備份的大小
    /// </summary>
    public int FWBaseAddrInFlash { get; set; }

    public byte OriginalStatus1 { get; set; }
    public byte OriginalStatus2 { get; set; }
    public byte OriginalStatus3 { get; set; }

    /// <summary>
    /// 從ISP Read ID中得到Scaler是什麽鬼
    /// </summary>
    public int MTKScalerFlashID { get; set; }

    /// <summary>
    /// 升级时调用的方法
    /// </summary>
    internal override Constant.ErrorCode FirmwareUpdate(string binFile)
    {
        // A failed hub-level update stops here; the scaler OTA flow runs only after Success.
        var ns = base.FirmwareUpdate(binFile);
        if (ns != Constant.ErrorCode.Success)
        {
            return ns;
        }

        return ((IScaler)this).OTAFlow();
    }

    bool IMTKScaler.I2CWrite_SP(byte[] pData, ushort length)
    {
        // The simple name binds to VIAHub's public method, because an explicit interface member
        // cannot be called by its simple name, so this call does not recurse.
        return I2CWrite_SP(pData, length);
    }

    bool IMTKScaler.I2CWrite_S(byte[] pData, ushort length)
    {
        return I2CWrite_S(pData, length);
    }

    bool IMTKScaler.I2CWrite_P(byte[] pData, ushort length)
    {
        return I2CWrite_P(pData, length);
    }

    bool IMTKScaler.I2CWrite_nSnP(byte[] pData, ushort length)
    {
        return I2CWrite_nSnP(pData, length);
    }

    bool IMTKScaler.I2CRead_SP(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_SP(pData, slaveAddr, length);
    }

    bool IMTKScaler.I2CRead_S(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_S(pData, slaveAddr, length);
    }

    bool IMTKScaler.I2CRead_P(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_P(pData, slaveAddr, length);
    }

    bool IMTKScaler.I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_nSnP(pData, slaveAddr, length);
    }
}
