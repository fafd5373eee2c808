/*
 * Tests that the audit summary and issues/recommendations spreadsheet writers produce the expected
 * sheets, headers, values and merges. Each test builds report data in memory, writes it through
 * WorkbookReader.Write and reads cells back. The audit summary tests share AuditData and Provider
 * to set up a grand total and per-provider statistics. They then vary the office and provider
 * flags and the optional RVU, point, additional-statistic and modifier blocks, and the expected
 * rows shift right or down with each flag. The issues tests share IssuesData and check the
 * Summary, Issues, Recommendations and optional Other Note Macros sheets. Percent cells are
 * compared as fractions: 6 of 10 visits gives 0.6.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    public class AuditIssuesTests : CommaDecimalCulture
    {
        private const string Title = "Audit Summary";

        /// <summary>
        /// Builds audit data with both display totals off, so the base layout ends at the financial
        /// error column. The grand total of 100 visits is what the grouped tests expect in the All
        /// Offices or All Providers row.
        /// </summary>
        private static auditSummaryData AuditData(bool byOffice, bool byProvider)
        {
            auditSummaryData data = new auditSummaryData { summaryComments = "All good." };
            data.reportData.title = Title;
            data.reportData.byOffice = byOffice;
            data.reportData.byProvider = byProvider;
            data.reportData.displayWorkRVUTotals = false;
            data.reportData.displayAuditPointTotals = false;
            data.GrandTotal.AuditSummaryStats.VisitCount = 100;
            return data;
        }

        /// <summary>
        /// Builds a provider entry whose only set statistic is its visit count; tests either
        /// compare just the leading cells of its row or replace its statistics.
        /// </summary>
        private static auditSummaryData.auditSummaryProviderClass Provider(string name, int visits)
        {
            auditSummaryData.auditSummaryProviderClass provider = new auditSummaryData.auditSummaryProviderClass { ProviderName = name };
            provider.Stats.AuditSummaryStats.VisitCount = visits;
            return provider;
        }

        /// <summary>
        /// Runs CreatePackage on the path that WorkbookReader.Write supplies and returns the
        /// reader, which each test disposes after its assertions.
        /// </summary>
        private static WorkbookReader WriteAudit(auditSummaryData data)
        {
            return WorkbookReader.Write(path => new AuditSummarySpreadSheet().CreatePackage(path, data));
        }

        [Fact]
        public void AuditSummaryReportWritesGrandTotalAndComments()
        {
            auditSummaryData data = AuditData(false, false);
            // With finErrror set to N the last column is the net error: a net difference of -50
            // over 500 billed gives -0.1 in row 2.
            data.reportData.finErrror = "N";
            AuditSummaryStatistics total = data.GrandTotal.AuditSummaryStats;
            // Overrides the 100 visits AuditData set, so every percent divides by 10: 6 accurate
            // gives 0.6, 2 under 0.2, 1 over 0.1 and 4 wrong category 0.4.
            total.VisitCount = 10;
            total.TotalBilled = 500;
            total.EMAccurate = 6;
            total.UnderCoded = 2;
            total.OverCoded = 1;
            total.WrongCategory = 4;
            total.NetFeeDifference = -50;
            total.GrossFeeDifference = 100;

            using (WorkbookReader book = WriteAudit(data))
            {
                Assert.Equal(new[] { Title }, book.SheetNames);
                Assert.Equal(Title, book.Title);
                Assert.Equal(new[] { "Total Visits", "Total Billed", "*Accurately Coded", "", "*Under Coded", "", "*Over Coded", "",
                    "*Wrong Category (WC)", "", "Net Financial Error" }, book.RowTexts(Title, 1));
                Assert.Equal(new[] { "10", "500", "6", "0.6", "2", "0.2", "1", "0.1", "4", "0.4", "-0.1" }, book.RowTexts(Title, 2));
                // Row 3 stays blank between the totals and the comments block, which occupies A4
                // to A6.
                Assert.Empty(book.RowTexts(Title, 3));
                Assert.Equal("Summary Comments:", book.Text(Title, "A4"));
                Assert.Equal("All good.", book.Text(Title, "A5"));
                Assert.StartsWith("*Combined number", book.Text(Title, "A6"));
                // C1:D1 is the Accurately Coded header spread over its count and percent columns,
                // and A5:K5 spreads the comment across all 11 columns A to K.
                Assert.Contains("C1:D1", book.Merges(Title));
                Assert.Contains("A5:K5", book.Merges(Title));
                Assert.Empty(book.MissingRelationships());
            }
        }

        // Rows are "|"-joined cell texts from row 1 on; only the leading cells of each row are compared
        [Theory]
        [InlineData(true, true, "Office|Provider|Total Visits", "All Offices|All Providers|100", "East|Bob|3", "North|Amy|1", "North|Zed|2")]
        [InlineData(false, true, "Provider|Total Visits", "All Providers|100", "Amy|1", "Zed|2")]
        [InlineData(true, false, "Office|Total Visits", "All Offices|100", "East|30", "North|20")]
        public void AuditSummaryListsOfficesAndProvidersByFlags(bool byOffice, bool byProvider, params string[] rows)
        {
            // The expected rows show the writer's order: offices sorted by name (East before
            // North, though North is added first), and providers sorted by name within each office
            // (the 1-visit provider before the 2-visit one, though added later). The nameless
            // provider entry and West, which has neither providers nor stats, appear in none of
            // the expected rows.
            auditSummaryData data = AuditData(byOffice, byProvider);
            // the first office is the only one listed by provider alone
            OfficeInformation.officeData north = new OfficeInformation.officeData { id = "n", name = "North" };
            north.providerVisitList.Add(Provider("Zed", 2));
            north.providerVisitList.Add(new OfficeInformation.ProviderClassVisits());
            north.providerVisitList.Add(Provider("Amy", 1));
            OfficeInformation.officeData east = new OfficeInformation.officeData { id = "e", name = "East" };
            east.providerVisitList.Add(Provider("Bob", 3));
            OfficeInformation.officeData west = new OfficeInformation.officeData { id = "w", name = "West" };
            data.officeData.dictOffices.Add(north.id, north);
            data.officeData.dictOffices.Add(east.id, east);
            data.officeData.dictOffices.Add(west.id, west);
            // Office-only rows take their visit counts from these per-office totals, East 30 and
            // North 20, not from the sums of their providers' visits; West has no entry here.
            data.dictOfficeStats["n"] = new clsReportTotals();
            data.dictOfficeStats["n"].AuditSummaryStats.VisitCount = 20;
            data.dictOfficeStats["e"] = new clsReportTotals();
            data.dictOfficeStats["e"].AuditSummaryStats.VisitCount = 30;

            using (WorkbookReader book = WriteAudit(data))
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    string[] expected = rows[i].Split('|');
                    // Take trims the actual row to as many cells as the expected text has, so the
                    // statistic columns to the right are not checked.
                    Assert.Equal(expected, book.RowTexts(Title, i + 1).Take(expected.Length));
                }
                // The row after the last listed one is blank and the comments header follows it,
                // matching the ungrouped layout where it sits in A4.
                Assert.Empty(book.RowTexts(Title, rows.Length + 1));
                Assert.Equal("Summary Comments:", book.Text(Title, "A" + (rows.Length + 2)));
                // Each grouping column adds one to the 11 base columns A to K. The rows are the
                // listed ones plus the blank row, the comments header, the comment and the
                // footnote: with 5 listed rows the range is A1:M9.
                Assert.Equal("A1:" + (byOffice && byProvider ? "M" : byOffice || byProvider ? "L" : "K") + (rows.Length + 4),
                    book.Sheet(Title).SheetDimension.Reference.Value);
            }
        }

        [Theory]
        [InlineData(true, false, false, false)]
        [InlineData(false, true, false, true)]
        [InlineData(false, false, true, false)]
        [InlineData(true, true, true, true)]
        public void AuditSummaryOptionalBlocksLineUpUnderTheirHeaders(bool rvu, bool points, bool additional, bool mods)
        {
            // With provider grouping only, column A holds the name, and each flag appends its
            // block after Gross Financial Error in the order RVU, points, additional statistics,
            // modifiers.
            auditSummaryData data = AuditData(false, true);
            data.reportData.displayWorkRVUTotals = rvu;
            data.reportData.displayAuditPointTotals = points;
            data.reportData.IncludeAdditionalStatistics = additional;
            data.reportData.ShowModStats = mods;
            clsReportTotals grand = data.GrandTotal;
            // The grand totals are chosen so each ratio is exact: 2 of 8 accurate gives 0.25,
            // gross 40 over 400 billed gives 0.1 and 40 of 50 points gives 0.8. finErrror is not
            // set here, and the last base header reads Gross Financial Error.
            grand.AuditSummaryStats = new AuditSummaryStatistics { VisitCount = 8, TotalBilled = 400, EMAccurate = 2, GrossFeeDifference = 40,
                NetFeeDifference = 8, ProviderRVU = 12.5, UserRVU = 11, PointsAchieved = 40, PointsPossible = 50 };
            grand.DxStats = new CountStatistics { Total = 10, Correct = 8, Incorrect = 2 };
            grand.ProcedureStats = new CountStatistics { Total = 4, Correct = 3, Incorrect = 1 };
            grand.ModStats = new CountStatistics { Total = 5, Correct = 4, Incorrect = 1 };
            auditSummaryData.auditSummaryProviderClass amy = Provider("Amy", 4);
            // The provider's RVU of 3.456 is expected as 3.46, two decimals, while 12.5 and 11
            // keep their own digits; a gross difference of 5 over 100 billed gives 0.05.
            amy.Stats.AuditSummaryStats = new AuditSummaryStatistics { VisitCount = 4, TotalBilled = 100, EMAccurate = 1, GrossFeeDifference = 5,
                ProviderRVU = 3.456, UserRVU = 2, PointsAchieved = 9, PointsPossible = 10 };
            amy.Stats.DxStats = new CountStatistics { Total = 2, Correct = 1, Incorrect = 1 };
            // Procedure stats leave Incorrect at its default, which is expected as 0 with percent
            // 0, beside 5 of 5 correct giving 1.
            amy.Stats.ProcedureStats = new CountStatistics { Total = 5, Correct = 5 };
            amy.Stats.ModStats = new CountStatistics { Total = 4, Correct = 3, Incorrect = 1 };
            OfficeInformation.officeData office = new OfficeInformation.officeData { id = "1", name = "Main" };
            office.providerVisitList.Add(amy);
            data.officeData.dictOffices.Add(office.id, office);

            List<string> header = new List<string> { "Provider", "Total Visits", "Total Billed", "*Accurately Coded", "", "*Under Coded", "",
                "*Over Coded", "", "*Wrong Category (WC)", "", "Gross Financial Error" };
            // Under, over and wrong category are not set in this test, so their counts and
            // percents are all 0.
            List<string> total = new List<string> { "All Providers", "8", "400", "2", "0.25", "0", "0", "0", "0", "0", "0", "0.1" };
            List<string> provider = new List<string> { "Amy", "4", "100", "1", "0.25", "0", "0", "0", "0", "0", "0", "0.05" };
            if (rvu)
            {
                header.AddRange(new[] { "Provider RVUs", "User RVUs" });
                total.AddRange(new[] { "12.5", "11" });
                provider.AddRange(new[] { "3.46", "2" });
            }
            if (points)
            {
                header.AddRange(new[] { "Points", "" });
                // Points show achieved/possible followed by their ratio: 40/50 gives 0.8 and 9/10
                // gives 0.9.
                total.AddRange(new[] { "40/50", "0.8" });
                provider.AddRange(new[] { "9/10", "0.9" });
            }
            if (additional)
            {
                header.AddRange(new[] { "Total Diagnoses", "Diagnoses Correct", "", "Diagnoses Incorrect", "",
                    "Total Procedures", "Procedures Correct", "", "Procedures Incorrect", "" });
                // Each percent is the count over its own total: 8 of 10 diagnoses gives 0.8, and 3
                // of 4 procedures gives 0.75.
                total.AddRange(new[] { "10", "8", "0.8", "2", "0.2", "4", "3", "0.75", "1", "0.25" });
                provider.AddRange(new[] { "2", "1", "0.5", "1", "0.5", "5", "5", "1", "0", "0" });
            }
            if (mods)
            {
                header.AddRange(new[] { "Total Modifiers", "Modifiers Correct", "", "Modifiers Incorrect", "" });
                total.AddRange(new[] { "5", "4", "0.8", "1", "0.2" });
                provider.AddRange(new[] { "4", "3", "0.75", "1", "0.25" });
            }

            using (WorkbookReader book = WriteAudit(data))
            {
                Assert.Equal(header, book.RowTexts(Title, 1));
                Assert.Equal(total, book.RowTexts(Title, 2));
                Assert.Equal(provider, book.RowTexts(Title, 3));
                // one width per column, and each count/percent pair shares a merged header
                Assert.Equal(header.Count, book.Sheet(Title).Descendants<Column>().Count());
                // Row-1 merges are the four coded-category pairs always, plus one for points, four
                // for the correct/incorrect pairs of diagnoses and procedures, and two for
                // modifiers; RVUs add none, and with every flag on the total is 11.
                Assert.Equal(4 + (points ? 1 : 0) + (additional ? 4 : 0) + (mods ? 2 : 0), book.Merges(Title).Count(m => Regex.IsMatch(m, "^[A-Z]+1:")));
            }
        }

        [Fact]
        public void AuditSummaryRowWithoutDiagnosisStatsKeepsModifiersUnderTheirHeaders()
        {
            // Additional statistics put Total Diagnoses at M, right after the 12 base provider
            // columns A to L. Their 10 columns run from M to V, so Total Modifiers lands at W.
            auditSummaryData data = AuditData(false, true);
            data.reportData.IncludeAdditionalStatistics = true;
            data.reportData.ShowModStats = true;
            auditSummaryData.auditSummaryProviderClass amy = Provider("Amy", 4);
            // A null DxStats leaves the row's diagnosis cells empty (M3 is null), yet the modifier
            // block must still start at W rather than sliding left.
            amy.Stats.DxStats = null;
            amy.Stats.ModStats = new CountStatistics { Total = 4, Correct = 3, Incorrect = 1 };
            OfficeInformation.officeData office = new OfficeInformation.officeData { id = "1", name = "Main" };
            office.providerVisitList.Add(amy);
            data.officeData.dictOffices.Add(office.id, office);

            using (WorkbookReader book = WriteAudit(data))
            {
                Assert.Equal("Total Diagnoses", book.Text(Title, "M1"));
                Assert.Null(book.Text(Title, "M3"));
                Assert.Equal(new[] { "Total Modifiers", "4" }, new[] { book.Text(Title, "W1"), book.Text(Title, "W3") });
            }
        }

        private static issuesRecommendationsData IssuesData(bool includeOtherNotes)
        {
            // Holds one issue, one recommendation and one other-note entry, so each list sheet has
            // a single data row, at row 3.
            issuesRecommendationsData data = new issuesRecommendationsData { IncludeOtherNotes = includeOtherNotes, summaryComments = "See issues." };
            data.reportData.title = "Audit Findings";
            data.IssuesList.Add(new issuesRecommendationsData.IssuesAndRecommendations { encounters = 2, macroName = "Missing ROS", macroContents = "No review of systems." });
            data.RecommendationsList.Add(new issuesRecommendationsData.IssuesAndRecommendations { macroName = "Document ROS", macroContents = "Record the systems." });
            data.OtherList.Add(new issuesRecommendationsData.IssuesAndRecommendations { macroName = "Other", macroContents = "Note text." });
            return data;
        }

        [Fact]
        public void IssueRecommendationsReportWritesSummaryIssuesAndRecommendations()
        {
            issuesRecommendationsData data = IssuesData(false);
            // calculationTypeIsEM selects the E/M wording checked in Summary A1.
            data.reportData.calculationTypeIsEM = true;
            data.reportData.dateFrom = "1/1/2024";
            data.reportData.dateTo = "3/31/2024";
            data.officeData.reviewer = "Pat Reviewer";
            data.reportData.totalVisits = 10;
            data.reportData.totalAccuratelyCoded = 5;
            // Percents are given out of 100 and expected as fractions: 50 gives 0.5 and 90 gives
            // 0.9.
            data.reportData.percentAccuratelyCoded = 50;
            data.reportData.totalUnderCoded = 3;
            data.reportData.percentUnderCoded = 30;
            data.reportData.totalOverCoded = 1;
            data.reportData.percentOverCoded = 10;
            data.reportData.totalWrongCategory = 2;
            data.reportData.percentWrongCategory = 20;
            data.reportData.totalPointsAchieved = 45;
            data.reportData.totalPointsPossible = 50;
            data.reportData.percentPointsAchieved = 90;

            using (WorkbookReader book = WorkbookReader.Write(path => new IssueRecommendationsSpreadSheet().CreatePackage(path, data)))
            {
                Assert.Equal(new[] { "Summary", "Issues", "Recommendations" }, book.SheetNames);
                Assert.Equal("Audit Findings", book.Title);
                Assert.Equal("Calculations based on E/M Services", book.Text("Summary", "A1"));
                Assert.Equal("Under Coded/Billed", book.Text("Summary", "F2"));
                Assert.Equal("Over Coded/Billed", book.Text("Summary", "H2"));
                // Row 3 starts with the from and to dates joined by "to", then the reviewer, then
                // each count followed by its fraction, and ends with points as achieved/possible.
                Assert.Equal(new[] { "1/1/2024 to 3/31/2024", "Pat Reviewer", "10", "5", "0.5", "3", "0.3", "1", "0.1", "2", "0.2", "45/50", "0.9" },
                    book.RowTexts("Summary", 3));
                Assert.Equal("See issues.", book.Text("Summary", "A6"));
                // Only issues carry an encounter count column; recommendation rows hold just the
                // name and the contents.
                Assert.Equal(new[] { "2", "Missing ROS", "No review of systems." }, book.RowTexts("Issues", 3));
                Assert.Equal(new[] { "Document ROS", "Record the systems." }, book.RowTexts("Recommendations", 3));
                Assert.Empty(book.MissingRelationships());
            }
        }

        [Fact]
        public void OtherNoteMacrosSheetOnlyWithIncludeOtherNotes()
        {
            // IncludeOtherNotes adds a fourth sheet to the three checked in the previous test,
            // with the other-note entry at row 3.
            issuesRecommendationsData data = IssuesData(true);

            using (WorkbookReader book = WorkbookReader.Write(path => new IssueRecommendationsSpreadSheet().CreatePackage(path, data)))
            {
                Assert.Contains("Other Note Macros", book.SheetNames);
                Assert.Equal(4, book.SheetNames.Count);
                Assert.Equal(new[] { "Other", "Note text." }, book.RowTexts("Other Note Macros", 3));
            }
        }
    }
}
