using RenmeBex.Log.Lib;

namespace KeyLinkCore
{
    public class Application
    {
        private readonly ManualResetEventSlim _waitHandle = new ManualResetEventSlim(false);

        /// <summary>
        /// Blocks the calling thread until Stop is called, so the process keeps running after setup
        /// returns.
        /// </summary>
        public void Run()
        {
            InitEnviroment();
            _waitHandle.Wait();
        }

        /// <summary>
        /// Order matters. Logging is configured first so every later step can log. The binding
        /// check runs before any server or hook starts, so a missing target ends the process
        /// without starting them.
        /// </summary>
        private void InitEnviroment()
        {
            try
            {
                InitNLogConfig();

                // The permission result is only logged here; startup continues either way.
                if (!RenmeBex.Mac.Lib.SystemUtil.HasAccessibilityPermission())
                {
                    ZLog.Debug("没有辅助功能权限，需要引导用户授权。");
                }
                else
                {
                    ZLog.Debug("已经有权限，可以发送快捷键。");
                }

                if (!ProcessGuard.TryBindToProcess(Global.TargetProcessName))
                {
                    ZLog.Error($"未找到进程: {Global.TargetProcessName}，程序退出");
                    // FailFast ends the process at once, without running finally blocks or the
                    // surrounding catch.
                    Environment.FailFast("KeyLink Target process not found at startup.");
                }
                else
                {
                    ZLog.Info("绑定成功，启动守护线程");
                    ProcessGuard.StartAutoGuard();
                }

                // This is called after NLog is configured, so messages forwarded from the library
                // land in the daily log file.
                InitDllLog();

                Global.PipeRpcServer = new RenmeBex.Com.Lib.PipeRpc.PipeRpcServer<Bridge.Bridges>(Global.AppName);
                Global.PipeRpcServer.Start();

                CrossGlide.CrossGlideMgr.Instance.Start();
                Clipboard.ClipboardHelper.Instance.StartWatch();
                RenmeBex.KeyLink.Base.Lib.Hook.DeviceHook.Instance.Start();
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, and Run still waits on the handle, so the
                // process stays alive.
                ZLog.Error(e);
            }
        }

        private void InitNLogConfig()
        {
            var config = new NLog.Config.LoggingConfiguration();

            // The shortdate layout gives one file per day under LOGS_PATH.
            var fileTarget = new NLog.Targets.FileTarget("file_windows")
            {
                FileName = Path.Combine(Define.UserWorkspacePath.LOGS_PATH, @"${shortdate}.txt"),
                Layout = "${longdate}|${level}|${message}|${exception}",
            };

            config.AddTarget(fileTarget);

            // A Trace minimum with the "*" pattern sends every logger at every level to the file.
            var rule = new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, fileTarget);
            config.LoggingRules.Add(rule);

            NLog.LogManager.Configuration = config;
            // This applies the new configuration to loggers that were created before this point.
            NLog.LogManager.ReconfigExistingLoggers();
        }

        private void InitDllLog()
        {
            void Log(int logLevel, string log)
            {
                // Levels 1, 2 and 4 go to Debug, 8 goes to Warn, and 16 or any other value goes to
                // Error. A null message is logged as empty.
                switch (logLevel)
                {
                    case 1:
                    case 2:
                        ZLog.Debug(log ?? string.Empty);
                        break;

                    case 4:
                        ZLog.Debug(log ?? string.Empty);
                        break;

                    case 8:
                        ZLog.Warn(log ?? string.Empty);
                        break;

                    case 16:
                        ZLog.Error(log ?? string.Empty);
                        break;

                    default:
                        ZLog.Error(log ?? string.Empty);
                        break;
                }
            }

            RenmeBex.Com.Lib.Logger.SetLogger(Log, null);
        }

        public void Stop()
        {
            _waitHandle.Set();
        }
    }
}
