// Stand-in for CefSharp / CefSharp.WinForms, the Chromium browser engine, which is not rebuilt here.
// ChromiumWebBrowser shows the address it was told to load as its text, raises FrameLoadStart and
// FrameLoadEnd for it on a thread of its own, as the engine does, and runs no script.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
    public class FrameLoadStartEventArgs : EventArgs
    {
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    public class JavascriptResponse
    {
        public object Result { get; set; }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public ChromiumWebBrowser()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public void Load(string address)
        {
            Text = address;
            Invalidate();
            Task.Run(() =>
            {
                FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs());
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs());
            });
        }

        /// <summary>
        /// Runs no script: the result is empty text.
        /// </summary>
        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            return Task.FromResult(new JavascriptResponse { Result = "" });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
