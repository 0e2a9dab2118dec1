using NLog;

namespace RenmeBex.Log.Lib
{
    /// <summary>
    /// The log every part writes to; it goes to NLog, whose targets the running program configures.
    /// </summary>
    public static class ZLog
    {
        private static readonly Logger _logger = LogManager.GetLogger("ZLog");

        public static void Debug(string message) => _logger.Debug(message);

        public static void Debug(Exception e) => _logger.Debug(e, e?.Message);

        public static void Info(string message) => _logger.Info(message);

        public static void Warn(string message) => _logger.Warn(message);

        public static void Error(string message) => _logger.Error(message);

        public static void Error(Exception e) => _logger.Error(e, e?.Message);

        public static void Exception(Exception e) => _logger.Error(e, e?.Message);
    }
}
