/*
 * Shared helpers for the library: brand code strings, static state for the whole process, wrappers
 * that run a delegate and send any exception to Logger.Exception, and a hex formatter for byte
 * arrays.
 */
using System;
using System.Linq;



namespace Zalmenia.MacDDC.Lib
{
    public class SupportBrand
    {
        public static readonly string AOC = "AOC";
        public static readonly string ENV = "ENV";
        public static readonly string AMZ = "AMZ";
        public static readonly string PHL = "PHL";

    }

    public static class Utils
    {
        public static bool InFirmwareUpdate = false;

        // 用于访问monitor的锁
        public static object MonitorLock = new object();

        /// <summary>
        /// 执行操作并捕获异常写入日志
        /// </summary>
        public static void CatchException(Action action)
        {
            try
            {
                // Exceptions are logged at Error level and swallowed, so the caller cannot tell
                // whether the action finished.
                action.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return;
            }
        }
        public static bool CatchException(Func<bool> action)
        {
            try
            {
                // Returns false on exception, so a false result may be the delegate's own answer
                // or a thrown error.
                return action.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                return false;
            }
        }
        public static string ToStringEx(this byte[] buf, string split = " ")
        {
            // Null and empty arrays both give an empty string. Otherwise each byte becomes two
            // uppercase hex digits, e.g. {0x01, 0xAB} with the default split gives "01 AB".
            if (buf == null || buf.Length == 0)
            {
                return "";
            }
            return string.Join(split, buf.Select(d => $"{d:X2}"));
        }

    }
}
