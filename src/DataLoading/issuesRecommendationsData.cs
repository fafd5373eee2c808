/*
 * Holds the issues and recommendations report's data: title data, offices, summary comments and
 * three macro lists. IncludeOtherNotes decides whether OtherList gets its own sheet.
 */
using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the issues and recommendations report
    /// </summary>
    public class issuesRecommendationsData
    {
        public ReportData reportData = new ReportData();
        public OfficeInformation officeData = new OfficeInformation();
        public string summaryComments = "";
        // Adds the Other Note Macros sheet
        public bool IncludeOtherNotes;
        public List<IssuesAndRecommendations> IssuesList = new List<IssuesAndRecommendations>();
        public List<IssuesAndRecommendations> RecommendationsList = new List<IssuesAndRecommendations>();
        public List<IssuesAndRecommendations> OtherList = new List<IssuesAndRecommendations>();

        /// <summary>
        /// One macro's name and contents with an encounter count; the same class serves all three
        /// lists.
        /// </summary>
        public class IssuesAndRecommendations
        {
            public int encounters;
            public string macroName = "";
            public string macroContents = "";
        }
    }
}
