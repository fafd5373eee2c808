/*
 * Holds the provider accuracy report's title data and its offices, each office listing
 * per-provider totals.
 */
namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the provider accuracy report
    /// </summary>
    public class providerAccuracyData
    {
        public ReportData reportData = new ReportData();
        public OfficeInformation officeData = new OfficeInformation();

        /// <summary>
        /// Derives from ProviderClassVisits so it can sit in an office's providerVisitList together
        /// with its visits.
        /// </summary>
        public class providerTotalsClass : OfficeInformation.ProviderClassVisits
        {
            public string providerName = "";
            public int totalVisits;
            public int totalAccuratelyCoded;
            /// <summary>
            /// Points achieved, out of totalPossiblePoints.
            /// </summary>
            public int totalPoints;
            public int totalPossiblePoints;
            // percent members hold 0 - 100
            public double percentAccuratelyCoded;
            public double percentTotalPoints;
            public double providerRVUs;
            public double userRVUs;
        }
    }
}
