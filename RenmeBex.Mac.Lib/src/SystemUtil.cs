/*
 * Exposes system actions to the rest of the program by forwarding to the native AppKitApi and
 * SystemApi bindings or by launching macOS command-line tools such as open, osascript and plutil.
 * Launch-style methods start the process and return without waiting for it or checking its result,
 * while GetBundleId waits and parses the output. Methods taking a bundle id return quietly on
 * blank input and embed the id in AppleScript through EscapeAppleScript.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using RenmeBex.Mac.Lib.System;

namespace RenmeBex.Mac.Lib
{
    public class SystemUtil
    {
        //  System
        public static int GetLastInputTime()
        {
            return AppKitApi.GetSystemHoldTime();
        }

        public static bool HasAccessibilityPermission()
        {
            return SystemApi.AXIsProcessTrusted();
        }

        public static void Standby()
        {
            AppKitApi.Standby();
        }

        public static bool SetMouseMoveSpeed(double value)
        {
            return true;
        }
        public static void OpenCalculator()
        {
            // The single argument string is split by the runtime into "-a" and "Calculator"; app
            // names with spaces need the inner quotes used by the next two methods.
            Process.Start("open", "-a Calculator");
        }

        public static void OpenLaunchpad()
        {
            Process.Start("open", "-a Launchpad");
        }

        public static void OpenMissionControl()
        {
            Process.Start("open", "-a \"Mission Control\"");
        }

        public static void OpenSystemSettings()
        {
            Process.Start("open", "-a \"System Settings\"");
        }

        public static void Sleep()
        {
            // The escaped C# literal becomes the command line -e "tell application \"System
            // Events\" to sleep", which splits into two arguments: -e and the script text with its
            // inner quotes intact.
            var psi = new ProcessStartInfo
            {
                FileName = "/usr/bin/osascript",
                Arguments = "-e \"tell application \\\"System Events\\\" to sleep\"",
                UseShellExecute = true
            };
            Process.Start(psi);
        }

        public static void ShutDown()
        {
            var psi = new ProcessStartInfo
            {
                FileName = "/usr/bin/osascript",
                Arguments = "-e \"tell application \\\"System Events\\\" to shut down\"",
                UseShellExecute = true
            };
            Process.Start(psi);
        }

        /// <summary>
        /// Returns an empty string for a blank path, a bundle without Contents/Info.plist, a
        /// process that can't start, a nonzero plutil exit, or the literal "(null)" output; a
        /// relative "Foo.app" resolves against the working directory to
        /// .../Foo.app/Contents/Info.plist.
        /// </summary>
        public static string GetBundleId(string appPath)
        {
            if (string.IsNullOrWhiteSpace(appPath))
            {
                return string.Empty;
            }

            var appFullPath = Path.GetFullPath(appPath);
            var plistPath = Path.Combine(appFullPath, "Contents", "Info.plist");
            if (!File.Exists(plistPath))
            {
                return string.Empty;
            }

            var psi = new ProcessStartInfo
            {
                FileName = "/usr/bin/plutil",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            // -extract with raw and -o - prints only the CFBundleIdentifier value to stdout,
            // without plist formatting.
            psi.ArgumentList.Add("-extract");
            psi.ArgumentList.Add("CFBundleIdentifier");
            psi.ArgumentList.Add("raw");
            psi.ArgumentList.Add("-o");
            psi.ArgumentList.Add("-");
            psi.ArgumentList.Add(plistPath);

            using var process = Process.Start(psi);
            if (process == null)
            {
                return string.Empty;
            }

            // Both streams are drained asynchronously before WaitForExit; waiting first could
            // stall if plutil filled a redirected pipe that nothing was reading.
            var stdoutTask = process.StandardOutput.ReadToEndAsync();
            var stderrTask = process.StandardError.ReadToEndAsync();
            process.WaitForExit();
            Task.WaitAll(stdoutTask, stderrTask);

            if (process.ExitCode != 0)
            {
                return string.Empty;
            }

            // Trim drops the trailing newline printed after the value.
            var bundleId = stdoutTask.Result.Trim();
            return bundleId == "(null)" ? string.Empty : bundleId;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the other order the backslash
        /// added for each quote would itself be doubled. a"b\c becomes a\"b\\c, fit to sit inside a
        /// double-quoted AppleScript string.
        /// </summary>
        private static string EscapeAppleScript(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        public static void QuitAppByBundleId(string bundleId)
        {
            if (string.IsNullOrWhiteSpace(bundleId))
            {
                return;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = "/usr/bin/osascript",
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add("-e");
            startInfo.ArgumentList.Add($"tell application id \"{EscapeAppleScript(bundleId)}\" to quit");

            Process.Start(startInfo);
        }

        public static void MaximizeAppWindow(string bundleId)
        {
            if (string.IsNullOrWhiteSpace(bundleId))
            {
                return;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = "/usr/bin/osascript",
                UseShellExecute = false
            };
            // The two -e lines run as one script in order: activate brings the app forward, then
            // System Events sends Control-Command-F to whichever app is frontmost, so the
            // keystroke lands on this app only if activation has taken effect.
            startInfo.ArgumentList.Add("-e");
            startInfo.ArgumentList.Add($"tell application id \"{EscapeAppleScript(bundleId)}\" to activate");
            startInfo.ArgumentList.Add("-e");
            startInfo.ArgumentList.Add("tell application \"System Events\" to keystroke \"f\" using {command down, control down}");

            Process.Start(startInfo);
        }

        public static void MinimizeAppWindow(string bundleId)
        {
            if (string.IsNullOrWhiteSpace(bundleId))
            {
                return;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = "/usr/bin/osascript",
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add("-e");
            startInfo.ArgumentList.Add($"tell application id \"{EscapeAppleScript(bundleId)}\" to activate");
            startInfo.ArgumentList.Add("-e");
            startInfo.ArgumentList.Add("tell application \"System Events\" to keystroke \"m\" using command down");

            Process.Start(startInfo);
        }
        public static void ActivateByBundleId(string bundleId)
        {
            if (string.IsNullOrWhiteSpace(bundleId))
            {
                return;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = "/usr/bin/osascript",
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add("-e");
            startInfo.ArgumentList.Add($"tell application id \"{EscapeAppleScript(bundleId)}\" to activate");

            Process.Start(startInfo);
        }

        /// <summary>
        /// The native side keeps the delegate as a function pointer, so the caller must hold a
        /// reference to it for as long as it stays registered or the garbage collector may reclaim
        /// it; IntPtr.Zero is passed as the user-info argument.
        /// </summary>
        public static void DisplayRegisterReconfigurationCallback(SystemApi.DisplayCallback callback)
        {
            SystemApi.CGDisplayRegisterReconfigurationCallback(callback, IntPtr.Zero);
        }
    }
}
