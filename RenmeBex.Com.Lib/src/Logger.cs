/*
 * Routes library log messages to callbacks supplied by the host, filtered by a set of enabled flag
 * levels. Log and the Debug, Info, Warn, Error, Fatal and Exception wrappers send only to the
 * logger callback. The Print wrappers send to the logger callback and then to the printer
 * callback. Nothing is emitted until SetLogger or SetPrinter installs a callback, and an exception
 * thrown by a callback is written to the console instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeBex.Com.Lib
{
    public class Logger
    {
        // 使用 Flags 特性允许组合 Log Level
        [Flags]
        public enum LogLevel
        {
            None = 0,       // 不输出日志
            Trace = 1,      // 最详细的日志
            Debug = 2,      // 调试信息
            Information = 4,// 一般信息
            Warning = 8,    // 警告信息
            Error = 16,     // 错误信息
            Fatal = 32,     // 致命错误
            /// <summary>
            /// All is 63, so every single level passes IsLevelEnabled.
            /// </summary>
            All = Trace | Debug | Information | Warning | Error | Fatal // 输出所有等级的日志
        }

        /// <summary>
        /// Every level is emitted until SetEnabledLevels narrows the set.
        /// </summary>
        static LogLevel s_enabledLevels = LogLevel.All;
        /// <summary>
        /// Callbacks receive the level as its int flag value, for example 8 for Warning, plus the
        /// formatted message.
        /// </summary>
        static Action<int, string> s_logFunction;
        static Action<int, string> s_printFunction;

        public static void SetPrinter(Action<int, string> printer)
        {
            s_printFunction = printer;
        }

        /// <summary>
        /// Replaces both callbacks, so calling it with only a logger clears any printer set earlier
        /// through SetPrinter.
        /// </summary>
        public static void SetLogger(Action<int, string> logger, Action<int, string> printer=null)
        {
            s_logFunction = logger;
            s_printFunction = printer;
        }

        public static void SetEnabledLevels(LogLevel levels)
        {
            s_enabledLevels = levels;
        }

        internal static string ToLog(IEnumerable<object> items) =>
            ToLog(items.Select(o => $"{o}" ?? string.Empty));

        internal static string ToLog(IEnumerable<string> items) =>
            string.Join(", ", items.Select(i => i ?? string.Empty));

        /// <summary>
        /// Bytes 0x0A and 0xFF give "0A, FF".
        /// </summary>
        internal static string ToLog(IEnumerable<byte> bytes) =>
            string.Join(", ", bytes.Select(b => $"{b:X2}"));

        private static void Log(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level))
            {
                return; // 跳过输出不关注的日志
            }

            try
            {
                // With no logger installed the message is dropped silently.
                s_logFunction?.Invoke((int)level, message);
            }
            catch (Exception e)
            {
                Console.WriteLine($"Logging failed: {e.Message}");
            }
        }

        private static void Print(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level))
            {
                return; // 跳过输出不关注的日志
            }

            try
            {
                // The logger runs before the printer; if the logger throws, the printer is skipped
                // for that message.
                s_logFunction?.Invoke((int)level, message);
                s_printFunction?.Invoke((int)level, message);
            }
            catch (Exception e)
            {
                Console.WriteLine($"Printing failed: {e.Message}");
            }
        }

        private static bool IsLevelEnabled(LogLevel level) =>
            (s_enabledLevels & level) == level;

        internal static void Debug(params object[] items)
            => Log(LogLevel.Debug, FormatMessage(items));

        internal static void Info(params object[] items)
            => Log(LogLevel.Information, FormatMessage(items));

        internal static void Warn(params object[] items)
            => Log(LogLevel.Warning, FormatMessage(items));

        internal static void Error(params object[] items)
            => Log(LogLevel.Error, FormatMessage(items));

        internal static void Fatal(params object[] items)
            => Log(LogLevel.Fatal, FormatMessage(items));

        internal static void Exception(Exception ex)
        {
            // A null exception logs a fixed text instead of throwing.
            var message = ex == null ? "Input Null Exception" :
                $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";
            Log(LogLevel.Error, message);
        }

        internal static void PrintTrace(params object[] items)
            => Print(LogLevel.Trace, FormatMessage(items));

        internal static void PrintDebug(params object[] items)
            => Print(LogLevel.Debug, FormatMessage(items));

        internal static void PrintInfo(params object[] items)
            => Print(LogLevel.Information, FormatMessage(items));

        internal static void PrintWarn(params object[] items)
            => Print(LogLevel.Warning, FormatMessage(items));

        internal static void PrintError(params object[] items)
            => Print(LogLevel.Error, FormatMessage(items));

        internal static void PrintFatal(params object[] items)
            => Print(LogLevel.Fatal, FormatMessage(items));

        internal static void PrintException(Exception ex)
        {
            var message = ex == null ? "Input Null Exception" :
                $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";
            // The logger callback receives this message twice, once from Log and again inside
            // Print, while the printer receives it once.
            Log(LogLevel.Error, message);
            Print(LogLevel.Error, message);
        }

        private static string FormatMessage(object[] items)
        {
            // Zero items give an empty string and one item gives its ToString. Several items are
            // joined by single spaces with nulls as empty, so ("a", null, 3) gives "a  3".
            if (items == null || items.Length == 0) return string.Empty;
            if (items.Length == 1) return items[0]?.ToString() ?? string.Empty;
            return string.Join(" ", items.Select(i => i?.ToString() ?? string.Empty));
        }
    }
}
