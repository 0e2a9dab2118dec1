/*
 * Declares service-side RPC calls to start a program with a daemon path and to exit a program,
 * each returning a success flag.
 */
using System.IO.Pipes;
using RenmeBex.Com.Lib;
using RenmeBex.KeyLink.Entity.Lib;
using RenmeBex.KeyLink.Entity.Lib.Define;
using RenmeBex.KeyLink.Entity.Lib.Profile.Global;
using RenmeBex.Log.Lib;

namespace RenmeBex.KeyLink.Base.Lib.RpcBridge
{
    public interface IServiceAPI
    {
        bool Program_Start(string exePath, string daemonPath);
        bool Program_Exit(string exePath);

    }
}
