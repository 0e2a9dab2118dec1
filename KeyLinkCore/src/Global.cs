/*
 * Holds process-wide shared state: the app and target process names, the current global settings,
 * the pipe RPC server (null until assigned) and the device connection strings.
 */
using RenmeBex.Com.Lib.PipeRpc;

namespace KeyLinkCore
{
    public static class Global
    {
        public const string AppName = "KeyLinkCore";
        public const string TargetProcessName = "KeyLink";

        public static RenmeBex.KeyLink.Entity.Lib.Profile.Global.GlobalSetting GlobalSetting { get; set; }
        public static PipeRpcServer<Bridge.Bridges>? PipeRpcServer { set;get; } = null;
        
        public static List<string> DeviceConnectStrList { set; get; } = new();
    }
}
