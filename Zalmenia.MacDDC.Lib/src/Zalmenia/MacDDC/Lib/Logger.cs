/*
 * Routes library log messages to callbacks supplied by the host, filtered by a flag set of enabled
 * levels. Host code installs the callbacks through SetLogger and SetPrinter and narrows output
 * with SetEnabledLevels. All of this state is static, so it applies to the whole process. The
 * level helpers turn their arguments into one string through FormatMessage and pass it either to
 * Log, which reaches only the log callback, or to Print, which reaches the log callback and then
 * the print callback. An exception thrown by a callback is caught and written to the console
 * instead of reaching the caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;


namespace Zalmenia.MacDDC.Lib
{
    public class Logger
    {
        /// <summary>
        /// Receives every message that passes the level filter, from both the Log and Print paths;
        /// while null, such messages are dropped.
        /// </summary>
        private static Action<int, string> s_logFunction = null;
        /// <summary>
        /// Receives only messages sent through Print; SetLogger overwrites it, so call SetPrinter
        /// after SetLogger to keep a separate printer.
        /// </summary>
        private static Action<int, string> s_printFunction = null;
        /// <summary>
        /// Bit set of LogLevel flags checked by IsLevelEnabled; it starts with every level enabled.
        /// </summary>
        private static LogLevel s_enabledLevels = LogLevel.All;


        #region static function
        /// <summary>
        /// 设置UI打印功能
        /// </summary>
        public static void SetPrinter(Action<int, string> printer)
        {
            s_printFunction = printer;
        }

        /// <summary>
        /// 设置Log打印功能
        /// </summary>
        public static void SetLogger(Action<int, string> logger, Action<int, string> printer = null)
        {
            s_logFunction = logger;
            // Assigned even when printer is omitted, which clears any printer installed earlier by
            // SetPrinter.
            s_printFunction = printer;
        }

        /// <summary>
        /// 设置要输出的日志等级
        /// </summary>
        /// <param name="levels">启用的日志等级组合</param>
        public static void SetEnabledLevels(LogLevel levels)
        {
            s_enabledLevels = levels;
        }

        /// <summary>
        /// 对象列表的to Log打印
        /// </summary>
        internal static string ToLog(IEnumerable<object> items)
        {
            // Null objects become empty strings before joining, so a null entry still leaves its
            // separator: {1, null} gives "1, ".
            return ToLog(items.Select(o => o?.ToString() ?? string.Empty));
        }

        /// <summary>
        /// to Log打印：支持字符串数组打印
        /// </summary>
        internal static string ToLog(IEnumerable<string> items)
        {
            return string.Join(", ", items.Select(i => i ?? string.Empty));
        }

        /// <summary>
        /// 字节数组 用于DEBUG打印
        /// </summary>
        internal static string ToLog(IEnumerable<byte> bytes)
        {
            // Each byte becomes two uppercase hex digits, e.g. {0x0A, 0xFF} gives "0A, FF".
            return string.Join(", ", bytes.Select(b => $"{b:X2}"));
        }
        #endregion

        #region log function
        /// <summary>
        /// 基础日志打印方法
        /// </summary>
        private static void Log(LogLevel level, string message)
        {
            // The caller has already built the message string; this check only decides whether the
            // callback runs.
            if (!IsLevelEnabled(level))
                return;

            try
            {
                // With no logger installed this does nothing; an exception from the callback is
                // reported on the console rather than thrown back to the logging call.
                s_logFunction?.Invoke((int)level, message);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Logging failed: {ex.Message}");
            }
        }

        /// <summary>
        /// 基础UI打印方法
        /// </summary>
        private static void Print(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level))
                return;

            try
            {
                // The log callback runs first; if it throws, the print callback is skipped for
                // this message.
                s_logFunction?.Invoke((int)level, message);
                s_printFunction?.Invoke((int)level, message);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Printing failed: {ex.Message}");
            }
        }

        /// <summary>
        /// 检查指定日志等级是否启用
        /// </summary>
        private static bool IsLevelEnabled(LogLevel level)
        {
            // A level passes only if all of its bits are enabled. With Warning|Error (24), Error
            // (16) gives 24&16=16 and passes, while Debug (2) gives 0 and is dropped; None (0)
            // always passes.
            return (s_enabledLevels & level) == level;
        }


        /// <summary>
        /// DEBUG日志打印
        /// </summary>
        internal static void Debug(params object[] items)
        {
            Log(LogLevel.Debug, FormatMessage(items));
        }

        /// <summary>
        /// 信息日志打印
        /// </summary>
        internal static void Info(params object[] items)
        {
            Log(LogLevel.Information, FormatMessage(items));
        }

        /// <summary>
        /// 警告日志打印
        /// </summary>
        internal static void Warn(params object[] items)
        {
            Log(LogLevel.Warning, FormatMessage(items));
        }

        /// <summary>
        /// 错误日志打印
        /// </summary>
        internal static void Error(params object[] items)
        {
            Log(LogLevel.Error, FormatMessage(items));
        }

        /// <summary>
        /// 致命错误日志打印
        /// </summary>
        internal static void Fatal(params object[] items)
        {
            Log(LogLevel.Fatal, FormatMessage(items));
        }

        /// <summary>
        /// 异常日志打印
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // A null exception still produces an Error entry with a fixed text instead of
            // throwing.
            string message = ex == null ? "Input Null Exception" : $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";
            Log(LogLevel.Error, message);
        }



        /// <summary>
        /// (UI)Trace打印
        /// </summary>
        internal static void PrintTrace(params object[] items)
        {
            Print(LogLevel.Trace, FormatMessage(items));
        }

        /// <summary>
        /// (UI)Debug打印
        /// </summary>
        internal static void PrintDebug(params object[] items)
        {
            Print(LogLevel.Debug, FormatMessage(items));
        }

        /// <summary>
        /// (UI)信息打印
        /// </summary>
        internal static void PrintInfo(params object[] items)
        {
            Print(LogLevel.Information, FormatMessage(items));
        }

        /// <summary>
        /// (UI)警告打印
        /// </summary>
        internal static void PrintWarn(params object[] items)
        {
            Print(LogLevel.Warning, FormatMessage(items));
        }

        /// <summary>
        /// (UI)错误打印
        /// </summary>
        internal static void PrintError(params object[] items)
        {
            Print(LogLevel.Error, FormatMessage(items));
        }

        /// <summary>
        /// (UI)致命错误打印
        /// </summary>
        internal static void PrintFatal(params object[] items)
        {
            Print(LogLevel.Fatal, FormatMessage(items));
        }

        /// <summary>
        /// (UI)异常信息打印
        /// </summary>
        internal static void PrintException(Exception ex)
        {
            string message = ex == null ? "Input Null Exception" : $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";
            // Log sends the text to the log callback; Print then sends it to the log callback
            // again and to the printer.
            Log(LogLevel.Error, message);
            Print(LogLevel.Error, message);
        }

        /// <summary>
        /// 格式化日志消息
        /// </summary>
        private static string FormatMessage(object[] items)
        {
            // Null or empty input yields an empty string and a single item is returned as its own
            // ToString. Several items are joined by single spaces, with nulls as empty text, so
            // ("a", null, 3) gives "a  3".
            if (items == null || items.Length == 0)
                return string.Empty;

            if (items.Length == 1)
                return items[0]?.ToString() ?? string.Empty;

            return string.Join(" ", items.Select(i => i?.ToString() ?? string.Empty));
        }
        #endregion


        /// <summary>
        /// Each level is a power of two so levels can be combined with | in SetEnabledLevels; All
        /// is the union of the six real levels, 63.
        /// </summary>
        [Flags]
        public enum LogLevel
        {
            None = 0,
            Trace = 1 << 0,      // 1
            Debug = 1 << 1,      // 2
            Information = 1 << 2, // 4
            Warning = 1 << 3,    // 8
            Error = 1 << 4,      // 16
            Fatal = 1 << 5,      // 32
            All = Trace | Debug | Information | Warning | Error | Fatal
        }
    }
}
