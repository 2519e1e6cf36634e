using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using Xunit;

namespace BrasaTra.Tests
{
    /// <summary>
    /// Drives the library as the host program does and reads what it leaves where it lands.
    /// </summary>
    internal static class Host
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        public static readonly string Temp = Path.GetTempPath();

        public static ReportDocument Load(string file)
        {
            ReportDocument doc = new ReportDocument();
            doc.Load(file);
            return doc;
        }

        /// <summary>The example's report, in the report stand-in's layout.</summary>
        public static ReportDocument Sample()
        {
            return Load(Path.Combine(Folder, "Sample.rpt"));
        }

        /// <summary>A report laid out from the given sections.</summary>
        public static ReportDocument Report(string sections)
        {
            string file = Path.Combine(Temp, "BrasaTra.Tests.rpt");
            File.WriteAllText(file, "<Report>" + sections + "</Report>");
            return Load(file);
        }

        /// <summary>Every text object of the report and of its subreports at any depth, by name.</summary>
        public static Dictionary<string, TextObject> Texts(ReportDocument doc)
        {
            Dictionary<string, TextObject> texts = new Dictionary<string, TextObject>();
            foreach (Section section in doc.ReportDefinition.Sections)
                foreach (ReportObject reportObject in section.ReportObjects)
                {
                    SubreportObject subreport = reportObject as SubreportObject;
                    if (subreport == null)
                        texts[reportObject.Name] = (TextObject)reportObject;
                    else
                        foreach (KeyValuePair<string, TextObject> text in Texts(subreport.OpenSubreport(subreport.SubreportName)))
                            texts[text.Key] = text.Value;
                }
            return texts;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        public static void Click(Form form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static FieldInfo Static(string field)
        {
            return typeof(SRSReport).GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
        }

        /// <summary>Runs the action; each form it opens is handed to answer, which closes it.</summary>
        public static void Answer(Action action, Action<Form> answer)
        {
            List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Except(seen).Where(form => form.Visible).ToList())
                    {
                        seen.Add(form);
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }
        }

        /// <summary>Runs the action and closes each message box it shows: "caption: text".</summary>
        public static List<string> Boxes(Action action)
        {
            List<string> boxes = new List<string>();
            Answer(action, form =>
            {
                // Mono's message box keeps its text in this field.
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text == null)
                    return;
                boxes.Add(form.Text + ": " + text.GetValue(form));
                form.Close();
            });
            return boxes;
        }

        /// <summary>
        /// Runs a send with no Email.xml and an empty outbox; returns the folder of the message
        /// that the email client stand-in then leaves in its outbox.
        /// </summary>
        public static string Mailed(Action send)
        {
            string outbox = Path.Combine(Folder, "Outbox");
            if (Directory.Exists(outbox))
                Directory.Delete(outbox, true);
            File.Delete(Temp + "Email.xml");
            send();
            string message = null;
            for (int wait = 0; wait < 300 && message == null; wait++)
            {
                Thread.Sleep(100);
                message = Directory.Exists(outbox) ? Directory.GetFiles(outbox, "message.txt", SearchOption.AllDirectories).FirstOrDefault(file => new FileInfo(file).Length > 0) : null;
            }
            Assert.NotNull(message);
            return Path.GetDirectoryName(message);
        }

        /// <summary>The one mail item of the Email.xml that SRSReport.SendEmail wrote.</summary>
        public static XmlElement EmailItem()
        {
            XmlDocument email = new XmlDocument();
            email.Load(Temp + "Email.xml");
            return (XmlElement)email.SelectSingleNode("/OutLook/EmailItems/EmailItem");
        }
    }
}
