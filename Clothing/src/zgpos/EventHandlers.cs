/*
 * Handlers for the application's exit and for uncaught exceptions, each writing one line to the
 * day's log. Exit is logged at Info and a thread exception at Error with its full text. An
 * app-domain exception is logged at Error through ToString, since ExceptionObject is typed object.
 */
using System;
using System.Threading;
using solroLor.Utilities;

namespace zgpos.EventHandlers
{
    public static class ApplicationExitHandler
    {
        public static void DoApplicationExit(object sender, EventArgs e)
        {
            SystemLogger.PrintDebugString("程序退出", LogLevel.Info);
        }
    }

    public static class ApplicationThreadExceptionHandler
    {
        public static void DoApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            SystemLogger.PrintDebugString(e.Exception);
        }
    }

    public static class AppDomainExceptionHandler
    {
        public static void DoAppDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            SystemLogger.PrintDebugString(e.ExceptionObject.ToString(), LogLevel.Error);
        }
    }
}
