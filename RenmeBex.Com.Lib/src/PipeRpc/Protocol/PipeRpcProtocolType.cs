/*
 * Tags each pipe envelope as request, response or notification.
 */
namespace RenmeBex.Com.Lib.PipeRpc.Protocol
{
    /// <summary>
    /// 管道消息类型
    /// </summary>
    public enum PipeRpcProtocolType
    {
        Request,
        Response,
        Notification,
    }
}
