/*
 * Plays a rotating list of HTML ads in an embedded Chromium browser. Init subscribes to
 * AdvertFactory's AdsReceived and calls InitAds, which takes AdvertFactory.ADItems, hands them to
 * FileManager for caching and loads the first item. Each load restarts a timer whose ticks run
 * NextPlay on the UI thread; NextPlay steps to the next item, or wraps to the first only when that
 * one is fully cached, and otherwise halts. When a page finishes loading, a script reads the size
 * of its "app" element and the browser is resized to match. AdControlDispose stops playback,
 * unsubscribes and disposes the browser.
 */
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using zgAdvert.Files;
using zgAdvert.Model;
using zgLogging;
using solroLor;
using solroLor.Controls;
using solroLor.Files;
using solroLor.Utility;

namespace zgAdvert.Controls
{
    public class AdvertHtmlControl : UserControl
    {
        /// <summary>
        /// Playlist being shown. InitAds replaces it as a whole, and index points into it.
        /// </summary>
        List<ADItem> items = new List<ADItem>();
        int currntDurtion = 0;
        int index = 0;
        /// <summary>
        /// Gates NextPlay. It is set false when playback halts or the control is torn down, and set
        /// true again by every InitLoad.
        /// </summary>
        bool isRun = true;

        private System.ComponentModel.IContainer components = null;
        private System.Timers.Timer timer;
        private CefSharp.WinForms.ChromiumWebBrowser chromiumWebBrowser1;

        public AdvertHtmlControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Plays the ads AdvertFactory holds now, and again whenever it receives new ones.
        /// </summary>
        public void Init()
        {
            // updateAds moves the reload onto the UI thread, since InitAds touches the timer and
            // the browser.
            AdvertFactory.Instance.AdsReceived += updateAds;
            InitAds();
        }

        /// <summary>
        /// Starts caching the ads of AdvertFactory and plays them from the first.
        /// </summary>
        public void InitAds()
        {
            // A null list from the factory becomes empty, so Count below and FileManager's loop
            // stay valid. With no items nothing is loaded here and the timer is not started.
            this.items = AdvertFactory.ADItems ?? new List<ADItem>();
            // Downloads run on background threads. An item that is not cached yet still plays,
            // because PlayImage falls back to the default page.
            FileManager.Instance.DownLoads(this.items);
            this.index = 0;
            this.currntDurtion = 0;
            if (this.items.Count > 0)
            {
                InitLoad(this.index);
            }
        }

        void updateAds(List<ADItem> ads)
        {
            // InitAds takes its list from AdvertFactory.ADItems and runs on the UI thread.
            this.InvokeOnUiThreadIfRequired(InitAds);
        }

        public void AdControlDispose()
        {
            // isRun goes false first, so a tick already queued on the UI thread returns at once in
            // NextPlay.
            isRun = false;
            AdvertFactory.Instance.AdsReceived -= updateAds;
            timer.Stop();
            chromiumWebBrowser1.Dispose();
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer's SynchronizingObject is this control, so this handler runs on the UI
            // thread.
            NextPlay();
        }

        void NextPlay()
        {
            try
            {
                if (isRun == false)
                {
                    return;
                }

                // With 3 items and index 2, index becomes 3, falls outside the range, and the else
                // branch decides whether to wrap.
                this.index++;

                if (this.index >= 0 && this.index < this.items.Count)
                {
                    if (this.index != 0)
                    {
                        this.currntDurtion = 0;
                    }
                    InitLoad(this.index);
                }
                else
                {
                    // Wrapping needs only the first item to be fully cached, meaning both its file
                    // and its .dat marker exist. If the list is empty, items[0] throws and the
                    // catch logs it.
                    if (FileManager.Instance.IsFileExist(this.items[0]))
                    {
                        this.index = 0;
                        this.currntDurtion = 0;

                        InitLoad(this.index);

                        return;
                    }

                    // Playback halts here, and a later InitAds starts it again through InitLoad.
                    isRun = false;
                    timer.Stop();

                }
            }
            catch (Exception ex)
            {
                LogsManager.Instance.WriteExpLog(ex);
            }
        }

        void InitLoad(int index)
        {
            try
            {
                ADItem item = this.items[index];

                // Interval is half of items.Count * duration seconds, with 0 taken as 30 and the
                // product capped at 60. For example, 3 items of 10 give 30, so a tick every 15 s.
                // 5 items of 20 cap at 60, so a tick every 30 s.
                int seconds = this.items.Count * item.duration;
                if (seconds == 0)
                {
                    seconds = 30;
                }

                if (seconds > 60)
                {
                    seconds = 60;
                }

                // Setting Interval on a running System.Timers.Timer restarts its count, so each
                // load gets a full interval before the next tick.
                this.timer.Interval = seconds * 1000 / 2.0;
                this.timer.AutoReset = true;


                this.timer.Start();
                this.isRun = true;

                this.PlayImage(item);
            }
            catch (Exception ex)
            {
                LogsManager.Instance.WriteExpLog(ex);
            }
        }

