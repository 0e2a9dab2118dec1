/*
 * Talks to a Genesys hub through USB vendor control transfers, wrapping I2C reads and writes to
 * the monitor in GenesysAPI.SendControlPipe calls. Both constructors store the device interface,
 * send the PIN74 control request and then query the scaler IC through ICommand, so the interface
 * must be stored first. A child built from a parent shares the parent's device interface.
 */
using Zalmenia.MacOTA.Lib.Helper;
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Hub;

public class GenesysHub : MonitorDeviceData, ICommand
{
    internal UsbDeviceInfo DeviceInterface => _stDeviceInterface;
    private readonly UsbDeviceInfo _stDeviceInterface;
    #region function defines.

    public GenesysHub(UsbDeviceInfo info, ushort vid, ushort pid) : base(vid, pid)
    {
        _stDeviceInterface = info;
        HubType = Constant.HubType.Genesys;
        // The result is discarded, so construction continues even if the request fails. The call
        // itself takes at least 500 ms.
        PullPIN74ToHigh();

        ScalerType = ((ICommand)this).GetScalerIC();
    }

    public GenesysHub(GenesysHub parent) : base(parent.VID, parent.PID)
    {
        _stDeviceInterface = parent._stDeviceInterface;
        HubType = Constant.HubType.Genesys;
        PullPIN74ToHigh();

        ScalerType = ((ICommand)this).GetScalerIC();
    }

    private Constant.ErrorCode PullPIN74ToHigh()
    {
        try
        {
            var usbSetupPacket = new UsbSetupPacket
            {
                bmRequest = (byte)(IOKitAPI.USB_ENDPOINT_IN | IOKitAPI.USB_TYPE_VENDOR),
                bRequest = 0xC1,
                wValue = 0x0300,
                wIndex = 0x0000,
                wLength = 1
            };

            // A one-byte IN request; only the transfer status is examined, not the reply byte.
            var error = GenesysAPI.SendControlPipe(_stDeviceInterface, usbSetupPacket, new byte[1]);
            Thread.Sleep(500);
            return error == ERROR_CODE.ERROR_CODE_OK ? Constant.ErrorCode.Success : Constant.ErrorCode.Error;
        }
        catch (Exception e)
        {
            Logger.Exception(e);
        }

        return Constant.ErrorCode.Error;
    }

    /// <summary>
    /// 通過 I2C 命令讀取資料
    /// </summary>
    /// <param name="pData">讀到的資料將會儲存在此處</param>
    /// <param name="length">資料長度</param>
    bool ICommand.I2CRead_BaseCommand(ref byte[] pData, ushort length)
    {
        try
        {
            // Requests one byte more than asked for and drops the first reply byte when copying
            // back. pData may hold at most length bytes; otherwise the copies throw, and the
            // method logs the exception and returns false.
            var modifiedLength = (ushort)(length + 1);
            byte[] buffer = new byte[modifiedLength];
            Array.Copy(pData, buffer, pData.Length);
            
            var usbSetupPacket = new UsbSetupPacket
            {
                bmRequest = (byte)(IOKitAPI.USB_ENDPOINT_IN | IOKitAPI.USB_TYPE_VENDOR),
                bRequest = 0x7F,
                wValue = 0x0001,
                wIndex = 0x0000,
                wLength = modifiedLength
            };

            var error = GenesysAPI.SendControlPipe(_stDeviceInterface, usbSetupPacket, buffer);

            if (error != ERROR_CODE.ERROR_CODE_OK)
            {
                return false;
            }

            // For example, length 8 transfers 9 bytes, and pData receives reply bytes 1 to 8.
            Array.Copy(buffer, 1, pData, 0, pData.Length);
            Thread.Sleep(50);
            return true;
        }
        catch (Exception e)
        {
            Logger.Exception(e);
        }

        return false;
    }

    /// <summary>
    /// 通過 I2C 命令寫入資料
    /// </summary>
    /// <param name="pData">要寫入的資料</param>
    /// <param name="length">資料長度</param>
    bool ICommand.I2CWrite_BaseCommand(byte[] pData, ushort length)
    {
        try
        {
            var usbSetupPacket = new UsbSetupPacket
            {
                bmRequest = (byte)(IOKitAPI.USB_ENDPOINT_OUT | IOKitAPI.USB_TYPE_VENDOR),
                bRequest = 0x7C,
                wValue = 0x0000,
                wIndex = 0x0000,
                wLength = length
            };

            var error = GenesysAPI.SendControlPipe(this._stDeviceInterface, usbSetupPacket, pData);
            // Every write is followed by a 500 ms pause, whether it succeeded or not.
            Thread.Sleep(500);
            return error == ERROR_CODE.ERROR_CODE_OK;
        }
        catch (Exception e)
        {
            Logger.Exception(e);
        }

        return false;
    }

    #endregion function defines.
}
