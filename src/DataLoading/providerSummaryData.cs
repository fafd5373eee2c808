/*
 * Holds the provider summary report's title data and offices. Each office's providerVisitList
 * entries carry one provider's visit totals, and the totals sheet writes one row per entry.
 */
namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the provider summary report
    /// </summary>
    public class providerSummaryData
    {
        public ReportData reportData = new ReportData();
        public OfficeInformation officeData = new OfficeInformation();

        /// <summary>
        /// The totals sheet casts every providerVisitList entry to this class, so other entry
        /// classes cannot be mixed in.
        /// </summary>
        public class providerTotalsClass : OfficeInformation.ProviderClassVisits
        {
            public string providerName = "";
            public int totalVisits;
            public int totalAccuratelyCoded;
            public int totalUnderCoded;
            public int totalOverCoded;
            public int totalWrongCategory;
            public int totalDiagnoses;
            public int totalDiagnosesCorrect;
            public int totalDiagnosesIncorrect;
            public int totalProcedures;
            public int totalProceduresCorrect;
            public int totalProceduresIncorrect;
            /// <summary>
            /// Shown as the text "totalPoints/totalPossiblePoints".
            /// </summary>
            public int totalPoints;
            public int totalPossiblePoints;
            // percent members hold 0 - 100
            public double percentAccuratelyCoded;
            public double percentUnderCoded;
            public double percentOverCoded;
            public double percentWrongCategory;
            public double percentDiagnosesCorrect;
            public double percentDiagnosesIncorrect;
            public double percentProceduresCorrect;
            public double percentProceduresIncorrect;
            public double percentTotalPoints;
            /// <summary>
            /// Written only when displayWorkRVUTotals is set.
            /// </summary>
            public double providerRVUs;
            public double userRVUs;
        }
    }
}
