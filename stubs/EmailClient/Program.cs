// Stand-in for the email client executable that SRSReport.getEmailClientName names, not the real
// bridge to the mail program. It is started with the path of an XML file and does, by its root:
// - <OutLook>: each EmailItem becomes a message in the Outbox folder beside this program, a folder
//   holding message.txt (status, recipients, subject, body) and copies of the attached files;
//   Show='True' keeps it as a draft for the user to complete, Show='False' as sent.
// - <EmailRecipients>: each ';'-separated entry of To and Cc is looked up in AddressBook.txt beside
//   this program, one "name<TAB>address" a line, names matched ignoring case; the reply goes to
//   OutputFilename, each entry followed by ';'.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace EmailClient
{
    internal static class Program
    {
        private static readonly string Home = AppDomain.CurrentDomain.BaseDirectory;

        private static void Main(string[] args)
        {
            XmlDocument request = new XmlDocument();
            request.Load(args[0]);
            if (request.DocumentElement.Name == "EmailRecipients")
                ResolveRecipients(request.DocumentElement);
            else
                foreach (XmlElement item in request.SelectNodes("/OutLook/EmailItems/EmailItem"))
                    WriteMessage(item);
        }

        private static void WriteMessage(XmlElement item)
        {
            string folder = Path.Combine(Home, "Outbox", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            StringBuilder message = new StringBuilder();
            message.AppendLine("Status: " + (item.GetAttribute("Show") == "True" ? "Draft" : "Sent"));
            foreach (string field in new[] { "To", "CC", "Bcc", "Subject" })
                message.AppendLine(field + ": " + item[field].InnerText);
            foreach (XmlElement attachment in item.SelectNodes("Attachments/Attachment"))
            {
                string fileName = Path.GetFileName(attachment.InnerText);
                File.Copy(attachment.InnerText, Path.Combine(folder, fileName));
                message.AppendLine("Attachment: " + fileName);
            }
            message.AppendLine().Append(item["Body"].InnerText);
            File.WriteAllText(Path.Combine(folder, "message.txt"), message.ToString());
        }

        private static void ResolveRecipients(XmlElement request)
        {
            Dictionary<string, string> addresses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string addressBook = Path.Combine(Home, "AddressBook.txt");
            if (File.Exists(addressBook))
                foreach (string line in File.ReadAllLines(addressBook))
                {
                    string[] pair = line.Split('\t');
                    if (pair.Length == 2)
                        addresses[pair[0]] = pair[1];
                }

            XmlDocument reply = new XmlDocument();
            XmlElement recipients = reply.CreateElement("EmailRecipients");
            reply.AppendChild(recipients);
            foreach (string field in new[] { "To", "Cc" })
            {
                StringBuilder resolved = new StringBuilder();
                foreach (string typed in request[field].InnerText.Split(';'))
                {
                    string entry = typed.Trim();
                    string address;
                    if (entry.Length > 0)
                        resolved.Append(addresses.TryGetValue(entry, out address) ? address : entry).Append(';');
                }
                recipients.AppendChild(reply.CreateElement(field)).InnerText = resolved.ToString();
            }

            // formEmail reads the reply as soon as the file has content, so it is written whole
            // under another name and then moved into place.
            string outputFilename = request["OutputFilename"].InnerText;
            reply.Save(outputFilename + ".part");
            File.Move(outputFilename + ".part", outputFilename);
        }
    }
}
