/*
 * Builds a two-sheet accuracy spreadsheet from provider visit data, using the row, cell and sheet
 * helpers inherited from BaseSpreadsheet. CreatePackage stores the data in the shared report field
 * and hands MakeSpreadsheet an array of sheet names and an array of builder delegates. The first
 * builder writes a title row and a header row, then walks offices, providers and visits, adding
 * optional office banners, a banner per provider and one row per visit with its accuracy counts
 * and percentages. The second builder writes a totals header, a banner and totals row per
 * provider, a grand-total block for all providers, and a summary comments block. Both builders
 * track the row number and a zero-based column position by hand, so each added cell must advance
 * them in step with the headers.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using ReportsGenerator.WordReports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// Report writer for provider accuracy data; it adds two worksheet builders to the cell and
    /// sheet helpers inherited from BaseSpreadsheet.
    /// </summary>
    public class CustomProviderAccuracySpreadSheet : BaseSpreadsheet
    {
        /// <summary>
        /// Holds the data that both worksheet builders read. It starts as an empty instance and is
        /// replaced in CreatePackage.
        /// </summary>
        private customProviderAccuracyData report = new customProviderAccuracyData();

        /// <summary>
        /// The data must be assigned before MakeSpreadsheet receives the builder delegates, because
        /// the builders read the report field and take no data argument of their own.
        /// </summary>
        public void CreatePackage(string filePath, customProviderAccuracyData data)
        {
            // The inherited baseReportData is set to the same object as report, so base helpers
            // and this class see one data set.
            baseReportData = data;
            report = data;
            // The name array and the builder array are built in the same order: the report title
            // goes with the per-visit builder and "Provider and Report Totals" with the totals
            // builder.
            string[] names = new string[] { report.reportData.title, "Provider and Report Totals" };
            BaseSpreadsheet.MakeSheet[] MakeWorkSheets = new BaseSpreadsheet.MakeSheet[]
            {
                new BaseSpreadsheet.MakeSheet(GenerateWorksheetPart1Content),
                new BaseSpreadsheet.MakeSheet(GenerateWorksheetPart2Content)
            };
            MakeSpreadsheet(filePath, names, MakeWorkSheets);
        }

        /// <summary>
        /// Builds the per-visit sheet. Row 1 holds the calculation-type title, row 2 the column
        /// headers, and data starts at row 3. The value 3 is both the starting rowIndex and the
        /// test for the first banner, so a change to the header layout must change every 3
        /// together.
        /// </summary>
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            Worksheet worksheet1 = new Worksheet();
            AddContentPartNamespaces(worksheet1);

            // services decides whether two service-text columns go on each visit row. It is passed
            // to MakeHeaderRow as well, so the headers and the data agree. It turns on when
            // Procedures or Diagnosis is a chosen header column, or when modifiers are displayed.
            bool services = false;

            if (report.headerColumns.Contains("Procedures")
                || report.reportData.displayModifiers.Value
                || report.headerColumns.Contains("Diagnosis"))
            {
                services = true;
            }

            // showNotes adds a rich-text notes cell after the service columns on each visit row,
            // and is also passed to MakeHeaderRow.
            bool showNotes = report.headerColumns.Contains("Notes");
            // headerText is only used as a set of known column names. A chosen column that a visit
            // lacks still gets an empty cell if its name is in this set.
            Dictionary<string, string> headerText = ReportColumns.GetColumnHeaderText(false);

            SheetData sheetData = new SheetData();
            Row row = new Row()
            {
                StyleIndex = 0U,
                Height = 15,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 0.4
            };
            int cellIndex = 0;
            // Title row: the calculation-type text merged across 5 columns on row 1.
            AddMergedCell(row, GetCalculationTypeText(), 5, ref cellIndex, 1, CellStyleType.Default, CellValues.String, false, false, false);
            sheetData.Append(row);

            // Header row for row 2. The four accuracy pairs are appended after whatever columns
            // MakeHeaderRow produced.
            Row row1 = MakeHeaderRow(2, services, showNotes, false);
            AddDiagnosesProceduresHeaders(row1);
            sheetData.Append(row1);

            // The number of child cells in the finished header row, counted after the accuracy
            // headers are added. It is the width of every office and provider banner on this
            // sheet.
            int headerColumnCount = row1.Count();
            // rowIndex is the number of the next row to write, and the first data row is 3.
            int rowIndex = 3;

            // Offices, and providers within them, are written in the order the dictionary and
            // lists yield them. This code does no sorting.
            foreach (KeyValuePair<string, DataLoading.OfficeInformation.officeData> office in report.officeData.dictOffices)
            {
                // byOffice is checked for each office. When it is false, no office banners are
                // written, and providers from all offices run together, separated only by spacer
                // rows.
                if (report.reportData.byOffice.Value)
                {
                    cellIndex = 0;

                    // A 45-high spacer comes before every office banner except the first, which
                    // lands on row 3 directly under the headers.
                    if (rowIndex != 3)
                    {
                        sheetData.Append(new Row()
                        {
                            StyleIndex = 0,
                            Height = 45,
                            CustomHeight = true,
                            ThickBot = false,
                            DyDescent = 0.4
                        });
                        rowIndex++;
                    }

                    Row row2 = new Row()
                    {
                        StyleIndex = 14U,
                        Height = 40,
                        CustomHeight = true,
                        ThickBot = true,
                        DyDescent = 0.4
                    };
                    // Office banner spanning all header columns. Tracing a second office entered
                    // at row 10: the office spacer is row 10, the office banner row 11, the
                    // provider spacer row 12, the provider banner row 13 and the first visit row
                    // 14.
                    AddMergedCell(row2, "Office: " + office.Value.name, headerColumnCount, ref cellIndex, rowIndex, CellStyleType.ProviderHeaderCell, CellValues.String, false, true, false);
                    sheetData.Append(row2);
                    rowIndex++;
                }

                foreach (OfficeInformation.ProviderClassVisits prov in office.Value.providerVisitList)
                {
                    // Each entry is explicitly cast to the report's totals subclass, so an entry
                    // that is not a providerTotalsClass throws InvalidCastException here.
                    customProviderAccuracyData.providerTotalsClass provider = (customProviderAccuracyData.providerTotalsClass)prov;

                    cellIndex = 0;

                    // This also separates providers. Because the office banner has already
                    // advanced rowIndex, the first provider under an office gets a spacer between
                    // it and the office banner. With byOffice office, the layout is provider banner
                    // on row 3, visits on rows 4 and 5, a spacer on row 6 and the next provider on
                    // row 7.
                    if (rowIndex != 3)
                    {
                        sheetData.Append(new Row()
                        {
                            StyleIndex = 0,
                            Height = 45,
                            CustomHeight = true,
                            ThickBot = false,
                            DyDescent = 0.4
                        });
                        rowIndex++;
                    }
                    Row row3 = new Row()
                    {
                        StyleIndex = 14U,
                        Height = 30,
                        CustomHeight = true,
                        ThickBot = true,
                        DyDescent = 0.4
                    };
                    AddMergedCell(row3, provider.ProviderName, headerColumnCount, ref cellIndex, rowIndex, CellStyleType.ProviderHeaderCell, CellValues.String, false, true, false);
                    sheetData.Append(row3);
                    rowIndex++;

                    cellIndex = 0;

                    // One data row per visit, written directly under the provider banner, with no
                    // spacer between visits.
                    foreach (LoadVisitData visit in provider.visitList)
                    {
                        // Banding follows the absolute row number: an odd row gets style 2 and the
                        // alternate cell styling, an even row style 1. With the first provider
                        // banner on row 3, its visits on rows 4 and 5 get styles 1 and 2. After a
                        // spacer and a banner, the next provider's first visit may start on either
                        // band.
                        bool alt = rowIndex % 2 != 0;
                        CurrentRowMaxLength = 100;

                        // When no header columns are chosen, nothing is written for any visit, not
                        // even the accuracy counts, so providers appear as banners only.
                        if (report.headerColumns.Count > 0)
                        {
                            cellIndex = 0;
                            Row row4 = new Row() { StyleIndex = alt ? 2u : 1u, CustomHeight = true, DyDescent = 0.4 };
                            // Cells follow the order of report.headerColumns. A column found
                            // neither in the visit nor in headerText adds no cell at all, which
                            // moves each later cell one column to the left.
                            foreach (String column in report.headerColumns)
                            {
                                // A header column missing from this visit's HeaderVariables gets an
                                // empty cell, so the cells after it stay under their headers.
                                if (visit.HeaderVariables.TryGetValue(column, out string val))
                                {
                                    // GetHeaderData receives the value stored under the column
                                    // name, not the column name itself.
                                    string headerData = visit.GetHeaderData(val);
                                    AddCell(row4, headerData, ref cellIndex, rowIndex, CellStyleType.LeftAlign, CellValues.String, alt, true);
                                }
                                else if (headerText.ContainsKey(column))
                                {
                                    AddCell(row4, string.Empty, ref cellIndex, rowIndex, CellStyleType.LeftAlign, CellValues.String, alt, true);
                                }
                            }

                            if (services)
                            {
                                // The first two strings returned fill the two service columns, in
                                // that order. The flags passed are the modifier setting and
                                // whether Diagnosis is a chosen column.
                                string[] svcStrings = ExcelUtilities.GetServicesStrings(visit.services, report.reportData.displayModifiers.Value, report.headerColumns.Contains("Diagnosis"));
                                // Each service string is cut to 32,765 characters, under the
                                // 32,767-character limit Excel allows for a cell's text.
                                AddCell(row4, WordReportUtilities.truncateText(svcStrings[0], 32765), ref cellIndex, rowIndex, CellStyleType.LeftAlign, CellValues.String, alt, true);
                                AddCell(row4, WordReportUtilities.truncateText(svcStrings[1], 32765), ref cellIndex, rowIndex, CellStyleType.LeftAlign, CellValues.String, alt, true);
                            }

                            if (showNotes)
                            {
                                // Notes go through AddRtfCell rather than AddCell, and come after
                                // the service columns.
                                AddRtfCell(row4, visit.notes, ref cellIndex, rowIndex, CellStyleType.LeftAlign, alt, true);
                            }

                            // The eight accuracy cells always come last, as count-then-percent
                            // pairs that match the four merged headers from
                            // AddDiagnosesProceduresHeaders.
                            AddCell(row4, visit.diagnosisAccurate, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, alt, true);
                            // Visit percentages are on a 0 to 100 scale and are divided by 100 for
                            // the percent style, so 75 is written as 0.75 and a percent format
                            // shows it as 75%.
                            AddCell(row4, visit.diagnosisAccuratePercent / 100f, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, alt, true);
                            AddCell(row4, visit.diagnosisInaccurate, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, alt, true);
                            AddCell(row4, visit.diagnosisInaccuratePercent / 100f, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, alt, true);
                            AddCell(row4, visit.proceduresAccurate, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, alt, true);
                            AddCell(row4, visit.proceduresAccuratePercent / 100f, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, alt, true);
                            AddCell(row4, visit.proceduresInaccurate, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, alt, true);
                            AddCell(row4, visit.proceduresInaccuratePercent / 100f, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, alt, true);

                            // The visit row height goes through SetRowHeight with 21, the same
                            // value as this sheet's DefaultRowHeight.
                            SetRowHeight(row4, 21);
                            sheetData.Append(row4);
                            rowIndex++;
                        }
                    }
                }
            }
            // rowIndex is one past the last written row here, because every append is followed by
            // an increment.
            SetSheetDimensions(worksheet1, rowIndex);
            // The pane split at A3 with a count of 2 matches the two rows, title and headers,
            // above the data.
            SetView(worksheet1, true, PaneValues.BottomRight, "A3", 2);

            // Sheet-wide defaults: columns 20 wide and rows 21 high, for cells without their own
            // size.
            worksheet1.Append(new OpenXmlElement[]
            {
                new SheetFormatProperties
                {
                    DefaultColumnWidth = 20,
                    DefaultRowHeight = 21,
                    DyDescent = 0.25
                }
            });

            FinishSheet(worksheetPart1, worksheet1, sheetData, true);
        }

        /// <summary>
        /// Writes the single header row of the totals sheet and returns the column position after
        /// its last header. Counting each merged header as its width, the base block spans 10
        /// columns, additional statistics 11, RVUs 2, points 2 and modifiers 5, so with every
        /// option on the return is 30. The provider and grand-total rows must write their cells in
        /// exactly this order and width.
        /// </summary>
        private int GenerateTotalsHeader(SheetData sheetData)
        {
            // grand totals
            Row row4 = new Row()
            {
                StyleIndex = 3U,
                Height = 35,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 0.4
            };

            int cellIndex = 0;
            // The totals header is row 1 of its sheet, so the data rows there start at 2.
            int rowIndex = 1;

            AddCell(row4, "Total Diagnoses", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
            AddMergedCell(row4, "Diagnoses Correct", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
            AddMergedCell(row4, "Diagnoses Incorrect", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
            AddCell(row4, "Total Procedures", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
            AddMergedCell(row4, "Procedures Correct", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
            AddMergedCell(row4, "Procedures Incorrect", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);

            // The additional-statistics block is the 11 columns that the grand-total row skips
            // when its summary statistics are missing, plus the optional RVU and points pairs.
            if (report.reportData.IncludeAdditionalStatistics)
            {
                AddCell(row4, "Visit Count", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
                AddCell(row4, "Total Billed", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
                AddMergedCell(row4, "*Accurately Coded", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
                AddMergedCell(row4, "*Under Coded", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
                AddMergedCell(row4, "*Over Coded", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
                AddMergedCell(row4, "*Wrong Category (WC)", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);

                string finErrorValue;
                // Only an exact "N" selects the net wording. Any other value, null included, gives
                // the gross wording. The totals rows pass the same test as showAllowedPlus to
                // GetFinancialErrorExcel, so the heading and the values stay matched.
                if (report.reportData.finErrror == "N")
                    finErrorValue = "Net Financial Error";
                else
                    finErrorValue = "Gross Financial Error";

                AddCell(row4, finErrorValue, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);

                // Compared with == true, so any value other than true leaves the RVU columns out.
                // The data rows use the same tests for RVUs and points.
                if (report.reportData.displayWorkRVUTotals == true)
                {
                    AddCell(row4, "Provider RVUs", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
                    AddCell(row4, "User RVUs", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
                }

                if (report.reportData.displayAuditPointTotals == true)
                {
                    AddMergedCell(row4, "Points", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
                }
            }

            // The modifier headers come last and do not depend on IncludeAdditionalStatistics.
            if (report.reportData.ShowModStats)
            {
                AddCell(row4, "Total Modifiers", ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true);
                AddMergedCell(row4, "Modifiers Correct", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
                AddMergedCell(row4, "Modifiers Incorrect", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, true);
            }

            sheetData.Append(new OpenXmlElement[] { row4 });
            // cellIndex has moved past every header, so it also gives the total column width.
            return cellIndex;
        }

        /// <summary>
        /// Builds the totals sheet: header on row 1, then a banner and one totals row per provider,
        /// then a spacer, an all-providers banner with the grand-total row, a spacer and the
        /// summary comments. Offices add no banners here and byOffice is not read. With one
        /// provider the rows are header 1, banner 2, totals 3, spacer 4, all-providers banner 5,
        /// grand totals 6, spacer 7, comments label 8 and comments 9, and rowIndex ends at 10.
        /// </summary>
        private void GenerateWorksheetPart2Content(WorksheetPart worksheetPart1)
        {
            Worksheet worksheet1 = new Worksheet();
            AddContentPartNamespaces(worksheet1);

            SheetData sheetData = new SheetData();
            // The header's column width, used for every banner on this sheet.
            int headerColumnCount = GenerateTotalsHeader(sheetData);

            int rowIndex = 2;

            int cellIndex = 0;
            // Repeats the header's "N" test, so the financial-error values follow the same Net or
            // Gross choice as the heading.
            bool showAllowedPlus = report.reportData.finErrror == "N";

            foreach (KeyValuePair<string, DataLoading.OfficeInformation.officeData> office in report.officeData.dictOffices)
            {
                foreach (OfficeInformation.ProviderClassVisits prov in office.Value.providerVisitList)
                {
                    customProviderAccuracyData.providerTotalsClass provider = (customProviderAccuracyData.providerTotalsClass)prov;

                    // Because rowIndex starts at 2, the first provider's banner sits right under
                    // the header, and every later banner gets a 25-high spacer first.
                    if (rowIndex != 2)
                    {
                        sheetData.Append(new Row()
                        {
                            StyleIndex = 0,
                            Height = 25,
                            CustomHeight = true,
                            ThickBot = false,
                            DyDescent = 0.4
                        });
                        rowIndex++;
                    }

                    cellIndex = 0;

                    Row row3 = new Row()
                    {
                        StyleIndex = 14U,
                        Height = 30,
                        CustomHeight = true,
                        ThickBot = true,
                        DyDescent = 0.4
                    };

                    // Each provider banner spans the full width returned by GenerateTotalsHeader.
                    AddMergedCell(row3, provider.ProviderName, headerColumnCount, ref cellIndex, rowIndex, CellStyleType.ProviderHeaderCell, CellValues.String, false, true, false);
                    sheetData.Append(row3);
                    rowIndex++; 

                    cellIndex = 0;
                    // Provider totals row. Its first ten cells are built by hand with an explicit
                    // cell reference rather than through AddCell.
                    Row summaryrow4 = new Row()
                    {
                        StyleIndex = 8U,
                        Height = 18,
                        CustomHeight = true,
                        ThickBot = false,
                        DyDescent = 0.4
                    };

                    // The reference joins the column letter for cellIndex with the current row, so
                    // cellIndex 0 on row 3 gives A3. cellIndex must be incremented after every
                    // cell so the next reference moves one column to the right.
                    Cell totalDiagnosis = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 8U,
                        DataType = CellValues.Number
                    };
                    // Counts use the default ToString. In this row, counts use style 8 and every
                    // percentage uses style 12.
                    totalDiagnosis.Append(new CellValue(provider.Stats.DxStats.Total.ToString()));
                    summaryrow4.Append(totalDiagnosis);
                    cellIndex++;

                    Cell totalDCorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 8U,
                        DataType = CellValues.Number
                    };
                    totalDCorrect.Append(new CellValue(provider.Stats.DxStats.Correct.ToString()));
                    summaryrow4.Append(totalDCorrect);
                    cellIndex++;

                    Cell percentDxCorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 12U,
                        DataType = CellValues.Number
                    };
                    // The provider's Excel percentage is written as it is, without the division by
                    // 100 that the grand-total row applies. InvariantCulture keeps '.' as the
                    // decimal separator, which numeric cell values in the file need whatever the
                    // machine's culture.
                    percentDxCorrect.Append(new CellValue(provider.Stats.DxStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture)));
                    summaryrow4.Append(percentDxCorrect);
                    cellIndex++;

                    Cell totalDIncorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 8U,
                        DataType = CellValues.Number
                    };
                    totalDIncorrect.Append(new CellValue(provider.Stats.DxStats.Incorrect.ToString()));
                    summaryrow4.Append(totalDIncorrect);
                    cellIndex++;

                    Cell percentDxIncorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 12U,
                        DataType = CellValues.Number
                    };
                    percentDxIncorrect.Append(new CellValue(provider.Stats.DxStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture)));
                    summaryrow4.Append(percentDxIncorrect);
                    cellIndex++;

                    // The procedure block mirrors the diagnosis block: total, correct, percent
                    // correct, incorrect and percent incorrect, filling the 1 + 2 + 2 procedure
                    // header columns.
                    Cell totalProcedure = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 8U,
                        DataType = CellValues.Number
                    };
                    totalProcedure.Append(new CellValue(provider.Stats.ProcedureStats.Total.ToString()));
                    summaryrow4.Append(totalProcedure);
                    cellIndex++;

                    Cell totalPCorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 8U,
                        DataType = CellValues.Number
                    };
                    totalPCorrect.Append(new CellValue(provider.Stats.ProcedureStats.Correct.ToString()));
                    summaryrow4.Append(totalPCorrect);
                    cellIndex++;

                    Cell percentProCorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 12U,
                        DataType = CellValues.Number
                    };
                    percentProCorrect.Append(new CellValue(provider.Stats.ProcedureStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture)));
                    summaryrow4.Append(percentProCorrect);
                    cellIndex++;

                    Cell totalPIncorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 8U,
                        DataType = CellValues.Number
                    };
                    totalPIncorrect.Append(new CellValue(provider.Stats.ProcedureStats.Incorrect.ToString()));
                    summaryrow4.Append(totalPIncorrect);
                    cellIndex++;

                    Cell percentProIncorrect = new Cell()
                    {
                        CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                        StyleIndex = 12U,
                        DataType = CellValues.Number
                    };
                    percentProIncorrect.Append(new CellValue(provider.Stats.ProcedureStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture)));
                    summaryrow4.Append(percentProIncorrect);
                    cellIndex++;

                    // These 11 cells, in this order, sit under the 11 additional-statistics
                    // headers: visit count, billed amount, a count and a percentage for each of
                    // accurate, under-coded, over-coded and wrong-category, and then the financial
                    // error.
                    if (report.reportData.IncludeAdditionalStatistics)
                    {
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.VisitCount, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.TotalBilled, ref cellIndex, rowIndex, CellStyleType.CurrencyCentered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.EMAccurate, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.EMAccuratePercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.UnderCoded, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.UnderCodedPercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.OverCoded, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.OverCodedPercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.WrongCategory, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.WrongCategoryPercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                        // The financial-error figure is selected by showAllowedPlus and written
                        // with the percent style.
                        AddCell(summaryrow4, provider.Stats.AuditSummaryStats.GetFinancialErrorExcel(showAllowedPlus), ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);

                        if (report.reportData.displayWorkRVUTotals == true)
                        {
                            // Provider RVUs are rounded to 2 decimal places using Math.Round's
                            // default midpoint rule.
                            AddCell(summaryrow4, Math.Round(provider.Stats.AuditSummaryStats.ProviderRVU, 2), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                            AddCell(summaryrow4, Math.Round(provider.Stats.AuditSummaryStats.UserRVU, 2), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        }

                        if (report.reportData.displayAuditPointTotals == true)
                        {
                            // The point fraction is written as text and its percentage as a
                            // number, filling the two merged Points columns.
                            AddCell(summaryrow4, provider.Stats.AuditSummaryStats.ProviderPointFraction, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.String, false, true);
                            AddCell(summaryrow4, provider.Stats.AuditSummaryStats.ProviderPointPercent, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                        }
                    }

                    if (report.reportData.ShowModStats)
                    {
                        // Modifier figures are passed as strings with a Number type. The
                        // percentages use InvariantCulture for the same separator reason as the
                        // hand-built cells.
                        AddCell(summaryrow4, provider.Stats.ModStats.Total.ToString(), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.ModStats.Correct.ToString(), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.ModStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture), ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.ModStats.Incorrect.ToString(), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                        AddCell(summaryrow4, provider.Stats.ModStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture), ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);                        
                    }

                    // Each provider block is two rows, the banner and the totals.
                    sheetData.Append(new OpenXmlElement[] { summaryrow4 });
                    rowIndex++;
                }
            }

            cellIndex = 0;
            // After all providers, a 25-high spacer, then the all-providers banner spanning the
            // header width.
            sheetData.Append(new Row()
            {
                StyleIndex = 0,
                Height = 25,
                CustomHeight = true,
                ThickBot = false,
                DyDescent = 0.4
            });
            rowIndex++;

            Row row9 = new Row()
            {
                StyleIndex = 14U,
                Height = 30,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 0.4
            };

            AddMergedCell(row9, "Totals for All Providers", headerColumnCount, ref cellIndex, rowIndex, CellStyleType.ProviderHeaderCell, CellValues.String, false, true, false);
            sheetData.Append(new OpenXmlElement[] { row9 });
            rowIndex++;

            cellIndex = 0;
            Row summaryrow0 = new Row()
            {
                StyleIndex = 8U,
                Height = 18,
                CustomHeight = true,
                ThickBot = false,
                DyDescent = 0.4
            };

            // Grand-total row. Its first ten cells take their totals from reportData, while
            // GrandTotal.Stats supplies only the additional and modifier figures.
            Cell totalDiagnosisa = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            totalDiagnosisa.Append(new CellValue(report.reportData.totalDiagnosisAccuracy.ToString()));
            summaryrow0.Append(totalDiagnosisa);
            cellIndex++;

            Cell totalDCorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            totalDCorrecta.Append(new CellValue(report.reportData.totalDiagnosisCorrect.ToString()));
            summaryrow0.Append(totalDCorrecta);
            cellIndex++;

            Cell percentDxCorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            // reportData percentages are on a 0 to 100 scale and are divided by 100f before
            // writing, so 62.5 becomes 0.625. The float result is formatted with InvariantCulture.
            percentDxCorrecta.Append(new CellValue((report.reportData.percentDiagnosisCorrect / 100f).ToString(CultureInfo.InvariantCulture)));
            summaryrow0.Append(percentDxCorrecta);
            cellIndex++;

            Cell totalDIncorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            totalDIncorrecta.Append(new CellValue(report.reportData.totalDiagnosisIncorrect.ToString()));
            summaryrow0.Append(totalDIncorrecta);
            cellIndex++;

            Cell percentDxIncorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            percentDxIncorrecta.Append(new CellValue((report.reportData.percentDiagnosisIncorrect / 100f).ToString(CultureInfo.InvariantCulture)));
            summaryrow0.Append(percentDxIncorrecta);
            cellIndex++;

            Cell totalProceduresa = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            totalProceduresa.Append(new CellValue(report.reportData.totalProcedureAccuracy.ToString()));
            summaryrow0.Append(totalProceduresa);
            cellIndex++;

            Cell totalPCorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            totalPCorrecta.Append(new CellValue(report.reportData.totalProceduresCorrect.ToString()));
            summaryrow0.Append(totalPCorrecta);
            cellIndex++;

            Cell percentProCorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            percentProCorrecta.Append(new CellValue((report.reportData.percentProceduresCorrect / 100f).ToString(CultureInfo.InvariantCulture)));
            summaryrow0.Append(percentProCorrecta);
            cellIndex++;

            Cell totalPIncorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            totalPIncorrecta.Append(new CellValue(report.reportData.totalProceduresIncorrect.ToString()));
            summaryrow0.Append(totalPIncorrecta);
            cellIndex++;

            Cell percentProIncorrecta = new Cell()
            {
                CellReference = ColumnLetters[cellIndex] + rowIndex.ToString(), // for the provider totals we need the r attribute so the spreadsheet knows what row of data to pull from
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            percentProIncorrecta.Append(new CellValue((report.reportData.percentProceduresIncorrect / 100f).ToString(CultureInfo.InvariantCulture)));
            summaryrow0.Append(percentProIncorrecta);
            cellIndex++;




            // The additional cells for all providers are written only when the grand-total summary
            // statistics exist. When they are null, those cells stay empty and cellIndex moves past
            // them, so the modifier figures still sit under their headers.
            if (report.reportData.IncludeAdditionalStatistics && report.GrandTotal.Stats.AuditSummaryStats != null)
            {
                // sumStats is the grand-total summary that was checked as non-null just above.
                AuditSummaryStatistics sumStats = report.GrandTotal.Stats.AuditSummaryStats;
                AddCell(summaryrow0, sumStats.VisitCount, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.TotalBilled, ref cellIndex, rowIndex, CellStyleType.CurrencyCentered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.EMAccurate, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.EMAccuratePercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.UnderCoded, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.UnderCodedPercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.OverCoded, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.OverCodedPercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.WrongCategory, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.WrongCategoryPercentExcel, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                AddCell(summaryrow0, sumStats.GetFinancialErrorExcel(showAllowedPlus), ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);

                if (report.reportData.displayWorkRVUTotals == true)
                {
                    AddCell(summaryrow0, sumStats.ProviderRVU, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                    AddCell(summaryrow0, sumStats.UserRVU, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                }

                if (report.reportData.displayAuditPointTotals == true)
                {
                    AddCell(summaryrow0, sumStats.ProviderPointFraction, ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.String, false, true);
                    AddCell(summaryrow0, sumStats.ProviderPointPercent, ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                }
            }
            else if (report.reportData.IncludeAdditionalStatistics)
            {
                // Skips the columns the missing statistics would have filled: 11, plus 2 for RVUs
                // and 2 for points. With both on, cellIndex goes from 10 to 25, so the modifier
                // total lands in the 26th column under its header.
                cellIndex += 11 + (report.reportData.displayWorkRVUTotals == true ? 2 : 0) + (report.reportData.displayAuditPointTotals == true ? 2 : 0);
            }

            // The modifier grand totals read GrandTotal.Stats.ModStats directly, so it must be
            // present whenever ShowModStats is on.
            if (report.reportData.ShowModStats)
            {
                AddCell(summaryrow0, report.GrandTotal.Stats.ModStats.Total.ToString(), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, report.GrandTotal.Stats.ModStats.Correct.ToString(), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, report.GrandTotal.Stats.ModStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture), ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
                AddCell(summaryrow0, report.GrandTotal.Stats.ModStats.Incorrect.ToString(), ref cellIndex, rowIndex, CellStyleType.Centered, CellValues.Number, false, true);
                AddCell(summaryrow0, report.GrandTotal.Stats.ModStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture), ref cellIndex, rowIndex, CellStyleType.PercentCentered, CellValues.Number, false, true);
            }

            sheetData.Append(new OpenXmlElement[] { summaryrow0 });
            rowIndex++;

            // A 25-high spacer separates the grand totals from the comments block.
            sheetData.Append(new Row()
            {
                StyleIndex = 0,
                Height = 25,
                CustomHeight = true,
                ThickBot = false,
                DyDescent = 0.4
            });
            rowIndex++;


            Row row5 = new Row()
            {
                StyleIndex = 15U,
                Height = 30,
                CustomHeight = true,
                ThickBot = false,
                DyDescent = 0.4
            };
            cellIndex = 0;
            // The "Summary Comments:" label is merged across 2 columns on its own 30-high row.
            AddMergedCell(row5, "Summary Comments:", 2, ref cellIndex, rowIndex, CellStyleType.BorderlessHeader, CellValues.String, false, true, false);
            sheetData.Append(new OpenXmlElement[] { row5 });
            rowIndex++;

            Row row6 = new Row()
            {
                StyleIndex = 4U,
                Height = 20,
                CustomHeight = true,
                ThickBot = false,
                DyDescent = 0.4
            };
            cellIndex = 0;
            // The per-line character count handed to CalculateRowsWithNewLines when the comments
            // row is sized.
            const double maxStringLength = 400.0;
            string summaryComments = report.summaryComments;
            // The comments text is merged across 10 columns.
            AddMergedCell(row6, summaryComments, 10, ref cellIndex, rowIndex, CellStyleType.Default, CellValues.String, false, true, false);
            // The height is recomputed from a 20-point base and the line count worked out for the
            // comments, replacing the initial Height of 20.
            row6.Height = ExcelUtilities.GetRowHeight(20.0, ExcelUtilities.CalculateRowsWithNewLines(summaryComments, maxStringLength));
            sheetData.Append(new OpenXmlElement[] { row6 });
            rowIndex++;

            // rowIndex is again one past the last row written.
            SetSheetDimensions(worksheet1, rowIndex);
            // The pane split at A2 with a count of 1 matches the single header row above the
            // provider blocks.
            SetView(worksheet1, false, PaneValues.BottomRight, "A2", 1, -1);

            worksheet1.Append(new OpenXmlElement[]
            {
                new SheetFormatProperties
                {
                    // Default columns are 25 wide here, compared with 20 on the per-visit sheet.
                    DefaultColumnWidth = 25,
                    DefaultRowHeight = 21,
                    DyDescent = 0.25
                }
            });

            FinishSheet(worksheetPart1, worksheet1, sheetData, false);
        }

        /// <summary>
        /// Appends the four accuracy headers to the row-2 header row. Each is merged over 2
        /// columns, one for a count and one for its percentage, matching the eight accuracy cells
        /// that each visit row writes last.
        /// </summary>
        private void AddDiagnosesProceduresHeaders(Row headerRow)
        {
            // The number of cells already in the row gives the starting column, so the new headers
            // follow the columns MakeHeaderRow placed.
            int cellIndex = headerRow.Count();
            // 2 is the header row's number, used for the references of the added cells.
            int rowIndex = 2;

            AddMergedCell(headerRow, "Diagnoses Correct", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, false);
            AddMergedCell(headerRow, "Diagnoses Incorrect", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, false);
            AddMergedCell(headerRow, "Procedures Correct", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, false);
            AddMergedCell(headerRow, "Procedures Incorrect", 2, ref cellIndex, rowIndex, CellStyleType.Header, CellValues.String, false, true, false);
        }
    }
}
