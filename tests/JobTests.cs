using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Windows.Forms;
using Xunit;

namespace BrasaTra.Tests
{
    /// <summary>
    /// One test a job of the jobs list, each started the way its caller starts it.
    /// </summary>
    // The tests share the temp folder, Email.xml and SRSReport's static state: one collection
    // runs them one at a time.
    [Collection("Host")]
    public class JobTests
    {
        /// <summary>
        /// The five export formats in German, in combo box order; the index picks the format,
        /// matching the endings in Job12: index 1 is PDF, 3 is Excel giving ".xls", 4 is Word
        /// giving ".rtf".
        /// </summary>
        private static readonly string[] GermanFormats = { "Crystal-Bericht (RPT)", "PDF-Dokument (PDF)", "HTML-Seite 4.0", "Excel-Tabelle (XLS)", "Word-Dokument (RTF)" };

        [Fact]
        public void Job1_PreviewShowsTheReportWithoutLogo_AndAnUnloadedOneInAnErrorBox()
        {
            // Show runs inside Boxes, so any message box it raises is recorded and closed; an
            // empty list means the report loaded without an error box.
            using (PreviewForm preview = new PreviewForm(Host.Sample(), false, Host.Temp))
            {
                Assert.Empty(Host.Boxes(preview.Show));
                // The stub viewer's only child control is its page TextBox, so Controls[0].Text is
                // the first page's lines joined by NewLine.
                CrystalReportViewer viewer = Host.Get<CrystalReportViewer>(preview, "crystalReportViewer1");
                Assert.False(viewer.ShowLogo);
                Assert.Contains("Order Summary", viewer.Controls[0].Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            }
            // A document that was never loaded makes the stub's Render throw "Load report
            // failed.", which the preview must show in a box while staying open.
            using (PreviewForm preview = new PreviewForm(new ReportDocument(), false, Host.Temp))
            {
                Assert.Equal(new[] { "Unable to load report: Load report failed." }, Host.Boxes(preview.Show));
                Assert.True(preview.Visible);
                // The ReportSource setter throws in Render before it assigns the lines or calls
                // ShowNthPage, so the page TextBox keeps its initial empty text.
                Assert.Equal("", Host.Get<CrystalReportViewer>(preview, "crystalReportViewer1").Controls[0].Text);
            }
        }

        [Fact]
        public void Job2_RefreshRereadsTheReportAndStaysOnItsPage()
        {
            ReportDocument doc = Host.Report("<Section Kind='Detail'><Text Name='Lines'>" + string.Join("\n", Enumerable.Range(1, 100).Select(line => "line " + line)) + "</Text></Section>");
            using (PreviewForm preview = new PreviewForm(doc, false, Host.Temp))
            {
                preview.Show();
                CrystalReportViewer viewer = Host.Get<CrystalReportViewer>(preview, "crystalReportViewer1");
                viewer.ShowNthPage(2);
                string page = viewer.Controls[0].Text;
                TextObject lines = Host.Texts(doc)["Lines"];
                // The stub renders the current Text on each read, so after this change only a
                // re-read shows "new line".
                lines.Text = lines.Text.Replace("line", "new line");
                Host.Click(preview, "tsRefresh_Click");
                // The stub viewer's Refresh goes back to page 1 through the ReportSource setter,
                // so staying on page 2 means tsRefresh_Click must show that page again afterwards.
                Assert.Equal(2, viewer.GetCurrentPageNumber());
                Assert.Equal(page.Replace("line", "new line"), viewer.Controls[0].Text);
            }
        }

        [Fact]
        public void Job3_CloseClosesThePreview()
        {
            PreviewForm preview = new PreviewForm(Host.Sample(), false, Host.Temp);
            preview.Show();
            Host.Click(preview, "tsClose_Click");
            // Close on a form opened with Show disposes it, so IsDisposed shows that the handler
            // closed the form.
            Assert.True(preview.IsDisposed);
        }

        [Fact]
        public void Job4_TheMailButtonOpensTheDialogThatTheCompanyUses()
        {
            // true must open formEmailLight and false formEmail; both go through the same checks.
            foreach (bool coUsesEmailClient in new[] { true, false })
            {
                ReportDocument doc = Host.Sample();
                using (PreviewForm preview = new PreviewForm(doc, coUsesEmailClient, Host.Temp))
                {
                    preview.Show();
                    Form dialog = null;
                    bool modal = false;
                    Form owner = null;
                    // The click blocks while a modal dialog is open, so the timer in Answer
                    // records Modal and Owner and closes the dialog to let the click return.
                    Host.Answer(() => Host.Click(preview, "tsSendEmail_Click"), form =>
                    {
                        dialog = form;
                        modal = form.Modal;
                        owner = form.Owner;
                        form.Close();
                    });
                    Assert.IsType(coUsesEmailClient ? typeof(formEmailLight) : typeof(formEmail), dialog);
                    Assert.True(modal);
                    Assert.Same(preview, owner);
                    // The dialog must hold the preview's own document and client path, not copies,
                    // for its export.
                    Assert.Same(doc, Host.Get<ReportDocument>(dialog, "reportDocument"));
                    Assert.Equal(Host.Temp, Host.Get<string>(dialog, "pathOnClient"));
                }
            }
        }

        [Fact]
        public void Job5_TheFullDialogIsTranslatedAndSendsTheReportInTheChosenFormat()
        {
            // In the translation stub this reads Translations.de.txt beside the test binaries; a
            // missing file throws.
            SRSReport.LoadSRSTranslations("de", false);
            using (formEmail dialog = new formEmail(Host.Sample(), Host.Temp))
            {
                dialog.Show();
                Assert.Equal("E-Mail-Dokument", dialog.Text);
                Assert.Equal("E-Mail-Optionen", Host.Get<GroupBox>(dialog, "grpEmail").Text);
                Assert.Equal("&Senden", Host.Get<Button>(dialog, "btnSend").Text);
                ComboBox formats = Host.Get<ComboBox>(dialog, "cboAttachAs");
                Assert.Equal(GermanFormats, formats.Items.Cast<string>());
                // Index 3 is the Excel entry, so the attachment must end in ".xls".
                formats.SelectedIndex = 3;
                Host.Get<TextBox>(dialog, "txtTo").Text = "a@example.com;b@example.com";
                Host.Get<TextBox>(dialog, "txtCC").Text = "c@example.com";
                Host.Get<TextBox>(dialog, "txtSubject").Text = "Orders";
                Host.Get<TextBox>(dialog, "txtText").Text = "See attached";
                // Mailed deletes the outbox and Email.xml first, so the message found, after up to
                // 300 waits of 100 ms, is this send's.
                string message = Host.Mailed(() => Host.Click(dialog, "btnSend_Click"));
                Assert.True(dialog.IsDisposed);

                XmlElement item = Host.EmailItem();
                Assert.Equal("False", item.GetAttribute("Show"));
                Assert.Equal(new[] { "a@example.com;b@example.com", "c@example.com", "Orders", "See attached" }, new[] { "To", "CC", "Subject", "Body" }.Select(field => item[field].InnerText));
                // The report is exported into the client path given to the dialog, under "BELMEVEL
                // Report" and the chosen format's ending.
                Assert.Equal(new[] { Host.Temp + "BELMEVEL Report.xls" }, item.SelectNodes("Attachments/Attachment").Cast<XmlNode>().Select(node => node.InnerText));
                Assert.Contains("Order Summary", File.ReadAllLines(Host.Temp + "BELMEVEL Report.xls"));
                Assert.Contains("Status: Sent", File.ReadAllLines(Path.Combine(message, "message.txt")));
                Assert.True(File.Exists(Path.Combine(message, "BELMEVEL Report.xls")));
            }
            using (formEmail dialog = new formEmail(new ReportDocument(), Host.Temp))
            {
                dialog.Show();
                // The caption is empty and the text German: with the report unloaded the send
                // stops at a box and the dialog stays visible.
                Assert.Equal(new[] { ": Bericht konnte nicht geladen werden." }, Host.Boxes(() => Host.Click(dialog, "btnSend_Click")));
                Assert.True(dialog.Visible);
                Host.Click(dialog, "btnClose_Click");
                Assert.True(dialog.IsDisposed);
            }
        }

        [Fact]
        public void Job6_TheAddressBookFillsToAndCcFromEveryEntryPoint()
        {
            // The user code prefixes the name of the request file for the address lookup, as the
            // box at 996 and the check at 1004 show.
            SRSReport.UserCode = "TEST";
            // Kept to check at 1005 that the address lookup leaves the current directory as it
            // found it.
            string directory = Directory.GetCurrentDirectory();
            using (formEmail dialog = new formEmail(Host.Sample(), Host.Temp))
            {
                dialog.Show();
                TextBox to = Host.Get<TextBox>(dialog, "txtTo");
                TextBox cc = Host.Get<TextBox>(dialog, "txtCC");
                to.Text = "alice brown";
                cc.Text = "Sales;bob@x.org";
                Host.Click(dialog, "btnTo_Click");
                Assert.Equal("alice.brown@example.com", to.Text);
                Assert.Equal("sales@example.com;bob@x.org", cc.Text);

                // The other three entry points must also resolve Cc: the Cc button, and F9 in
                // either the To box or the Cc box.
                foreach (Action open in new Action[]
                {
                    () => Host.Click(dialog, "btnCC_Click"),
                    () => Host.Call(dialog, "txtTo_KeyUp", dialog, new KeyEventArgs(Keys.F9)),
                    () => Host.Call(dialog, "txtCC_KeyUp", dialog, new KeyEventArgs(Keys.F9)),
                })
                {
                    cc.Text = "Bob Smith";
                    open();
                    Assert.Equal("bob.smith@example.com", cc.Text);
                }
                cc.Text = "Bob Smith";
                // Only F9 starts a lookup from the text boxes; Enter leaves "Bob Smith" as typed.
                Host.Call(dialog, "txtCC_KeyUp", dialog, new KeyEventArgs(Keys.Enter));
                Assert.Equal("Bob Smith", cc.Text);

                // A user's own email client that exits without a reply: the wait ends in an error box.
                string user = Path.Combine(Application.StartupPath, "UserEmailClient.exe");
                new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = user }, "static class Program { static void Main() { } }");
                try
                {
                    // The wait for a reply that never comes must end in exactly one box naming the
                    // request file, with Cc left unchanged.
                    Assert.Contains("TEST_ResolveFileName_001.xml", Assert.Single(Host.Boxes(() => Host.Click(dialog, "btnTo_Click"))));
                    Assert.Equal("Bob Smith", cc.Text);
                }
                finally
                {
                    File.Delete(user);
                }
            }
            // Every request and reply file written under the user code must be gone from the temp
            // folder afterwards.
            Assert.Empty(Directory.GetFiles(Host.Temp, "TEST_*.xml"));
            Assert.Equal(directory, Directory.GetCurrentDirectory());
        }

