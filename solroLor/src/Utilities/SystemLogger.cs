/*
 * Writes the program log: SystemLogger builds a new LogWriter for today's file on every call and
 * appends one line like "[Warn] text" after a millisecond timestamp. An exception is logged
 * through its ToString, at Error unless another level is given.
 */
using System;
using System.IO;
using solroLor.Common;

namespace solroLor.Utilities
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// Appends timestamped lines to one file; the folder is created when missing.
    /// </summary>
    public class LogWriter
    {
        /// <summary>
        /// Static, so the one lock is shared by every LogWriter, including the new one made for
        /// each log call.
        /// </summary>
        private static readonly object synObject = new object();
        private readonly string path;

        public LogWriter(string path)
        {
            this.path = path;
        }

        public void WriteLog(string text)
        {
            lock (synObject)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text + Environment.NewLine);
            }
        }

        /// <summary>
        /// 当天的日志文件：Log/yyyyMMdd/app.log
        /// </summary>
        public static string GetApplicationLogFilePath()
        {
            // The path is worked out on each call, so entries after midnight go into the next
            // day's folder.
            return DataHelper.GetAppBaseDir + "Log/" + DateTime.Now.ToString("yyyyMMdd") + "/app.log";
        }
    }

    public static class SystemLogger
    {
        public static void PrintDebugString(string text, LogLevel level = LogLevel.Debug)
        {
            new LogWriter(LogWriter.GetApplicationLogFilePath()).WriteLog("[" + level + "] " + text);
        }

        public static void PrintDebugString(Exception ex, LogLevel level = LogLevel.Error)
        {
            PrintDebugString(ex.ToString(), level);
        }
    }

    public class DeviceInformation
    {
        public static DeviceInformation Instance { get; } = new DeviceInformation();

        /// <summary>
        /// The machine's id: /etc/machine-id where there is one, else the machine name.
        /// </summary>
        public string DriveSerialNumber
        {
            // Trim drops the trailing newline the file ends with; where the file is absent, as on
            // Windows, the machine name is used.
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }
}
