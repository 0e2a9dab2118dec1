/*
 * Lazily creates one process manager, always the Mac variant, on first access and exposes the core
 * process's RPC methods through API, which is null until a subclass's Start assigns CoreRpcClient
 * and again after Close clears it.
 */
using RenmeBex.Com.Lib.PipeRpc;
using RenmeBex.KeyLink.Base.Lib.CoreProcess.Mac;
using RenmeBex.KeyLink.Base.Lib.RpcBridge;

namespace RenmeBex.KeyLink.Base.Lib.CoreProcess;

/// <summary>
/// 进程服务管理
/// </summary>
public abstract class CoreProcessMgr
{
    private static CoreProcessMgr instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static CoreProcessMgr Instance => instance ??= new MacCoreProcessMgr();
    
    /// <summary>
    /// 客户端进程执行方法集
    /// </summary>
    public ICoreAPI API => CoreRpcClient?.Api;
    
    /// <summary>
    /// The Mac subclass uses this both as the executable's file name beside the program and as the
    /// name given to its RPC client.
    /// </summary>
    protected const string CoreAppName = "KeyLinkCore";
    protected const string ServiceAppName = "KeyLinkService";
    
    protected PipeRpcClient<ICoreAPI> CoreRpcClient { get; set; }
    protected PipeRpcClient<IServiceAPI> ServiceRpcClient { get; set; }

    /// <summary>
    /// 开启进程
    /// </summary>
    public abstract void Start();
    
    /// <summary>
    /// 关闭进程
    /// </summary>
    public abstract void Close();
}
