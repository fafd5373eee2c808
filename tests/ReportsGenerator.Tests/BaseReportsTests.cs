/*
 * Tests that the custom provider accuracy and productivity spreadsheets lay out visits, banners,
 * totals and column blocks as the report data asks. Each test builds report data in memory and
 * writes it through CreatePackage inside WorkbookReader.Write. It then reads the workbook back by
 * sheet name, row and cell address. Visit, Provider, Accuracy and AddOffice build the data in
 * layers: visits go into provider groups, and provider groups go into offices stored in
 * officeData.dictOffices. Shown drops blank cell texts so that header comparisons look only at
 * labelled columns. Unfiltered row counts check that data rows fill the full header width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    public class BaseReportsTests : CommaDecimalCulture
    {
        /// <summary>
        /// Name of the second sheet the accuracy report writes, passed as the sheet argument in the
        /// totals asserts.
        /// </summary>
        private const string Totals = "Provider and Report Totals";
        // "Plain", then "Bold" in bold on the next line (\line)
        private const string BoldNote = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Plain\line \b Bold\b0\par}";
        /// <summary>
        /// Text expected when BoldNote is read back: the RTF \line becomes a newline. Callers trim
        /// trailing whitespace from the cell before comparing.
        /// </summary>
        private const string PlainText = "Plain\nBold";
        /// <summary>
        /// Default note for Visit; it reads back as "Another note" and gives rows a note that
        /// differs from BoldNote.
        /// </summary>
        private const string OtherNote = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Another note\par}";

        /// <summary>
        /// Builds a visit dated 5 March 2024 whose HeaderVariables map the column keys PatientName,
        /// VisitDate and Points to the names of the visit's fields. Removing an entry leaves that
        /// column's cell empty for the visit, as the Bob and Di rows show.
        /// </summary>
        private static LoadVisitData Visit(string patient, string notes = OtherNote)
        {
            LoadVisitData visit = new LoadVisitData { patient = patient, visitDate = new DateTime(2024, 3, 5), notes = notes };
            visit.HeaderVariables["PatientName"] = "patient";
            visit.HeaderVariables["VisitDate"] = "visitDate";
            visit.HeaderVariables["Points"] = "points";
            return visit;
        }

        /// <summary>
        /// Wraps the visits in one provider group in the order given; the sheets show them in that
        /// order (Ann before Bob).
        /// </summary>
        private static customProviderAccuracyData.providerTotalsClass Provider(string name, params LoadVisitData[] visits)
        {
            customProviderAccuracyData.providerTotalsClass provider = new customProviderAccuracyData.providerTotalsClass { ProviderName = name };
            provider.visitList.AddRange(visits);
            return provider;
        }

        /// <summary>
        /// Base accuracy data: the title "Accuracy" becomes the first sheet's name, and office
        /// banners and modifier columns are off. The columns are kept in the order passed.
        /// summaryComments shows up at the foot of the totals sheet.
        /// </summary>
        private static customProviderAccuracyData Accuracy(params string[] columns)
        {
            customProviderAccuracyData data = new customProviderAccuracyData { summaryComments = "Reviewed in March." };
            data.reportData.title = "Accuracy";
            data.reportData.byOffice = false;
            data.reportData.displayModifiers = false;
            data.headerColumns.AddRange(columns);
            return data;
        }

        /// <summary>
        /// Registers an office whose id and name are both the given name, so the banner reads
        /// "Office: " plus that name. dictOffices is keyed by name, so a second call with the same
        /// name replaces the first office. Both the accuracy provider class and the productivity
        /// TotalsClass are passed here as ProviderClassVisits.
        /// </summary>
        private static void AddOffice(OfficeInformation offices, string name, params OfficeInformation.ProviderClassVisits[] groups)
        {
            OfficeInformation.officeData office = new OfficeInformation.officeData { id = name, name = name };
            office.providerVisitList.AddRange(groups);
            offices.dictOffices[name] = office;
        }

        /// <summary>
        /// RowTexts returns "" for blank cells. Filtering these out compares only labelled columns,
        /// while callers still use the unfiltered Count as the sheet width.
        /// </summary>
        private static List<string> Shown(List<string> texts)
        {
            return texts.Where(t => t != "").ToList();
        }

        /// <summary>
        /// Traces the full accuracy layout. Row 1 holds the E/M note and row 2 the header. After
        /// that come an office banner, a spacer row, the provider banner and the visit rows. Dr.
        /// Baker's and the South office's rows follow.
        /// </summary>
        [Fact]
        public void CustomProviderAccuracyReportWritesVisitsAndTotals()
        {
            customProviderAccuracyData data = Accuracy("PatientName", "VisitDate", "Diagnosis", "Notes");
            data.reportData.byOffice = true;
            // With calculationTypeIsEM set, cell A1 reads "Calculations based on E/M Services".
            data.reportData.calculationTypeIsEM = true;
            data.reportData.IncludeAdditionalStatistics = true;
            data.reportData.displayAuditPointTotals = true;
            data.reportData.finErrror = "N";
            // These two values feed the all-providers row on the totals sheet: 8 is written as is
            // and 75 percent as 0.75.
            data.reportData.totalDiagnosisAccuracy = 8;
            data.reportData.percentDiagnosisCorrect = 75;
            data.reportPreferences.KeepNoteFormatting = true;
            LoadVisitData first = Visit("Ann", BoldNote);
            first.diagnosisAccurate = 1;
            // Percent fields are written as fractions: 50 becomes "0.5" and the 12.5 below becomes
            // "0.125".
            first.diagnosisAccuratePercent = 50;
            first.proceduresInaccuratePercent = 12.5;
            // Service key 1 gives the "Proc. Code 1" and "Diagnosis 1" labels. The reviewer side
            // has only a procedure, so its cell ends right after the code line's newline.
            LoadVisitData.ProcessedServicesData service = new LoadVisitData.ProcessedServicesData();
            service.Provider.procedureText = "99213";
            service.Provider.diagnosisText = new[] { "J01.90" };
            service.Reviewer.procedureText = "99214";
            first.services[1] = service;
            // a visit without a value for a chosen column leaves that cell empty
            LoadVisitData undated = Visit("Bob");
            undated.HeaderVariables.Remove("VisitDate");
            customProviderAccuracyData.providerTotalsClass adams = Provider("Dr. Adams", first, undated);
            // The totals row gives each count followed by its share of Total: 3 of 4 is 0.75 and 1
            // of 4 is 0.25.
            adams.Stats.DxStats = new CountStatistics { Total = 4, Correct = 3, Incorrect = 1 };
            // Points are shown both as "9/10" and as the ratio 0.9; visit count and billed total
            // sit eleven and twelve cells into the row.
            adams.Stats.AuditSummaryStats = new AuditSummaryStatistics { VisitCount = 2, TotalBilled = 200, PointsAchieved = 9, PointsPossible = 10 };
            AddOffice(data.officeData, "North", adams, Provider("Dr. Baker", Visit("Cy")));
            AddOffice(data.officeData, "South", Provider("Dr. Cole", Visit("Di")));
            // The grand total gets its own audit stats, written on the all-providers row as
            // "18/20" and 0.9.
            data.GrandTotal.Stats.AuditSummaryStats = new AuditSummaryStatistics { VisitCount = 4, TotalBilled = 400, PointsAchieved = 18, PointsPossible = 20 };

            // The lambda writes the package to the path Write supplies, and the returned reader
            // reads that workbook until the using block disposes it.
            using (WorkbookReader book = WorkbookReader.Write(path => new CustomProviderAccuracySpreadSheet().CreatePackage(path, data)))
            {
                Assert.Equal(new[] { "Accuracy", Totals }, book.SheetNames);
                Assert.Equal("Calculations based on E/M Services", book.Text("Accuracy", "A1"));
                // The Diagnosis key expands into provider and reviewer service columns, Notes
                // becomes "Encounter Notes", and four correct/incorrect count columns always
                // follow.
                Assert.Equal(new[] { "Patient Name", "Visit Date", "Provider Services", "Reviewer Services", "Encounter Notes",
                    "Diagnoses Correct", "Diagnoses Incorrect", "Procedures Correct", "Procedures Incorrect" }, Shown(book.RowTexts("Accuracy", 2)));
                // office banner, spacer, provider banner, visits; offices and providers in the order given
                Assert.Equal("Office: North", book.Text("Accuracy", "A3"));
                Assert.Equal("Dr. Adams", book.Text("Accuracy", "A5"));
                Assert.Equal(new[] { "Ann", new DateTime(2024, 3, 5).ToShortDateString(), "Proc. Code 1:     99213\n    Diagnosis 1:     J01.90",
                    "Proc. Code 1:     99214\n" }, book.RowTexts("Accuracy", 6).Take(4));
                // Skips the five cells up to and including the notes cell (E). The values start
                // with diagnoses correct (1) and the 50 percent accuracy as 0.5, and end with the
                // 12.5 percent procedure inaccuracy as 0.125.
                Assert.Equal(new[] { "1", "0.5", "0", "0", "0", "0", "0", "0.125" }, book.RowTexts("Accuracy", 6).Skip(5));
                // KeepNoteFormatting is on, yet the cell text still reads as plain text with the
                // \line turned into a newline.
                Assert.Equal(PlainText, book.Text("Accuracy", "E6").TrimEnd());
                // Bob has no VisitDate mapping, so his date cell is empty rather than missing.
                Assert.Equal(new[] { "Bob", "" }, book.RowTexts("Accuracy", 7).Take(2));
                Assert.Equal("Another note", book.Text("Accuracy", "E7").TrimEnd());
                Assert.Equal("Dr. Baker", book.Text("Accuracy", "A9"));
                Assert.Equal("Office: South", book.Text("Accuracy", "A12"));
                Assert.Equal("Dr. Cole", book.Text("Accuracy", "A14"));
                Assert.Equal("Di", book.Text("Accuracy", "A15"));
                // Dr. Cole's provider banner is merged across the sheet's columns, A through M
                // here.
                Assert.Contains("A14:M14", book.Merges("Accuracy"));

                // providers without office banners, then the report totals and comments
                Assert.Equal("Dr. Adams", book.Text(Totals, "A2"));
                Assert.Equal(new[] { "4", "3", "0.75", "1", "0.25" }, book.RowTexts(Totals, 3).Take(5));
                Assert.Equal(new[] { "2", "200" }, book.RowTexts(Totals, 3).Skip(10).Take(2));
                Assert.Equal(new[] { "9/10", "0.9" }, book.RowTexts(Totals, 3).Skip(21));
                Assert.Equal("Dr. Cole", book.Text(Totals, "A8"));
                // After the last provider comes the all-providers block, with its label on row 11
                // and its values on row 12.
                Assert.Equal("Totals for All Providers", book.Text(Totals, "A11"));
                // 8 comes from totalDiagnosisAccuracy, 0 from an unset incorrect count, and 0.75
                // from percentDiagnosisCorrect 75.
                Assert.Equal(new[] { "8", "0", "0.75" }, book.RowTexts(Totals, 12).Take(3));
                Assert.Equal(new[] { "18/20", "0.9" }, book.RowTexts(Totals, 12).Skip(21));
                Assert.Equal("Reviewed in March.", book.Text(Totals, "A15"));
                // The written package must leave no relationship unresolved, as WorkbookReader
                // reports it.
                Assert.Empty(book.MissingRelationships());
            }
        }

        /// <summary>
        /// Traces the productivity layout: visit rows grouped under provider banners, then a
        /// "Report Totals" sheet with the grand total first and one row per provider.
        /// </summary>
        [Fact]
        public void ProductivityReportWritesGroupsAndTotals()
        {
            // With ByOffice and ByProvider both set, the totals sheet leads with Office and
            // Provider columns.
            productivityReportData data = new productivityReportData { ByOffice = true, ByProvider = true, summaryComments = "Fine." };
            data.reportData.title = "Productivity";
            data.headerColumns.AddRange(new[] { "PatientName", "VisitDate", "Points" });
            LoadVisitData points = Visit("Bob");
            points.points = 7;
            productivityReportData.TotalsClass adams = new productivityReportData.TotalsClass { GroupName = "Dr. Adams", OfficeName = "North" };
            adams.visitList.AddRange(new[] { Visit("Ann"), points });
            // One accurate E/M visit out of two is written as the count 1 and the share 0.5.
            adams.Stats.AuditSummaryStats = new AuditSummaryStatistics { VisitCount = 2, EMAccurate = 1, TotalBilled = 150 };
            productivityReportData.TotalsClass cole = new productivityReportData.TotalsClass { GroupName = "Dr. Cole", OfficeName = "South" };
            LoadVisitData undated = Visit("Di");
            undated.HeaderVariables.Remove("VisitDate");
            cole.visitList.Add(undated);
            cole.Stats.AuditSummaryStats.VisitCount = 1;
            AddOffice(data.officeData, "North", adams);
            AddOffice(data.officeData, "South", cole);
            data.GrandTotal.GroupName = "All Providers";
            // Three accurate visits out of three give the count 3 and the share "1" on the
            // grand-total row, whose Office cell is empty.
            data.GrandTotal.Stats.AuditSummaryStats = new AuditSummaryStatistics { VisitCount = 3, EMAccurate = 3, TotalBilled = 300 };

            using (WorkbookReader book = WorkbookReader.Write(path => new ProductivitySpreadsheet().CreatePackage(path, data)))
            {
                Assert.Equal(new[] { "Productivity", "Report Totals" }, book.SheetNames);
                Assert.Equal(new[] { "Patient Name", "Visit Date", "Points" }, book.RowTexts("Productivity", 2));
                Assert.Equal("Dr. Adams", book.Text("Productivity", "A3"));
                Assert.Equal("Ann", book.Text("Productivity", "A4"));
                Assert.Equal(new[] { "Bob", new DateTime(2024, 3, 5).ToShortDateString(), "7" }, book.RowTexts("Productivity", 5));
                Assert.Equal("Dr. Cole", book.Text("Productivity", "A7"));
                // Di's date cell is empty because its mapping was removed, while Points reads "0"
                // because points was never set.
                Assert.Equal(new[] { "Di", "", "0" }, new[] { "A8", "B8", "C8" }.Select(c => book.Text("Productivity", c)));

                Assert.Equal(new[] { "Office", "Provider", "Total Visits", "Total Billed" }, book.RowTexts("Report Totals", 1).Take(4));
                Assert.Equal(new[] { "", "All Providers", "3", "300", "3", "1" }, book.RowTexts("Report Totals", 2).Take(6));
                Assert.Equal(new[] { "North", "Dr. Adams", "2", "150", "1", "0.5" }, book.RowTexts("Report Totals", 3).Take(6));
                Assert.Equal(new[] { "South", "Dr. Cole", "1" }, book.RowTexts("Report Totals", 4).Take(3));
                Assert.Equal("Fine.", book.Text("Report Totals", "A6"));
                Assert.Empty(book.MissingRelationships());
            }
        }

        /// <summary>
        /// Both settings must give the same cell text. Only the storage differs: a shared string
        /// with runs when formatting is kept, and a plain String cell when it is not.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void NotesKeepBoldWhenFormattedAndEveryRowKeepsItsNote(bool keepFormatting)
        {
            customProviderAccuracyData data = Accuracy("PatientName", "Notes");
            data.reportPreferences.KeepNoteFormatting = keepFormatting;
            // byOffice is false, so row 3 is the provider banner and the three visits take rows 4
            // to 6. Notes is the second column, so the notes land in column B.
            AddOffice(data.officeData, "North", Provider("Dr. Adams", Visit("Ann", BoldNote), Visit("Bob", BoldNote), Visit("Cy")));

            using (WorkbookReader book = WorkbookReader.Write(path => new CustomProviderAccuracySpreadSheet().CreatePackage(path, data)))
            {
                Assert.Equal(PlainText, book.Text("Accuracy", "B4").TrimEnd());
                Assert.Equal(PlainText, book.Text("Accuracy", "B5").TrimEnd());
                Assert.Equal("Another note", book.Text("Accuracy", "B6").TrimEnd());
                Cell note = book.FindCell("Accuracy", "B4");
                // The cell type is checked on B4 only; B5 repeats the same note.
                Assert.Equal(keepFormatting ? CellValues.SharedString : CellValues.String, note.DataType.Value);
                if (keepFormatting)
                {
                    // one shared item for the repeated note, its bold run marked bold
                    Assert.Equal(note.CellValue.Text, book.FindCell("Accuracy", "B5").CellValue.Text);
                    // The shared item is indexed by the number stored in the cell.
                    List<Run> runs = book.SharedString(int.Parse(note.CellValue.Text)).Elements<Run>().ToList();
                    // Single also checks that exactly one run holds each piece of text.
                    Assert.NotNull(runs.Single(r => r.InnerText.Contains("Bold")).RunProperties.GetFirstChild<Bold>());
                    Assert.Null(runs.Single(r => r.InnerText.Contains("Plain")).RunProperties.GetFirstChild<Bold>());
                }
            }
        }

        /// <summary>
        /// Each case switches flags and checks which column blocks appear. Case 1 has no extra
        /// flags, so the totals show only the fixed six columns. In case 2, additional statistics
        /// bring in the audit block, net financial error and RVUs. Case 3 brings in gross error,
        /// Points and, through ShowModStats, the modifier block. In case 4, RVU and Points flags
        /// without additional statistics add nothing, but the modifier block still comes with
        /// ShowModStats. Diagnosis and Procedures both expand into the two services columns.
        /// </summary>
        [Theory]
        [InlineData("PatientName", false, false, null, null, false, "", "Patient Name", "")]
        [InlineData("PatientName|Diagnosis|Notes", false, true, true, false, false, "N",
            "Patient Name|Provider Services|Reviewer Services|Encounter Notes", Audit + "|Net Financial Error|Provider RVUs|User RVUs")]
        [InlineData("VisitDate|Procedures", false, true, false, true, true, "G",
            "Visit Date|Provider Services|Reviewer Services", Audit + "|Gross Financial Error|Points|" + Modifiers)]
        [InlineData("PatientName|VisitDate", true, false, true, true, true, "N",
            "Patient Name|Visit Date|Provider Services|Reviewer Services", Modifiers)]
        public void CustomProviderAccuracyFlagsAddAndDropColumnBlocks(string columns, bool modifiers, bool additional, bool? rvus, bool? points,
            bool modStats, string finError, string visitHeader, string totalsHeader)
        {
            customProviderAccuracyData data = Accuracy(columns.Split('|'));
            data.reportData.displayModifiers = modifiers;
            data.reportData.IncludeAdditionalStatistics = additional;
            data.reportData.displayWorkRVUTotals = rvus;
            data.reportData.displayAuditPointTotals = points;
            data.reportData.ShowModStats = modStats;
            data.reportData.finErrror = finError;
            AddOffice(data.officeData, "North", Provider("Dr. Adams", Visit("Ann")));

            using (WorkbookReader book = WorkbookReader.Write(path => new CustomProviderAccuracySpreadSheet().CreatePackage(path, data)))
            {
                List<string> header = book.RowTexts("Accuracy", 2);
                Assert.Equal(visitHeader + "|Diagnoses Correct|Diagnoses Incorrect|Procedures Correct|Procedures Incorrect", string.Join("|", Shown(header)));
                // Row 3 is the provider banner, so row 4 is Ann's visit; it must be as wide as the
                // header.
                Assert.Equal(header.Count, book.RowTexts("Accuracy", 4).Count);
                header = book.RowTexts(Totals, 1);
                Assert.Equal(Fixed + (totalsHeader == "" ? "" : "|" + totalsHeader), string.Join("|", Shown(header)));
                // the provider row and the all-providers row fill every column of the header
                Assert.Equal(header.Count, book.RowTexts(Totals, 3).Count);
                Assert.Equal(header.Count, book.RowTexts(Totals, 6).Count);
            }
        }

        /// <summary>
        /// The six count columns that open every accuracy totals header, whatever the flags.
        /// </summary>
        private const string Fixed = "Total Diagnoses|Diagnoses Correct|Diagnoses Incorrect|Total Procedures|Procedures Correct|Procedures Incorrect";
        /// <summary>
        /// Names of the four coding columns, each written with a leading asterisk.
        /// </summary>
        private const string Coded = "*Accurately Coded|*Under Coded|*Over Coded|*Wrong Category (WC)";
        /// <summary>
        /// Block added by IncludeAdditionalStatistics, ahead of the financial error column.
        /// </summary>
        private const string Audit = "Visit Count|Total Billed|" + Coded;
        /// <summary>
        /// Block added when ShowModStats is set.
        /// </summary>
        private const string Modifiers = "Total Modifiers|Modifiers Correct|Modifiers Incorrect";

        /// <summary>
        /// Productivity totals headers by flag. Case 1, with neither grouping set, leads with
        /// Reviewer. Case 3 gets Points without additional statistics, unlike the accuracy report.
        /// Case 2 appends the fixed count block after Points. The modifier block follows
        /// ShowModStats in every case.
        /// </summary>
        [Theory]
        [InlineData(false, false, null, null, false, false, "Reviewer|Total Visits|Total Billed|" + Coded + "|Gross Financial Error")]
        [InlineData(true, true, true, true, true, true, "Office|Provider|Total Visits|Total Billed|" + Coded
            + "|Net Financial Error|Provider RVUs|User RVUs|Points|" + Fixed + "|" + Modifiers)]
        [InlineData(false, true, false, true, false, true, "Provider|Total Visits|Total Billed|" + Coded + "|Gross Financial Error|Points|" + Modifiers)]
        public void ProductivityFlagsAddAndDropColumnBlocks(bool byOffice, bool byProvider, bool? rvus, bool? points, bool additional, bool modStats, string expected)
        {
            // Net error is chosen exactly in the by-office cases, so the label differs from case
            // to case.
            productivityReportData data = new productivityReportData { ByOffice = byOffice, ByProvider = byProvider, isNetFinancialError = byOffice };
            data.reportData.title = "Productivity";
            data.reportData.displayWorkRVUTotals = rvus;
            data.reportData.displayAuditPointTotals = points;
            data.reportData.IncludeAdditionalStatistics = additional;
            data.reportData.ShowModStats = modStats;
            data.headerColumns.Add("PatientName");
            AddOffice(data.officeData, "North", new productivityReportData.TotalsClass { GroupName = "Dr. Adams" });

            using (WorkbookReader book = WorkbookReader.Write(path => new ProductivitySpreadsheet().CreatePackage(path, data)))
            {
                List<string> header = book.RowTexts("Report Totals", 1);
                Assert.Equal(expected, string.Join("|", Shown(header)));
                // Row 2 is the grand total and row 3 the provider; both must fill every header
                // column.
                Assert.Equal(header.Count, book.RowTexts("Report Totals", 2).Count);
                Assert.Equal(header.Count, book.RowTexts("Report Totals", 3).Count);
            }
        }

        /// <summary>
        /// Error is the chosen fee difference divided by the billed amount: -50/1000 = -0.05 net
        /// and 150/1000 = 0.15 gross. A billed amount of 0 gives "0" instead of a division result.
        /// </summary>
        [Theory]
        [InlineData(true, 1000, "Net Financial Error", "-0.05")]
        [InlineData(false, 1000, "Gross Financial Error", "0.15")]
        [InlineData(true, 0, "Net Financial Error", "0")]
        public void FinancialErrorIsTheNetOrGrossFeeDifferenceShareOfTheBilledAmount(bool isNet, int billed, string label, string error)
        {
            AuditSummaryStatistics stats = new AuditSummaryStatistics { TotalBilled = billed, NetFeeDifference = -50, GrossFeeDifference = 150 };
            customProviderAccuracyData accuracy = Accuracy("PatientName");
            accuracy.reportData.IncludeAdditionalStatistics = true;
            accuracy.reportData.finErrror = isNet ? "N" : "G";
            customProviderAccuracyData.providerTotalsClass provider = Provider("Dr. Adams");
            provider.Stats.AuditSummaryStats = stats;
            AddOffice(accuracy.officeData, "North", provider);
            accuracy.GrandTotal.Stats.AuditSummaryStats = stats;
            productivityReportData productivity = new productivityReportData { isNetFinancialError = isNet };
            productivity.reportData.title = "Productivity";
            productivity.GrandTotal.Stats.AuditSummaryStats = stats;

            using (WorkbookReader book = WorkbookReader.Write(path => new CustomProviderAccuracySpreadSheet().CreatePackage(path, accuracy)))
            {
                // In the accuracy totals the label is in column U of row 1, with values on the
                // provider row (3) and the all-providers row (6).
                Assert.Equal(label, book.Text(Totals, "U1"));
                Assert.Equal(error, book.Text(Totals, "U3"));
                Assert.Equal(error, book.Text(Totals, "U6"));
            }
            using (WorkbookReader book = WorkbookReader.Write(path => new ProductivitySpreadsheet().CreatePackage(path, productivity)))
            {
                // The productivity totals have only the grand-total row here, so the value sits on
                // row 2 under the label in column L.
                Assert.Equal(label, book.Text("Report Totals", "L1"));
                Assert.Equal(error, book.Text("Report Totals", "L2"));
            }
        }

        /// <summary>
        /// A single header column yields exactly one width entry on the visit sheet, covering
        /// column 1 only.
        /// </summary>
        [Fact]
        public void EveryTrackedColumnGetsAWidth()
        {
            productivityReportData data = new productivityReportData();
            data.reportData.title = "Productivity";
            data.headerColumns.Add("PatientName");

            using (WorkbookReader book = WorkbookReader.Write(path => new ProductivitySpreadsheet().CreatePackage(path, data)))
            {
                List<Column> widths = book.Sheet("Productivity").GetFirstChild<Columns>().Elements<Column>().ToList();
                Assert.Single(widths);
                Assert.Equal(1u, widths.Last().Max.Value);
            }
        }
    }
}
