/*
 * Writes an exception to the system log at Error level, tagged with the name of its prefix.
 */
using System;
using solroLor.Utilities;

namespace zgLogging
{
    public static class Loggers
    {
        public enum LogPrefix
        {
            ADControl
        }

        public static void WriteExpLog(LogPrefix prefix, Exception ex)
        {
            SystemLogger.PrintDebugString(prefix + ": " + ex, LogLevel.Error);
        }
    }
}
