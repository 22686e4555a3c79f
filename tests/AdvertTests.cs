using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using solroLor.Files;
using zgAdvert;
using zgAdvert.Controls;
using zgAdvert.Files;
using zgAdvert.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Being in the same xUnit collection as ClothingTests and MqttTests makes these classes run
    /// one after another, never in parallel.
    /// </summary>
    [Collection("server")]
    public class AdvertTests
    {
        private readonly ServerFixture server;

        public AdvertTests(ServerFixture server)
        {
            this.server = server;
        }

        private ADItem Item(string name, string content, string type = "IMG")
        {
            string url = content == null ? server.Url + "/ads/" + name : server.Ad(name, content);
            return new ADItem { MaterialType = type, duration = 1, html = type == "WEB" ? url : null, img = type == "WEB" ? null : url };
        }

        /// <summary>
        /// Polls up to 200 times at 50 ms, about 10 s, then asserts once more so that a timeout
        /// fails.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }

        [Fact]
        public void FactoryFetchesTheAds()
        {
            server.Ad("f1.html", "<div id=\"app\">one</div>");
            server.Ad("f2.png", "image");
            List<ADItem> received = null;
            bool connected = false;
            ManualResetEvent done = new ManualResetEvent(false);
            AdvertFactory.Instance.Connected += () => connected = true;
            AdvertFactory.Instance.AdsReceived += ads => { received = ads; done.Set(); };
            AdvertFactory.Instance.GetAds();
            Assert.True(done.WaitOne(20000));
            Assert.True(connected);
            Assert.Same(AdvertFactory.ADItems, received);
            Assert.Equal(ADType.Html, received.Single(a => a.Url == server.Url + "/ads/f1.html").Type);
            Assert.Equal(ADType.Image, received.Single(a => a.Url == server.Url + "/ads/f2.png").Type);
        }

        [Fact]
        public void DownloadsAreCachedWithMarkers()
        {
            ADItem page = Item("c1.html", "<div id=\"app\">page</div>", "WEB");
            ADItem image = Item("c2.png", "png bytes");
            ADItem missing = Item("none.png", null);
            FileManager files = FileManager.Instance;
            files.DownLoads(new List<ADItem> { page, image, missing });
            // The missing item is left out of the wait, since its download can only get a 404.
            WaitFor(() => files.IsFileExist(page) && files.IsFileExist(image));
            Assert.Equal(FileHelper.GetCachePath() + "/ADFile/" + page.Guid + ".html", page.LocalPath);
            Assert.Equal("png bytes", File.ReadAllText(image.CachePath));
            Assert.True(files.IsHtmlFileExist(page));
            Assert.False(files.IsHtmlFileExist(image));
            // Gives the failed download time to finish before checking that it left no marker and
            // no file.
            Thread.Sleep(500);
            Assert.False(files.IsExistDownReportFile(missing));
            Assert.False(files.IsFileExist(missing));

            // After only the marker is deleted, IsFileExist reports false.
            files.DeleteDownReportFile(image);
            Assert.False(files.IsExistDownReportFile(image));
            Assert.False(files.IsFileExist(image));

            // A 20,000,000-byte file. Its cached copy and marker are removed first, so the
            // download starts from nothing.
            ADItem big = Item("big.png", new string('b', 20000000));
            File.Delete(big.CachePath);
            files.DeleteDownReportFile(big);
            files.DownLoads(new List<ADItem> { big });
            // Stopping the downloads right away should leave neither a marker nor a partial file
            // 1.5 s later.
            files.DownLoadDispose();
            Thread.Sleep(1500);
            Assert.False(files.IsExistDownReportFile(big));
            Assert.False(File.Exists(big.CachePath));
        }

        /// <summary>
        /// Runs the control in a shown form on its own UI thread and records every address it loads.
        /// </summary>
        private static void Play(List<ADItem> ads, Action<AdvertHtmlControl, BlockingCollection<string>> check)
        {
            BlockingCollection<string> loads = new BlockingCollection<string>();
            // The browser raises its events on a thread of its own; the control changes only on the UI thread.
            bool offUiThread = false;
            AdvertHtmlControl control = null;
            Form form = null;
            Thread ui = UiThread.Start(() =>
            {
                form = new Form();
                control = new AdvertHtmlControl();
                // Records whether BackColor was ever changed from a thread other than the
                // control's own.
                control.BackColorChanged += (s, e) => offUiThread |= control.InvokeRequired;
                form.Controls.Add(control);
                ChromiumWebBrowser browser = control.Controls.OfType<ChromiumWebBrowser>().Single();
                // Each load start enqueues browser.Text, which the tests compare with the expected
                // local paths.
                browser.FrameLoadStart += (s, e) => loads.Add(browser.Text);
                // The ads are set and playback starts only once the form is shown, so the browser
                // has a window to load into.
                form.Shown += (s, e) =>
                {
                    AdvertFactory.ADItems = ads;
                    control.Init();
                };
                return form;
            });
            try
            {
                check(control, loads);
                Assert.Equal(Color.Transparent, control.BackColor);
                Assert.False(offUiThread);
            }
            finally
            {
                // Disposal and closing must run on the UI thread, hence Invoke. The join waits at
                // most 10 s.
                form.Invoke((MethodInvoker)(() => { control.AdControlDispose(); form.Close(); }));
                ui.Join(10000);
            }
        }

        private static string Next(BlockingCollection<string> loads)
        {
            string address;
            // Waits up to 5 s for the next load and fails if none comes.
            Assert.True(loads.TryTake(out address, 5000));
            return address;
        }

        [Fact]
        public void ControlPlaysEachAdInTurnAndStartsAgain()
        {
            string index = FileHelper.GetCachePath() + "/ADFile/Html/index.html";
            Assert.True(File.Exists(index));
            ADItem page = Item("p1.html", "<div id=\"app\">page</div>", "WEB");
            ADItem image = Item("p2.png", "image");
            File.Delete(page.HtmlCachePath);
            Play(new List<ADItem> { page, image }, (control, loads) =>
            {
                // The page is not cached yet when playing starts, so the shared page shows.
                Assert.Equal(index, Next(loads));
                Assert.Equal(index, Next(loads));
                // Each ad lasts 1 s. The expected order is shared page, shared page, the page's
                // own cached copy, then the shared page again.
                Assert.Equal(page.HtmlCachePath, Next(loads));
                Assert.Equal(index, Next(loads));
                control.Invoke((MethodInvoker)control.AdControlDispose);
                // With 1 s ads, a control that was still playing would load again within 1.5 s; an
                // empty queue shows it stopped.
                Thread.Sleep(1500);
                Assert.Equal(0, loads.Count);
            });
        }

        [Fact]
        public void ControlStopsWhenTheFirstAdIsNotCached()
        {
            // gone.html is never served, so it cannot be cached. After two loads nothing more may
            // arrive for 2.5 s.
            Play(new List<ADItem> { Item("gone.html", null, "WEB"), Item("p3.png", "image") }, (control, loads) =>
            {
                Next(loads);
                Next(loads);
                Thread.Sleep(2500);
                Assert.Equal(0, loads.Count);
            });
        }
    }
}
