/*
 * Builds an Excel workbook that summarizes provider visits from a providerSummaryData report,
 * using the Open XML SDK. CreatePackage stores the report in the shared report field and then
 * calls CreateParts, which adds the workbook, styles and two worksheet parts, each filled by its
 * own generator method. The first sheet lists providers, optionally grouped under office banners,
 * with one row per visit across columns A to T. Its row positions are counted by hand while rows
 * are appended, and its widths for A to L are collected during that pass and then passed to
 * GenerateAllColumns.
 */
using System;
using System.Linq;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;

namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderSummarySpreadSheet
    {
        /// <summary>
        /// Shared state that every generator reads. It holds an empty report until CreatePackage
        /// replaces it, so the generators are only meaningful when they run after that assignment.
        /// </summary>
        providerSummaryData report = new providerSummaryData();
        public void CreatePackage(string filePath, providerSummaryData data)
        {
            // The generator methods read the report from this field, so it is set before
            // CreateParts runs. The package is saved when the using block disposes it.
            report = data;
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                CreateParts(package);
            }
        }

        /// <summary>
        /// Adds the workbook, style and two worksheet parts. The ids "rId1" and "rId2" must match
        /// the Sheet ids given in GenerateWorkbookPart1Content.
        /// </summary>
        private void CreateParts(SpreadsheetDocument document)
        {
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            GenerateWorkbookPart1Content(workbookPart1);

            // The styles part needs an id distinct from rId1 and rId2, which the two worksheet
            // parts take.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);

            WorksheetPart worksheetPart2 = workbookPart1.AddNewPart<WorksheetPart>("rId2");
            GenerateWorksheetPart2Content(worksheetPart2);

            // These are the package's core properties. Title repeats the report title that also
            // names the first sheet and fills its banner row.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = report.reportData.title;
        }

        /// <summary>
        /// The first sheet is named by the report title, so the title must be a valid sheet name
        /// (at most 31 characters, none of : \ / ? * [ ]).
        /// </summary>
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

            BookViews bookViews1 = new BookViews();
            bookViews1.Append(new WorkbookView { XWindow = 480, YWindow = 120, WindowWidth = 27795U, WindowHeight = 12585U });

            Sheets sheets1 = new Sheets();
            // Id ties this sheet to the WorksheetPart added under rId1, and SheetId numbers are
            // kept unique across the two sheets.
            sheets1.Append(new Sheet { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = 1U, Id = "rId1" });
            // This sheet points to the part under rId2, which GenerateWorksheetPart2Content fills.
            sheets1.Append(new Sheet { Name = "Provider and Report Totals", SheetId = 2U, Id = "rId2" });

            // The workbook children are appended in the order the SpreadsheetML schema requires:
            // file version, properties, views, sheets, then calculation settings.
            workbook1.Append(new FileVersion { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" });
            workbook1.Append(new WorkbookProperties { DefaultThemeVersion = 124226U });
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(new CalculationProperties { CalculationId = 145621U });

            workbookPart1.Workbook = workbook1;
        }

        /// <summary>
        /// Writes the visits of each provider, under office banners when byOffice is on. The rows
        /// carry no index, so currRow must advance with every row appended, spacers included.
        /// </summary>
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            MergeCells mergeCells1 = new MergeCells();
            SheetData sheetData1 = new SheetData();
            // Widths of A to L start at the lengths of the header labels and grow to the longest
            // text written in each column. M to T keep the default width.
            int[] len = { 10, 10, 12, 13, 2, 18, 11, 13, 8, 12, 12, 6 };

            // Row 1 is the title banner. 84 is 'T', the last column.
            Row titleRow = new Row { StyleIndex = 14U, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
            titleRow.Append(new Cell { CellReference = "A1", StyleIndex = 14U, DataType = CellValues.String, CellValue = new CellValue(report.reportData.title) });
            // Empty cells with the banner style fill B to T, so the merged A1:T1 range shows the
            // style across its full width.
            for (int c = 66; c <= 84; c++)
            {
                titleRow.Append(new Cell { CellReference = ((char)c).ToString() + "1", StyleIndex = 14U, DataType = CellValues.String });
            }
            mergeCells1.Append(new MergeCell { Reference = "A1:T1" });
            sheetData1.Append(titleRow);

            // The header must hold only its 12 cells when the accuracy headers are added, because
            // they take their first letter (M) from the cell count.
            Row headerRow = GenerateReportHeaderRow();
            // This appends M2 to T2 after the header row's own cells, so the header spans the same
            // A to T range as the banners.
            AddDiagnosesProceduresHeaders(headerRow, mergeCells1);
            sheetData1.Append(headerRow);

            // A value of 3 marks that no block has been written yet, which suppresses the first
            // spacer row.
            int currRow = 3;
            // For example, with byOffice on, the first office banner goes to row 3, and its first
            // provider gets a spacer at row 4, a banner at row 5 and visits from row 6. With
            // byOffice off, the first provider banner goes to row 3 and its visits start at row 4.
            foreach (OfficeInformation.officeData office in report.officeData.dictOffices.Values)
            {
                if (report.reportData.byOffice == true)
                {
                    // A later office gets a spacer before its banner. The first office does not,
                    // because currRow is still 3.
                    if (currRow != 3)
                    {
                        // Spacer rows hold no cells. They exist only to add vertical space, but
                        // they still take up a row number.
                        sheetData1.Append(new Row { StyleIndex = 0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
                        currRow += 1;
                    }

                    Row officeRow = new Row { StyleIndex = 14U, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                    // The banner label sits in column A. The cells B to T and the merge added
                    // below span it across the sheet in the same way as the title.
                    officeRow.Append(new Cell { CellReference = "A" + currRow, StyleIndex = 14U, DataType = CellValues.String, CellValue = new CellValue("Office: " + office.name) });
                    for (int c = 66; c <= 84; c++)
                    {
                        officeRow.Append(new Cell { CellReference = ((char)c).ToString() + currRow, StyleIndex = 14U, DataType = CellValues.String });
                    }
                    mergeCells1.Append(new MergeCell { Reference = "A" + currRow + ":T" + currRow });
                    sheetData1.Append(officeRow);
                    currRow += 1;
                }

                foreach (providerSummaryData.providerTotalsClass data in office.providerVisitList)
                {
                    // With byOffice on, a spacer also follows the office banner.
                    if (currRow != 3)
                    {
                        sheetData1.Append(new Row { StyleIndex = 0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
                        currRow += 1;
                    }

                    Row providerRow = new Row { StyleIndex = 14U, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                    providerRow.Append(new Cell { CellReference = "A" + currRow, StyleIndex = 14U, DataType = CellValues.String, CellValue = new CellValue(data.providerName) });
                    for (int c = 66; c <= 84; c++)
                    {
                        providerRow.Append(new Cell { CellReference = ((char)c).ToString() + currRow, StyleIndex = 14U, DataType = CellValues.String });
                    }
                    mergeCells1.Append(new MergeCell { Reference = "A" + currRow + ":T" + currRow });
                    sheetData1.Append(providerRow);
                    currRow += 1;

                    foreach (LoadVisitData visit in data.visitList)
                    {
                        // The values in header order. A to I are text (style 1), J to T numbers:
                        // the percents N, P, R and T (odd positions from 13) use the percent
                        // style 12 and are divided by 100, the others style 8.
                        string[] values = { visit.patientID, visit.visitDate.ToShortDateString(), visit.patient, visit.ReviewerCode, visit.DC, visit.teachingPhysicianCode,
                            visit.incidentTo, visit.ProviderCode, visit.variance, visit.providerRVU.ToString(CultureInfo.InvariantCulture), visit.userRVU.ToString(CultureInfo.InvariantCulture), visit.points.ToString(),
                            visit.diagnosisAccurate.ToString(), (visit.diagnosisAccuratePercent / 100).ToString(CultureInfo.InvariantCulture), visit.diagnosisInaccurate.ToString(), (visit.diagnosisInaccuratePercent / 100).ToString(CultureInfo.InvariantCulture),
                            visit.proceduresAccurate.ToString(), (visit.proceduresAccuratePercent / 100).ToString(CultureInfo.InvariantCulture), visit.proceduresInaccurate.ToString(), (visit.proceduresInaccuratePercent / 100).ToString(CultureInfo.InvariantCulture) };
                        // Cells are appended in column order A to T, the order spreadsheet readers
                        // expect within a row.
                        Row visitRow = new Row { StyleIndex = 8U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                        for (int i = 0; i < values.Length; i++)
                        {
                            // The letter comes from the index: 0 plus 65 is 'A' and 19 plus 65 is
                            // 'T'. This single-letter scheme only works up to Z, so the value
                            // array must stay at 26 entries or fewer.
                            visitRow.Append(new Cell
                            {
                                CellReference = ((char)(i + 65)).ToString() + currRow,
                                StyleIndex = i < 9 ? 1U : (i > 12 && i % 2 == 1 ? 12U : 8U),
                                DataType = i < 9 ? CellValues.String : CellValues.Number,
                                // A null text becomes an empty cell.
                                CellValue = new CellValue(values[i] ?? "")
                            });
                            // Only the first 12 columns, A to L, have width tracking. Null values
                            // are skipped here, and their empty cells leave the width unchanged.
                            if (i < len.Length && values[i] != null && values[i].Length > len[i])
                            {
                                len[i] = values[i].Length;
                            }
                        }
                        sheetData1.Append(visitRow);
                        currRow += 1;
                    }
                }
            }

            // currRow is one past the last written row.
            worksheet1.Append(new SheetDimension { Reference = "A1:T" + (currRow - 1) });

            // The worksheet children are appended in schema order: dimension, views, format,
            // columns, sheet data, merges, margins and page setup. Moving the columns or merges
            // changes that order.
            SheetViews sheetViews1 = new SheetViews();
            SheetView sheetView1 = new SheetView { TabSelected = true, WorkbookViewId = 0U };
            // Freezes rows 1 and 2, the title and the headers.
            sheetView1.Append(new Pane { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen });
            sheetViews1.Append(sheetView1);
            worksheet1.Append(sheetViews1);

            worksheet1.Append(new SheetFormatProperties { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });
            // The len array now holds the widest text length seen in each of columns A to L, or
            // that column's header-label length if no value is longer.
            worksheet1.Append(GenerateAllColumns(len));
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);
            worksheet1.Append(new PageMargins { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup { Orientation = OrientationValues.Landscape });

            worksheetPart1.Worksheet = worksheet1;
        }

        /// <summary>
        /// Returns one Column entry for each of columns 1 to 12, each covering exactly one column
        /// (Min equals Max). The widths come from ExcelUtilities.GetMaxColumnWidth, given the font
        /// "Gill Sans MT", size 11 and that column's character count. The array must therefore have
        /// at least 12 entries, and columns beyond 12 fall back to the sheet's default width of 25.
        /// </summary>
        private static Columns GenerateAllColumns(int[] columnsCharLength)
        {
            Columns cs = new Columns();
            // create a Column that contains the desired settings
            Column col1 = new Column
            {
                Min = 1,
                Max = 1,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[0]),
                CustomWidth = true,
                BestFit = true
            };

            Column col2 = new Column
            {
                Min = 2,
                Max = 2,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[1]),
                CustomWidth = true,
                BestFit = true
            };
            Column col3 = new Column
            {
                Min = 3,
                Max = 3,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[2]),
                CustomWidth = true,
                BestFit = true
            };
            Column col4 = new Column() {
                Min = 4,
                Max = 4,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[3]),
                CustomWidth = true,
                BestFit = true
            };
            Column col5 = new Column()
            {
                Min = 5,
                Max = 5,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[4]),
                CustomWidth = true,
                BestFit = true
            };
            Column col6 = new Column()
            {
                Min = 6,
                Max = 6,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[5]),
                CustomWidth = true,
                BestFit = true
            };
            Column col7 = new Column()
            {
                Min = 7,
                Max = 7,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[6]),
                CustomWidth = true,
                BestFit = true
            };
            Column col8 = new Column()
            {
                Min = 8,
                Max = 8,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[7]),
                CustomWidth = true,
                BestFit = true
            };
            Column col9 = new Column()
            {
                Min = 9,
                Max = 9,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[8]),
                CustomWidth = true,
                BestFit = true
            };
            Column col10 = new Column()
            {
                Min = 10,
                Max = 10,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[9]),
                CustomWidth = true,
                BestFit = true
            };
            Column col11 = new Column()
            {
                Min = 11,
                Max = 11,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[10]),
                CustomWidth = true,
                BestFit = true
            };
            Column col12 = new Column()
            {
                Min = 12,
                Max = 12,
                Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[11]),
                CustomWidth = true,
                BestFit = true
            };
            // append the definition to the collection
            cs.Append(col1);
            // The entries are appended in ascending column order, one per index, so their ranges
            // never overlap.
            cs.Append(col2);
            cs.Append(col3);
            cs.Append(col4);
            cs.Append(col5);
            cs.Append(col6);
            cs.Append(col7);
            cs.Append(col8);
            cs.Append(col9);
            cs.Append(col10);
            cs.Append(col11);
            cs.Append(col12);
            return cs;
        }
        /// <summary>
        /// The style indexes used in this file (1, 3, 8, 12 and 14) refer to cell formats in the
        /// stylesheet that ReportsStyleSheet.GenerateStyleSheet builds, so they must exist there.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();
            workbookStylesPart1.Stylesheet = stylesheet1;
        }
        /// <summary>
        /// Appends four header labels that each span two columns, over the count and percent pairs
        /// written for every visit. With the 12-cell header row, the result is M2:N2 for diagnoses
        /// correct, O2:P2 for incorrect, Q2:R2 for procedures correct and S2:T2 for incorrect. The
        /// labels sit in M, O, Q and S, and blank partner cells sit in N, P, R and T.
        /// </summary>
        private static void AddDiagnosesProceduresHeaders(Row headerRow,MergeCells allMergedCells)
        {        
            // The current cell count gives the next free column. For example, 12 existing cells
            // plus 65 gives 'M', so the header row must hold only its own cells when this method
            // is called.
            int counter = headerRow.Count();
            Cell cell1 = new Cell
            {
                CellReference = (char)(counter + 65) + "2",
                StyleIndex = 3U,
                DataType = CellValues.String,
                CellValue = new CellValue("Diagnosis Correct")
            };
            headerRow.Append(cell1);
            // The merge runs from the label's column to the next one, for example M2:N2, which
            // places the label over the count column and its percent column.
            allMergedCells.Append(new MergeCell() { Reference = (char)(counter + 65) + "2:" + (char)(counter + 65 + 1) + "2" });
            counter = counter + 1;
            // Blank partner cells keep the header row filled with one styled cell for every column
            // in sequence.
            headerRow.Append(new Cell { CellReference = (char)(counter + 65) + "2", StyleIndex = 3U, DataType = CellValues.String });
            counter = counter + 1;

            Cell cell2 = new Cell
            {
                CellReference = (char)(counter + 65) + "2",
                StyleIndex = 3U,
                DataType = CellValues.String,
                CellValue = new CellValue("Diagnosis Incorrect")
            };
            headerRow.Append(cell2);
            allMergedCells.Append(new MergeCell(){Reference = (char)(counter+65) + "2:" + (char)(counter + 65+1) + "2" });
            counter = counter + 1;
            headerRow.Append(new Cell { CellReference = (char)(counter + 65) + "2", StyleIndex = 3U, DataType = CellValues.String });
            counter = counter + 1;

            Cell cell3 = new Cell
            {
                CellReference = (char)(counter + 65) + "2",
                StyleIndex = 3U,
                DataType = CellValues.String,
                CellValue = new CellValue("Procedures Correct")
            };
            headerRow.Append(cell3);
            allMergedCells.Append(new MergeCell(){Reference =(char)(counter + 65) + "2:" + (char)(counter + 65 + 1) + "2"});
            counter = counter + 1;
            headerRow.Append(new Cell { CellReference = (char)(counter + 65) + "2", StyleIndex = 3U, DataType = CellValues.String });
            counter = counter + 1;

            Cell cell4 = new Cell
            {
                CellReference = (char)(counter + 65) + "2",
                StyleIndex = 3U,
                DataType = CellValues.String,
                CellValue = new CellValue("Procedures incorrect")
            };

            // Here the merge is added before the cell. The order does not matter, because merges
            // and cells go into separate collections.
            allMergedCells.Append(new MergeCell(){Reference = (char)(counter + 65) + "2:" + (char)(counter + 65 + 1) + "2"});
            headerRow.Append(cell4);
            counter = counter + 1;

            // With the standard header, the counter now points to 'T', the blank partner of the
            // last merged label, so the header row ends at T2 like the data rows.
            Cell cell5 = new Cell
            {
                CellReference = (char)(counter + 65) + "2",
                StyleIndex = 3U,
                DataType = CellValues.String,
            };
            headerRow.Append(cell5);
        }
    
    }
}
