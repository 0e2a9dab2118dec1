/*
 * Routes library diagnostics to callbacks supplied by the host, filtered by a flags mask of
 * levels. FormatMessage builds each message from loose items, and the message then takes one of
 * two routes. Log sends it to the log callback or, if none is set, to the console. Print sends it
 * to the log callback and then to the print callback, each only if set. The sinks and the mask are
 * static, so every caller in the process shares them, and a sink that throws is caught and
 * reported on the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalmenia.MacOTA.Lib
{
    public class Logger
    {
        /// <summary>
        /// Each level is a single bit, so a mask of several levels fits in one value; All sets the
        /// six bits, 0x3F.
        /// </summary>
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

        /// <summary>
        /// Mask read by IsLevelEnabled; it starts with every level on.
        /// </summary>
        private static LogLevel s_enabledLevels = LogLevel.All;

        private static Action<int, string>? s_logFunction;
        private static Action<int, string>? s_printFunction;

        public static void SetPrinter(Action<int, string> printer)
        {
            s_printFunction = printer;
        }

        /// <summary>
        /// Replaces both sinks, so calling this without a printer clears one set earlier by
        /// SetPrinter; call SetPrinter afterwards when both are wanted.
        /// </summary>
        public static void SetLogger(Action<int, string> logger, Action<int, string> printer = null)
        {
            s_logFunction = logger;
            s_printFunction = printer;
        }

        public static void SetEnabledLevels(LogLevel levels)
        {
            s_enabledLevels = levels;
        }

        private static void Log(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level))
            {
                return;
            }

            try
            {
                // With no log callback the message still reaches the console, unlike Print, which
                // then writes nothing unless a printer is set.
                if (s_logFunction == null)
                {
                    Console.WriteLine(message);
                }
                else
                {
                    s_logFunction((int)level, message);
                }
            }
            catch (Exception ex)
            {
                // A sink failure is reported here and not rethrown, so logging never interrupts
                // the caller.
                Console.WriteLine("Logging failed: " + ex.Message);
            }
        }

        private static void Print(LogLevel level, string message)
        {
            if (!IsLevelEnabled(level))
            {
                return;
            }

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

        private static bool IsLevelEnabled(LogLevel level)
        {
            // Every bit of level must be on in the mask. Example: a mask of Warning, Error and
            // Fatal is 0x38, and Debug is 0x02; 0x38 & 0x02 = 0, which differs from 0x02, so Debug
            // messages are dropped.
            return (s_enabledLevels & level) == level;
        }

        internal static string ToLog(IEnumerable<object> items)
        {
            // Null items become empty strings before the string overload joins them, so the items
            // 1, null, 2 become "1, , 2".
            return ToLog(items.Select(o => o?.ToString() ?? string.Empty));
        }

        internal static string ToLog(IEnumerable<string> items)
        {
            return string.Join(", ", items.Select(i => i ?? string.Empty));
        }

        internal static string ToLog(IEnumerable<byte> bytes)
        {
            // Each byte becomes two uppercase hex digits: bytes 0x6E and 0x08 give "6E, 08".
            return string.Join(", ", bytes.Select(b => $"{b:X2}"));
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

        internal static void Exception(Exception ex)
        {
            // A null exception still logs a fixed text; otherwise the message and the stack trace
            // are joined by a CRLF.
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

        internal static void PrintException(Exception ex)
        {
            // Same text as Exception, sent through Log and then through Print, so it follows Log's
            // console fallback and also reaches the printer.
            var message = ex == null ? "Input Null Exception" : $"Message: {ex.Message}\r\nStackTrace: {ex.StackTrace}";       
            Log(LogLevel.Error, message);
            Print(LogLevel.Error, message);
        }

        private static string FormatMessage(object[] items)
        {
            // A null array or no items give an empty message rather than an error.
            if (items == null || items.Length <= 0)
            {
                return string.Empty;
            }

            // A single item is used on its own. Several items are joined by spaces, with nulls as
            // empty text, so Debug("a", null, 5) gives "a  5" with two spaces.
            if (items.Length == 1)
            { 
                return items[0]?.ToString() ?? string.Empty;
            }
            else
            {
                return string.Join(" ", items.Select(i => i?.ToString() ?? string.Empty));
            }
        }
    }
}