        [Fact]
        public void Job7_TheLightDialogIsTranslatedAndHandsTheReportToTheClientToComplete()
        {
            SRSReport.LoadSRSTranslations("de", false);
            using (formEmailLight dialog = new formEmailLight(Host.Sample(), Host.Temp))
            {
                dialog.Show();
                Assert.Equal("Anhängen als:", Host.Get<Label>(dialog, "lblAttachAs").Text);
                Assert.Equal("S&chließen", Host.Get<Button>(dialog, "btnClose").Text);
                ComboBox formats = Host.Get<ComboBox>(dialog, "cboAttachAs");
                Assert.Equal(GermanFormats, formats.Items.Cast<string>());
                // Without a choice by the user the light dialog attaches the report as PDF, index
                // 1.
                Assert.Equal(1, formats.SelectedIndex);
                string message = Host.Mailed(() => Host.Click(dialog, "btnSend_Click"));
                Assert.True(dialog.IsDisposed);

                XmlElement item = Host.EmailItem();
                // Show "True" leaves the message as a draft with empty To and CC for the user to
                // fill in the mail program.
                Assert.Equal("True", item.GetAttribute("Show"));
                Assert.Equal(new[] { "", "" }, new[] { "To", "CC" }.Select(field => item[field].InnerText));
                Assert.Equal(new[] { Host.Temp + "BELMEVEL Report.pdf" }, item.SelectNodes("Attachments/Attachment").Cast<XmlNode>().Select(node => node.InnerText));
                Assert.Contains("Status: Draft", File.ReadAllLines(Path.Combine(message, "message.txt")));
            }
            using (formEmailLight dialog = new formEmailLight(new ReportDocument(), Host.Temp))
            {
                dialog.Show();
                // An unloaded report gives the same empty-caption German box as the full dialog,
                // and Close still disposes the dialog.
                Assert.Equal(new[] { ": Bericht konnte nicht geladen werden." }, Host.Boxes(() => Host.Click(dialog, "btnSend_Click")));
                Host.Click(dialog, "btnClose_Click");
                Assert.True(dialog.IsDisposed);
            }
        }

