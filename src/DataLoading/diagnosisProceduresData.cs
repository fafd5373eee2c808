/*
 * Holds the diagnosis and procedures report's title data, one totals entry per provider, and the
 * summary comments text.
 */
using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the diagnosis and procedures accuracy report
    /// </summary>
    public class diagnosisProceduresData
    {
        public ReportData reportData = new ReportData();
        public List<providerTotalsStruct> providerVisitsAndTotals = new List<providerTotalsStruct>();
        public string summaryComments = "";

        /// <summary>
        /// One provider's diagnosis and procedure counts. Nothing here ties the correct and
        /// incorrect counts to their total, or the percents to the counts; whoever fills the entry
        /// must keep them consistent.
        /// </summary>
        public class providerTotalsStruct
        {
            public string providerName = "";
            public int totalDiagnoses;
            public int totalDiagnosesCorrect;
            public int totalDiagnosesIncorrect;
            public int totalProcedures;
            public int totalProceduresCorrect;
            public int totalProceduresIncorrect;
            // percent members hold 0 - 100
            public double percentDiagnosesCorrect;
            public double percentDiagnosesIncorrect;
            public double percentProceduresCorrect;
            public double percentProceduresIncorrect;
        }
    }
}
