// Stand-in for the Crystal Reports runtime (ReportAppServer: client document, controllers, data and
// report definitions), not the vendor's library. Its objects are a second view of the engine's
// report: what they change, the engine's ReportDocument shows. Types carry the names their callers
// use.
using System;
using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;

namespace CrystalDecisions.ReportAppServer.ClientDoc
{
    public class ISCDReportClientDocument
    {
        private readonly ReportDocument document;

        internal ISCDReportClientDocument(ReportDocument document)
        {
            this.document = document;
        }

        public DatabaseController DatabaseController
        {
            get { return new DatabaseController(document.Database); }
        }

        public SubreportController SubreportController
        {
            get { return new SubreportController(document); }
        }

        public ReportDefController ReportDefController
        {
            get { return new ReportDefController(document); }
        }
    }
}

namespace CrystalDecisions.ReportAppServer.Controllers
{
    public class DatabaseController
    {
        internal DatabaseController(ISCRDatabase database)
        {
            Database = database;
        }

        public ISCRDatabase Database { get; }

        public void SetTableLocation(ISCRTable CurTable, ISCRTable NewTable)
        {
            Database.SetTableLocation(CurTable, NewTable);
        }
    }

    public class SubreportController
    {
        private readonly ReportDocument document;

        internal SubreportController(ReportDocument document)
        {
            this.document = document;
        }

        public ISCRDatabase GetSubreportDatabase(string SubreportName)
        {
            ReportDocument subreport = document.Subreports.Find(candidate => candidate.Name == SubreportName);
            if (subreport == null)
                throw new ArgumentException("Invalid subreport name: " + SubreportName);
            return subreport.Database;
        }

        public void SetTableLocation(string SubreportName, ISCRTable CurTable, ISCRTable NewTable)
        {
            GetSubreportDatabase(SubreportName).SetTableLocation(CurTable, NewTable);
        }
    }

    public class ReportDefController
    {
        private readonly ReportDocument document;

        internal ReportDefController(ReportDocument document)
        {
            this.document = document;
        }

        public ReportDefModel.ReportDefinition ReportDefinition
        {
            get { return new ReportDefModel.ReportDefinition(document); }
        }

        public ReportSectionController ReportSectionController
        {
            get { return new ReportSectionController(document); }
        }
    }

    public class ReportSectionController
    {
        private readonly ReportDocument document;

        internal ReportSectionController(ReportDocument document)
        {
            this.document = document;
        }

        // The section is gone from the engine's ReportDefinition.Sections too.
        public void Remove(ReportDefModel.Section Section)
        {
            document.ReportDefinition.Sections.Remove((CrystalDecisions.CrystalReports.Engine.Section)Section);
        }
    }
}

namespace CrystalDecisions.ReportAppServer.DataDefModel
{
    public enum CrConnectionInfoKindEnum { crConnectionInfoKindCRQE, crConnectionInfoKindSQL }

    public interface ISCRPropertyBag
    {
        object this[string PropertyName] { get; set; }

        void Add(string PropertyName, object Value);
    }

    public class PropertyBagClass : ISCRPropertyBag
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        // null when the bag has no such property
        public object this[string PropertyName]
        {
            get
            {
                object value;
                properties.TryGetValue(PropertyName, out value);
                return value;
            }
            set { properties[PropertyName] = value; }
        }

        public void Add(string PropertyName, object Value)
        {
            properties.Add(PropertyName, Value);
        }

        internal PropertyBagClass Clone()
        {
            PropertyBagClass clone = new PropertyBagClass();
            foreach (KeyValuePair<string, object> property in properties)
                clone.properties[property.Key] = property.Value is PropertyBagClass ? ((PropertyBagClass)property.Value).Clone() : property.Value;
            return clone;
        }
    }

    public class ConnectionInfo
    {
        public CrConnectionInfoKindEnum Kind { get; set; }

        public ISCRPropertyBag Attributes { get; set; } = new PropertyBagClass();
    }

    public class ISCRTable
    {
        public string Name { get; set; }

        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();

        // Always a deep copy: the clone's connection shares nothing with this table's.
        public ISCRTable Clone(bool DeepClone)
        {
            // DeepClone is never read, so false clones as deeply as true, whereas in the
            // ReportAppServer library false gives a shallow copy.
            ISCRTable clone = new ISCRTable { Name = Name };
            clone.ConnectionInfo.Kind = ConnectionInfo.Kind;
            clone.ConnectionInfo.Attributes = ((PropertyBagClass)ConnectionInfo.Attributes).Clone();
            return clone;
        }
    }

    public class ISCRDatabase
    {
        public List<ISCRTable> Tables { get; } = new List<ISCRTable>();

        // The current table takes the new one's connection in place, so a walk over Tables goes on.
        internal void SetTableLocation(ISCRTable CurTable, ISCRTable NewTable)
        {
            if (!Tables.Contains(CurTable))
                throw new ArgumentException("The table is not in this database: " + CurTable.Name);
            CurTable.ConnectionInfo = NewTable.ConnectionInfo;
        }
    }
}

namespace CrystalDecisions.ReportAppServer.ReportDefModel
{
    // The engine's Section derives from this, so a section is one object in both views.
    public class Section
    {
    }

    public class Area
    {
        internal Area(IEnumerable<Section> sections)
        {
            Sections = new List<Section>(sections);
        }

        public List<Section> Sections { get; }
    }

    public class ReportDefinition
    {
        private readonly ReportDocument document;

        internal ReportDefinition(ReportDocument document)
        {
            this.document = document;
        }

        // The report header sections, in the engine's order.
        public Area ReportHeaderArea
        {
            get { return new Area(document.ReportDefinition.Sections.FindAll(section => section.Kind == AreaSectionKind.ReportHeader)); }
        }
    }
}
