#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;

#endregion

namespace BrasaTra
{
    /// <summary>
    /// Summary description for email.
    /// </summary>
    public class formEmail : Form
    {
        /// <summary>
        /// Name of the MAPIP rofile
        /// </summary>
        private string MAPIProfileName = String.Empty;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The button send
        /// </summary>
        private Button btnSend;
        /// <summary>
        /// The button close
        /// </summary>
        private Button btnClose;
        /// <summary>
        /// The group email
        /// </summary>
        private GroupBox grpEmail;
        /// <summary>
        /// The button to
        /// </summary>
        private Button btnTo;
        /// <summary>
        /// The TXT to
        /// </summary>
        private TextBox txtTo;
        /// <summary>
        /// The button cc
        /// </summary>
        private Button btnCC;
        /// <summary>
        /// The TXT cc
        /// </summary>
        private TextBox txtCC;
        /// <summary>
        /// The LBL subject
        /// </summary>
        private Label lblSubject;
        /// <summary>
        /// The TXT subject
        /// </summary>
        private TextBox txtSubject;
        /// <summary>
        /// The LBL attach as
        /// </summary>
        private Label lblAttachAs;
        /// <summary>
        /// The CBO attach as
        /// </summary>
        private ComboBox cboAttachAs;
        /// <summary>
        /// The LBL additional text
        /// </summary>
        private Label lblAdditionalText;
        /// <summary>
        /// The TXT text
        /// </summary>
        private TextBox txtText;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (formEmail));
            btnSend = new Button();
            btnClose = new Button();
            grpEmail = new GroupBox();
            btnTo = new Button();
            txtTo = new TextBox();
            btnCC = new Button();
            txtCC = new TextBox();
            lblSubject = new Label();
            txtSubject = new TextBox();
            lblAttachAs = new Label();
            cboAttachAs = new ComboBox();
            lblAdditionalText = new Label();
            txtText = new TextBox();
            grpEmail.SuspendLayout();
            SuspendLayout();
            // 
            // btnSend
            // 
            btnSend.Location = new System.Drawing.Point(286, 308);
            btnSend.Name = "btnSend";
            btnSend.Size = new System.Drawing.Size(75, 23);
            btnSend.TabIndex = 11;
            btnSend.Text = "&Send";
            btnSend.UseVisualStyleBackColor = true;
            btnSend.Click += new EventHandler(btnSend_Click);
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(367, 308);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 12;
            btnClose.Text = "C&lose";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // grpEmail
            // 
            grpEmail.Controls.Add(btnTo);
            grpEmail.Controls.Add(txtTo);
            grpEmail.Controls.Add(btnCC);
            grpEmail.Controls.Add(txtCC);
            grpEmail.Controls.Add(lblSubject);
            grpEmail.Controls.Add(txtSubject);
            grpEmail.Controls.Add(lblAttachAs);
            grpEmail.Controls.Add(cboAttachAs);
            grpEmail.Controls.Add(lblAdditionalText);
            grpEmail.Controls.Add(txtText);
            grpEmail.Location = new System.Drawing.Point(12, 9);
            grpEmail.Name = "grpEmail";
            grpEmail.Size = new System.Drawing.Size(430, 293);
            grpEmail.TabIndex = 0;
            grpEmail.TabStop = false;
            grpEmail.Text = "Email Options";
            // 
            // btnTo
            // 
            btnTo.Location = new System.Drawing.Point(20, 26);
            btnTo.Name = "btnTo";
            btnTo.Size = new System.Drawing.Size(75, 23);
            btnTo.TabIndex = 1;
            btnTo.TabStop = false;
            btnTo.Text = "&To...";
            btnTo.UseVisualStyleBackColor = true;
            btnTo.Click += new EventHandler(btnTo_Click);
            // 
            // txtTo
            // 
            txtTo.Location = new System.Drawing.Point(110, 28);
            txtTo.Name = "txtTo";
            txtTo.Size = new System.Drawing.Size(309, 20);
            txtTo.TabIndex = 2;
            txtTo.KeyUp += new KeyEventHandler(txtTo_KeyUp);
            // 
            // btnCC
            // 
            btnCC.Location = new System.Drawing.Point(20, 55);
            btnCC.Name = "btnCC";
            btnCC.Size = new System.Drawing.Size(75, 23);
            btnCC.TabIndex = 3;
            btnCC.TabStop = false;
            btnCC.Text = "&Cc..";
            btnCC.UseVisualStyleBackColor = true;
            btnCC.Click += new EventHandler(btnCC_Click);
            // 
            // txtCC
            // 
            txtCC.Location = new System.Drawing.Point(110, 57);
            txtCC.Name = "txtCC";
            txtCC.Size = new System.Drawing.Size(309, 20);
            txtCC.TabIndex = 4;
            txtCC.KeyUp += new KeyEventHandler(txtCC_KeyUp);
            // 
            // lblSubject
            // 
            lblSubject.AutoSize = true;
            lblSubject.Location = new System.Drawing.Point(20, 90);
            lblSubject.Name = "lblSubject";
            lblSubject.Size = new System.Drawing.Size(46, 13);
            lblSubject.TabIndex = 5;
            lblSubject.Text = "Subject:";
            // 
            // txtSubject
            // 
            txtSubject.Location = new System.Drawing.Point(110, 86);
            txtSubject.Name = "txtSubject";
            txtSubject.Size = new System.Drawing.Size(309, 20);
            txtSubject.TabIndex = 6;
            // 
            // lblAttachAs
            // 
            lblAttachAs.AutoSize = true;
            lblAttachAs.Location = new System.Drawing.Point(20, 119);
            lblAttachAs.Name = "lblAttachAs";
            lblAttachAs.Size = new System.Drawing.Size(55, 13);
            lblAttachAs.TabIndex = 7;
            lblAttachAs.Text = "Attach as:";
            // 
            // cboAttachAs
            // 
            cboAttachAs.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAttachAs.FormattingEnabled = true;
            cboAttachAs.Location = new System.Drawing.Point(110, 115);
            cboAttachAs.Name = "cboAttachAs";
            cboAttachAs.Size = new System.Drawing.Size(167, 21);
            cboAttachAs.TabIndex = 8;
            // 
            // lblAdditionalText
            // 
            lblAdditionalText.AutoSize = true;
            lblAdditionalText.Location = new System.Drawing.Point(20, 146);
            lblAdditionalText.Name = "lblAdditionalText";
            lblAdditionalText.Size = new System.Drawing.Size(80, 13);
            lblAdditionalText.TabIndex = 9;
            lblAdditionalText.Text = "Additional Text:";
            // 
            // txtText
            // 
            txtText.AcceptsReturn = true;
            txtText.AcceptsTab = true;
            txtText.Location = new System.Drawing.Point(20, 165);
            txtText.Multiline = true;
            txtText.Name = "txtText";
            txtText.Size = new System.Drawing.Size(395, 115);
            txtText.TabIndex = 10;
            // 
            // formEmail
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(454, 341);
            Controls.Add(grpEmail);
            Controls.Add(btnSend);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "formEmail";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Email Document";
            Load += new EventHandler(formEmail_Load);
            grpEmail.ResumeLayout(false);
            grpEmail.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="formEmail" /> class.
        /// </summary>
        public formEmail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="formEmail" /> class.
        /// </summary>
        /// <param name="_ReportDocument">The _ report document.</param>
        /// <param name="_PathOnClient">The _ path on client.</param>
        public formEmail(ReportDocument _ReportDocument, string _PathOnClient)
        {
            InitializeComponent();

            reportDocument = _ReportDocument;
            pathOnClient = _PathOnClient;
        }

