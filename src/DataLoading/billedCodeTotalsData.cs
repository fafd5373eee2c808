using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the billed code totals report: the visits, grouped by their billed code (ProviderCode)
    /// </summary>
    public class billedCodeTotalsData
    {
        public ReportData reportData = new ReportData();
        public List<LoadVisitData> visits = new List<LoadVisitData>();
        // Show the fee Difference column
        public bool displayFeeDifference;
    }
}