        void PlayImage(ADItem item)
        {
            try
            {

                // Only HtmlCachePath is tried, whatever the item's Type.
                if (File.Exists(item.HtmlCachePath))
                {
                    try
                    {
                        try
                        {
                            this.chromiumWebBrowser1.Load(item.HtmlCachePath);

                        }
                        catch (Exception ex1)
                        {
                            LogsManager.Instance.WriteExpLog(ex1);
                        }

                        // Returning here keeps the fallback page from replacing a cached page
                        // whose Load threw.
                        return;
                    }
                    catch (Exception ex)
                    {
                        LogsManager.Instance.WriteExpLog(ex);
                    }
                }
                // This default page is shown when the item's cached HTML is missing, for example
                // while its download is still running.
                this.chromiumWebBrowser1.Load(FileHelper.GetCachePath() + "/ADFile/Html/index.html");

            }
            catch (Exception ex)
            {
                LogsManager.Instance.WriteExpLog(ex);
            }
        }

        private void chromiumWebBrowser1_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // The browser raises its load events on its own thread: the controls change on the UI thread.
            this.InvokeOnUiThreadIfRequired(() =>
            {
                    this.chromiumWebBrowser1.Visible = true;
                    this.BackColor = Color.Transparent;
            });

            // The result has the form "height:width:", for example "600.5px:800px:". Split turns
            // it into three parts with an empty last one, hence the check for more than two parts
            // below. The int cast then gives a height of 600 and a width of 800.
            string script = "var boxId=document.getElementById(\"app\");" +
                "var sty=window.getComputedStyle(boxId);" +
                "var heightVal=sty.height;" +
                "var widthVal=sty.width;" +
                    "var str=heightVal+':'+widthVal;" +
                   "str" +
                                 "+':';";

            // The continuation runs off the UI thread, so the resize goes through Invoke. A script
            // that failed (no result) and exceptions thrown inside the delegate, which come back
            // through Invoke, reach the catch below.
            this.chromiumWebBrowser1.EvaluateScriptAsync(script).ContinueWith(delegate (Task<JavascriptResponse> task)
            {
                try
                {
                    var arr = ((string)task.Result.Result).Split(':');

                        this.Invoke((MethodInvoker)delegate
                        {
                            if (arr.Length > 2)
                            {
                                // An empty part leaves that dimension of the browser unchanged.
                                if (string.IsNullOrEmpty(arr[0]) == false)
                                {
                                    // Computed sizes may have decimals, e.g. "600.5px".
                                    this.chromiumWebBrowser1.Height = (int)double.Parse(arr[0].Replace("px", ""), CultureInfo.InvariantCulture);
                                }
                                if (string.IsNullOrEmpty(arr[1]) == false)
                                {
                                    this.chromiumWebBrowser1.Width = (int)double.Parse(arr[1].Replace("px", ""), CultureInfo.InvariantCulture);
                                }
                            }

                            

                        });
                    
                }
                catch (Exception ex)
                {
                    Loggers.WriteExpLog(Loggers.LogPrefix.ADControl, ex);
                }
            });

           
        }

        private void chromiumWebBrowser1_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            // The browser is shown as soon as loading starts, not only at FrameLoadEnd.
            this.InvokeOnUiThreadIfRequired(() => this.chromiumWebBrowser1.Visible = true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SynchronizingObject is set to this control, so Elapsed, and with it NextPlay and
        /// InitLoad, runs on the UI thread. The browser starts at the control's 400 by 300 size
        /// until FrameLoadEnd resizes it.
        /// </summary>
        private void InitializeComponent()
        {
            this.timer = new System.Timers.Timer();
            this.chromiumWebBrowser1 = new CefSharp.WinForms.ChromiumWebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.timer)).BeginInit();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.SynchronizingObject = this;
            this.timer.Elapsed += new System.Timers.ElapsedEventHandler(this.Timer_Elapsed);
            // 
            // chromiumWebBrowser1
            // 
            this.chromiumWebBrowser1.Location = new System.Drawing.Point(0, 0);
            this.chromiumWebBrowser1.Name = "chromiumWebBrowser1";
            this.chromiumWebBrowser1.Size = new System.Drawing.Size(400, 300);
            this.chromiumWebBrowser1.TabIndex = 0;
            this.chromiumWebBrowser1.FrameLoadStart += new System.EventHandler<CefSharp.FrameLoadStartEventArgs>(this.chromiumWebBrowser1_FrameLoadStart);
            this.chromiumWebBrowser1.FrameLoadEnd += new System.EventHandler<CefSharp.FrameLoadEndEventArgs>(this.chromiumWebBrowser1_FrameLoadEnd);
            // 
            // AdvertHtmlControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chromiumWebBrowser1);
            this.Name = "AdvertHtmlControl";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.timer)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
