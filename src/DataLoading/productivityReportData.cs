namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the productivity report: visits per group, each group's totals and the grand total
    /// </summary>
    public class productivityReportData : BaseReportData
    {
        public OfficeInformation officeData = new OfficeInformation();
        public TotalsClass GrandTotal = new TotalsClass();
        // Match reportData.byOffice, reportData.byProvider and reportData.finErrror == "N"
        public bool ByOffice;
        public bool ByProvider;
        public bool isNetFinancialError;

        /// <summary>
        /// A provider's or reviewer's visits and totals
        /// </summary>
        public class TotalsClass : OfficeInformation.ProviderClassVisits
        {
            public string GroupName = "";
            public string OfficeName = "";
            public clsReportTotals Stats = new clsReportTotals();
        }
    }
}
