namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// The statistics blocks of a provider, group, office or grand total
    /// </summary>
    public class clsReportTotals
    {
        public AuditSummaryStatistics AuditSummaryStats = new AuditSummaryStatistics();
        public CountStatistics DxStats = new CountStatistics();
        public CountStatistics ProcedureStats = new CountStatistics();
        public CountStatistics ModStats = new CountStatistics();
    }

    /// <summary>
    /// Correct and incorrect counts of diagnoses, procedures or modifiers
    /// </summary>
    public class CountStatistics
    {
        public int Total;
        public int Correct;
        public int Incorrect;

        // Fractions (0 - 1) for the percent style
        public double PercentCorrectExcel { get { return Fraction(Correct, Total); } }
        public double PercentIncorrectExcel { get { return Fraction(Incorrect, Total); } }

        internal static double Fraction(double part, double whole)
        {
            return whole == 0 ? 0 : part / whole;
        }
    }

    /// <summary>
    /// Audit statistics of the visits of a provider, group, office or grand total
    /// </summary>
    public class AuditSummaryStatistics
    {
        public int VisitCount;
        public int EMAccurate;
        public int UnderCoded;
        public int OverCoded;
        public int WrongCategory;
        public decimal TotalBilled;
        // Signed sum (net) and sum of the absolute values (gross) of the visits' fee differences
        public decimal NetFeeDifference;
        public decimal GrossFeeDifference;
        public double ProviderRVU;
        public double UserRVU;
        public int PointsAchieved;
        public int PointsPossible;

        // Fractions (0 - 1) of VisitCount for the percent style
        public double EMAccuratePercentExcel { get { return CountStatistics.Fraction(EMAccurate, VisitCount); } }
        public double UnderCodedPercentExcel { get { return CountStatistics.Fraction(UnderCoded, VisitCount); } }
        public double OverCodedPercentExcel { get { return CountStatistics.Fraction(OverCoded, VisitCount); } }
        public double WrongCategoryPercentExcel { get { return CountStatistics.Fraction(WrongCategory, VisitCount); } }

        public string ProviderPointFraction { get { return PointsAchieved + "/" + PointsPossible; } }
        public double ProviderPointPercent { get { return CountStatistics.Fraction(PointsAchieved, PointsPossible); } }

        /// <summary>
        /// Financial error as a fraction of the billed amount
        /// </summary>
        /// <param name="isNet">Net (signed) error, else gross (absolute) error</param>
        public decimal GetFinancialErrorExcel(bool isNet)
        {
            if (TotalBilled == 0)
                return 0;
            return (isNet ? NetFeeDifference : GrossFeeDifference) / TotalBilled;
        }
    }
}
