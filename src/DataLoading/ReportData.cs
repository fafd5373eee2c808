/*
 * Holds a report's title, date range, display options and coding and points tallies as public
 * fields with no logic, so any holder of the instance can read or change them.
 */
namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Settings, flags and totals of a report, shared by every report's data
    /// </summary>
    public class ReportData
    {
        /// <summary>
        /// These strings start empty rather than null, and the dates stay as text, not parsed.
        /// </summary>
        public string title = "";
        public string dateFrom = "";
        public string dateTo = "";
        // "N" selects the net financial error, anything else the gross one
        public string finErrror = "";

        /// <summary>
        /// Nullable flags keep null (unset) apart from false, so readers must handle it; the plain
        /// bools simply default to false.
        /// </summary>
        public bool? calculationTypeIsEM;
        public bool ExcludeProcedureOnly;
        public bool? byOffice;
        public bool? byProvider;
        public bool? displayModifiers;
        public bool? displayWorkRVUTotals;
        public bool? displayAuditPointTotals;
        public bool? displayPoints;
        public bool IncludeAdditionalStatistics;
        public bool ShowModStats;

        /// <summary>
        /// Counts start at zero, and nothing here keeps the percent fields in step with them.
        /// </summary>
        public int totalVisits;
        public int totalAccuratelyCoded;
        public int totalUnderCoded;
        public int totalOverCoded;
        public int totalWrongCategory;
        // percent members hold 0 - 100
        public double percentAccuratelyCoded;
        public double percentUnderCoded;
        public double percentOverCoded;
        public double percentWrongCategory;

        public int totalDiagnosisAccuracy;
        public int totalDiagnosisCorrect;
        public int totalDiagnosisIncorrect;
        public int totalProcedureAccuracy;
        public int totalProceduresCorrect;
        public int totalProceduresIncorrect;
        public double percentDiagnosisCorrect;
        public double percentDiagnosisIncorrect;
        public double percentProceduresCorrect;
        public double percentProceduresIncorrect;

        /// <summary>
        /// RVU totals are fractional; points are whole numbers.
        /// </summary>
        public double providerRVUTotal;
        public double userRVUTotal;
        public int totalPointsAchieved;
        public int totalPointsPossible;
        public double percentPointsAchieved;
    }
}
