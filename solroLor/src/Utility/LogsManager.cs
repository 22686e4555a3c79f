/*
 * Passes an exception to SystemLogger, which writes its full text at Error level.
 */
using System;
using solroLor.Utilities;

namespace solroLor.Utility
{
    public class LogsManager
    {
        public static LogsManager Instance { get; } = new LogsManager();

        public void WriteExpLog(Exception ex)
        {
            SystemLogger.PrintDebugString(ex);
        }
    }
}
