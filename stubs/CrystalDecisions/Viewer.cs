// Stand-in for the Crystal Reports viewer control, not the vendor's control: it shows the text
// that the engine stand-in renders for the report, a page of lines at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType { None }

    public class CrystalReportViewer : UserControl
    {
        private const int LinesPerPage = 40;

        private readonly TextBox page = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true };

        private object reportSource;

        private List<string> lines = new List<string>();

        private int pageNumber = 1;

        public CrystalReportViewer()
        {
            Controls.Add(page);
        }

        public int ActiveViewIndex { get; set; }

        public bool ShowLogo { get; set; } = true;

        public bool ShowRefreshButton { get; set; } = true;

        public ToolPanelViewType ToolPanelView { get; set; }

        // Reads the document and shows its first page; one that was never loaded throws.
        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                lines = value == null ? new List<string>() : ((ReportDocument)value).Render();
                reportSource = value;
                ShowNthPage(1);
            }
        }

        public int GetCurrentPageNumber()
        {
            return pageNumber;
        }

        public void ShowNthPage(int PageNumber)
        {
            pageNumber = PageNumber;
            page.Text = string.Join(Environment.NewLine, lines.Skip((PageNumber - 1) * LinesPerPage).Take(LinesPerPage));
        }

        // Reads the document again, so a text changed since shows, and goes back to the first page.
        public override void Refresh()
        {
            ReportSource = reportSource;
            base.Refresh();
        }
    }
}
