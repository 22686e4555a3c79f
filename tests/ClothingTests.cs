/*
 * Runs the Clothing program end to end, creating its main class by reflection on a separate UI
 * thread, with MQTT enabled and pointed at the local broker. The single test checks the main
 * window and its advert browser. It then checks that an exception on the UI thread reaches the
 * application log. Finally, it checks that closing the window leads through a second form to
 * ProgramFinished, an MQTT connection and the exit line in the log. LoggedSince reads only the log
 * bytes written after a starting offset, so text from earlier runs cannot satisfy the checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using solroLor;
using solroLor.Common;
using solroLor.Controls;
using solroLor.Utilities;
using zgAdvert.Controls;
using zgpos;
using zgpos.ProgramTemplate;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class ClothingTests
    {
        private readonly ServerFixture server;

        public ClothingTests(ServerFixture server)
        {
            this.server = server;
        }

        private static void WaitFor(Func<bool> done)
        {
            // Polls up to 300 times at 50 ms, about 15 s, then asserts once more.
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }

        private static string LoggedSince(long start)
        {
            byte[] log = File.ReadAllBytes(LogWriter.GetApplicationLogFilePath());
            return System.Text.Encoding.UTF8.GetString(log, (int)start, log.Length - (int)start);
        }

        [Fact]
        public void ProgramOpensTheMainWindowAndFinishes()
        {
            SystemLogger.PrintDebugString("ProgramOpensTheMainWindowAndFinishes");
            // The log's length in bytes before the run; LoggedSince decodes from this offset.
            long start = new FileInfo(LogWriter.GetApplicationLogFilePath()).Length;
            // With this Config.json the test expects CommonApp.Mqtt to be an MqttCore.
            File.WriteAllText(DataHelper.GetAppBaseDir + "Config.json", "{\"isMqtt\":1}");
            // A fresh 8-character id keeps this run's MQTT client id apart from those of other
            // tests.
            MqttTests.UseSettings(Guid.NewGuid().ToString("N").Substring(0, 8));
            server.Ad("m1.html", "<div id=\"app\">main</div>");
            // The nested MainClass is looked up by name in the assembly that holds FormMain.
            Type mainClass = typeof(FormMain).Assembly.GetType("Clothing.Program+MainClass");
            ProgramTemplateClass program = null;
            Form form = null;
            bool finished = false;
            ManualResetEvent connected = new ManualResetEvent(false);
            Thread ui = UiThread.Start(() =>
            {
                program = (ProgramTemplateClass)Activator.CreateInstance(mainClass);
                program.ProgramFinished += (s, e) => finished = true;
                ((MqttCore)CommonApp.Mqtt).Connected += () => connected.Set();
                return form = (Form)mainClass.GetMethod("getMainForm").Invoke(program, null);
            });

            Assert.Same(program, CommonApp.MainClass);
            MqttCore core = Assert.IsType<MqttCore>(CommonApp.Mqtt);
            Assert.Equal("服装收银 test", form.Text);
            Assert.Same(zgCommon.Properties.Resources.Icon, form.Icon);
            ChromiumWebBrowser browser = form.Controls.OfType<AdvertHtmlControl>().Single().Controls.OfType<ChromiumWebBrowser>().Single();
            // Waits until the advert browser shows a local .html address.
            WaitFor(() => browser.Text.EndsWith(".html"));

            // A paint handler runs in the message loop, where a failure goes to Application.ThreadException.
            bool thrown = false;
            form.BeginInvoke((MethodInvoker)(() =>
            {
                // Throws on the first paint only, so repeated paints don't fill the log.
                // Invalidate forces that paint.
                browser.Paint += (s, e) => { if (!thrown) { thrown = true; throw new InvalidOperationException("thrown on the UI thread"); } };
                browser.Invalidate();
            }));
            WaitFor(() => LoggedSince(start).Contains("thrown on the UI thread"));

            form.BeginInvoke((MethodInvoker)form.Close);
            // After the main window closes, another open form with an empty title is expected; it
            // is closed through its own thread.
            WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f != form && f.Text == ""));
            Form box = Application.OpenForms.Cast<Form>().First(f => f != form);
            box.Invoke((MethodInvoker)box.Close);
            WaitFor(() => finished);
            Assert.True(ui.Join(10000));
            // The connection may complete late, so it is checked only after shutdown, with up to
            // 15 s.
            Assert.True(connected.WaitOne(15000));
            core.Dispose();
            // Disposing the core is expected to lead to the exit line being logged after the start
            // offset.
            WaitFor(() => LoggedSince(start).Contains("程序退出"));
        }
    }
}
