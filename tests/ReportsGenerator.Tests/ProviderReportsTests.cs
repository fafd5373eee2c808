/*
 * Builds small in-memory provider accuracy and provider summary reports, writes each to a workbook
 * through its spreadsheet class, and reads it back with WorkbookReader to check sheet names, cell
 * texts, merges, styles, column widths and used ranges. The helpers give every provider the same
 * fixed figures and every visit the same fields. That way SetFlags can set report totals as those
 * figures times the provider count, and every expected text can be worked out by hand. Each report
 * has a detail sheet listing visits under provider banners, and a totals sheet whose optional RVU
 * and points columns follow the two display flags.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    public class ProviderReportsTests : CommaDecimalCulture
    {
        /// <summary>
        /// Name of the second sheet in both reports.
        /// </summary>
        private const string Totals = "Provider and Report Totals";
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Only the id, patient and variance differ between visits, which lets VisitTexts predict
        /// each visit row exactly.
        /// </summary>
        private static LoadVisitData Visit(string id, string patient, string variance = "Under")
        {
            return new LoadVisitData
            {
                patientID = id, patient = patient, visitDate = Day, ReviewerCode = "R1", DC = "Y", teachingPhysicianCode = "T1",
                incidentTo = "N", ProviderCode = "PC1", variance = variance, providerRVU = 1.5, userRVU = 2.25, points = 3
            };
        }

        /// <summary>
        /// Expected texts of a visit row across detail columns A to L, in the order the report
        /// writes them: id, short date, patient, the reviewer, DC, teaching-physician and
        /// incident-to values, provider code, variance, then the two RVUs and points.
        /// </summary>
        private static string[] VisitTexts(string id, string patient, string variance = "Under")
        {
            return new[] { id, Day.ToShortDateString(), patient, "R1", "Y", "T1", "N", "PC1", variance, "1.5", "2.25", "3" };
        }

        // The report totals are the sums over that many providers of the figures every provider gets
        private static void SetFlags(ReportData reportData, bool rvus, bool points, int providers = 1)
        {
            reportData.displayWorkRVUTotals = rvus;
            reportData.displayPoints = points;
            reportData.totalVisits = 9 * providers;
            reportData.totalAccuratelyCoded = 6 * providers;
            // Percentages are not scaled by the provider count. With 3 providers there are 9*3 =
            // 27 visits, but the percentage stays 75, which the sheet writes as 0.75.
            reportData.percentAccuratelyCoded = 75;
            reportData.providerRVUTotal = 1.5 * providers;
            reportData.userRVUTotal = 2.5 * providers;
            reportData.totalPointsAchieved = 7 * providers;
            reportData.totalPointsPossible = 8 * providers;
            reportData.percentPointsAchieved = 87.5;
        }

        /// <summary>
        /// Each provider gets the per-provider share that SetFlags multiplies, so the report totals
        /// stay consistent with the providers listed.
        /// </summary>
        private static providerAccuracyData.providerTotalsClass AccuracyProvider(string name, params LoadVisitData[] visits)
        {
            providerAccuracyData.providerTotalsClass provider = new providerAccuracyData.providerTotalsClass
            {
                providerName = name, totalVisits = 9, totalAccuratelyCoded = 6, percentAccuratelyCoded = 75,
                providerRVUs = 1.5, userRVUs = 2.5, totalPoints = 7, totalPossiblePoints = 8, percentTotalPoints = 87.5
            };
            provider.visitList.AddRange(visits);
            return provider;
        }

        /// <summary>
        /// Adds 2 incorrect procedures at 20 percent per provider, shown on the totals sheet as "2"
        /// and "0.2".
        /// </summary>
        private static providerSummaryData.providerTotalsClass SummaryProvider(string name, params LoadVisitData[] visits)
        {
            providerSummaryData.providerTotalsClass provider = new providerSummaryData.providerTotalsClass
            {
                providerName = name, totalVisits = 9, totalAccuratelyCoded = 6, percentAccuratelyCoded = 75, totalProceduresIncorrect = 2,
                percentProceduresIncorrect = 20, providerRVUs = 1.5, userRVUs = 2.5, totalPoints = 7, totalPossiblePoints = 8, percentTotalPoints = 87.5
            };
            provider.visitList.AddRange(visits);
            return provider;
        }

        /// <summary>
        /// Both provider classes go into the office's list as ProviderClassVisits.
        /// </summary>
        private static OfficeInformation.officeData Office(string name, params OfficeInformation.ProviderClassVisits[] providers)
        {
            OfficeInformation.officeData office = new OfficeInformation.officeData { name = name };
            office.providerVisitList.AddRange(providers);
            return office;
        }

        /// <summary>
        /// Texts of column A from firstRow to firstRow+count-1. A row with no cell there yields
        /// null, which is how blank separator rows and the end of the sheet show up in the expected
        /// arrays.
        /// </summary>
        private static string[] ColumnA(WorkbookReader book, string sheet, int firstRow, int count)
        {
            return Enumerable.Range(firstRow, count).Select(r => book.Text(sheet, "A" + r)).ToArray();
        }

        [Fact]
        public void ProviderAccuracyReportWritesVisitsPerProviderAndTotals()
        {
            // Thirty characters, longer than any other patient text, so it decides the patient
            // column's width.
            string longName = new string('x', 30);
            providerAccuracyData data = new providerAccuracyData();
            data.reportData.title = "Accuracy";
            // Three providers across two offices, so every report total is triple the per-provider
            // figure.
            SetFlags(data.reportData, true, true, 3);
            data.officeData.dictOffices["1"] = Office("North",
                AccuracyProvider("Dr. Adams", Visit("P1", "Al"), Visit("P2", "Bo")),
                AccuracyProvider("Dr. Baker", Visit("P3", longName, null)));
            data.officeData.dictOffices["2"] = Office("South", AccuracyProvider("Dr. Clark"));

            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderAccuracySpreadSheet().CreatePackage(path, data)))
            {
                Assert.Equal(new[] { "Accuracy", Totals }, book.SheetNames);
                Assert.Equal("Accuracy", book.Title);
                // Title, header, then per provider a merged banner, its visits and a blank row. A
                // provider without visits gets only its banner, and with byOffice off the offices
                // add no rows.
                Assert.Equal(new[] { "Accuracy", "Patient ID", "Dr. Adams", "P1", "P2", null, "Dr. Baker", "P3", null, "Dr. Clark", null },
                    ColumnA(book, "Accuracy", 1, 11));
                Assert.Equal(VisitTexts("P1", "Al"), book.RowTexts("Accuracy", 4));
                // A null variance is written as an empty text, not left out.
                Assert.Equal(VisitTexts("P3", longName, ""), book.RowTexts("Accuracy", 8));
                Assert.Empty(book.RowTexts("Accuracy", 6));
                // The title and each provider banner are merged across all twelve detail columns.
                Assert.Equal(new[] { "A1:L1", "A3:L3", "A7:L7", "A10:L10" }, book.Merges("Accuracy"));
                Worksheet sheet = book.Sheet("Accuracy");
                // The used range ends at the last banner in row 10; the blank row expected after
                // it is not counted.
                Assert.Equal("A1:L10", sheet.SheetDimension.Reference.Value);
                Column[] columns = sheet.Descendants<Column>().ToArray();
                // columns[2] is the patient column, sized for the 30-character name. columns[8],
                // the variance column, is sized for 8 characters, more than its 5-character
                // values.
                Assert.Equal(ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, 30), columns[2].Width.Value);
                Assert.Equal(ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, 8), columns[8].Width.Value);

                // Per provider the totals sheet has a name row, a figures row starting with its
                // visit count, and a blank row; the report banner and its figures come last.
                Assert.Equal(new[] { "Dr. Adams", "9", null, "Dr. Baker", "9", null, "Dr. Clark", "9", null, "Totals for All Providers", "27" },
                    ColumnA(book, Totals, 2, 11));
                // Report totals for 3 providers: 27 visits and 18 accurate, 75 as 0.75, RVUs 4.5
                // and 7.5, points achieved over possible as 21/24, and 87.5 as 0.875.
                Assert.Equal(new[] { "27", "18", "0.75", "4.5", "7.5", "21/24", "0.875" }, book.RowTexts(Totals, 12));
                // Every relationship in the written package must point at an existing part.
                Assert.Empty(book.MissingRelationships());
            }
        }

        [Fact]
        public void ProviderAccuracySheetNameKeepsToExcelsRulesAndTheTitleStaysWhole()
        {
            const string title = "Accuracy 1/1/2024 to 3/31/2024 [North]";
            providerAccuracyData data = new providerAccuracyData();
            data.reportData.title = title;
            SetFlags(data.reportData, false, false);

            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderAccuracySpreadSheet().CreatePackage(path, data)))
            {
                // Slashes become dashes and the name is cut to 31 characters, so the bracketed
                // part falls off and the trailing space stays. The document title and cell A1 keep
                // the full text.
                Assert.Equal(new[] { "Accuracy 1-1-2024 to 3-31-2024 ", Totals }, book.SheetNames);
                Assert.Equal(title, book.Title);
                Assert.Equal(title, book.Text(book.SheetNames[0], "A1"));
            }
        }

        [Fact]
        public void ProviderSummaryReportWritesVisitsWithAccuracyAndTotals()
        {
            providerSummaryData data = new providerSummaryData();
            data.reportData.title = "Summary";
            SetFlags(data.reportData, false, false, 2);
            // SetFlags does not set the procedure totals, so they are set here; they reappear as
            // "4" and "0.4" in row 9 of the totals sheet.
            data.reportData.totalProceduresIncorrect = 4;
            data.reportData.percentProceduresIncorrect = 40;
            LoadVisitData visit = Visit("P1", "Al");
            visit.diagnosisAccurate = 2;
            visit.diagnosisAccuratePercent = 50;
            visit.diagnosisInaccurate = 2;
            visit.diagnosisInaccuratePercent = 50;
            visit.proceduresAccurate = 1;
            visit.proceduresAccuratePercent = 25;
            visit.proceduresInaccurate = 3;
            visit.proceduresInaccuratePercent = 75;
            data.officeData.dictOffices["1"] = Office("North", SummaryProvider("Dr. Adams", visit, Visit("P2", "Bo")), SummaryProvider("Dr. Baker"));

            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderSummarySpreadSheet().CreatePackage(path, data)))
            {
                Assert.Equal(new[] { "Summary", Totals }, book.SheetNames);
                Assert.Equal("Summary", book.Title);
                Assert.Equal(new[] { "Summary", "Patient ID", "Dr. Adams", "P1", "P2", null, "Dr. Baker", null }, ColumnA(book, "Summary", 1, 8));
                // After the Points column L, each of the four accuracy groups takes a count column
                // and a percent column under one header merged over the pair. This runs the detail
                // sheet out to column T.
                Assert.Equal(new[] { "Points", "Diagnosis Correct", "", "Diagnosis Incorrect", "", "Procedures Correct", "", "Procedures incorrect", "" },
                    book.RowTexts("Summary", 2).Skip(11));
                // Counts come out as given and percentages as fractions: 50 becomes 0.5 and 25
                // becomes 0.25.
                Assert.Equal(VisitTexts("P1", "Al").Concat(new[] { "2", "0.5", "2", "0.5", "1", "0.25", "3", "0.75" }), book.RowTexts("Summary", 4));
                // In the fourth row (the first visit), from column M on, count cells use style 8
                // and percent cells style 12.
                Assert.Equal(new uint[] { 8, 12, 8, 12, 8, 12, 8, 12 },
                    book.Sheet("Summary").Descendants<Row>().ElementAt(3).Elements<Cell>().Skip(12).Select(c => c.StyleIndex.Value));
                Assert.Equal(new[] { "A1:T1", "M2:N2", "O2:P2", "Q2:R2", "S2:T2", "A3:T3", "A7:T7" }, book.Merges("Summary"));
                Assert.Equal("A1:T7", book.Sheet("Summary").SheetDimension.Reference.Value);

                Assert.Equal(new[] { "Dr. Adams", "9", null, "Dr. Baker", "9", null, "Totals for All Providers" }, ColumnA(book, Totals, 2, 7));
                // Row 3 holds the first provider's figures; its last two columns carry its 2
                // incorrect procedures and 20 percent as 0.2.
                Assert.Equal(new[] { "2", "0.2" }, book.RowTexts(Totals, 3).Skip(17));
                // Row 9 holds the report totals for two providers: 18 visits, 12 accurate and 75
                // as 0.75.
                Assert.Equal(new[] { "18", "12", "0.75" }, book.RowTexts(Totals, 9).Take(3));
                Assert.Equal(new[] { "4", "0.4" }, book.RowTexts(Totals, 9).Skip(17));
                Assert.Empty(book.MissingRelationships());
            }
        }

        // Sheet 2 of both reports: the optional RVU and points columns, the header merge of the
        // points pair and the banners' last column follow the two flags.
        [Theory]
        [InlineData(false, false, "C", null, "S", null, new string[0])]
        [InlineData(true, false, "E", null, "U", null, new[] { "1.5", "2.5" })]
        [InlineData(false, true, "E", "D1:E1", "U", "T1:U1", new[] { "7/8", "0.875" })]
        [InlineData(true, true, "G", "F1:G1", "W", "V1:W1", new[] { "1.5", "2.5", "7/8", "0.875" })]
        public void TotalsSheetColumnsAndMergesFollowRvuAndPointsFlags(bool rvus, bool points, string accuracyLast, string accuracyMerge,
            string summaryLast, string summaryMerge, string[] optional)
        {
            // The accuracy totals sheet has three fixed columns A to C. RVUs add two columns and
            // points add two more after them, so with both flags on the points pair is F:G with
            // header merge F1:G1. The provider banner in row 2 and the report banner in row 5 span
            // to the last column.
            providerAccuracyData accuracy = new providerAccuracyData();
            accuracy.reportData.title = "Accuracy";
            SetFlags(accuracy.reportData, rvus, points);
            accuracy.officeData.dictOffices["1"] = Office("North", AccuracyProvider("Dr. Adams"));
            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderAccuracySpreadSheet().CreatePackage(path, accuracy)))
            {
                Assert.Equal(new[] { "B1:C1", accuracyMerge, "A2:" + accuracyLast + "2", "A5:" + accuracyLast + "5" }.Where(m => m != null),
                    book.Merges(Totals));
                // With one provider, row 3 (its figures) and row 6 (report totals) carry the same
                // optional texts: the RVUs, then points as achieved/possible and their percent as
                // a fraction.
                Assert.Equal(optional, book.RowTexts(Totals, 3).Skip(3));
                Assert.Equal(optional, book.RowTexts(Totals, 6).Skip(3));
                Assert.Equal(3 + optional.Length, book.RowTexts(Totals, 1).Count);
            }

            // The summary totals sheet has nineteen fixed columns A to S, with header pairs merged
            // except J and O, so the optional columns start at T.
            providerSummaryData summary = new providerSummaryData();
            summary.reportData.title = "Summary";
            SetFlags(summary.reportData, rvus, points);
            summary.officeData.dictOffices["1"] = Office("North", SummaryProvider("Dr. Adams"));
            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderSummarySpreadSheet().CreatePackage(path, summary)))
            {
                Assert.Equal(new[] { "B1:C1", "D1:E1", "F1:G1", "H1:I1", "K1:L1", "M1:N1", "P1:Q1", "R1:S1", summaryMerge,
                    "A2:" + summaryLast + "2", "A5:" + summaryLast + "5" }.Where(m => m != null), book.Merges(Totals));
                Assert.Equal(optional, book.RowTexts(Totals, 3).Skip(19));
                Assert.Equal(optional, book.RowTexts(Totals, 6).Skip(19));
                Assert.Equal(19 + optional.Length, book.RowTexts(Totals, 1).Count);
            }
        }

        [Fact]
        public void ProviderSummaryByOfficeAddsOfficeBannersOnBothSheets()
        {
            providerSummaryData data = new providerSummaryData();
            data.reportData.title = "Summary";
            // byOffice puts an office banner and a blank row before each office's providers on
            // both sheets.
            data.reportData.byOffice = true;
            SetFlags(data.reportData, false, false);
            data.officeData.dictOffices["1"] = Office("North", SummaryProvider("Dr. Adams", Visit("P1", "Al")));
            data.officeData.dictOffices["2"] = Office("South", SummaryProvider("Dr. Baker", Visit("P2", "Bo")));

            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderSummarySpreadSheet().CreatePackage(path, data)))
            {
                // Per office: office banner, blank row, provider banner, visit, blank row.
                Assert.Equal(new[] { "Office: North", null, "Dr. Adams", "P1", null, "Office: South", null, "Dr. Baker", "P2", null },
                    ColumnA(book, "Summary", 3, 10));
                // After the title and the four header-pair merges, each office and provider banner
                // spans A to T.
                Assert.Equal(new[] { "A3:T3", "A5:T5", "A8:T8", "A10:T10" }, book.Merges("Summary").Skip(5));
                Assert.Equal(new[] { "Office: North", null, "Dr. Adams", "9", null, "Office: South", null, "Dr. Baker", "9", null, "Totals for All Providers" },
                    ColumnA(book, Totals, 2, 11));
                // On the totals sheet the second office banner spans only to S, because neither
                // optional column group is shown.
                Assert.Contains("A7:S7", book.Merges(Totals));
            }
        }
    }
}
