/*
 * Routes leveled messages from the library to two host-supplied delegates, a log sink and an
 * optional print sink. Levels are bit flags checked against a static mask before a message is
 * handed to any sink, though the message text is built first. The Debug-to-Fatal and Exception
 * methods reach the log sink only, while the Print variants go to the log sink and then the
 * printer, and are the only path for Trace. A sink that throws is caught and reported on the
 * console, so logging never propagates exceptions to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeBex.Mac.Lib
{
    public class Logger
    {
        private static Action<int, string>? s_logFunction;

        private static Action<int, string>? s_printFunction;

        [Flags]
        public enum LogLevel
        {
            None = 0,
            Trace = 1 << 0,
            Debug = 1 << 1,
            Information = 1 << 2,
            Warning = 1 << 3,
            Error = 1 << 4,
            Fatal = 1 << 5,
            All = Trace | Debug | Information | Warning | Error | Fatal

        }

        private static LogLevel s_enabledLevels = LogLevel.All;

        public static void SetPrinter(Action<int, string> printer)
        {
            s_printFunction = printer;
        }

        /// <summary>
        /// Replaces both sinks at once; leaving printer out sets the print sink to null, so a
        /// printer installed earlier by SetPrinter is dropped.
        /// </summary>
        public static void SetLogger(Action<int, string> logger, Action<int, string>? printer = null)
        {
            s_logFunction = logger;
            s_printFunction = printer;
        }

        public static void SetEnabledLevels(LogLevel levels)
        {
            s_enabledLevels = levels;
        }

        /// <summary>
        /// Select yields IEnumerable&lt;string&gt;, so this resolves to the string overload below;
        /// null items become empty entries, e.g. {1, null, "x"} gives "1, , x".
        /// </summary>
        internal static string ToLog(IEnumerable<object> items)
            => ToLog(items.Select(o => o?.ToString() ?? string.Empty));

        internal static string ToLog(IEnumerable<string> items)
            => string.Join(", ", items.Select(i => i ?? string.Empty));

        /// <summary>
        /// Each byte becomes two uppercase hex digits: {10, 255} gives "0A, FF".
        /// </summary>
        internal static string ToLog(IEnumerable<byte> bytes)
            => string.Join(", ", bytes.Select(b => $"{b:X2}"));


        private static void Log(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level)) return;
            try
            {
                s_logFunction?.Invoke((int)level, message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Logging failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Both sinks share one try block, so if the log sink throws, the printer is not called for
        /// that message.
        /// </summary>
        private static void Print(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level)) return;
            try
            {
                s_logFunction?.Invoke((int)level, message);
                s_printFunction?.Invoke((int)level, message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Printing failed: " + ex.Message);
            }
        }

        /// <summary>
        /// A level passes only when all its bits are in the mask: with Warning|Error (24), Debug
        /// (2) gives 24 &amp; 2 = 0 and is dropped, while Error (16) passes. None (0) always passes
        /// because x &amp; 0 equals 0.
        /// </summary>
        private static bool IsLevelEnabled(LogLevel level)
        {
            return (s_enabledLevels & level) == level;
        }
        internal static void Debug(params object[] items)
        {
            Log(LogLevel.Debug, FormatMessage(items));

        }

        internal static void Info(params object[] items)
        {
            Log(LogLevel.Information, FormatMessage(items));
        }

        internal static void Warn(params object[] items)
        {
            Log(LogLevel.Warning, FormatMessage(items));
        }

        internal static void Error(params object[] items)
        {
            Log(LogLevel.Error, FormatMessage(items));
        }

        internal static void Fatal(params object[] items)
        {
            Log(LogLevel.Fatal, FormatMessage(items));
        }


        internal static void Exception(Exception? ex)
        {
            var message = ex == null ? "Input Null Exception" : $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";
            Log(LogLevel.Error, message);
        }

        internal static void PrintTrace(params object[] items)
        {
            Print(LogLevel.Trace, FormatMessage(items));
        }

        internal static void PrintDebug(params object[] items)
        {
            Print(LogLevel.Debug, FormatMessage(items));
        }

        internal static void PrintInfo(params object[] items)
        {
            Print(LogLevel.Information, FormatMessage(items));
        }

        internal static void PrintWarn(params object[] items)
        {
            Print(LogLevel.Warning, FormatMessage(items));
        }

        internal static void PrintError(params object[] items)
        {
            Print(LogLevel.Error, FormatMessage(items));
        }

        internal static void PrintFatal(params object[] items)
        {
            Print(LogLevel.Fatal, FormatMessage(items));
        }

        /// <summary>
        /// Log and then Print both reach the log sink, so it receives this message twice and the
        /// printer once.
        /// </summary>
        internal static void PrintException(Exception? ex)
        {
            var message = ex == null ? "Input Null Exception" : $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";
            Log(LogLevel.Error, message);
            Print(LogLevel.Error, message);
        }

        /// <summary>
        /// Joins with single spaces, null items becoming empty text: ("a", 1, null) gives "a 1 "; a
        /// single item is returned without joining, and no items give an empty string.
        /// </summary>
        private static string FormatMessage(object[]? items)
        {
            if (items == null || items.Length == 0)
                return string.Empty;

            if (items.Length == 1)
                return items[0]?.ToString() ?? string.Empty;


            return string.Join(" ", items.Select(i => i?.ToString() ?? string.Empty));
        }

    }
}
