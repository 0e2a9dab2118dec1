/*
 * Declares the calls the core side offers over the RPC bridge: clipboard text and file-drop input,
 * CrossGlide device discovery and connection management, and pushes of device connection lists and
 * global settings. The CrossGlide calls return a JsonResult, while the Clipboard and Sync calls
 * return nothing.
 */
using System.Collections.Generic;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.KeyLink.Entity.Lib.Profile.Global;
using RenmeBex.Log.Lib;

namespace RenmeBex.KeyLink.Base.Lib.RpcBridge
{
    /// <summary>
    /// Methods that target a peer device identify it by id, by ip, or by both; RefuseConnect takes
    /// only the ip and CancelCreateRequest only the id.
    /// </summary>
    public interface ICoreAPI
    {
        void Clipboard_FileDropList(List<string> files);    //接受文件拖拽操作
        JsonResult CrossGlide_ServerInit();         //初始化
        void Clipboard_Text(string str);    //接受文本拖拽操作
        JsonResult CrossGlide_GetSelfDeviceInfo();  // 获取当前设备信息
        JsonResult CrossGlide_GetConfig();                                                                    //获取设备连接配置信息
        JsonResult CrossGlide_Reset();                                                                        //重置
        JsonResult CrossGlide_StartFindDevice();                                                              //视情况而定，关闭搜索或者开启搜索，电脑端通常是一直搜。
        JsonResult CrossGlide_RequestConnection(string id);                                                      //请求连接状态
        JsonResult CrossGlide_ChangeConnectionDirection(string id, string ip, int direction, int index);      //改变连接方向
        JsonResult CrossGlide_DeleteDevice(string id, string ip);                                                //删除设备
        JsonResult CrossGlide_ChangeConnectionState(string id, string ip, bool isActive);                        //改变设备连接状态
        JsonResult CrossGlide_AgreeConnect(string id, string ip);                                                //同意连接
        JsonResult CrossGlide_RefuseConnect(string ip);                                                          //拒绝连接
        JsonResult CrossGlide_CancelCreateRequest(string id);                                                     //取消创建
        void Sync_DeviceConnectStrList(List<string> data);                                                    // 设备连接改变
        void Sync_GlobalSetting(GlobalSetting data);
    }
}
