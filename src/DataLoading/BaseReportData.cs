using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// The user's preferences for a report
    /// </summary>
    public class ReportPreferences
    {
        // Keep the RTF formatting of encounter notes (only with a shared string table)
        public bool KeepNoteFormatting;
    }

    /// <summary>
    /// Data shared by the reports that BaseSpreadsheet writes
    /// </summary>
    public class BaseReportData
    {
        public ReportData reportData = new ReportData();
        // Ordered column ids (see ReportColumns)
        public List<string> headerColumns = new List<string>();
        public ReportPreferences reportPreferences = new ReportPreferences();
        public string summaryComments = "";
    }
}
