using System;
using System.IO;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace BrasaTra.Example
{
    /// <summary>
    /// The host's part: loads a language and a report, prepares it through SRSReport and previews it.
    /// Arguments: the language code, and "true" when the company uses an email client.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            SRSReport.UserCode = "ADMIN";
            SRSReport.LoadSRSTranslations(args.Length > 0 ? args[0] : string.Empty, false);
            SRSReport.COMPRF.AP.UserDefinedPrompts.Field1 = "Supplier grade";

            ReportDocument doc = new ReportDocument();
            doc.Load(Path.Combine(folder, "Sample.rpt"));
            SRSReport.SetDataSource(ref doc, Path.Combine(folder, "Sample.xsd"), Path.Combine(folder, "Sample.xml"), null);
            SRSReport.ApplyRemoveCoverSheet(ref doc, false);
            SRSReport.ApplyTranslation12(ref doc);

            Application.Run(new PreviewForm(doc, args.Length > 1 && args[1] == "true", Path.GetTempPath()));
        }
    }
}
