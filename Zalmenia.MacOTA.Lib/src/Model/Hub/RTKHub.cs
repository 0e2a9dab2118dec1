/*
 * Sends the base I2C commands for a Realtek hub through RTKAPI HID I2C calls to the fixed slave
 * address 0x6E, with a pause after each call.
 */
using Zalmenia.MacOTA.Lib.Model.Scaler;

namespace Zalmenia.MacOTA.Lib.Model.Hub;

public class RTKHub : MonitorDeviceData, ICommand
{
    public RTKHub(ushort vid, ushort pid) : base(vid, pid)
    {
        this.HubType = Constant.HubType.RTK;
        ScalerType = ((ICommand)this).GetScalerIC();
    }

    public RTKHub(RTKHub parent) : base(parent.VID, parent.PID)
    {
        this.HubType = Constant.HubType.RTK;
        ScalerType = ((ICommand)this).GetScalerIC();
    }


    bool ICommand.I2CRead_BaseCommand(ref byte[] pData, ushort length)
    {
        try
        {
            // Returns true whenever the call completes without throwing; only an exception
            // produces false.
            RTKAPI.ReadHIDI2C(0x51, 1, pData, (byte)length, 0x6E, 0x00);
            Thread.Sleep(50);
            return true;
        }
        catch (Exception e)
        {
            Logger.Exception(e);
        }

        return false;
    }

    bool ICommand.I2CWrite_BaseCommand(byte[] pData, ushort length)
    {
        try
        {
            // The first two bytes of pData are skipped, and length counts them, so a 7-byte frame
            // sends bytes 2 to 6.
            RTKAPI.WriteHIDI2C(0x51, 1, pData[2..], (byte)(length - 2), 0x6E, 0x00);
            Thread.Sleep(100);
            return true;
        }
        catch (Exception e)
        {
            Logger.Exception(e);
        }

        return false;
    }
}
