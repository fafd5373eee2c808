#pragma warning disable IDE0059 // Unnecessary assignment of a value
#pragma warning disable IDE0090 // Simplify new expression

using System;
using System.Linq;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
namespace ReportsGenerator.ExcelReports
{
    public partial class BilledCodeTotalsSpreadSheet
    {
        private ReportsGenerator.DataLoading.billedCodeTotalsData report = new ReportsGenerator.DataLoading.billedCodeTotalsData();
        // Creates a SpreadsheetDocument.
        public void CreatePackage(string filePath, ReportsGenerator.DataLoading.billedCodeTotalsData data)
        {
            // The report is stored before the package is built because every generator below reads
            // its title and data from this field.
            report = data;
            // Disposing the package is what saves and closes the file at filePath. Any existing
            // file there is overwritten.
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                CreateParts(package);
            }
        }

        // Adds child parts and generates content of the specified part.
        private void CreateParts(SpreadsheetDocument document)
        {
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            // The Sheet entry refers to "rId1" before that worksheet part is added. This works
            // because the relationship is only resolved when the package is saved.
            GenerateWorkbookPart1Content(workbookPart1);

            // "rId3" is a fixed relationship id. Nothing else in the workbook names it, so it only
            // has to stay distinct from "rId1".
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // The id "rId1" must match the Sheet's Id set in GenerateWorkbookPart1Content. That
            // link is the only thing tying the sheet entry to this worksheet part.
            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);
            document.PackageProperties.Creator = "MIBEMEX®";
            // Both the document title and the sheet name come from the same report title.
            document.PackageProperties.Title = report.reportData.title;
        }

        // Generates content of workbookPart1.
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            Sheets sheets1 = new Sheets();
            // The sheet takes the report title as its name. Excel accepts at most 31 characters
            // here and refuses names with characters such as / \ ? * [ ] :, so the title is made
            // to meet those rules.
            Sheet sheet1 = new Sheet() { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = "rId1" };

            sheets1.Append(sheet1);
            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };

            // The children are appended in the order the SpreadsheetML schema requires:
            // fileVersion, workbookPr, bookViews, sheets, calcPr. Excel can reject a workbook
            // whose children are out of this order.
            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            workbookPart1.Workbook = workbook1;
        }
        /// <summary>
        /// Builds the sheet: the title banner in row 1, the headings in row 2, then for each billed
        /// code a banner, one row per visit and a totals row with the code's visit count and sums.
        /// Rows are appended without RowIndex, so the n-th row appended is sheet row n; rowCount
        /// must follow every append.
        /// </summary>
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart)
        {
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            // Each flag is read once so the header, visit and totals rows place the optional
            // columns alike. A null RVU flag hides the RVU columns.
            bool showRVUs = report.reportData.displayWorkRVUTotals == true;
            bool showDiffs = report.displayFeeDifference;
            // dataColumnStop is the character code of the last column: Count (F), then two RVU
            // columns and one Difference column when shown.
            int dataColumnStop = 'F' + (showRVUs ? 2 : 0) + (showDiffs ? 1 : 0);

            MergeCells mergeCells1 = new MergeCells();
            SheetData sheetData1 = new SheetData();
            int rowCount = 1;

            AppendBannerRow(report.reportData.title, 15U);
            // The heading cells are hard-coded to row 2, so this must be the second row.
            sheetData1.Append(GenerateReportHeaderRow(showRVUs, showDiffs));
            ++rowCount;

            // The billed code is the visit's ProviderCode, a null code counting as "". Codes come in
            // ordinal order; a code's visits keep their list order.
            foreach (var codeVisits in report.visits.GroupBy(v => v.ProviderCode ?? "").OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                //add an off set row between each billed code on the report
                if (rowCount != 3)
                {
                    sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
                    ++rowCount;
                }
                AppendBannerRow(codeVisits.Key, 14U);

                foreach (var visit in codeVisits)
                {
                    Row dataRow = new Row() { StyleIndex = (UInt32Value)1U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                    // A to E in the order of GenerateReportHeaderRow; Count (F) stays empty
                    string[] texts = { visit.patientID, visit.patient, visit.visitDate.ToShortDateString(), visit.ReviewerCode, visit.ProviderCode };
                    for (int i = 0; i < texts.Length; i++)
                    {
                        AppendCell(dataRow, 'A' + i, texts[i] ?? "", 1U, CellValues.String);
                    }
                    AppendCell(dataRow, 'F', null, 1U, CellValues.String);
                    AppendOptionalCells(dataRow, visit.providerRVU, visit.userRVU, visit.feeDifference, 8U, 10U);
                    sheetData1.Append(dataRow);
                    ++rowCount;
                }

                // The label, empty cells up to Count, the number of the code's visits, then the sums
                Row totalsRow = new Row() { StyleIndex = (UInt32Value)16U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                AppendCell(totalsRow, 'A', "Totals", 16U, CellValues.String);
                for (int i = 'B'; i <= 'E'; i++)
                {
                    AppendCell(totalsRow, i, null, 16U, CellValues.String);
                }
                AppendCell(totalsRow, 'F', codeVisits.Count().ToString(), 18U, CellValues.Number);
                AppendOptionalCells(totalsRow, codeVisits.Sum(v => v.providerRVU), codeVisits.Sum(v => v.userRVU), codeVisits.Sum(v => v.feeDifference), 18U, 19U);
                sheetData1.Append(totalsRow);
                ++rowCount;
            }

            // A column is as wide as its longest text among the headings, visit and totals cells.
            // The title and the banners (styles 15 and 14) span merged cells and are left out.
            int[] columnsCharLength = new int[9];
            foreach (Cell cell in sheetData1.Descendants<Cell>().Where(c => c.CellValue != null && c.StyleIndex.Value != 14U && c.StyleIndex.Value != 15U))
            {
                int column = cell.CellReference.Value[0] - 'A';
                columnsCharLength[column] = Math.Max(columnsCharLength[column], cell.CellValue.Text.Length);
            }

            // rowCount is one past the last row written.
            worksheet1.Append(new SheetDimension() { Reference = "A1:" + ((char)dataColumnStop).ToString() + (rowCount - 1).ToString() });

            SheetViews sheetViews1 = new SheetViews();
            SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // Freezing two rows keeps the title and the headings visible while scrolling.
            sheetView1.Append(new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomLeft, State = PaneStateValues.Frozen });
            sheetViews1.Append(sheetView1);
            worksheet1.Append(sheetViews1);

            worksheet1.Append(new SheetFormatProperties() { DefaultRowHeight = 21D, DyDescent = 0.25D });

            // Open XML requires this order inside a worksheet: sheetDimension, sheetViews,
            // sheetFormatPr, cols, sheetData, mergeCells, pageMargins, pageSetup.
            worksheet1.Append(GenerateAllColumns(columnsCharLength));
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart.Worksheet = worksheet1;

            // Appends a cell in column (a character code) of row rowCount. A null text leaves it
            // empty.
            void AppendCell(Row row, int column, string text, uint style, CellValues type)
            {
                Cell cell = new Cell() { CellReference = ((char)column).ToString() + rowCount.ToString(), StyleIndex = (UInt32Value)style, DataType = type };
                if (text != null)
                {
                    cell.Append(new CellValue(text));
                }
                row.Append(cell);
            }

            // Appends a banner: the text in A and empty cells of the same style up to
            // dataColumnStop, merged from A to dataColumnStop.
            void AppendBannerRow(string text, uint style)
            {
                Row row = new Row() { StyleIndex = (UInt32Value)style, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                AppendCell(row, 'A', text ?? "", style, CellValues.String);
                for (int i = 'B'; i <= dataColumnStop; i++)
                {
                    AppendCell(row, i, null, style, CellValues.String);
                }
                mergeCells1.Append(new MergeCell() { Reference = "A" + rowCount.ToString() + ":" + ((char)dataColumnStop).ToString() + rowCount.ToString() });
                sheetData1.Append(row);
                ++rowCount;
            }

            // Appends the optional columns from G on, shifted as GenerateReportHeaderRow shifts
            // them: RVUs in G:H, then Difference in I, or in G when RVUs are hidden.
            void AppendOptionalCells(Row row, double providerRVU, double userRVU, decimal difference, uint rvuStyle, uint differenceStyle)
            {
                int column = 'G';
                if (showRVUs)
                {
                    AppendCell(row, column++, providerRVU.ToString(CultureInfo.InvariantCulture), rvuStyle, CellValues.Number);
                    AppendCell(row, column++, userRVU.ToString(CultureInfo.InvariantCulture), rvuStyle, CellValues.Number);
                }
                if (showDiffs)
                {
                    AppendCell(row, column, difference.ToString(CultureInfo.InvariantCulture), differenceStyle, CellValues.Number);
                }
            }
        }
        /// <summary>
        /// Builds header row 2. The columns follow the flags: without either flag the header ends
        /// at F. With RVUs only it ends at H. With differences only, "Difference" sits in G. With
        /// both flags, "Difference" moves to I.
        /// </summary>
        private static Row GenerateReportHeaderRow(bool showRVUs, bool showDiffs)
        {
            // Style 3 is set on the row and on every cell, so the header formatting covers the
            // whole row.
            Row TotalsHeaderRow = new Row() { StyleIndex = (UInt32Value)3U, Height = (DoubleValue)40D, CustomHeight = true, ThickBot = true, DyDescent = (DoubleValue)0.4D };

            Cell cell327 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell327.Append(new CellValue("Patient ID"));

            Cell cell328 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell328.Append(new CellValue("Patient Name"));

            Cell cell329 = new Cell() { CellReference = "C2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell329.Append(new CellValue("Visit Date"));

            Cell cell330 = new Cell() { CellReference = "D2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell330.Append(new CellValue("Reviewer Code"));

            Cell cell331 = new Cell() { CellReference = "E2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell331.Append(new CellValue("Provider Code"));

            Cell cell332 = new Cell() { CellReference = "F2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell332.Append(new CellValue("Count"));
            TotalsHeaderRow.Append(cell327);
            TotalsHeaderRow.Append(cell328);
            TotalsHeaderRow.Append(cell329);
            TotalsHeaderRow.Append(cell330);
            TotalsHeaderRow.Append(cell331);
            TotalsHeaderRow.Append(cell332);
            if (showRVUs)
            {
                Cell cell333 = new Cell() { CellReference = "G2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell333.Append(new CellValue("Provider RVUs"));

                Cell cell334 = new Cell() { CellReference = "H2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell334.Append(new CellValue("Reviewer RVUs"));

                TotalsHeaderRow.Append(cell333);
                TotalsHeaderRow.Append(cell334);
                if (showDiffs)
                {
                    Cell cell335 = new Cell() { CellReference = "I2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                    cell335.Append(new CellValue("Difference"));

                    TotalsHeaderRow.Append(cell335);
                }
            }
            else if (showDiffs)
            {
                Cell cell333 = new Cell() { CellReference = "G2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell333.Append(new CellValue("Difference"));

                TotalsHeaderRow.Append(cell333);
            }

            return TotalsHeaderRow;
        }
        /// <summary>
        /// Widths are always written for all nine columns, whatever the flags. The array therefore
        /// needs at least nine entries, or the indexing throws IndexOutOfRangeException.
        /// </summary>
        private static Columns GenerateAllColumns(int[] columnsCharLength)
        {
            Columns cols = new Columns();
            // Each width is measured for Gill Sans MT at size 11 from that column's longest
            // character count.
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[0]), CustomWidth = true, BestFit = true };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[1]), CustomWidth = true, BestFit = true };
            Column column3 = new Column() { Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[2]), CustomWidth = true, BestFit = true };
            Column column4 = new Column() { Min = (UInt32Value)4U, Max = (UInt32Value)4U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[3]), CustomWidth = true, BestFit = true };
            Column column5 = new Column() { Min = (UInt32Value)5U, Max = (UInt32Value)5U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[4]), CustomWidth = true, BestFit = true };
            Column column6 = new Column() { Min = (UInt32Value)6U, Max = (UInt32Value)6U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[5]), CustomWidth = true, BestFit = true };
            Column column7 = new Column() { Min = (UInt32Value)7U, Max = (UInt32Value)7U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[6]), CustomWidth = true, BestFit = true };
            Column column8 = new Column() { Min = (UInt32Value)8U, Max = (UInt32Value)8U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[7]), CustomWidth = true, BestFit = true };
            Column column9 = new Column() { Min = (UInt32Value)9U, Max = (UInt32Value)9U, Width = (DoubleValue)ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[8]), CustomWidth = true, BestFit = true };

            cols.Append(column1);
            cols.Append(column2);
            cols.Append(column3);
            cols.Append(column4);
            cols.Append(column5);
            cols.Append(column6);
            cols.Append(column7);
            cols.Append(column8);
            cols.Append(column9);
            return cols;
        }
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            workbookStylesPart1.Stylesheet = ReportsStyleSheet.GenerateStyleSheet();
        }
    }
}