        [Fact]
        public void Job8_SetDataSourcePointsTheXmlTablesAtTheFiles()
        {
            ReportDocument doc = Host.Sample();
            // Relative file names are stored as given; the expected server description is the XML
            // file, a space, then the schema file: "orders.xml orders.xsd".
            SRSReport.SetDataSource(ref doc, "orders.xsd", "orders.xml", null);
            ISCRTable[] main = doc.ReportClientDocument.DatabaseController.Database.Tables.ToArray();
            // The subreport's tables are reached by name through the subreport controller, so both
            // the main report and OrderLines must be relocated.
            ISCRTable[] lines = doc.ReportClientDocument.SubreportController.GetSubreportDatabase("OrderLines").Tables.ToArray();
            foreach (ISCRTable table in new[] { main[0], lines[0] })
            {
                ISCRPropertyBag logon = (ISCRPropertyBag)table.ConnectionInfo.Attributes["QE_LogonProperties"];
                Assert.Equal("orders.xsd", logon["Local Schema File"]);
                Assert.Equal("orders.xml", logon["Local XML File"]);
                Assert.Equal("orders.xml orders.xsd", table.ConnectionInfo.Attributes["QE_ServerDescription"]);
            }
            // the main report's SQL table, and the subreport's CRQE table of another database type
            foreach (ISCRTable table in new[] { main[1], lines[1] })
                Assert.Null(table.ConnectionInfo.Attributes["QE_LogonProperties"]);
        }

