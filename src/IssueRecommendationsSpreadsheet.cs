/*
 * Writes a spreadsheet file from one issues-and-recommendations data object: a Summary sheet of
 * audit totals and comments, Issues and Recommendations sheets with one entry per row, and an
 * optional Other Note Macros sheet. CreatePackage stores the data in the report field and opens
 * the package. CreateParts then adds the workbook, the stylesheet and each worksheet part, and
 * every generator reads that field. The relationship ids given to the parts must match the Id
 * values of the Sheet entries, and IncludeOtherNotes is checked in both places so the fourth part
 * and its entry appear together. StyleIndex values refer to positions in the stylesheet that
 * ReportsStyleSheet builds.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.ExcelReports;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// Holds one report at a time in a field that CreatePackage replaces. One instance therefore
    /// builds one package per call, and the sheet generators depend on that call having set the
    /// field first.
    /// </summary>
    public class IssueRecommendationsSpreadSheet
    {
        /// <summary>
        /// Starts as an empty data object and is replaced on each CreatePackage call. Every sheet
        /// generator reads titles, totals, lists and flags from it.
        /// </summary>
        private DataLoading.issuesRecommendationsData report = new DataLoading.issuesRecommendationsData();

        // Creates an SpreadsheetDocument.

        public void CreatePackage(string filePath, DataLoading.issuesRecommendationsData data)
        {

            // The data has to be stored before CreateParts runs, because the part generators take
            // no data argument and read only this field.
            report = data;

            // Disposing the document at the end of the using block saves the parts built by
            // CreateParts into the file at filePath.
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {

                CreateParts(package);

            }

        }

        // Adds child parts and generates content of the specified part.

        private void CreateParts(SpreadsheetDocument document)
        {

            // The workbook content is generated first. It refers to the worksheet parts by the ids
            // rId1, rId2, rId4 and rId5, which the AddNewPart calls below then assign, so
            // renumbering any id here needs the same change in GenerateWorkbookPart1Content.
            WorkbookPart workbookPart1 = document.AddWorkbookPart();

            GenerateWorkbookPart1Content(workbookPart1);

            // The styles part gets rId3, an id that no Sheet entry uses. All worksheets share this
            // stylesheet through their StyleIndex values.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");

            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // Summary sheet, linked to the Sheet entry whose Id is rId1.
            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");

            GenerateWorksheetPart1Content(worksheetPart1);

            // Issues sheet, linked to the Sheet entry whose Id is rId2.
            WorksheetPart worksheetPart2 = workbookPart1.AddNewPart<WorksheetPart>("rId2");
            GenerateWorksheetPart2Content(worksheetPart2);

            // The Recommendations sheet uses rId4 because rId3 is already taken by the styles
            // part.
            WorksheetPart worksheetPart3 = workbookPart1.AddNewPart<WorksheetPart>("rId4");
            GenerateWorksheetPart3Content(worksheetPart3);

            // This is the same flag checked in GenerateWorkbookPart1Content. If the two checks
            // disagreed, the workbook would list a sheet with no part behind its id, or carry a
            // part that no sheet points to.
            if (report.IncludeOtherNotes)
            {
                WorksheetPart worksheetPart4 = workbookPart1.AddNewPart<WorksheetPart>("rId5");
                GenerateWorksheetPart4Content(worksheetPart4);
            }
            // Package properties are set while the document is still open, so they are saved with
            // it on dispose. The title comes from the report data.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = report.reportData.title;

        }

        /// <summary>
        /// Builds the workbook element: file and view settings, the list of sheets in tab order,
        /// and the calculation properties. Children are appended in the order the SpreadsheetML
        /// schema expects (file version, workbook properties, book views, sheets, calculation
        /// properties); another order yields a file that readers may reject.
        /// </summary>
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            Workbook workbook = new Workbook();
            workbook.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews = new BookViews();
            WorkbookView workbookView = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews.Append(workbookView);

            Sheets sheets = new Sheets();
            // SheetId is the sheet's number within the workbook, while Id is the relationship id
            // of the worksheet part added in CreateParts. The two are separate, and only Id has to
            // match a part.
            Sheet sheet = new Sheet() { Name = "Summary", SheetId = (UInt32Value)1U, Id = "rId1" };
            Sheet sheet2 = new Sheet() { Name = "Issues", SheetId = (UInt32Value)2U, Id = "rId2" };
            Sheet sheet3 = new Sheet() { Name = "Recommendations", SheetId = (UInt32Value)3U, Id = "rId4" };

            // Append order sets the tab order: Summary, Issues, Recommendations, then Other Note
            // Macros when present.
            sheets.Append(sheet);
            sheets.Append(sheet2);
            sheets.Append(sheet3);

            if(report.IncludeOtherNotes)
            {
                // The fourth sheet is added only when IncludeOtherNotes is set, matching the
                // conditional rId5 part in CreateParts.
                Sheet sheet4 = new Sheet() { Name = "Other Note Macros", SheetId = (UInt32Value)4U, Id = "rId5" };
                sheets.Append(sheet4);
            }

            CalculationProperties calculationProperties3 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };

            workbook.Append(fileVersion);
            workbook.Append(workbookProperties);
            workbook.Append(bookViews);
            workbook.Append(sheets);
            workbook.Append(calculationProperties3);

            workbookPart1.Workbook = workbook;
        }

        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            // Builds the Summary sheet in six rows: the calculation basis, headers, figures, a
            // blank row, the summary-comments label, and the comments. Each metric from D to M
            // takes a pair of columns, a count and a percentage, and the header above each pair is
            // merged across both. Worksheet children are appended at the end in schema order, so
            // merge ranges can be added to mergeCells1 at any point before that.
            Worksheet worksheet = new Worksheet();
            worksheet.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            // Merge ranges are collected while rows are built and appended to the worksheet after
            // the sheet data, because the schema places mergeCells after sheetData.
            MergeCells mergeCells1 = new MergeCells();
            mergeCells1.Append(new MergeCell() { Reference = "A1:E1" });

            // Each header from D2 to L2 is merged with the column to its right, so one label
            // covers both the count column and the percent column below it in row 3.
            mergeCells1.Append(new MergeCell() { Reference = "D2:E2" });

            mergeCells1.Append(new MergeCell() { Reference = "F2:G2" });

            mergeCells1.Append(new MergeCell() { Reference = "H2:I2" });

            mergeCells1.Append(new MergeCell() { Reference = "J2:K2" });

            mergeCells1.Append(new MergeCell() { Reference = "L2:M2" });

            SheetData sheetData = new SheetData();

            // Stays empty when calculationTypeIsEM has no value. A1 is then a blank string cell,
            // and the ExcludeProcedureOnly flag is not consulted.
            string calcTypeString = "";

            if (report.reportData.calculationTypeIsEM.HasValue)
            {
                if (report.reportData.calculationTypeIsEM.Value)
                {
                    calcTypeString = "Calculations based on E/M Services";
                }
                else
                {
                    calcTypeString = "Calculations based on Total Services";
                }
                // Appended only when a calculation type is known. With calculationTypeIsEM false
                // and this flag set, A1 reads the Total Services sentence followed by the
                // Procedure Only sentence.
                if (report.reportData.ExcludeProcedureOnly)
                {
                    calcTypeString += ". Procedure Only visits are excluded from visit accuracy statistics.";
                }
            }

            Row calcTypeRow = new Row() { StyleIndex = (UInt32Value)0U, Height = 15D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
            
            // A1 is merged across A1:E1, so the sentence can run over the first five columns.
            Cell calcTypeCell = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)0U, DataType = CellValues.String };

            calcTypeCell.Append(new CellValue(calcTypeString));
            calcTypeRow.Append(calcTypeCell);

            sheetData.Append(calcTypeRow);

            // The header row is 35 tall with CustomHeight set, giving room for the two-word labels
            // such as "Reports Audited".
            Row headersRow = new Row() { StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell1 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell1.Append(new CellValue("Date Range"));
            headersRow.Append(headerCell1);

            Cell headerCell2 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell2.Append(new CellValue("Auditor"));
            headersRow.Append(headerCell2);

            Cell headerCell3 = new Cell() { CellReference = "C2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell3.Append(new CellValue("Reports Audited"));
            headersRow.Append(headerCell3);

            Cell headerCell4 = new Cell() { CellReference = "D2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell4.Append(new CellValue("Accurately Coded"));
            headersRow.Append(headerCell4);

            // E2, G2, I2, K2 and M2 carry no value. They exist so that every cell under the merged
            // headers D2:E2 through L2:M2 carries style 3.
            Cell headerCell5 = new Cell() { CellReference = "E2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headersRow.Append(headerCell5);

            Cell headerCell6 = new Cell() { CellReference = "F2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell6.Append(new CellValue("Under Coded/Billed"));
            headersRow.Append(headerCell6);

            Cell headerCell7 = new Cell() { CellReference = "G2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headersRow.Append(headerCell7);

            Cell headerCell8 = new Cell() { CellReference = "H2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell8.Append(new CellValue("Over Coded/Billed"));
            headersRow.Append(headerCell8);

            Cell headerCell9 = new Cell() { CellReference = "I2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headersRow.Append(headerCell9);

            Cell headerCell10 = new Cell() { CellReference = "J2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell10.Append(new CellValue("Wrong Category (WC)"));
            headersRow.Append(headerCell10);

            Cell headerCell11 = new Cell() { CellReference = "K2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headersRow.Append(headerCell11);

            Cell headerCell12 = new Cell() { CellReference = "L2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell12.Append(new CellValue("Audit Points"));
            headersRow.Append(headerCell12);

            Cell headerCell13 = new Cell() { CellReference = "M2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headersRow.Append(headerCell13);

            sheetData.Append(headersRow);

            // Row 3 holds the figures under the headers. Counts go in D, F, H and J, with each
            // one's percentage in the column to its right.
            Row numbersRow = new Row() { StyleIndex = (UInt32Value)8U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };

            Cell numbersCell1 = new Cell() { CellReference = "A3", StyleIndex = (UInt32Value)8U, DataType = CellValues.String };
            // The date range is written as text, built by joining the two values with " to ".
            numbersCell1.Append(new CellValue(report.reportData.dateFrom + " to " + report.reportData.dateTo));
            numbersRow.Append(numbersCell1);

            Cell numbersCell2 = new Cell() { CellReference = "B3", StyleIndex = (UInt32Value)4U, DataType = CellValues.String };
            numbersCell2.Append(new CellValue(report.officeData.reviewer));
            numbersRow.Append(numbersCell2);

            // Counts are written with plain ToString and DataType Number. They use style index 8,
            // while the percentage cells next to them use 12.
            Cell numbersCell3 = new Cell() { CellReference = "C3", StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            numbersCell3.Append(new CellValue(report.reportData.totalVisits.ToString()));
            numbersRow.Append(numbersCell3);

            Cell numbersCell4 = new Cell() { CellReference = "D3", StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            numbersCell4.Append(new CellValue(report.reportData.totalAccuratelyCoded.ToString()));
            numbersRow.Append(numbersCell4);

            Cell numbersCell5 = new Cell() { CellReference = "E3", StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            // The percentage is divided by 100 before it is written. It is formatted with the
            // invariant culture so the decimal separator is always a period, which numeric cell
            // values require whatever the current thread culture is.
            numbersCell5.Append(new CellValue((report.reportData.percentAccuratelyCoded / 100).ToString(CultureInfo.InvariantCulture)));
            numbersRow.Append(numbersCell5);

            Cell numbersCell6 = new Cell() { CellReference = "F3", StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            numbersCell6.Append(new CellValue(report.reportData.totalUnderCoded.ToString()));
            numbersRow.Append(numbersCell6);

            Cell numbersCell7 = new Cell() { CellReference = "G3", StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            numbersCell7.Append(new CellValue((report.reportData.percentUnderCoded / 100).ToString(CultureInfo.InvariantCulture)));
            numbersRow.Append(numbersCell7);

            Cell numbersCell8 = new Cell() { CellReference = "H3", StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            numbersCell8.Append(new CellValue(report.reportData.totalOverCoded.ToString()));
            numbersRow.Append(numbersCell8);

            Cell numbersCell9 = new Cell() { CellReference = "I3", StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            numbersCell9.Append(new CellValue((report.reportData.percentOverCoded / 100).ToString(CultureInfo.InvariantCulture)));
            numbersRow.Append(numbersCell9);

            Cell numbersCell10 = new Cell() { CellReference = "J3", StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            numbersCell10.Append(new CellValue(report.reportData.totalWrongCategory.ToString()));
            numbersRow.Append(numbersCell10);

            Cell numbersCell11 = new Cell() { CellReference = "K3", StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            numbersCell11.Append(new CellValue((report.reportData.percentWrongCategory / 100).ToString(CultureInfo.InvariantCulture)));
            numbersRow.Append(numbersCell11);

            Cell numbersCell12 = new Cell() { CellReference = "L3", StyleIndex = (UInt32Value)8U, DataType = CellValues.String };
            // Audit points are written as text such as "42/50" (achieved over possible). This cell
            // is therefore a String rather than a Number and cannot be summed.
            numbersCell12.Append(new CellValue(report.reportData.totalPointsAchieved.ToString() + "/" + report.reportData.totalPointsPossible.ToString()));
            numbersRow.Append(numbersCell12);

            Cell numbersCell13 = new Cell() { CellReference = "M3", StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            // Dividing by the float literal 100F forces floating-point division even for an
            // integer field, so 75 becomes 0.75.
            numbersCell13.Append(new CellValue((report.reportData.percentPointsAchieved / 100F).ToString(CultureInfo.InvariantCulture)));
            numbersRow.Append(numbersCell13);

            sheetData.Append(numbersRow);
            // An empty row element serves as a spacer after the figures in row 3, ahead of the
            // comments label that references A5.
            sheetData.Append(new Row());


            Row commentsHeaderRow = new Row() { StyleIndex = (UInt32Value)15U, Height = 30D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };

            // This merge is added while the rows are built. It still lands in the file because
            // mergeCells1 is appended to the worksheet only after sheetData.
            mergeCells1.Append(new MergeCell() { Reference = "A5:B5" });

            Cell cellSumComm = new Cell() { CellReference = "A5", StyleIndex = (UInt32Value)15U, DataType = CellValues.String };
            cellSumComm.Append(new CellValue("Summary Comments:"));
            commentsHeaderRow.Append(cellSumComm);

            sheetData.Append(commentsHeaderRow);

            // The comments go into one cell spanning A6:J6, and the line breaks in the text are
            // counted to size the row.
            string sumComments = report.summaryComments;

            Row dataRow = new Row() { StyleIndex = (UInt32Value)4U, Height = 20D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
            mergeCells1.Append(new MergeCell() { Reference = "A6:J6" });

            Cell bodyCell = new Cell() { CellReference = "A6", StyleIndex = (UInt32Value)0U, DataType = CellValues.String };
            bodyCell.Append(new CellValue(sumComments));
            dataRow.Append(bodyCell);

            // Replaces the initial height of 20 with the value from ExcelUtilities.GetRowHeight.
            // It is given a base of 20 and the line count that CalculateRowsWithNewLines returns
            // for the comments with an argument of 400. CustomHeight is true, so this height is
            // the one used.
            dataRow.Height = ExcelUtilities.GetRowHeight(20, ExcelUtilities.CalculateRowsWithNewLines(sumComments, 400D));

            sheetData.Append(dataRow);

            // end data
            // dimension

            SheetDimension sheetDimension = new SheetDimension() { Reference = "A1:M6" };
           
            // The dimension is fixed at A1:M6 because the Summary layout always spans thirteen
            // columns and six rows, whatever the data. It is the first child of the worksheet in
            // schema order.
            worksheet.Append(sheetDimension);

            // views
            SheetViews sheetViews1 = new SheetViews();
            // TabSelected is true here and false on the other sheets, so the Summary tab is the
            // one shown selected on open.
            SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // With a frozen pane, VerticalSplit of 2 keeps rows 1 and 2 (the calculation basis and
            // headers) fixed while rows from A3 down scroll.
            Pane pane1 = new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet.Append(sheetViews1);
            // The default column width and row height apply only to columns and rows that have no
            // explicit settings.
            worksheet.Append(new SheetFormatProperties() { DefaultColumnWidth = 20D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            Columns columns1 = new Columns();
            // Min and Max are 1-based column numbers, so each entry here covers a single column: A
            // and B at 35, C at 10, and D through M at 12.
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 35D };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 35D };
            Column column3 = new Column() { Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = 10D };
            Column column4 = new Column() { Min = (UInt32Value)4U, Max = (UInt32Value)4U, Width = 12D };
            Column column5 = new Column() { Min = (UInt32Value)5U, Max = (UInt32Value)5U, Width = 12D };
            Column column6 = new Column() { Min = (UInt32Value)6U, Max = (UInt32Value)6U, Width = 12D };
            Column column7 = new Column() { Min = (UInt32Value)7U, Max = (UInt32Value)7U, Width = 12D };
            Column column8 = new Column() { Min = (UInt32Value)8U, Max = (UInt32Value)8U, Width = 12D };
            Column column9 = new Column() { Min = (UInt32Value)9U, Max = (UInt32Value)9U, Width = 12D };
            Column column10 = new Column() { Min = (UInt32Value)10U, Max = (UInt32Value)10U, Width = 12D };
            Column column11 = new Column() { Min = (UInt32Value)11U, Max = (UInt32Value)11U, Width = 12D };
            Column column12 = new Column() { Min = (UInt32Value)12U, Max = (UInt32Value)12U, Width = 12D };
            Column column13 = new Column() { Min = (UInt32Value)13U, Max = (UInt32Value)13U, Width = 12D };

            columns1.Append(column1);
            columns1.Append(column2);
            columns1.Append(column3);
            columns1.Append(column4);
            columns1.Append(column5);
            columns1.Append(column6);
            columns1.Append(column7);
            columns1.Append(column8);
            columns1.Append(column9);
            columns1.Append(column10);
            columns1.Append(column11);
            columns1.Append(column12);
            columns1.Append(column13);

            worksheet.Append(columns1);
            // Appends follow the schema sequence: dimension, sheet views, format properties,
            // columns, sheet data, merges, then page margins and setup.
            worksheet.Append(sheetData);
            worksheet.Append(mergeCells1);

            // Quarter-inch margins with no header or footer space, printed in landscape.
            worksheet.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart1.Worksheet = worksheet;
        }

        // Generates content of worksheetPart2.
        private void GenerateWorksheetPart2Content(WorksheetPart worksheetPart2)
        {
            // Builds the Issues sheet: a merged title in row 1, headers in row 2, and from row 3
            // one row per IssuesList entry with the occurrence count, name and contents. Row
            // heights grow with the number of lines in the name or contents, and the style
            // alternates by row number.
            Worksheet worksheet = new Worksheet();
            worksheet.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            MergeCells mergeCells1 = new MergeCells();
            // The title merge spans A1:C1, covering all three data columns.
            mergeCells1.Append(new MergeCell() { Reference = "A1:C1" });

            SheetData sheetData = new SheetData();

            Row headersRow = new Row() { StyleIndex = (UInt32Value)3U, Height = 20D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)15U, DataType = CellValues.String };
            headerCell1.Append(new CellValue("ISSUES"));
            headersRow.Append(headerCell1);

            sheetData.Append(headersRow);

            Row headersRow2 = new Row() { StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell2 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell2.Append(new CellValue("Number of Occurrences"));
            headersRow2.Append(headerCell2);

            Cell headerCell3 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell3.Append(new CellValue("Name"));
            headersRow2.Append(headerCell3);

            Cell headerCell4 = new Cell() { CellReference = "C2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell4.Append(new CellValue("Content"));
            headersRow2.Append(headerCell4);

            sheetData.Append(headersRow2);
            // Data starts at row 3 because rows 1 and 2 are the title and headers. The counter
            // also builds each cell reference, so it must advance exactly once per entry.
            int rowCounter = 3;

            foreach (DataLoading.issuesRecommendationsData.IssuesAndRecommendations i in report.IssuesList)
            {
                int numOfRows;
                UInt32Value style;

                // Odd rows get style 2 and even rows style 1, so row 3 starts with style 2 and row
                // 4 uses style 1.
                if (rowCounter % 2 != 0)
                {
                    style = (UInt32Value)2U;
                }
                else
                {
                    style = (UInt32Value)1U;
                }

                Row dataRow = new Row() { StyleIndex = style, Height = 18D, CustomHeight = true, DyDescent = 0.4D };

                // The count cell uses the row style plus 7: index 9 on odd rows and 8 on even
                // rows. The stylesheet must keep those two entries at those positions.
                Cell bodyCell1 = new Cell() { CellReference = "A" + rowCounter.ToString(), StyleIndex = style + 7, DataType = CellValues.Number };
                bodyCell1.Append(new CellValue(i.encounters.ToString()));
                dataRow.Append(bodyCell1);

                Cell bodyCell2 = new Cell() { CellReference = "B" + rowCounter.ToString(), StyleIndex = style, DataType = CellValues.String };
                bodyCell2.Append(new CellValue(i.macroName));
                dataRow.Append(bodyCell2);

                // Line counts for the name and the contents are taken separately and passed to
                // ExcelUtilities.GetLargerSize. The result goes to GetRowHeight with a base of 21,
                // replacing the initial height of 18.
                numOfRows = ExcelUtilities.CalculateRowsWithNewLines(i.macroName);

                Cell bodyCell3 = new Cell() { CellReference = "C" + rowCounter.ToString(), StyleIndex = style, DataType = CellValues.String };
                bodyCell3.Append(new CellValue(i.macroContents));
                dataRow.Append(bodyCell3);

                numOfRows = ExcelUtilities.GetLargerSize(numOfRows, ExcelUtilities.CalculateRowsWithNewLines(i.macroContents));

                dataRow.Height = ExcelUtilities.GetRowHeight(21, numOfRows);

                sheetData.Append(dataRow);

                rowCounter++;
            }

            // After the loop, rowCounter is one past the last data row. Three issues fill rows 3
            // to 5 and give A1:C6; an empty list gives A1:C3.
            SheetDimension sheetDimension = new SheetDimension() { Reference = "A1:C" + rowCounter.ToString() };
            
            worksheet.Append(sheetDimension);

            // views
            SheetViews sheetViews1 = new SheetViews();
            // Uses the same frozen two-row header as the Summary sheet, but this tab is not
            // selected on open.
            SheetView sheetView1 = new SheetView() { TabSelected = false, WorkbookViewId = (UInt32Value)0U };
            Pane pane1 = new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet.Append(sheetViews1);
            worksheet.Append(new SheetFormatProperties() { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            Columns columns1 = new Columns();
            // Column A is 15 wide for the count, B is 40 for the name, and C is 75 for the
            // contents.
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 15D };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 40D };
            Column column3 = new Column() { Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = 75D };

            columns1.Append(column1);
            columns1.Append(column2);
            columns1.Append(column3);

            worksheet.Append(columns1);
            worksheet.Append(sheetData);
            worksheet.Append(mergeCells1);

            worksheet.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart2.Worksheet = worksheet;

        }


        // Generates content of worksheetPart3.
        private void GenerateWorksheetPart3Content(WorksheetPart worksheetPart3)
        {
            // Builds the Recommendations sheet the same way as the Issues sheet, but from
            // RecommendationsList and with only name and contents columns. The title merge is
            // therefore A1:B1 and the dimension ends in column B.
            Worksheet worksheet = new Worksheet();
            worksheet.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            MergeCells mergeCells1 = new MergeCells();
            mergeCells1.Append(new MergeCell() { Reference = "A1:B1" });

            SheetData sheetData = new SheetData();

            Row headersRow = new Row() { StyleIndex = (UInt32Value)3U, Height = 20D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)15U, DataType = CellValues.String };
            headerCell1.Append(new CellValue("RECOMMENDATIONS"));
            headersRow.Append(headerCell1);

            sheetData.Append(headersRow);

            Row headersRow2 = new Row() { StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell2 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell2.Append(new CellValue("Name"));
            headersRow2.Append(headerCell2);

            Cell headerCell3 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell3.Append(new CellValue("Content"));
            headersRow2.Append(headerCell3);

            sheetData.Append(headersRow2);
            int rowCounter = 3;

            // One row per entry starting at row 3, with the same odd/even alternation of styles 2
            // and 1. No cell gets the plus-7 style, because there is no count column.
            foreach (DataLoading.issuesRecommendationsData.IssuesAndRecommendations i in report.RecommendationsList)
            {
                int numOfRows;
                UInt32Value style;

                if (rowCounter % 2 != 0)
                {
                    style = (UInt32Value)2U;
                }
                else
                {
                    style = (UInt32Value)1U;
                }

                Row dataRow = new Row() { StyleIndex = style, Height = 18D, CustomHeight = true, DyDescent = 0.4D };

                Cell bodyCell1 = new Cell() { CellReference = "A" + rowCounter.ToString(), StyleIndex = style, DataType = CellValues.String };
                bodyCell1.Append(new CellValue(i.macroName));
                dataRow.Append(bodyCell1);

                numOfRows = ExcelUtilities.CalculateRowsWithNewLines(i.macroName);

                Cell bodyCell2 = new Cell() { CellReference = "B" + rowCounter.ToString(), StyleIndex = style, DataType = CellValues.String };
                bodyCell2.Append(new CellValue(i.macroContents));
                dataRow.Append(bodyCell2);

                // Row height comes from the line counts of both cells, combined as on the Issues
                // sheet.
                numOfRows = ExcelUtilities.GetLargerSize(numOfRows, ExcelUtilities.CalculateRowsWithNewLines(i.macroContents));

                dataRow.Height = ExcelUtilities.GetRowHeight(21, numOfRows);

                sheetData.Append(dataRow);

                rowCounter++;
            }

            // rowCounter is one past the last data row, so four recommendations give A1:B7.
            SheetDimension sheetDimension = new SheetDimension() { Reference = "A1:B" + rowCounter.ToString() };
            
            worksheet.Append(sheetDimension);

            // views
            SheetViews sheetViews1 = new SheetViews();
            SheetView sheetView1 = new SheetView() { TabSelected = false, WorkbookViewId = (UInt32Value)0U };
            Pane pane1 = new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet.Append(sheetViews1);
            worksheet.Append(new SheetFormatProperties() { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            Columns columns1 = new Columns();
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 40D };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 75D };

            columns1.Append(column1);
            columns1.Append(column2);

            worksheet.Append(columns1);
            worksheet.Append(sheetData);
            worksheet.Append(mergeCells1);

            worksheet.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart3.Worksheet = worksheet;
        }

        /// <summary>
        /// Builds the Other Note Macros sheet from OtherList with the same two-column layout as the
        /// Recommendations sheet. It is called only when IncludeOtherNotes is set, and its part id
        /// rId5 must match the fourth Sheet entry.
        /// </summary>
        private void GenerateWorksheetPart4Content(WorksheetPart worksheetPart4)
        {
            Worksheet worksheet = new Worksheet();
            worksheet.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            MergeCells mergeCells1 = new MergeCells();
            mergeCells1.Append(new MergeCell() { Reference = "A1:B1" });

            SheetData sheetData = new SheetData();

            Row headersRow = new Row() { StyleIndex = (UInt32Value)3U, Height = 20D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)15U, DataType = CellValues.String };
            headerCell1.Append(new CellValue("OTHER NOTE MACROS"));
            headersRow.Append(headerCell1);

            sheetData.Append(headersRow);

            Row headersRow2 = new Row() { StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            Cell headerCell2 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell2.Append(new CellValue("Name"));
            headersRow2.Append(headerCell2);

            Cell headerCell3 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            headerCell3.Append(new CellValue("Content"));
            headersRow2.Append(headerCell3);

            sheetData.Append(headersRow2);
            int rowCounter = 3;

            // Entries fill rows from 3 down, styled 2 on odd rows and 1 on even rows, with heights
            // sized from the line counts of name and contents.
            foreach (DataLoading.issuesRecommendationsData.IssuesAndRecommendations i in report.OtherList)
            {
                int numOfRows;
                UInt32Value style;

                if (rowCounter % 2 != 0)
                {
                    style = (UInt32Value)2U;
                }
                else
                {
                    style = (UInt32Value)1U;
                }

                Row dataRow = new Row() { StyleIndex = style, Height = 18D, CustomHeight = true, DyDescent = 0.4D };

                Cell bodyCell1 = new Cell() { CellReference = "A" + rowCounter.ToString(), StyleIndex = style, DataType = CellValues.String };
                bodyCell1.Append(new CellValue(i.macroName));
                dataRow.Append(bodyCell1);

                numOfRows = ExcelUtilities.CalculateRowsWithNewLines(i.macroName);

                Cell bodyCell2 = new Cell() { CellReference = "B" + rowCounter.ToString(), StyleIndex = style, DataType = CellValues.String };
                bodyCell2.Append(new CellValue(i.macroContents));
                dataRow.Append(bodyCell2);

                numOfRows = ExcelUtilities.GetLargerSize(numOfRows, ExcelUtilities.CalculateRowsWithNewLines(i.macroContents));

                dataRow.Height = ExcelUtilities.GetRowHeight(21, numOfRows);

                sheetData.Append(dataRow);

                rowCounter++;
            }

            // rowCounter is one past the last data row, so a single entry gives A1:B4.
            SheetDimension sheetDimension = new SheetDimension() { Reference = "A1:B" + rowCounter.ToString() };
            
            worksheet.Append(sheetDimension);

            // views
            SheetViews sheetViews1 = new SheetViews();
            SheetView sheetView1 = new SheetView() { TabSelected = false, WorkbookViewId = (UInt32Value)0U };
            Pane pane1 = new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet.Append(sheetViews1);
            worksheet.Append(new SheetFormatProperties() { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            Columns columns1 = new Columns();
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 40D };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 75D };

            columns1.Append(column1);
            columns1.Append(column2);

            worksheet.Append(columns1);
            worksheet.Append(sheetData);
            worksheet.Append(mergeCells1);

            worksheet.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart4.Worksheet = worksheet;
        }

        // Generates content of workbookStylesPart1.
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {   
            // The stylesheet is built by ReportsStyleSheet. Every StyleIndex used in the sheets
            // (0, 1, 2, 3, 4, 8, 9, 12 and 15) is a position in its cell format list, so
            // reordering that list changes how these cells look.
            DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();

            workbookStylesPart1.Stylesheet = stylesheet1;
        }


    }

}
