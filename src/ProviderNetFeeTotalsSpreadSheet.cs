/*
 * Writes a one-sheet Excel workbook that lists patient visits grouped by office and provider, with
 * optional RVU and fee-difference columns and a totals row per provider. CreatePackage stores the
 * report data in the report field and creates the file. CreateParts then adds the workbook, styles
 * and worksheet parts, and each part generator reads report as it fills its part. The worksheet
 * builder appends rows in order and keeps a running row number that every cell reference and merge
 * range uses. Afterwards it derives column widths from the longest text it wrote. The heading row
 * and the data rows place the optional columns by the same two flags, so their column letters line
 * up.
 */
using System;
using System.Linq;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Wp = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using Dml = DocumentFormat.OpenXml.Drawing;
using Dsp = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderNetFeeTotalsSpreadSheet
    {
        /// <summary>
        /// CreatePackage replaces this before any part is generated, and every generator below
        /// reads the title, flags and office data from it.
        /// </summary>
        private ReportsGenerator.DataLoading.providerNetFeeTotalsData report = new ReportsGenerator.DataLoading.providerNetFeeTotalsData ();

        /// <summary>
        /// The data is stored before the document is created, because every part generator called
        /// from CreateParts reads report rather than taking the data as an argument.
        /// </summary>
        public void CreatePackage(string filePath, ReportsGenerator.DataLoading.providerNetFeeTotalsData data)
        {
            report = data;
            // Disposing the document at the end of the using block writes the package to filePath,
            // and it is also disposed if building a part throws.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                CreateParts(document);
            }
        }
        private void CreateParts(SpreadsheetDocument document)
        {
            
            // The workbook XML is built before the worksheet part exists. Its Sheet refers to
            // relationship id rId1, which resolves only once the worksheet part is added under
            // that same id further down.
            WorkbookPart wbp = document.AddWorkbookPart();
            GenerateWorkbookPart1Content(wbp);
            // The worksheet's cells refer to formats in this stylesheet by StyleIndex, so it is
            // added before the sheet content that uses those indices.
            WorkbookStylesPart wbsp = wbp.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(wbsp);
            WorksheetPart wsp = wbp.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(wsp);

            // Creator and Title go into the package's core properties, apart from the workbook
            // XML; the title is the same report title used for the sheet name and the banner.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = report.reportData.title;
        }

        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            // The only sheet gets SheetId 1 and relationship Id rId1, and that Id must equal the
            // id CreateParts passes to AddNewPart<WorksheetPart>.
            Sheets sheets1 = new Sheets();
            // The sheet name comes from the report title, made to meet Excel's sheet-name rules
            // of at most 31 characters and none of : \ / ? * [ ]; the title must not be empty.
            Sheet sheet1 = new Sheet() { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = "rId1" };
          
            sheets1.Append(sheet1);
            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };
            

            // Children are appended in the order the workbook schema requires: fileVersion,
            // workbookPr, bookViews, sheets, calcPr.
            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
           
            workbook1.Append(bookViews1);
           
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);
            
            workbookPart1.Workbook = workbook1;
        }

        /// <summary>
        /// Builds the sheet: the title banner in row 1, the headings in row 2, then for each
        /// office's providers a banner, one row per visit and a totals row with the provider's
        /// RVU sums and net fee difference. Rows are appended without RowIndex, so the n-th row
        /// appended is sheet row n; rowCount must follow every append.
        /// </summary>
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart)
        {
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            // The x14ac namespace is declared because the rows and SheetFormatProperties carry its
            // DyDescent attribute.
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            // Each flag is read once so the header, visit and totals rows place the optional
            // columns alike. A null RVU flag hides the RVU columns.
            bool showRVUs = report.reportData.displayWorkRVUTotals == true;
            bool showDiffs = report.displayFeeDifference;
            // dataColumnStop is the character code of the last column: Variance (J), then two RVU
            // columns and one Difference column when shown.
            int dataColumnStop = 'J' + (showRVUs ? 2 : 0) + (showDiffs ? 1 : 0);

            // mergeCells1, sheetData1 and rowCount are captured by the local functions at the end
            // of this method, which append to them directly.
            MergeCells mergeCells1 = new MergeCells();
            SheetData sheetData1 = new SheetData();
            // rowCount is the sheet row that the next appended row will occupy. AppendCell stamps
            // it into each cell reference, so a row's cells must be created before rowCount is
            // advanced.
            int rowCount = 1;

            // Row 1 is the title banner, merged from A to the last data column; AppendBannerRow
            // advances rowCount itself.
            AppendBannerRow(report.reportData.title, 15U);
            // The heading cells are hard-coded to row 2, so this must be the second row.
            sheetData1.Append(GenerateReportHeaderRow(showRVUs, showDiffs));
            ++rowCount;

            // Offices are written in the dictionary's enumeration order and providers in list
            // order. An office with no providers writes nothing.
            foreach (var officeItem in report.officeData.dictOffices)
            {
                foreach (ReportsGenerator.DataLoading.providerNetFeeTotalsData.providerTotalsClass providerTotals in officeItem.Value.providerVisitList)
                {
                    //add an off set row between each provider on the report
                    if (rowCount != 3)
                    {
                        // rowCount equals 3 only before the first provider of the whole report, so
                        // that banner sits directly under the headings. Each later provider gets
                        // one spacer row with no cells, which adds nothing to the column widths.
                        sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
                        ++rowCount;
                    }
                    // Each provider banner uses style 14, which the width pass below skips; a null
                    // name becomes an empty banner.
                    AppendBannerRow(providerTotals.providerName, 14U);

                    foreach (var visit in providerTotals.visitList)
                    {
                        // Within a visit row, its cells get references on the current rowCount,
                        // which advances only after the row is appended.
                        Row dataRow = new Row() { StyleIndex = (UInt32Value)1U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                        // A to J in the order of GenerateReportHeaderRow
                        string[] texts = { visit.patientID, visit.patient, visit.visitDate.ToShortDateString(), visit.serviceType, visit.ReviewerCode, visit.DC, visit.incidentTo, visit.teachingPhysicianCode, visit.ProviderCode, visit.variance };
                        // Null fields become empty strings, so every visit cell gets a CellValue.
                        // The date comes from ToShortDateString and so follows the current
                        // culture.
                        for (int i = 0; i < texts.Length; i++)
                        {
                            AppendCell(dataRow, 'A' + i, texts[i] ?? "", 1U, CellValues.String);
                        }
                        // Visit rows use styles 8 and 10 for the RVU and difference cells, and the
                        // totals row uses 18 and 19.
                        AppendOptionalCells(dataRow, visit.providerRVU, visit.userRVU, visit.feeDifference, 8U, 10U);
                        sheetData1.Append(dataRow);
                        ++rowCount;
                    }

                    // The label, empty cells up to Variance, then the sums. With both flags off
                    // only the label is written.
                    Row totalsRow = new Row() { StyleIndex = (UInt32Value)16U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                    AppendCell(totalsRow, 'A', "Totals", 16U, CellValues.String);
                    // Because the condition includes dataColumnStop > 'J', the filler cells B to J
                    // are written only when at least one optional column follows.
                    for (int i = 'B'; i <= 'J' && dataColumnStop > 'J'; i++)
                    {
                        AppendCell(totalsRow, i, null, 16U, CellValues.String);
                    }
                    // The RVU sums are doubles and the difference sum is a decimal. A provider
                    // with no visits still gets its banner and a totals row of zeros.
                    AppendOptionalCells(totalsRow, providerTotals.visitList.Sum(v => v.providerRVU), providerTotals.visitList.Sum(v => v.userRVU), providerTotals.visitList.Sum(v => v.feeDifference), 18U, 19U);
                    sheetData1.Append(totalsRow);
                    // Example: one provider with two visits fills row 1 title, 2 headings, 3
                    // banner, 4 and 5 visits and 6 totals. That leaves rowCount at 7, so the
                    // dimension reads A1:M6 when both flags are on.
                    ++rowCount;
                }
            }

            // A column is as wide as its longest text among the headings, visit and totals cells.
            // The title and the banners (styles 15 and 14) span merged cells and are left out.
            int[] columnsCharLength = new int[14];
            // Every cell written here has a StyleIndex, so reading .Value does not meet a null.
            // Filler cells without a CellValue are skipped, while heading text and the "Totals"
            // label count toward their columns.
            foreach (Cell cell in sheetData1.Descendants<Cell>().Where(c => c.CellValue != null && c.StyleIndex.Value != 14U && c.StyleIndex.Value != 15U))
            {
                // References use one letter from A to M, so the slot stays within the 14 entries;
                // for example, cell D5 gives 'D' - 'A' = 3.
                int column = cell.CellReference.Value[0] - 'A';
                columnsCharLength[column] = Math.Max(columnsCharLength[column], cell.CellValue.Text.Length);
            }

            // rowCount is one past the last row written.
            worksheet1.Append(new SheetDimension() { Reference = "A1:" + ((char)dataColumnStop).ToString() + (rowCount - 1).ToString() });

            SheetViews sheetViews1 = new SheetViews();
            // The only sheet is marked as the selected tab, and view id 0 points at the single
            // WorkbookView declared in the workbook.
            SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // Freezing two rows keeps the title and the headings visible while scrolling.
            sheetView1.Append(new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomLeft, State = PaneStateValues.Frozen });
            sheetViews1.Append(sheetView1);
            worksheet1.Append(sheetViews1);

            // Every row written sets CustomHeight with its own height, so this default applies
            // only to rows beyond the data.
            worksheet1.Append(new SheetFormatProperties() { DefaultRowHeight = 21D, DyDescent = 0.25D });

            // Open XML requires this order inside a worksheet: sheetDimension, sheetViews,
            // sheetFormatPr, cols, sheetData, mergeCells, pageMargins, pageSetup.
            worksheet1.Append(GenerateAllColumns(columnsCharLength));
            worksheet1.Append(sheetData1);
            // It holds one merge for the title plus one for each provider banner.
            worksheet1.Append(mergeCells1);
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            // Assigning the finished tree to the part makes it the XML written when the document
            // is disposed.
            worksheetPart.Worksheet = worksheet1;

            // Appends a cell in column (a character code) of row rowCount. A null text leaves it
            // empty.
            void AppendCell(Row row, int column, string text, uint style, CellValues type)
            {
                // The reference is the column character followed by rowCount. For example, column
                // 'K' on row 4 gives K4, which works only for single-letter columns.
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
                // Banners are taller than data rows and have ThickBot set.
                Row row = new Row() { StyleIndex = (UInt32Value)style, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                AppendCell(row, 'A', text ?? "", style, CellValues.String);
                // The filler cells carry the banner style, so every cell of the merged range has
                // the same format.
                for (int i = 'B'; i <= dataColumnStop; i++)
                {
                    AppendCell(row, i, null, style, CellValues.String);
                }
                // Example: a banner on row 3 with both flags on merges A3:M3. rowCount is read
                // before the increment below, so the merge and the cells name the same row.
                mergeCells1.Append(new MergeCell() { Reference = "A" + rowCount.ToString() + ":" + ((char)dataColumnStop).ToString() + rowCount.ToString() });
                sheetData1.Append(row);
                ++rowCount;
            }

            // Appends the optional columns from K on, shifted as GenerateReportHeaderRow shifts
            // them: RVUs in K:L, then Difference in M, or in K when RVUs are hidden.
            void AppendOptionalCells(Row row, double providerRVU, double userRVU, decimal difference, uint rvuStyle, uint differenceStyle)
            {
                int column = 'K';
                if (showRVUs)
                {
                    // Invariant formatting writes a dot as the decimal separator, which a Number
                    // cell needs whatever the machine's culture.
                    AppendCell(row, column++, providerRVU.ToString(CultureInfo.InvariantCulture), rvuStyle, CellValues.Number);
                    AppendCell(row, column++, userRVU.ToString(CultureInfo.InvariantCulture), rvuStyle, CellValues.Number);
                }
                if (showDiffs)
                {
                    // The decimal is also formatted invariantly; for example, -12.5 is written as
                    // "-12.5".
                    AppendCell(row, column, difference.ToString(CultureInfo.InvariantCulture), differenceStyle, CellValues.Number);
                }
            }
        }

        /// <summary>
        /// The references are hard-coded to row 2. The method must receive the same two flags as
        /// the data rows so that the K to M headings sit over the cells AppendOptionalCells writes.
        /// </summary>
        private static Row GenerateReportHeaderRow(bool showRVUs, bool showDiffs)
        {
            Row row = new Row() { StyleIndex = (UInt32Value)3U, Height = 40D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
          
            Cell cell7 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell7.Append(new CellValue("Patient ID")); 
            row.Append(cell7);

            Cell cell8 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell8.Append(new CellValue("Patient Name"));
            row.Append(cell8);

            

            Cell cell1 = new Cell() { CellReference = "C2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell1.Append(new CellValue("Visit Date"));
            row.Append(cell1);
            Cell cell2 = new Cell() { CellReference = "D2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell2.Append(new CellValue("Service Type"));
            row.Append(cell2);
          
            Cell cellB = new Cell() { CellReference = "E2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cellB.Append(new CellValue("Reviewer Code"));
            row.Append(cellB);
            Cell cellC = new Cell() { CellReference = "F2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cellC.Append(new CellValue("DC"));
            row.Append(cellC);
            Cell cellD = new Cell() { CellReference = "G2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cellD.Append(new CellValue("Incident To"));
            row.Append(cellD);
            Cell cellE = new Cell() { CellReference = "H2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cellE.Append(new CellValue("Teaching Physician"));
            row.Append(cellE);
            Cell cellF = new Cell() { CellReference = "I2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cellF.Append(new CellValue("Provider Code"));
            row.Append(cellF);
            Cell cellG = new Cell() { CellReference = "J2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cellG.Append(new CellValue("Variance"));
            row.Append(cellG);

           
            // With RVUs shown the headings take K and L and Difference goes to M. Without them,
            // Difference moves to K, matching dataColumnStop.
            if (showRVUs)
            {
                Cell cellH = new Cell() { CellReference = "K2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cellH.Append(new CellValue("Provider RVUs"));
                Cell cellI = new Cell() { CellReference = "L2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cellI.Append(new CellValue("Reviewer RVUs"));

                

                row.Append(cellH);
                row.Append(cellI);
                if (showDiffs)
                {
                    Cell cellJ = new Cell() { CellReference = "M2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                    cellJ.Append(new CellValue("Difference"));

                    row.Append(cellJ);
                }


            }
            else
            {
                    if (showDiffs)
                    {
                        Cell cellJ = new Cell() { CellReference = "K2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                        cellJ.Append(new CellValue("Difference"));

                        row.Append(cellJ);
                    }
                

                
            }
            

            


          
            return row;
        }

      

        /// <summary>
        /// Defines fourteen columns, A to N, each with a width computed by
        /// ExcelUtilities.GetMaxColumnWidth from the font name, size 11 and the longest text length
        /// measured for it. Columns after dataColumnStop, and column N in every case, receive a
        /// length of 0.
        /// </summary>
        private static Columns GenerateAllColumns(int[] columnsCharLength) 
        {
            Columns columns = new Columns();
            
            // Min and Max are 1-based column numbers, so column1 (Min = Max = 1) is A and reads
            // slot 0 of columnsCharLength.
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width =ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[0]), CustomWidth = true, BestFit = true };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[1]), CustomWidth = true, BestFit = true };
            Column column3 = new Column() { Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[2]), CustomWidth = true, BestFit = true };
            Column column4 = new Column() { Min = (UInt32Value)4U, Max = (UInt32Value)4U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[3]), CustomWidth = true, BestFit = true };
            Column column5 = new Column() { Min = (UInt32Value)5U, Max = (UInt32Value)5U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[4]), CustomWidth = true, BestFit = true };
            Column column6 = new Column() { Min = (UInt32Value)6U, Max = (UInt32Value)6U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[5]), CustomWidth = true, BestFit = true };
            Column column7 = new Column() { Min = (UInt32Value)7U, Max = (UInt32Value)7U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[6]), CustomWidth = true, BestFit = true };
            Column column8 = new Column() { Min = (UInt32Value)8U, Max = (UInt32Value)8U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[7]), CustomWidth = true, BestFit = true };
            Column column9 = new Column() { Min = (UInt32Value)9U, Max = (UInt32Value)9U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[8]), CustomWidth = true, BestFit = true };
            Column column10 = new Column() { Min = (UInt32Value)10U, Max = (UInt32Value)10U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[9]), CustomWidth = true, BestFit = true };

            Column column11 = new Column() { Min = (UInt32Value)11U, Max = (UInt32Value)11U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[10]), CustomWidth = true, BestFit = true };
            Column column12 = new Column() { Min = (UInt32Value)12U, Max = (UInt32Value)12U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[11]), CustomWidth = true, BestFit = true };
            
            Column column13 = new Column() { Min = (UInt32Value)13U, Max = (UInt32Value)13U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[12]), CustomWidth = true, BestFit = true };
            Column column14 = new Column() { Min = (UInt32Value)14U, Max = (UInt32Value)14U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[13]), CustomWidth = true, BestFit = true };


            columns.Append(column1);
            columns.Append(column2); 
            columns.Append(column3);
            columns.Append(column4);
            columns.Append(column5);
            columns.Append(column6);
            columns.Append(column7);
            columns.Append(column8);
            columns.Append(column9);
            columns.Append(column10);
            
            columns.Append(column11);
            columns.Append(column12);
            columns.Append(column13);
            columns.Append(column14);
            return columns;
        }
      
        /// <summary>
        /// The sheet uses style indices up to 19, so the stylesheet from ReportsStyleSheet must
        /// define at least 20 cell formats for those references to resolve.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            Stylesheet stylesheet2 = ReportsStyleSheet.GenerateStyleSheet();
            workbookStylesPart1.Stylesheet = stylesheet2;
        }

       
    }
}
