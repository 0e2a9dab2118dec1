/*
 * Forms the root of the device class chain: it keeps the device type, the info built for it and a
 * connection flag, and offers empty virtual lifecycle hooks for derived devices to fill. The
 * constructor runs GetDeviceInfo and then Start, and an error-result helper lets derived classes
 * answer requests they do not support.
 */
using RenmeBex.Com.Lib;
using RenmeBex.Equipment.Base.Lib;
using RenmeBex.Equipment.Base.Lib.Interface;
using RenmeBex.KeyLink.Base.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Macro;
using RenmeBex.KeyLink.Entity.Lib.Profile;
using RenmeBex.Mac.Lib;
using RenmeBex.Log.Lib;

namespace RenmeBex.Equipment.Base.Lib.CDeviceBase
{
    public class CDeviceBase : IDevice
    {
        protected DeviceType deviceType;
        /// <summary>
        /// Read through ConnectionState; OnDisconnect clears it, and the base OnConnect does not
        /// set it.
        /// </summary>
        protected bool bConnection;

        public DeviceInfo DeviceInfo { get; set; }
        public DeviceType DeviceType => deviceType;
        protected string bConnectExtStr { get; set; }
        public string ConnectExtStr => bConnectExtStr;

        public bool ConnectionState => bConnection;
        /// <summary>
        /// GetDeviceInfo and Start are virtual and run from here, so a derived override executes
        /// before the derived constructor body, and anything that body assigns is still unset.
        /// </summary>
        public CDeviceBase(DeviceType device)
        {
            deviceType = device;
            DeviceInfo = GetDeviceInfo(device);
            Start();
        }

        virtual public DeviceInfo GetDeviceInfo(DeviceType device)
        {
            return new DeviceInfo();
        }
        virtual public bool ConnectionCkecked()
        { 
            throw new NotImplementedException();
        }
        protected JsonResult Notimplemented()
        {
            return JsonResult.Error("operation is not implemented", JsonResult.ERROR);
        }
        virtual public void Start()
        { 
        }
        virtual public void Update()
        { 
        }
        virtual public void OnDisconnect()
        {
            bConnection = false;
        }

        virtual public void OnConnect()
        { 
        }
    }
}