        [Fact]
        public void Job9_TheCoverSheetIsRemovedAndTheReportHeaderSuppressed()
        {
            ReportDocument doc = Host.Sample();
            SRSReport.ApplyRemoveCoverSheet(ref doc, true);
            // Called with true, five sections remain and none of them is suppressed.
            Assert.Equal(5, doc.ReportDefinition.Sections.Count);
            Assert.DoesNotContain(doc.ReportDefinition.Sections, section => section.SectionFormat.EnableSuppress);

            // Called again with false, four sections remain, identified by their first objects,
            // and only the first of them is suppressed.
            SRSReport.ApplyRemoveCoverSheet(ref doc, false);
            Assert.Equal(new[] { "Heading", "Title", "OrderLabel", "Total" }, doc.ReportDefinition.Sections.Select(section => section.ReportObjects[0].Name));
            Assert.Equal(new[] { true, false, false, false }, doc.ReportDefinition.Sections.Select(section => section.SectionFormat.EnableSuppress));

            ReportDocument none = null;
            // A null document must pass through without an exception.
            SRSReport.ApplyRemoveCoverSheet(ref none, false);
        }

        [Fact]
        public void Job10_TextIsTranslatedInTheLoadedLanguage()
        {
            // With no translation object, getTranslation returns the text unchanged.
            Host.Static("CCIObject").SetValue(null, null);
            Assert.Equal("Order", SRSReport.getTranslation("Order", false));
            SRSReport.LoadSRSTranslations("de", true);
            Assert.Equal("Auftrag", SRSReport.getTranslation("Order", false));
            // The same text is translated only when the second argument is true; text without an
            // entry, such as "Invoice", comes back unchanged.
            Assert.Equal("Liefer- & Zahlungsbedingungen", SRSReport.getTranslation("Terms & Conditions", true));
            Assert.Equal("Terms & Conditions", SRSReport.getTranslation("Terms & Conditions", false));
            Assert.Equal("Invoice", SRSReport.getTranslation("Invoice", false));
            // "xx" has no translations file, so the stub throws on loading; afterwards "Order"
            // must come back unchanged, so the German table no longer applies.
            SRSReport.LoadSRSTranslations("xx", false);
            Assert.Equal("Order", SRSReport.getTranslation("Order", false));
        }

