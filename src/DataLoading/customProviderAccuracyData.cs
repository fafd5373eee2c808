namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the custom provider accuracy report: visits per office and provider, provider and report totals
    /// </summary>
    public class customProviderAccuracyData : BaseReportData
    {
        public OfficeInformation officeData = new OfficeInformation();
        public providerTotalsClass GrandTotal = new providerTotalsClass();

        /// <summary>
        /// A provider's visits and totals
        /// </summary>
        public class providerTotalsClass : OfficeInformation.ProviderClassVisits
        {
            public string ProviderName = "";
            public clsReportTotals Stats = new clsReportTotals();
        }
    }
}
