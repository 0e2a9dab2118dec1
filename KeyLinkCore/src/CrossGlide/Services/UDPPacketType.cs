using RenmeBex.Com.Lib;

namespace KeyLinkCore.CrossGlide.Services
{
    /// <summary>
    /// UDP数据包类型
    /// </summary>
    public enum UDPPacketType
    {
        /// <summary>
        /// ACK confirms receipt; Data is a normal packet; Fast is for quick transfer.
        /// </summary>
        ACK,    // 确认数据包
        Data,   // 普通数据包
        Fast    // 快速传输包
    }
}
