/*
 * Connects the event system to SignalR clients. RenmeBexHub sets the static StartClient and
 * bConnect and, on its first connection, calls RegisterEvent. That subscribes a handler that
 * broadcasts notifications as JSON and a profile-switch handler that calls SystemOper.
 */
using Bridge.Lib;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.Log.Lib;
using Extension = RenmeBex.Com.Lib.Extension;
using RenmeBex.Framework.Core.Lib;
using EVT_Com = RenmeBex.KeyLink.Entity.Lib.EVT_Def.EVT_Com;

namespace RenmeBex;

public class HandleEvent
{
    public static IHubClients<IClientProxy> StartClient;
    public static bool bConnect { get; set; }

    public void RegisterEvent()
    {
        EventSystem.Register(EVT_Com.Notification, OnNotification);
        EventSystem.Register(EVT_Com.SwitchProfile, (eventType, param) => { SystemOper.SwitchProfile(param); });
    }



    private void OnNotification(int eventType, object param)
    {
        var paramStr = param.IsNull() ? "" : param.JsonSerialize();
        if (paramStr.Length > 1024)
            ZLog.Debug($"OnNotification connection={bConnect} eventType={eventType} param='The parameter exceeds the print limit'");
        else
            ZLog.Debug($"OnNotification connection={bConnect} eventType={eventType} param={paramStr}");

        // The send is not awaited and is skipped while StartClient is null; payloads too long to
        // log are still sent in full.
        StartClient?.All.SendAsync("Notification", paramStr);
    }
}