        /// <summary>
        /// Handles the Load event of the formEmail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void formEmail_Load(object sender, EventArgs e)
        {
            try
            {
                TranslateForm();

                SetupForm();
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// Handles the Click event of the btnTo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnTo_Click(object sender, EventArgs e)
        {
            try
            {
                // The To and Cc buttons open the same address book, which may rewrite both boxes.
                // Only the focused box differs.
                showAddressBook();
                // Brings this dialog back to the front after the external helper's window has been
                // in use.
                BringToFront();
                txtTo.Focus();
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// Handles the Click event of the btnCC control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnCC_Click(object sender, EventArgs e)
        {
            try
            {
                showAddressBook();
                BringToFront();
                txtCC.Focus();
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// Handles the KeyUp event of the txtTo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs" /> instance containing the event data.</param>
        private void txtTo_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // F9 in the To box does the same as the To button.
                if (e.KeyCode == Keys.F9)
                {
                    showAddressBook();
                    BringToFront();
                    txtTo.Focus();
                }
            }
            catch (Exception excp)
            {
                MessageBox.Show(SRSReport.getTranslation(excp.Message, false));
            }
        }

        /// <summary>
        /// Handles the KeyUp event of the txtCC control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs" /> instance containing the event data.</param>
        private void txtCC_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // F9 in the Cc box does the same as the Cc button.
                if (e.KeyCode == Keys.F9)
                {
                    showAddressBook();
                    BringToFront();
                    txtCC.Focus();
                }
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
        /// Handles the Click event of the btnClose control.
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

                // GroupBox Text - grpEmail
                grpEmail.Text = SRSReport.getTranslation(grpEmail.Text, false);

                btnTo.Text = SRSReport.getTranslation(btnTo.Text, false);
                btnCC.Text = SRSReport.getTranslation(btnCC.Text, false);
                lblSubject.Text = SRSReport.getTranslation(lblSubject.Text, false);
                lblAttachAs.Text = SRSReport.getTranslation(lblAttachAs.Text, false);
                lblAdditionalText.Text = SRSReport.getTranslation(lblAdditionalText.Text, false);
                btnSend.Text = SRSReport.getTranslation(btnSend.Text, false);
                btnClose.Text = SRSReport.getTranslation(btnClose.Text, false);
            }
            catch (Exception)
            {
                // Stub routine
            }
        }

        /// <summary>
        /// Populate the Form
        /// </summary>
        private void SetupForm()
        {
            try
            {
                cboAttachAs.Items.Clear();
                cboAttachAs.Items.Add(SRSReport.getTranslation("Crystal Report (RPT)", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("Adobe Acrobat (PDF)", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("HTML 4.0", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("Microsoft Excel (XLS)", false));
                cboAttachAs.Items.Add(SRSReport.getTranslation("Microsoft Word (RTF)", false));
                // This is the same format list and default as formEmailLight. The index is passed
                // straight to ExportPreviewDocument, so the item order matters.
                cboAttachAs.SelectedIndex = 1;

                // SendEmail uses this snapshot to put the working directory back after exporting
                // and mailing.
                currentWorkingDir = System.IO.Directory.GetCurrentDirectory();
            }
            catch (Exception)
            {
                // As in formEmailLight, setup failures are rethrown here, so formEmail_Load shows
                // them to the user.
                throw;
            }
        }

        /// <summary>
        /// Show the address book
        /// </summary>
        private void showAddressBook()
        {
            // This local shadows the field of the same name. The finally block restores this
            // method's own snapshot, independently of the one SetupForm stores.
            string currentWorkingDir = String.Empty;
            string gameFileName = String.Empty;
            string gameFileNameFull = String.Empty;

            StringBuilder getResolvedName = null;
            Process helper = null;

            try
            {
                currentWorkingDir = System.IO.Directory.GetCurrentDirectory();

                // The helper writes its reply to this file. The other file carries the request and
                // is passed on the command line. Both live in the temp folder, and their names
                // start with the user code.
                gameFileName = getUniqueFileName(SRSReport.UserCode, "ResolveFileName");
                gameFileNameFull = getUniqueFileName(SRSReport.UserCode, "ShowAddressBook");

                // Prepare Input XML Structure
                getResolvedName = new StringBuilder();
                // To and Cc are wrapped in CDATA so that characters such as < or & in the typed
                // text pass through without escaping.
                getResolvedName.Append("<EmailRecipients Resolve='false'>");
                getResolvedName.Append(String.Format("<To><![CDATA[{0}]]></To>", txtTo.Text));
                getResolvedName.Append(String.Format("<Cc><![CDATA[{0}]]></Cc>", txtCC.Text));
                // Handle is this form's native window handle, written as a decimal number.
                getResolvedName.Append(String.Format("<Handle>{0}</Handle>", Handle));
                // The helper is told where to write its reply, and the loop below polls this same
                // path.
                getResolvedName.Append(String.Format("<OutputFilename>{0}</OutputFilename>", gameFileName));
                getResolvedName.Append("</EmailRecipients>");

                // Write the InputXML
                var sw = new System.IO.StreamWriter(gameFileNameFull);
                // The request file is written and closed before the helper is started, so the
                // helper never sees a half-written request.
                sw.Write(getResolvedName.ToString());
                sw.Close();

                // Fire up BELMEVELEmailClient.exe
                var pi = new ProcessStartInfo(SRSReport.getEmailClientName(), "\"" + gameFileNameFull + "\"");
                // Process.Start does not wait for the helper. Completion is detected by polling
                // for the reply file, or by the helper having exited.
                helper = Process.Start(pi);

                // Wait for the BELMEVELEmailClient.exe to respond with the Result
                bool zeroLengthFileFlag = true;
                // The loop ends once the reply file exists and is non-empty, and any non-empty
                // file counts as the finished reply. It also ends when the helper has exited, so a
                // helper that wrote no reply makes the Load below throw instead of waiting forever.
                // It checks every 250 ms on the UI thread, so this dialog does not repaint while
                // it waits.
                do
                {
                    if (System.IO.File.Exists(gameFileName))
                    {
                        var fi = new System.IO.FileInfo(gameFileName);

                        zeroLengthFileFlag = fi.Length <= 0;
                    }
                    System.Threading.Thread.Sleep(250);
                }
                while (zeroLengthFileFlag && !helper.HasExited);

                // Have XML Content, Now Process it                
                XmlDocument getResolvedXML = new XmlDocument();
                // With no resolver, Load does not fetch DTDs or external entities referenced by
                // the reply.
                getResolvedXML.XmlResolver = null;
                getResolvedXML.Load(gameFileName);

                // Update The Local Controls
                if (getResolvedXML.SelectSingleNode("//EmailRecipients/To") != null)
                    txtTo.Text = getResolvedXML.SelectSingleNode("//EmailRecipients/To").InnerText;
                // If the reply has no To or Cc element, that box keeps whatever the user typed.
                if (getResolvedXML.SelectSingleNode("//EmailRecipients/Cc") != null)
                    txtCC.Text = getResolvedXML.SelectSingleNode("//EmailRecipients/Cc").InnerText;

                // Let's remove trailing semicolons
                if (txtTo.Text.EndsWith(";"))
                {
                    // Only one trailing semicolon is removed, for example "a;b;" becomes "a;b" and
                    // "a;;" becomes "a;".
                    txtTo.Text = txtTo.Text.Substring(0, txtTo.Text.LastIndexOf(";"));
                }
                if (txtCC.Text.EndsWith(";"))
                {
                    txtCC.Text = txtCC.Text.Substring(0, txtCC.Text.LastIndexOf(";"));
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The finally block restores the directory and deletes both temp files even when
                // the helper's reply fails to load. The empty-name checks cover a failure before
                // the names were assigned.
                System.IO.Directory.SetCurrentDirectory(currentWorkingDir);
                if (helper != null)
                    helper.Dispose();
                // Delete game files
                if (!String.IsNullOrEmpty(gameFileName))
                {
                    if (System.IO.File.Exists(gameFileName))
                        System.IO.File.Delete(gameFileName);
                }

                if (!String.IsNullOrEmpty(gameFileNameFull))
                {
                    if (System.IO.File.Exists(gameFileNameFull))
                        System.IO.File.Delete(gameFileNameFull);
                }
            }
        }

        /// <summary>
        /// Collects information from form and sends mail
        /// </summary>
        private void SendEmail()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // There is one attachment, the exported file. The typed To, Cc, subject and text
                // are passed, and the last argument is false, whereas formEmailLight passes true.
                string[] attachments = new string[1];
                bool autoFlag = true;
                //1. Save Report to File
                attachments[0] = SRSReport.ExportPreviewDocument(reportDocument, cboAttachAs.SelectedIndex, pathOnClient);

                //2. Prepare and Send Email with Attachment
                SRSReport.SendEmail(string.Empty, txtTo.Text, txtCC.Text, string.Empty, txtSubject.Text, txtText.Text,
                                    attachments, autoFlag, false);

                // The dialog closes only after a successful send. On an exception it stays open,
                // so the user can correct the entries and retry.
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

                // Runs whether or not the send succeeded.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns a uniquely named filename
        /// </summary>
        /// <param name="OperCode">User Code</param>
        /// <param name="FileNameType">Pre-fix file name with this value</param>
        /// <returns>String representing the Unique File Name with full path</returns>
        private string getUniqueFileName(string OperCode, string FileNameType)
        {
            try
            {
                // Names are built in the user's temp folder and are made unique per user code and
                // file type.
                string gamePath = System.IO.Path.GetTempPath();
                string gameFileName = String.Empty;
                string gameFileNameFull = String.Empty;
                bool uniqueNameFlag = true;
                int uniqueNumber = 1;
                do
                {
                    // With no user code the name is "<type>_NNN.xml", otherwise
                    // "<user>_<type>_NNN.xml". For example, user "AB", type "ShowAddressBook" and
                    // number 7 give "AB_ShowAddressBook_007.xml". PadLeft pads to at least three
                    // digits, so 1000 stays "1000".
                    if (String.IsNullOrEmpty(OperCode))
                    {
                        gameFileName = System.IO.Path.Combine(gamePath,
                                                              ((FileNameType + "_") +
                                                               (uniqueNumber.ToString().PadLeft(3, '0')) + ".xml"));
                    }
                    else
                    {
                        gameFileName = System.IO.Path.Combine(gamePath,
                                                              ((OperCode + "_") + FileNameType + "_") +
                                                              (uniqueNumber.ToString().PadLeft(3, '0')) + ".xml");
                    }

                    if (System.IO.File.Exists(gameFileName))
                    {
                        System.IO.FileInfo fiGame = new System.IO.FileInfo(gameFileName);
                        // A file created more than one day ago is treated as a leftover: it is
                        // deleted and its number reused. If it still exists after the delete, the
                        // next number is tried.
                        if (fiGame.CreationTime < DateTime.Now.Subtract(new TimeSpan(1, 0, 0, 0)))
                        {
                            System.IO.File.Delete(gameFileName);
                            if (System.IO.File.Exists(gameFileName))
                            {
                                uniqueNumber++;
                            }
                            else
                            {
                                uniqueNameFlag = false;
                            }
                        }
                        else
                        {
                            // A file younger than a day is left alone and the search moves on to
                            // the next number.
                            uniqueNumber++;
                        }
                    }
                    else
                    {
                        uniqueNameFlag = false;
                    }
                } while (uniqueNameFlag);
                // Returns the first name that does not exist. The file itself is not created here.
                return gameFileName;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
