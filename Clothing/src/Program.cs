/*
 * Starts the Windows Forms app by building a MainClass with FilePath set to the working directory
 * and running the form that getMainForm returns. The MainClass constructor copies this app's
 * images into the shared zgCommon resources, then calls zgpos.App.Init. getMainForm hooks the exit
 * and exception handlers, then creates zgpos.FormMain. CreateProgramForm returns the same form.
 */
using System;
using System.Windows.Forms;
using zgzn;
using zgpos;
using zgpos.ProgramTemplate;
using System.Reflection;

namespace Clothing
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The initializer sets FilePath only after the constructor body, including App.Init,
            // has finished.
            Application.Run(new MainClass() { FilePath = Environment.CurrentDirectory }.getMainForm());
        }
        public class MainClass : ProgramTemplateClass
        {
            public override string Authorization { get; protected set; }
            /// <summary>
            /// The property initializer reads the title from config once, before the constructor
            /// body runs.
            /// </summary>
            public override string Name { get; protected set; } = ConfigController.GetConfig("SystemTitle");
            public override string Description { get; protected set; } = "共通画面 - dev";
            /// <summary>
            /// This is recomputed on every read from the executing assembly's manifest module.
            /// </summary>
            public override string FileName { get { return Assembly.GetExecutingAssembly().ManifestModule.ScopeName; } }
           public MainClass()
            {
                ProgramFinished += MainClass_ProgramFinished;

                // The shared resource slots are filled before App.Init and before any form exists.
                zgCommon.Properties.Resources.ErrorPage = Industries.Properties.Resources.ErrorPage;
                zgCommon.Properties.Resources.logo = Industries.Properties.Resources.logo;
                zgCommon.Properties.Resources.LogoImage = Industries.Properties.Resources.LogoImage;
                zgCommon.Properties.Resources.qrcode = Industries.Properties.Resources.qrcode;
                zgCommon.Properties.Resources.top = Industries.Properties.Resources.top;
                zgCommon.Properties.Resources.Icon = Industries.Properties.Resources.ico;
                zgCommon.Properties.Resources.DefaultProgramIcon = Industries.Properties.Resources.DefaultProgramIcon;
                zgCommon.Properties.Resources.back_bg = Industries.Properties.Resources.back_bg;
                zgCommon.Properties.Resources.Advert = Industries.Properties.Resources.Advert;
                zgpos.App.Init(this, Assembly.GetExecutingAssembly(), true, "");
            }

            private void MainClass_ProgramFinished(object sender, EventArgs e)
            {
                MessageBox.Show("ProgramFinished");
            }

            protected override Form CreateProgramForm()
            {
                return getMainForm();
            }

            public Form getMainForm()
            {
                try
                {
                    // The handlers are attached before FormMain is constructed, so they are in
                    // place before any exception the form raises.
                    Application.ApplicationExit += zgpos.EventHandlers.ApplicationExitHandler.DoApplicationExit;
                    Application.ThreadException += zgpos.EventHandlers.ApplicationThreadExceptionHandler.DoApplicationThreadException;
                    AppDomain.CurrentDomain.UnhandledException += zgpos.EventHandlers.AppDomainExceptionHandler.DoAppDomainException;
                    return new zgpos.FormMain();
                }
                catch (Exception ex)
                {
                    // The message is shown and the exception is rethrown, so Application.Run in
                    // Main is never reached.
                    MessageBox.Show(ex.Message);
                    throw ex;
                }
            }
        }
    }
}
