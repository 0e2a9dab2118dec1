namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums
{
    /// <summary>
    /// 连接模式
    /// </summary>
    public enum ConnectMode
    {
        /// <summary>
        /// -1 lies outside the defined modes 0 to 2, so it cannot be mistaken for USB, which is 0.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// USB连接
        /// </summary>
        USB = 0,

        /// <summary>
        /// BLE连接
        /// </summary>
        BLE = 1,

        /// <summary>
        /// 2.4G Dongle连接
        /// </summary>
        Dongle = 2,
    }
}
