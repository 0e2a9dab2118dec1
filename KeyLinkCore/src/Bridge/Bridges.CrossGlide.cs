/*
 * Static bridge methods for the cross-glide feature, each handing the work to the shared
 * CrossGlideMgr singleton and wrapping the reply in JsonResult.Succ. Most state-changing calls
 * return CrossGlideMgr.Instance.ServerDevice read after the change, so the caller gets the updated
 * server state in the same reply. The Sync_ methods instead take data from the caller, log it as
 * JSON and overwrite static fields on Global.
 */
using System.Collections.Generic;
using KeyLinkCore.CrossGlide;
using KeyLinkCore.CrossGlide.Models;
using KeyLinkCore.CrossGlide.Services;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib.Profile.Global;
using RenmeBex.Log.Lib;
using RenmeBex.Mac.Lib;

namespace KeyLinkCore.Bridge;

public partial class Bridges
{
    #region Cross Glide

    public static JsonResult CrossGlide_GetSelfDeviceInfo()
    {
        // The anonymous object serializes as two fields, CrossGlideDevice and IsServer, so one
        // call reports both this device and its role.
        var deviceInfo = new
        {
            CrossGlideDevice = CrossGlideMgr.Instance.CurrentDevice,
            IsServer = CrossGlideMgr.Instance.IsServer
        };
        return JsonResult.Succ(deviceInfo);
    }

    /// <summary>
    /// 获取配置(也用来同步信息).
    /// </summary>
    public static JsonResult CrossGlide_GetConfig()
    {
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    /// <summary>
    /// 复位所有设备
    /// </summary>
    public static JsonResult CrossGlide_Reset()
    {
        // Reset deletes this machine's own entry, found by the current device's ID and IP, then
        // reports the server state as read afterwards.
        CrossGlideMgr.Instance.DeleteDevice(CrossGlideMgr.Instance.CurrentDevice.ID,
            CrossGlideMgr.Instance.CurrentDevice.IP);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    public static JsonResult CrossGlide_StartFindDevice()
    {
        CrossGlideMgr.Instance.StartFindDevice();

        // Returns whatever FoundDeviceList holds at the moment StartFindDevice returns.
        return JsonResult.Succ(CrossGlideMgr.Instance.FoundDeviceList);
    }


    public static JsonResult CrossGlide_RequestConnection(string ip)
    {
        CrossGlideMgr.Instance.CreateConnectRequest(ip);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    public static JsonResult CrossGlide_ChangeConnectionDirection(string id, string ip, int direction, int index)
    {
        // The caller sends the direction as an int; the Parse extension converts it to
        // Constant.DIRECTION before it is passed on with the index.
        var direction2 = direction.Parse<Constant.DIRECTION>();
        CrossGlideMgr.Instance.ChangeConnectionDirection(id, ip, direction2, index);
        // No device state is returned here, unlike the other connection calls.
        return JsonResult.Succ(null);
    }

    public static JsonResult CrossGlide_DeleteDevice(string id, string ip)
    {
        CrossGlideMgr.Instance.DeleteDevice(id, ip);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    public static JsonResult CrossGlide_ChangeConnectionState(string id, string ip, bool isActive)
    {
        CrossGlideMgr.Instance.ChangeConnectionState(id, ip, isActive);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    public static JsonResult CrossGlide_AgreeConnect(string id, string ip)
    {
        CrossGlideMgr.Instance.AgreeCreateConnection(id, ip);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    public static JsonResult CrossGlide_ServerInit()
    {
        CrossGlideMgr.Instance.ServerInit();
        return JsonResult.Succ(null);
    }

    public static JsonResult CrossGlide_RefuseConnect(string ip)
    {
        CrossGlideMgr.Instance.RefuseCreateConnection(ip);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    public static JsonResult CrossGlide_CancelCreateRequest(string ip)
    {
        CrossGlideMgr.Instance.CancelCreateRequest(ip);
        return JsonResult.Succ(CrossGlideMgr.Instance.ServerDevice);
    }

    #endregion

    #region ----- 关于 ConnectDevice 的连接情况同步 -----

    public static void Sync_DeviceConnectStrList(List<string> data)
    {
        ZLog.Debug("Sync_DeviceConnectStrList \n" + data.JsonSerialize());
        // Replaces the whole list reference rather than merging, so later readers of
        // Global.DeviceConnectStrList see exactly this caller's list.
        Global.DeviceConnectStrList = data;
    }

    #endregion

    /// <summary>
    /// 同步全局设置.
    /// </summary>
    public static void Sync_GlobalSetting(GlobalSetting data)
    {
        ZLog.Debug("Sync_GlobalSetting \n" + data.JsonSerialize());
        // Replaces the global settings object wholesale with the caller's copy.
        Global.GlobalSetting = data; 
    }
}
