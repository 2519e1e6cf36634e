#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

#endregion

namespace BrasaTra
{
    /// <summary>
    /// Summary description for emailLight.
    /// </summary>
    public class formEmailLight : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The lbl attach as
        /// </summary>
        private Label lblAttachAs;
        /// <summary>
        /// The cbo attach as
        /// </summary>
        private ComboBox cboAttachAs;
        /// <summary>
        /// The button send
        /// </summary>
        private Button btnSend;
        /// <summary>
        /// The button close
        /// </summary>
        private Button btnClose;

        /// <summary>
        /// Store the Current Directory Setting
        /// </summary>
        private string currentWorkingDir;

        /// <summary>
        /// The report document
        /// </summary>
        private ReportDocument reportDocument;

        /// <summary>
        /// The path on client
        /// </summary>
        private string pathOnClient;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (formEmailLight));
            lblAttachAs = new Label();
            cboAttachAs = new ComboBox();
            btnSend = new Button();
            btnClose = new Button();
            SuspendLayout();
            // 
            // lblAttachAs
            // 
            lblAttachAs.AutoSize = true;
            lblAttachAs.Location = new System.Drawing.Point(21, 31);
            lblAttachAs.Name = "lblAttachAs";
            lblAttachAs.Size = new System.Drawing.Size(55, 13);
            lblAttachAs.TabIndex = 7;
            lblAttachAs.Text = "Attach as:";
            // 
            // cboAttachAs
            // 
            cboAttachAs.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAttachAs.FormattingEnabled = true;
            cboAttachAs.Location = new System.Drawing.Point(111, 27);
            cboAttachAs.Name = "cboAttachAs";
            cboAttachAs.Size = new System.Drawing.Size(167, 21);
            cboAttachAs.TabIndex = 8;
            // 
            // btnSend
            // 
            btnSend.Location = new System.Drawing.Point(122, 63);
            btnSend.Name = "btnSend";
            btnSend.Size = new System.Drawing.Size(75, 23);
            btnSend.TabIndex = 13;
            btnSend.Text = "&Send";
            btnSend.UseVisualStyleBackColor = true;
            btnSend.Click += new EventHandler(btnSend_Click);
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(203, 63);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 14;
            btnClose.Text = "C&lose";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // formEmailLight
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(291, 100);
            Controls.Add(lblAttachAs);
            Controls.Add(btnSend);
            Controls.Add(cboAttachAs);
            Controls.Add(btnClose);
            Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "formEmailLight";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Email Document";
            Load += new EventHandler(formEmailLight_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="formEmailLight" /> class.
        /// </summary>
        public formEmailLight()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="formEmailLight" /> class.
        /// </summary>
        /// <param name="EmailDoc">The email doc.</param>
        /// <param name="_PathOnClient">The _ path on client.</param>
        public formEmailLight(ReportDocument EmailDoc, string _PathOnClient)
        {
            // Use this constructor. The parameterless one leaves reportDocument and pathOnClient
            // null.
            InitializeComponent();
            reportDocument = EmailDoc;
            pathOnClient = _PathOnClient;
        }

        /// <summary>
        /// Handles the Load event of the formEmailLight control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void formEmailLight_Load(object sender, EventArgs e)
        {
            try
            {
                // TranslateForm swallows its own errors, so SetupForm still fills the format list
                // when a translation fails.
                TranslateForm();

                SetupForm();
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// Handles the Click event of the btnSend control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                SendEmail();
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// Closes the form
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// This will dynamically translate any control on the form at run time based on the Globalization table in the database
        /// </summary>
        private void TranslateForm()
        {
            try
            {
                // Text that goes directly on the form                
                Text = SRSReport.getTranslation(Text, false);

                lblAttachAs.Text = SRSReport.getTranslation(lblAttachAs.Text, false);
                btnSend.Text = SRSReport.getTranslation(btnSend.Text, false);
                btnClose.Text = SRSReport.getTranslation(btnClose.Text, false);
            }
            catch (Exception)
            {
                // Stub routine
            }
        }

        /// <summary>
        /// Populate the form
        /// </summary>
        private void SetupForm()
        {
            try
            {
                // Clearing first means a repeated call does not add the formats twice.
                cboAttachAs.Items.Clear();
                cboAttachAs.Items.Add(SRSReport.getTranslation("Crystal Report (RPT)", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("Adobe Acrobat (PDF)", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("HTML 4.0", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("Microsoft Excel (XLS)", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("Microsoft Word (RTF)", false));
                // The selected index, not the item text, is passed to ExportPreviewDocument, so
                // reordering or inserting entries changes which format is exported. Index 1 makes
                // the second entry the default.
                cboAttachAs.SelectedIndex = 1;

                // SendEmail puts the process back in this directory when it finishes. If anything
                // above throws, the field stays null, so SendEmail skips the restore.
                currentWorkingDir = System.IO.Directory.GetCurrentDirectory();
            }
            catch (Exception)
            {
                // As in formEmail, setup failures are rethrown, so formEmailLight_Load shows them
                // to the user.
                throw;
            }
        }

        /// <summary>
        /// Sends the email
        /// </summary>
        private void SendEmail()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // There is always exactly one attachment: the path ExportPreviewDocument returns
                // for the chosen format. Recipients, subject and body are all passed empty, and
                // the last argument is true, whereas formEmail passes false.
                string[] attachments = new string[1];
                bool autoFlag = true;
                //1. Save Report to File
                attachments[0] = SRSReport.ExportPreviewDocument(reportDocument, cboAttachAs.SelectedIndex, pathOnClient);

                //2. Prepare and Send Email with Attachment
                SRSReport.SendEmail(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                    string.Empty, attachments, autoFlag, true);
                
                // The form closes only after the send call returns. If export or send throws, the
                // dialog stays open and btnSend_Click shows the translated message.
                Close();
            }
            catch
            {
                throw;
            }
            finally
            {
                // set the current directory back
                if (!String.IsNullOrEmpty(currentWorkingDir))
                    System.IO.Directory.SetCurrentDirectory(currentWorkingDir);

                // Runs even when export or send throws, so the wait cursor never stays on the
                // form.
                Cursor = Cursors.Default;
            }
        }
    }
}
