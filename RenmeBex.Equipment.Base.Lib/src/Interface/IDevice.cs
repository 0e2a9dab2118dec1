/*
 * Declares what every device exposes: its type, connection state and extra connection text, a
 * connection check, info lookup, and start, update, connect and disconnect hooks.
 */
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device;
using RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums;

namespace RenmeBex.Equipment.Base.Lib.Interface
{
    public interface IDevice
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        DeviceType DeviceType { get; }
        bool ConnectionState { get; } 
        string ConnectExtStr { get; }
        bool ConnectionCkecked(); //检测硬件是否连接
        DeviceInfo GetDeviceInfo(DeviceType device);
        void Start();//设备启动
        void Update();//设备更新

        void OnConnect();
        void OnDisconnect();
    }
}
