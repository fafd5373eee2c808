using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the audit summary report: statistics by office and/or provider and the grand total
    /// </summary>
    public class auditSummaryData
    {
        public ReportData reportData = new ReportData();
        public OfficeInformation officeData = new OfficeInformation();
        public clsReportTotals GrandTotal = new clsReportTotals();
        // Office statistics keyed by officeData.id
        public Dictionary<string, clsReportTotals> dictOfficeStats = new Dictionary<string, clsReportTotals>();
        public string summaryComments = "";

        public class auditSummaryProviderClass : OfficeInformation.ProviderClassVisits
        {
            public string ProviderName = "";
            public clsReportTotals Stats = new clsReportTotals();
        }
    }
}
