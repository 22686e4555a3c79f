/*
 * Runs a delegate on a control's UI thread, marshalling calls from other threads through a
 * blocking Invoke and running same-thread calls directly after logging a warning.
 */
using System;
using System.Windows.Forms;
using solroLor.Utilities;
namespace solroLor.Controls
{
    public static class ControlExtensions
    {
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                SystemLogger.PrintDebugString(control.GetType().FullName + "InvokeOnUiThreadIfRequired重复调用", LogLevel.Warn);
                action();
            }
        }
    }
}
