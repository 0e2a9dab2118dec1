/*
 * Connects a scaler reached through a VIA hub to INTKScaler by forwarding every I2C operation to
 * VIAHub's public method of the same name. It exposes itself as the ICommand hub through Hub.
 * FirmwareUpdate runs the hub-level step and then the IScaler OTA flow.
 */
using Zalmenia.MacOTA.Lib.Model.Hub;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Device.VIA;

public class VIANTKDevice : VIAHub, INTKScaler, IScaler
{
    /// <summary>
    /// A fresh parameter object is created for every instance, so Param is not null unless
    /// something assigns null to it.
    /// </summary>
    public NTKISPParam Param { get; set; } = new();
    public VIANTKDevice(VIAHub parent) : base(parent)
    {
    }

    public int FWBaseAddrInFlash { get; set; }

    /// <summary>
    /// Returns this same object, so commands sent through Hub go to VIAHub's I2C base commands.
    /// </summary>
    public ICommand Hub => this;

    /// <summary>
    /// 升级时调用的方法
    /// </summary>
    internal override Constant.ErrorCode FirmwareUpdate(string binFile)
    {
        var ns = base.FirmwareUpdate(binFile);
        if (ns != Constant.ErrorCode.Success)
        {
            return ns;
        }

        return ((IScaler)this).OTAFlow();
    }

    bool INTKScaler.I2CWrite_SP(byte[] pData, ushort length)
    {
        return I2CWrite_SP(pData, length);
    }

    bool INTKScaler.I2CWrite_S(byte[] pData, ushort length)
    {
        return I2CWrite_S(pData, length);
    }

    bool INTKScaler.I2CWrite_P(byte[] pData, ushort length)
    {
        return I2CWrite_P(pData, length);
    }

    bool INTKScaler.I2CWrite_nSnP(byte[] pData, ushort length)
    {
        return I2CWrite_nSnP(pData, length);
    }

    bool INTKScaler.I2CRead_SP(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_SP(pData, slaveAddr, length);
    }

    bool INTKScaler.I2CRead_S(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_S(pData, slaveAddr, length);
    }

    bool INTKScaler.I2CRead_P(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_P(pData, slaveAddr, length);
    }

    bool INTKScaler.I2CRead_nSnP(byte[] pData, byte slaveAddr, ushort length)
    {
        return I2CRead_nSnP(pData, slaveAddr, length);
    }
}
