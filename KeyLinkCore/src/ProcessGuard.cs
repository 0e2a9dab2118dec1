/*
 * Watches one other process and exits this one when it goes away. TryBindToProcess must succeed
 * first. It records the ID and start time of the first process found with the given name.
 * IsTargetAlive checks that this ID still belongs to a running process with the same start time.
 * StartAutoGuard polls that check on a background thread and, once it fails, disposes the device
 * hook and exits.
 */
using System.Diagnostics;
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.Log.Lib;

namespace KeyLinkCore
{
    public static class ProcessGuard
    {
        /// <summary>
        /// -1 means unbound, and IsTargetAlive treats any non-positive ID as dead.
        /// </summary>
        private static int _targetPid = -1;
        private static DateTime _targetStartTime;
        private static readonly object _bindLock = new();

        public static bool TryBindToProcess(string processName)
        {
            lock (_bindLock)
            {
                // Binding happens once, so later calls keep the first target even if they pass a
                // different name.
                if (_targetPid > 0)
                {
                    return true;
                }

                var proc = Process.GetProcessesByName(processName).FirstOrDefault();
                if (proc == null)
                {
                    return false;
                }

                try
                {
                    _targetPid = proc.Id;
                    _targetStartTime = proc.StartTime;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static bool IsTargetAlive()
        {
            if (_targetPid <= 0)
            {
                return false;
            }

            try
            {
                var p = Process.GetProcessById(_targetPid);
                if (p.HasExited)
                {
                    return false;
                }

                // A matching start time shows the ID still belongs to the same process. If the ID
                // was reused by a new process, the times differ and this returns false.
                return p.StartTime == _targetStartTime;
            }
            catch
            {
                return false;
            }
        }

        public static void StartAutoGuard(int checkIntervalMs = 1000,
        string? failReason = null)
        {
            // If the guard starts before a successful bind, the first check sees ID -1 and the app
            // exits after one interval, 1000 ms by default.
            var th = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Thread.Sleep(checkIntervalMs);
                        if (!IsTargetAlive())
                        {
                            DeviceHook.Instance.Dispose();

                            ZLog.Info("Guarded process exited.");
                            Environment.Exit(0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZLog.Error(ex);
                    Environment.FailFast(failReason ?? ex.Message);
                }
            });

            // As a background thread, it does not keep the process alive by itself.
            th.IsBackground = true;
            th.Start();
        }
    }
}
