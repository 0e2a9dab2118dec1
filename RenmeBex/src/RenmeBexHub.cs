/*
 * SignalR hub through which clients run Bridge methods by name and receive notifications. SignalR
 * creates a hub instance per call, so the first-connection flag, HandleEvent and client proxies
 * are static. The first connection registers event handlers and starts a background thread, and
 * every connection refreshes the clients that HandleEvent uses.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using RenmeBex.Com.Lib;
using RenmeBex.Log.Lib;
using RenmeBex.Framework.Core.Lib;

namespace RenmeBex;

public class RenmeBexHub : Hub
{
    static bool bInit;
    private static HandleEvent handleEvent;
    static IHubClients<IClientProxy> StartClient;

    public RenmeBexHub()
    {
        if (!bInit) handleEvent = new HandleEvent();
    }

    public override async Task OnConnectedAsync()
    {
        ZLog.Debug("RenmeBexHub OnConnectedAsync");
        StartClient = Clients;
        HandleEvent.bConnect = true;
        HandleEvent.StartClient = Clients;

        if (!bInit)
        {
            bInit = true;
            handleEvent?.RegisterEvent();

            new Thread(() => { SystemOper.RunPerSecondAtStart(() => {  }); }) { IsBackground = true }.Start();
        }

        await base.OnConnectedAsync();
    }

    public override async Task OnDisconnectedAsync(Exception exception)
    {
        ZLog.Error("SydavioHub OnDisconnectedAsync");
        HandleEvent.bConnect = false;
        await base.OnDisconnectedAsync(exception);
    }

    public async Task GetTaskAsync(string parm)
    {
        var taskResult = Singleton<BridgeReflection>.Instance.GetTaskResult(parm);
        // The reply goes to all connected clients, not only the caller, and carries the echoed
        // RequestId for matching.
        await Clients.All.SendAsync("GetTaskAsync", taskResult);
    }
}
