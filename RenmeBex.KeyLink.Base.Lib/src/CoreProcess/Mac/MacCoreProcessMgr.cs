using System.Diagnostics;
using RenmeBex.Com.Lib;
using RenmeBex.Com.Lib.PipeRpc;
using RenmeBex.KeyLink.Base.Lib.RpcBridge;
using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

namespace RenmeBex.KeyLink.Base.Lib.CoreProcess.Mac;

/// <summary>
/// Mac进程服务管理
/// </summary>
public class MacCoreProcessMgr : CoreProcessMgr
{
    private Process _coreProcess;

    /// <summary>
    /// 开启进程
    /// KeyLinkCore lies beside this program. On every connect it gets the global setting and the
    /// connected-device list, and its notifications go on as this program's own.
    /// </summary>
    public override void Start()
    {
        _coreProcess = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, CoreAppName)) { UseShellExecute = false });

        CoreRpcClient = new PipeRpcClient<ICoreAPI>(CoreAppName);
        CoreRpcClient.OnConnect += () =>
        {
            CoreRpcClient.Api.Sync_GlobalSetting(Global.GlobalSetting);
            CoreRpcClient.Api.Sync_DeviceConnectStrList(Global.DeviceConnectStrList);
        };
        CoreRpcClient.OnNotification += (type, data) => EventSystem.SendEvent(EVT_Com.Notification, data);
        CoreRpcClient.Start();
    }

    /// <summary>
    /// 关闭进程
    /// </summary>
    public override void Close()
    {
        if (_coreProcess is { HasExited: false })
        {
            _coreProcess.Kill();
        }
        _coreProcess = null;
        CoreRpcClient?.Stop();
        CoreRpcClient = null;
    }
}
