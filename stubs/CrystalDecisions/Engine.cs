// Stand-in for the Crystal Reports runtime (report engine and export formats), not the vendor's
// library. Load reads a plain XML layout of its own in place of a .rpt file (README.md shows it);
// a report renders as plain text lines, and every export format writes that same text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType { CrystalReport, RichText, Excel, PortableDocFormat, HTML40 }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public enum AreaSectionKind { ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter, ReportFooter, PageFooter }

    public enum ReportObjectKind { TextObject, SubreportObject }

    public class ReportDocument
    {
        private bool loaded;

        public string Name { get; set; }

        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();

        // The report's tables, which the ReportAppServer view reads and relocates.
        internal ISCRDatabase Database { get; } = new ISCRDatabase();

        public List<ReportDocument> Subreports
        {
            get
            {
                List<ReportDocument> subreports = new List<ReportDocument>();
                foreach (Section section in ReportDefinition.Sections)
                    foreach (ReportObject reportObject in section.ReportObjects)
                        if (reportObject is SubreportObject)
                            subreports.Add(((SubreportObject)reportObject).Document);
                return subreports;
            }
        }

        public ISCDReportClientDocument ReportClientDocument
        {
            get { return new ISCDReportClientDocument(this); }
        }

        public void Load(string filename)
        {
            XmlDocument layout = new XmlDocument();
            layout.Load(filename);
            Read(layout.DocumentElement, Path.GetFileNameWithoutExtension(filename));
        }

        // <Report> or <Subreport>: <Table Name Kind DatabaseType> and <Section Kind> elements, a
        // section holding <Text Name CanGrow> and <Subreport Name>, laid out as a report itself.
        private void Read(XmlElement report, string name)
        {
            Name = name;
            foreach (XmlElement tableElement in report.SelectNodes("Table"))
            {
                ISCRTable table = new ISCRTable { Name = tableElement.GetAttribute("Name") };
                table.ConnectionInfo.Kind = tableElement.GetAttribute("Kind") == "CRQE" ? CrConnectionInfoKindEnum.crConnectionInfoKindCRQE : CrConnectionInfoKindEnum.crConnectionInfoKindSQL;
                if (tableElement.HasAttribute("DatabaseType"))
                    table.ConnectionInfo.Attributes["QE_DatabaseType"] = tableElement.GetAttribute("DatabaseType");
                Database.Tables.Add(table);
            }
            foreach (XmlElement sectionElement in report.SelectNodes("Section"))
            {
                Section section = new Section((AreaSectionKind)Enum.Parse(typeof(AreaSectionKind), sectionElement.GetAttribute("Kind")));
                foreach (XmlElement element in sectionElement.SelectNodes("*"))
                {
                    if (element.Name == "Text")
                    {
                        TextObject text = new TextObject { Name = element.GetAttribute("Name"), Text = element.InnerText };
                        text.ObjectFormat.EnableCanGrow = element.GetAttribute("CanGrow") == "true";
                        section.ReportObjects.Add(text);
                    }
                    else
                    {
                        ReportDocument subreport = new ReportDocument();
                        subreport.Read(element, element.GetAttribute("Name"));
                        section.ReportObjects.Add(new SubreportObject(subreport));
                    }
                }
                ReportDefinition.Sections.Add(section);
            }
            loaded = true;
        }

        public void Refresh()
        {
            // Nothing is cached: the viewer and the export read the report as it stands.
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllLines(fileName, Render());
        }

        // The visible text: the text objects of the sections that aren't suppressed, each
        // subreport's text in its place, then a line a table naming its data source.
        internal List<string> Render()
        {
            if (!loaded)
                throw new InvalidOperationException("Load report failed.");
            List<string> lines = new List<string>();
            foreach (Section section in ReportDefinition.Sections)
            {
                if (section.SectionFormat.EnableSuppress)
                    continue;
                foreach (ReportObject reportObject in section.ReportObjects)
                {
                    if (reportObject is TextObject)
                        lines.AddRange(((TextObject)reportObject).Text.Replace("\r\n", "\n").Split('\n'));
                    else
                        lines.AddRange(((SubreportObject)reportObject).Document.Render());
                }
            }
            foreach (ISCRTable table in Database.Tables)
                lines.Add(table.Name + ": " + table.ConnectionInfo.Attributes["QE_ServerDescription"]);
            return lines;
        }
    }

    public class ReportDefinition
    {
        public List<Section> Sections { get; } = new List<Section>();
    }

    // The engine's section is also the ReportAppServer's: both views share one object.
    public class Section : CrystalDecisions.ReportAppServer.ReportDefModel.Section
    {
        internal Section(AreaSectionKind kind)
        {
            Kind = kind;
        }

        public AreaSectionKind Kind { get; }

        public ReportObjects ReportObjects { get; } = new ReportObjects();

        public SectionFormat SectionFormat { get; } = new SectionFormat();
    }

    public class SectionFormat
    {
        public bool EnableSuppress { get; set; }
    }

    public class ReportObjects : List<ReportObject>
    {
        // null when no object has that name
        public ReportObject this[string name]
        {
            get { return Find(reportObject => reportObject.Name == name); }
        }
    }

    public abstract class ReportObject
    {
        public abstract ReportObjectKind Kind { get; }

        public string Name { get; set; }
    }

    public class TextObject : ReportObject
    {
        public override ReportObjectKind Kind
        {
            get { return ReportObjectKind.TextObject; }
        }

        public string Text { get; set; }

        public ObjectFormat ObjectFormat { get; } = new ObjectFormat();
    }

    public class ObjectFormat
    {
        public bool EnableCanGrow { get; set; }
    }

    public class SubreportObject : ReportObject
    {
        internal SubreportObject(ReportDocument document)
        {
            Document = document;
            Name = document.Name;
        }

        internal ReportDocument Document { get; }

        public override ReportObjectKind Kind
        {
            get { return ReportObjectKind.SubreportObject; }
        }

        public string SubreportName
        {
            get { return Document.Name; }
        }

        // The subreport's own document, the same one each time.
        public ReportDocument OpenSubreport(string subreportName)
        {
            if (subreportName != SubreportName)
                throw new ArgumentException("Invalid subreport name: " + subreportName);
            return Document;
        }
    }
}
