using RenmeBex.Com.Lib.PipeRpc;
using RenmeBex.KeyLink.Base.Lib.RpcBridge;

namespace RenmeBex.KeyLink.Base.Lib.CoreProcess.Mac;

/// <summary>
/// Mac进程服务管理
/// </summary>
public class MacCoreProcessMgr : CoreProcessMgr
{
    /// <summary>
    /// 开启进程
    /// </summary>
    public override void Start()
    {

    }

    /// <summary>
    /// 关闭进程
    /// </summary>
    public override void Close()
    {

    }
}