        [Fact]
        public void Job11_TheReportAndItsSubreportsAreTranslated()
        {
            SRSReport.LoadSRSTranslations("de", false);
            // The prompt caption comes from this field; "{Orders.SalesOrder}" and the text of
            // notransStockCode must stay as they are, while the others are translated.
            SRSReport.COMPRF.AP.UserDefinedPrompts.Field1 = "Supplier grade";
            ReportDocument doc = Host.Sample();
            SRSReport.ApplyTranslation12(ref doc);
            Dictionary<string, TextObject> texts = Host.Texts(doc);
            Assert.Equal(
                new[] { "Auftragsübersicht", "Supplier grade", "Auftrag", "{Orders.SalesOrder}", "Lieferschein Kundenexemplar", "Stock code", "Menge", "Summe" },
                new[] { "Title", "apfield1Caption", "OrderLabel", "OrderNumber", "Comment", "notransStockCode", "Quantity", "Total" }.Select(name => texts[name].Text));

            // Deep sits two subreports down, Outer holding Inner, so translation must reach
            // subreports of subreports.
            ReportDocument nested = Host.Report("<Section Kind='Detail'><Subreport Name='Outer'><Section Kind='Detail'><Subreport Name='Inner'><Section Kind='Detail'><Text Name='Deep'>Total</Text></Section></Subreport></Section></Subreport></Section>");
            SRSReport.ApplyTranslation12(ref nested);
            Assert.Equal("Summe", Host.Texts(nested)["Deep"].Text);
        }

        [Fact]
        public void Job12_ExportWritesTheFileForEachFormat()
        {
            ReportDocument doc = Host.Sample();
            // Index i of ExportPreviewDocument must write the file with endings[i], the same order
            // as the dialogs' format list.
            string[] endings = { "rpt", "pdf", "htm", "xls", "rtf" };
            for (int index = 0; index < endings.Length; index++)
            {
                string file = Host.Temp + "BELMEVEL Report." + endings[index];
                File.Delete(file);
                Assert.Equal(file, SRSReport.ExportPreviewDocument(doc, index, Host.Temp));
                Assert.Contains("Order Summary", File.ReadAllLines(file));
            }
            // An index past the five formats still returns the name, ending in "." with no
            // extension.
            Assert.Equal(Host.Temp + "BELMEVEL Report.", SRSReport.ExportPreviewDocument(doc, 5, Host.Temp));
        }

        [Fact]
        public void Job13_SendEmailDropsOneTrailingSemicolonAndStartsTheClient()
        {
            // Index 4 is the Word format, so the attachment is "BELMEVEL Report.rtf".
            string attachment = SRSReport.ExportPreviewDocument(Host.Sample(), 4, Host.Temp);
            string message = Host.Mailed(() => SRSReport.SendEmail("", "a@example.com;", "c@example.com;;", "", "Orders", "", new[] { attachment }, true, false));
            XmlElement item = Host.EmailItem();
            Assert.Equal("a@example.com", item["To"].InnerText);
            Assert.Equal("c@example.com;", item["CC"].InnerText);
            // Skip(1) passes over the Status line; the rest must carry the recipients as trimmed.
            Assert.Equal(new[] { "To: a@example.com", "CC: c@example.com;", "Subject: Orders" }, File.ReadAllLines(Path.Combine(message, "message.txt")).Skip(1).Where(line => line.StartsWith("To") || line.StartsWith("CC") || line.StartsWith("Subject")));
            Assert.True(File.Exists(Path.Combine(message, "BELMEVEL Report.rtf")));
        }

        [Fact]
        public void Job14_TheUsersOwnEmailClientComesFirst()
        {
            string user = Path.Combine(Application.StartupPath, "UserEmailClient.exe");
            // With no user client and no 64-bit Outlook key, the default client name beside the
            // application.
            Assert.Equal(Path.Combine(Application.StartupPath, "BELMEVELEmailClient.exe"), SRSReport.getEmailClientName());
            Microsoft.Win32.RegistryKey outlook = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Office\14.0\Outlook");
            // A Bitness of "X64" under the Office 14.0 Outlook key must switch to the 64-bit
            // client.
            outlook.SetValue("Bitness", "X64");
            try
            {
                Assert.Equal(Path.Combine(Application.StartupPath, "BELMEVELEmailClient64.exe"), SRSReport.getEmailClientName());
                // Only the file's existence counts: an empty UserEmailClient.exe wins even over
                // the 64-bit client.
                File.WriteAllText(user, "");
                Assert.Equal(user, SRSReport.getEmailClientName());
            }
            finally
            {
                File.Delete(user);
                // Under Mono the key is the test's own, in Mono's registry folder.
                outlook.Close();
                // The key is removed so later calls get the default client name again.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(@"Software\Microsoft\Office\14.0\Outlook");
            }
        }
    }
}
