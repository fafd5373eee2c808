namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the provider net fee totals report: the visits of each office's providers
    /// </summary>
    public class providerNetFeeTotalsData
    {
        public ReportData reportData = new ReportData();
        public OfficeInformation officeData = new OfficeInformation();
        // Show the fee Difference column
        public bool displayFeeDifference;

        public class providerTotalsClass : OfficeInformation.ProviderClassVisits
        {
            public string providerName = "";
        }
    }
}
