#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

#endregion

namespace BrasaTra
{
    /// <summary>
    /// Preview Form that accepts a CrystalDecisions.CrystalReports.Engine.ReportDocument object
    /// for display
    /// </summary>
    public class PreviewForm : Form
    {
        /// <summary>
        /// The report document
        /// </summary>
        private ReportDocument reportDocument;
        /// <summary>
        /// if the co uses email client
        /// </summary>
        private bool coUsesEmailClient;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The crystal report viewer1
        /// </summary>
        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;
        /// <summary>
        /// The tool strip1
        /// </summary>
        private ToolStrip toolStrip1;
        /// <summary>
        /// The ts send email
        /// </summary>
        private ToolStripButton tsSendEmail;
        /// <summary>
        /// The ts close
        /// </summary>
        private ToolStripButton tsClose;
        /// <summary>
        /// The ts refresh
        /// </summary>
        private ToolStripButton tsRefresh;

        /// <summary>
        /// The path on client
        /// </summary>
        private string pathOnClient = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewForm" /> class.
        /// </summary>
        public PreviewForm()
        {
            // This constructor leaves reportDocument null and coUsesEmailClient false, so the
            // email button would open the full formEmail.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewForm" /> class.
        /// </summary>
        /// <param name="_ReportDocument">The _ report document.</param>
        /// <param name="_CoUsesEmailClient">if set to <c>true</c> [_ co uses email client].</param>
        /// <param name="_PathOnClient">The _ path on client.</param>
        public PreviewForm(ReportDocument _ReportDocument, bool _CoUsesEmailClient, string _PathOnClient)
        {
            InitializeComponent();

            reportDocument = _ReportDocument;
            coUsesEmailClient = _CoUsesEmailClient;
            pathOnClient = _PathOnClient;
        }

        /// <summary>
        /// Handles the Load event of the PreviewForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void PreviewForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Hides the viewer's logo before the report is attached.
                crystalReportViewer1.ShowLogo = false;
                // Assigning ReportSource shows the document. If it fails, a captioned error box
                // appears and the empty viewer stays open.
                crystalReportViewer1.ReportSource = reportDocument;
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, "Unable to load report", MessageBoxButtons.OK, MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Handles the Click event of the tsSendEmail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void tsSendEmail_Click(object sender, EventArgs e)
        {
            try
            {
                // When the company uses an email client, the light dialog only picks a format and
                // hands the attachment to the mail client. Otherwise the full dialog collects
                // recipients, subject and text. Both dialogs are modal, owned by this form, get the
                // same document and path, and are disposed once closed.
                if (coUsesEmailClient)
                {
                    using (formEmailLight email = new formEmailLight(reportDocument, pathOnClient))
                        email.ShowDialog(this);
                }
                else
                {
                    using (formEmail email = new formEmail(reportDocument, pathOnClient))
                        email.ShowDialog(this);
                }
            }
            catch (Exception excp)
            {
                // Errors not caught inside the email dialogs end up here, and the preview stays
                // open.
                MessageBox.Show(excp.Message, "Unable to email report", MessageBoxButtons.OK, MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Handles the Click event of the tsClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void tsClose_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
                // Stub routine
            }
        }

        /// <summary>
        /// Handles the Click event of the tsRefresh control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void tsRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Try this to refresh the report instead of re-running it
                int cpage = crystalReportViewer1.GetCurrentPageNumber();
                crystalReportViewer1.Refresh();
                crystalReportViewer1.ShowNthPage(cpage);
            }
            catch (Exception)
            {
                // Stub routine
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (PreviewForm));
            crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            toolStrip1 = new ToolStrip();
            tsSendEmail = new ToolStripButton();
            tsRefresh = new ToolStripButton();
            tsClose = new ToolStripButton();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // crystalReportViewer1
            // 
            crystalReportViewer1.ActiveViewIndex = -1;
            crystalReportViewer1.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                                            | AnchorStyles.Left)
                                           | AnchorStyles.Right);
            crystalReportViewer1.BorderStyle = BorderStyle.FixedSingle;
            crystalReportViewer1.Cursor = Cursors.Arrow;
            crystalReportViewer1.Location = new System.Drawing.Point(0, 26);
            crystalReportViewer1.Name = "crystalReportViewer1";
            crystalReportViewer1.ShowRefreshButton = false;
            crystalReportViewer1.Size = new System.Drawing.Size(634, 486);
            crystalReportViewer1.TabIndex = 1;
            crystalReportViewer1.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {tsSendEmail, tsRefresh, tsClose});
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(634, 25);
            toolStrip1.TabIndex = 2;
            toolStrip1.Text = "toolStrip1";
            // 
            // tsSendEmail
            // 
            tsSendEmail.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsSendEmail.Image = global::BrasaTra.Properties.Resources.Mail_Send;
            tsSendEmail.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsSendEmail.Name = "tsSendEmail";
            tsSendEmail.Size = new System.Drawing.Size(23, 22);
            tsSendEmail.Text = "toolStripButton1";
            tsSendEmail.ToolTipText = "Email this Report";
            tsSendEmail.Click += new EventHandler(tsSendEmail_Click);
            // 
            // tsRefresh
            // 
            tsRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsRefresh.Image = global::BrasaTra.Properties.Resources.Refresh;
            tsRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsRefresh.Name = "tsRefresh";
            tsRefresh.Size = new System.Drawing.Size(23, 22);
            tsRefresh.Text = "toolStripButton1";
            tsRefresh.ToolTipText = "Refreshes the current report";
            tsRefresh.Click += new EventHandler(tsRefresh_Click);
            // 
            // tsClose
            // 
            tsClose.DisplayStyle = ToolStripItemDisplayStyle.Text;
            tsClose.Image = ((System.Drawing.Image) (resources.GetObject("tsClose.Image")));
            tsClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsClose.Name = "tsClose";
            tsClose.Size = new System.Drawing.Size(40, 22);
            tsClose.Text = "Close";
            tsClose.ToolTipText = "Closes this report";
            tsClose.Click += new EventHandler(tsClose_Click);
            // 
            // PreviewForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(634, 512);
            Controls.Add(toolStrip1);
            Controls.Add(crystalReportViewer1);
            Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            Name = "PreviewForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Report Viewer";
            Load += new EventHandler(PreviewForm_Load);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
