/*
 * Shows the main window titled with CommonApp.systemTitle and filled by one advert control, and
 * records itself as CommonApp.mainform. The advert control is initialised only when the form is
 * first shown, and ads are requested after that. On close the control is released before
 * ProgramFinished is raised, which is skipped when CommonApp.MainClass is not a
 * ProgramTemplateClass.
 */
using System;
using System.Windows.Forms;
using solroLor;
using zgAdvert;
using zgAdvert.Controls;
using zgpos.ProgramTemplate;

namespace zgpos
{
    /// <summary>
    /// The main window: the program's title and icon, and the ads of AdvertFactory playing.
    /// </summary>
    public class FormMain : Form
    {
        private readonly AdvertHtmlControl advert = new AdvertHtmlControl();

        public FormMain()
        {
            Text = CommonApp.systemTitle;
            Icon = zgCommon.Properties.Resources.Icon;
            ClientSize = new System.Drawing.Size(800, 600);
            advert.Dock = DockStyle.Fill;
            Controls.Add(advert);
            CommonApp.mainform = this;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            advert.Init();
            AdvertFactory.Instance.GetAds();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            advert.AdControlDispose();
            base.OnFormClosed(e);
            (CommonApp.MainClass as ProgramTemplateClass)?.OnProgramFinished();
        }
    }
}
