/*
 * Sends view logging to SystemLogger. LogHelper prefixes the sender's type name and logs at Debug.
 * LogController prefixes the module and logs Error entries at Error and all others at Info.
 */
using solroLor.Utilities;

namespace zgViewLogging
{
    public enum LogType
    {
        Message,
        Error
    }

    public class LogHelper
    {
        public static LogHelper Instance { get; } = new LogHelper();

        public void LogText(object sender, string text)
        {
            // sender must not be null, because its type is read.
            SystemLogger.PrintDebugString(sender.GetType().Name + ": " + text);
        }
    }

    public class LogController
    {
        private static readonly LogController instance = new LogController();

        public static LogController GetInstance()
        {
            return instance;
        }

        public void InsertLog(LogType type, string module, string text)
        {
            SystemLogger.PrintDebugString(module + ": " + text, type == LogType.Error ? LogLevel.Error : LogLevel.Info);
        }
    }
}
