/*
 * Builds an Open XML workbook file from sheet names and per-sheet builder delegates, and supplies
 * the row, cell, merge, column-width and view helpers those builders call. MakeSpreadsheet creates
 * the workbook, shared string table and styles, then for each builder sets CurrentSheetNumber and
 * fresh per-sheet width and merge collections before invoking it, so every Add helper records
 * against the sheet being built. As cells are added, per-column widths and the longest value in
 * the current row are tallied. FinishSheet turns the widths into column definitions and appends
 * data, merges and page setup, and SetRowHeight consumes and resets the row length.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using XLCellValues = DocumentFormat.OpenXml.Spreadsheet.CellValues;

namespace ReportsGenerator.ExcelReports
{
    public class BaseSpreadsheet
    {
        /// <summary>
        /// Callback that fills one worksheet part; MakeSpreadsheet calls one per sheet, in the same
        /// order as the sheet names.
        /// </summary>
        protected delegate void MakeSheet(WorksheetPart part);
        /// <summary>
        /// Must be assigned before MakeSpreadsheet runs, since the title, header columns,
        /// preferences and summary comments are read from it.
        /// </summary>
        protected BaseReportData baseReportData;
        protected int CurrentSheetNumber = 0;
        /// <summary>
        /// Keyed by sheet number, then zero-based column index; each value is the largest character
        /// length tallied for that column.
        /// </summary>
        protected Dictionary<int, Dictionary<int, int>> columnCharacterLengths = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>
        /// Merge ranges collected per sheet while cells are added; FinishSheet appends them only if
        /// at least one was recorded.
        /// </summary>
        protected Dictionary<int, MergeCells> MergeCellSets = new Dictionary<int, MergeCells>();
        /// <summary>
        /// Holds one-based column numbers covered by merged cells when a caller asks for them to be
        /// tracked; only the static-width layout reads it.
        /// </summary>
        protected Dictionary<int, HashSet<int>> MergeColumns = new Dictionary<int, HashSet<int>>();

        private ExcelUtilities Utilities;
        private SharedStringTable StringTable;

        protected static ColumnLetterLookup ColumnLetters = new ColumnLetterLookup();
        /// <summary>
        /// Longest value length seen in the row being built; 100 is the baseline, so shorter values
        /// never change it, and SetRowHeight resets it afterwards.
        /// </summary>
        protected int CurrentRowMaxLength = 100;

        /// <summary>
        /// Cap on how many columns the summary comment cell is merged across.
        /// </summary>
        private const int DEFAULT_SUMMARY_WIDTH = 10;

        protected void MakeSpreadsheet(string filePath, string[] sheetNames, MakeSheet[] sheetBuilders)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                InitializeSharedStringTable(workbookPart);
                PrepareSheets(workbookPart, sheetNames);
                int sheetNumber = 1;
                foreach (MakeSheet make in sheetBuilders)
                {
                    // Worksheet part ids rId1, rId2, … match the Id values PrepareSheets gave the
                    // Sheet entries, so builder N fills the sheet named by sheetNames[N-1].
                    WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>("rId" + sheetNumber);
                    // Set before the builder runs because AddCell, TallyColumnLength and
                    // AddMergedCell all index the per-sheet dictionaries with CurrentSheetNumber.
                    CurrentSheetNumber = sheetNumber;
                    columnCharacterLengths[sheetNumber] = new Dictionary<int, int>();
                    MergeCellSets[sheetNumber] = new MergeCells();
                    MergeColumns[sheetNumber] = new HashSet<int>();
                    make(worksheetPart);
                    sheetNumber++;
                }
                document.PackageProperties.Creator = "MIBEMEX®";
                document.PackageProperties.Title = baseReportData.reportData.title;
            }
        }

        private void InitializeSharedStringTable(WorkbookPart workbook)
        {
            SharedStringTablePart sstp = workbook.AddNewPart<SharedStringTablePart>();
            this.StringTable = new SharedStringTable();
            sstp.SharedStringTable = StringTable;
            // The utilities object shares this same table, so strings it writes land in the
            // workbook's shared string part.
            Utilities = new ExcelUtilities(StringTable);
        }

        private void PrepareSheets(WorkbookPart part, string[] sheetNames)
        {
            Workbook workbook;
            FileVersion fileVersion;
            WorkbookProperties workbookProperties;
            BookViews bookViews;
            WorkbookView workbookView;
            Sheets sheets;
            CalculationProperties calculationProperties;
            uint sheetNumber;

            // Create a Workbook.
            workbook = new Workbook();
            workbook.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

            // Fixed values written as the workbook's file version metadata.
            fileVersion = new FileVersion { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            workbookProperties = new WorkbookProperties { DefaultThemeVersion = 124226 };

            bookViews = new BookViews();
            workbookView = new WorkbookView { XWindow = 480, YWindow = 120, WindowWidth = 27795, WindowHeight = 12585 };

            bookViews.Append(workbookView);
            sheets = new Sheets();
            sheetNumber = 1u;
            foreach (string name in sheetNames)
            {
                // Sheet ids and relationship ids both count up from 1, in the order of sheetNames.
                Sheet sheet = new Sheet { Name = ExcelUtilities.GetSheetName(name), SheetId = sheetNumber, Id = "rId" + sheetNumber };
                sheets.Append(sheet);
                sheetNumber++;
            }
            calculationProperties = new CalculationProperties { CalculationId = 145621 };

            // Append elements in the order necessary to the workbook
            workbook.Append(fileVersion);
            workbook.Append(workbookProperties);
            workbook.Append(bookViews);
            workbook.Append(sheets);
            workbook.Append(calculationProperties);

            part.Workbook = workbook;

            // After the loop sheetNumber equals the sheet count plus one, so the styles part gets
            // the next free id; with three sheets they use rId1 to rId3 and styles take rId4.
            AddWorkSheetStyles(part, sheetNumber);
        }

        private void AddWorkSheetStyles(WorkbookPart bookPart, uint partNumber)
        {
            WorkbookStylesPart styleSheetPart = bookPart.AddNewPart<WorkbookStylesPart>("rId" + partNumber);
            Stylesheet stylesheet = ReportsStyleSheet.GenerateStyleSheet();
            styleSheetPart.Stylesheet = stylesheet;
        }

        /// <summary>
        /// Column ids with no header text in the lookup are skipped entirely, so the header gets
        /// one cell per recognised id followed by the optional services and notes headers.
        /// </summary>
        protected Row MakeHeaderRow(int rowNumber, bool printServices = false, bool printNotes = false, bool abbreviateNames = false)
        {
            Row headerRow = new Row { StyleIndex = 3, Height = 50, CustomHeight = true, ThickBot = true, DyDescent = 0.4 };
            Dictionary<string, string> dataToColumnName = ReportColumns.GetColumnHeaderText(abbreviateNames);
            int columnIndex = 0;
            // loop, add columns in the specified order
            foreach (string columnId in baseReportData.headerColumns)
            {
                string columnName;
                // try to get column title text from dictionary
                if (dataToColumnName.TryGetValue(columnId, out columnName))
                {
                    // add if found
                    AddCell(headerRow, columnName, ref columnIndex, rowNumber, CellStyleType.Header, XLCellValues.String);
                }
            }
            if (printServices)
            {
                AddCell(headerRow, "Provider Services", ref columnIndex, rowNumber, CellStyleType.Header, XLCellValues.String);
                AddCell(headerRow, "Reviewer Services", ref columnIndex, rowNumber, CellStyleType.Header, XLCellValues.String);
            }
            if (printNotes)
            {
                AddCell(headerRow, "Encounter Notes", ref columnIndex, rowNumber, CellStyleType.Header, XLCellValues.String);
            }
            return headerRow;
        }

        /// <summary>
        /// Unlike MakeHeaderRow, emits a cell for every header column id, leaving it empty when the
        /// visit has no variable for that id.
        /// </summary>
        protected void AddVisitHeaderValueText(Row visitRow, ref int columnIndex, int rowNumber, LoadVisitData visit, UInt32Value styleIndex, bool isBanded = false)
        {
            foreach (string columnId in baseReportData.headerColumns)
            {
                string dataText = string.Empty;
                string idString;
                if(visit.HeaderVariables.TryGetValue(columnId, out idString))
                {
                    dataText = visit.GetHeaderData(idString);
                }
                AddCell(visitRow, dataText, ref columnIndex, rowNumber, CellStyleType.LeftAlign, XLCellValues.String, isBanded);
            }
        }

        /// <summary>
        /// Returns an empty Columns element when nothing was tallied for the current sheet.
        /// </summary>
        protected void AddSheetColumnsWithCharacterLengths(Worksheet sheet, int MinWidth = 15)
        {
            Columns columns = new Columns();
            Dictionary<int, int> CharacterLengths;
            if (columnCharacterLengths.TryGetValue(CurrentSheetNumber, out CharacterLengths) && CharacterLengths.Count > 0)
            {
                // Keys are zero-based column indexes and the loop runs through the largest key,
                // so every tracked column including the last gets a Column entry; gaps below it
                // fall back to MinWidth.
                for (int COLUMN = 0; COLUMN <= CharacterLengths.Keys.Max(); COLUMN++)
                {
                    // Column Min and Max are one-based while the tallied keys are zero-based.
                    UInt32Value columnNumber = (uint)(COLUMN + 1);
                    int TargetWidth;
                    // Missing keys and short values both become MinWidth; with MinWidth 15, a
                    // tallied 8 gives 15 and a tallied 40 stays 40 before conversion.
                    if(!CharacterLengths.TryGetValue(COLUMN, out TargetWidth) || TargetWidth < MinWidth)
                    {
                        TargetWidth = MinWidth;
                    }
                    columns.Append(new Column { Min = columnNumber, Max = columnNumber, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, TargetWidth), CustomWidth = true, BestFit = true });
                }
            }
            sheet.Append(columns);
        }

        /// <summary>
        /// Every column gets width 19 except one-based numbers recorded in MergeColumns, which get
        /// 15; the column count is the largest zero-based tallied index plus one.
        /// </summary>
        protected void AddSheetColumnsWithStaticWidth(Worksheet sheet)
        {
            Columns columns = new Columns();
            Dictionary<int, int> CharacterLengths;
            if (columnCharacterLengths.TryGetValue(CurrentSheetNumber, out CharacterLengths) && CharacterLengths.Count > 0)
            {
                HashSet<int> MergeColumnSet = MergeColumns[CurrentSheetNumber];
                int ColumnCount = CharacterLengths.Keys.Max() + 1;
                for (uint columnNumber = 1u; columnNumber <= ColumnCount; columnNumber++)
                {
                    int targetWidth = 19;
                    if (MergeColumnSet.Contains((int)columnNumber))
                    {
                        targetWidth = 15;
                    }
                    columns.Append(new Column { Min = columnNumber, Max = columnNumber, Width = targetWidth });
                }
            }
            sheet.Append(columns);
        }

        /// <summary>
        /// Same bookkeeping as AddCell, but the text is handed to MakeRtfCell, which reports the
        /// length used for width and row height; 32767 is Excel's per-cell character limit.
        /// </summary>
        public void AddRtfCell(Row row, string rtf, ref int columnIndex, int rowNumber, CellStyleType cellStyle, bool banded = false, bool trackWidth = true)
        {
            string columnReference = ColumnLetters[columnIndex] + rowNumber;
            // Banded styles sit one index above their plain style, so banding adds 1 to the base
            // style.
            Cell newcell = new Cell { CellReference = columnReference, StyleIndex = (uint)cellStyle + (banded ? 1u : 0u)};
            Utilities.MakeRtfCell(newcell, rtf, out int targetCharacterLength, baseReportData.reportPreferences.KeepNoteFormatting, 32767);

            if(trackWidth)
            {
                TallyColumnLength(columnIndex, targetCharacterLength);
            }

            if(targetCharacterLength > CurrentRowMaxLength)
            {
                this.CurrentRowMaxLength = targetCharacterLength;
            }

            row.Append(newcell);

            columnIndex++;
        }

        /// <summary>
        /// A null value still produces a styled cell with no value, which AddMergedCell uses to
        /// fill the rest of a merged range.
        /// </summary>
        public void AddCell(Row row, Object value, ref int columnIndex, int rowNumber, CellStyleType cellStyle, XLCellValues valueType, bool banded = false,
            bool trackWidth = true)
        {
            string columnReference = ColumnLetters[columnIndex] + rowNumber;
            Cell newcell = new Cell { CellReference = columnReference, StyleIndex = (uint)cellStyle + (banded ? 1u : 0u), DataType = valueType };
            if (value != null)
            {
                // Numbers and dates go through the invariant culture so a value like 1234.5 is
                // written as "1234.5" on any machine locale.
                string sValue = value is IFormattable number ? number.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
                int newLen = sValue.Length;
                newcell.Append(new CellValue(sValue));
                if (trackWidth)
                {
                    // Multi-line text is measured by CalculateRowsWithNewLines instead of its raw
                    // length, and that result also feeds the row's maximum length.
                    if (sValue.Contains('\n'))
                    {
                        newLen = TallyColumnLength(columnIndex, ExcelUtilities.CalculateRowsWithNewLines(sValue));
                    }
                    else
                    {
                        newLen = TallyColumnLength(columnIndex, sValue.Length);
                    }
                }
                if(newLen > CurrentRowMaxLength)
                {
                    this.CurrentRowMaxLength = newLen;
                }
            }

            row.Append(newcell);

            columnIndex++;
        }

        /// <summary>
        /// Writes the text into the first cell and MergeColumnCount minus one empty cells after it,
        /// leaving columnIndex just past the merged range.
        /// </summary>
        public void AddMergedCell(Row row, string text, int MergeColumnCount, ref int columnIndex, int rowNumber, CellStyleType cellStyle, XLCellValues valueType, bool banded = false,
            bool trackWidth = true, bool trackMergeColumnForWidth = false)
        {
            if(trackMergeColumnForWidth)
            {
                HashSet<int> mergeColumnSet = MergeColumns[CurrentSheetNumber];
                // Records one-based numbers: from columnIndex 0 with a count of 3, columns 1, 2
                // and 3 are added.
                for (int i = columnIndex + 1; i < columnIndex + MergeColumnCount + 1; i++)
                {
                    mergeColumnSet.Add(i);
                }
            }
            string topLeft = ColumnLetters[columnIndex] + rowNumber; // Save this cell reference from before the add
            AddCell(row, text, ref columnIndex, rowNumber, cellStyle, valueType, banded, trackWidth);
            string bottomRight = null;
            // From columnIndex 0, a count of 3 on row 5 adds fillers at indexes 1 and 2, so the
            // range ends at ColumnLetters[2] + "5".
            for (int i = 1; i < MergeColumnCount; i++)
            {
                bottomRight = ColumnLetters[columnIndex] + rowNumber;
                AddCell(row, null, ref columnIndex, rowNumber, cellStyle, valueType, banded, trackWidth);
            }
            // A count of 1 or less adds no filler cell, so no merge range is recorded.
            if (bottomRight != null)
            {
                MergeCellSets[CurrentSheetNumber].Append(new MergeCell { Reference = topLeft + ":" + bottomRight });
            }
        }

        /// <summary>
        /// Keeps the maximum per column but returns the length passed in: if column 2 holds 12 and
        /// 8 arrives, the stored value stays 12 and 8 is returned.
        /// </summary>
        private int TallyColumnLength(int columnIndex, int newLen)
        {
            int currentLen;
            if (columnCharacterLengths[CurrentSheetNumber].TryGetValue(columnIndex, out currentLen))
            {
                if (currentLen < newLen)
                {
                    columnCharacterLengths[CurrentSheetNumber][columnIndex] = newLen;
                }
            }
            else
            {
                columnCharacterLengths[CurrentSheetNumber][columnIndex] = newLen;
            }
            return newLen;
        }

        /// <summary>
        /// Skipped when nothing was tallied; otherwise the dimension spans A1 to the last tallied
        /// column on row rowCount.
        /// </summary>
        protected void SetSheetDimensions(Worksheet sheet, int rowCount)
        {
            Dictionary<int, int> characterLengths;
            if (columnCharacterLengths.TryGetValue(CurrentSheetNumber, out characterLengths) && characterLengths.Count > 0)
            {
                string lastColumn = ExcelUtilities.GetColumnFromIndex(characterLengths.Keys.Max(), true);
                sheet.Append(new SheetDimension { Reference = "A1:" + lastColumn + rowCount });
            }
        }

        /// <summary>
        /// VerticalSplit maps to ySplit, the frozen row count, and HorizontalSplit to xSplit; the
        /// default -1 leaves only the top row frozen.
        /// </summary>
        protected void SetView(Worksheet sheet, bool isSelected, PaneValues activePane, string TopLeftCell, double verticalSplit = 1, double horizontalSplit = -1)
        {
            SheetViews sheetViews = new SheetViews();
            SheetView sheetView = new SheetView() { TabSelected = isSelected, WorkbookViewId = 0U };
            if (horizontalSplit > 0)
            {
                sheetView.Append(new Pane { VerticalSplit = verticalSplit, HorizontalSplit = horizontalSplit, TopLeftCell = TopLeftCell, ActivePane = activePane, State = PaneStateValues.Frozen });
            }
            else
            {
                sheetView.Append(new Pane { VerticalSplit = verticalSplit, TopLeftCell = TopLeftCell, ActivePane = activePane, State = PaneStateValues.Frozen });
            }
            sheetViews.Append(sheetView);
            sheet.Append(sheetViews);
        }

        /// <summary>
        /// Columns, sheet data, merges, margins and page setup are appended in the order the
        /// worksheet schema requires, so views and dimension must be appended before this call.
        /// </summary>
        protected void FinishSheet(WorksheetPart part, Worksheet sheet, SheetData data, bool isDynamicColumn = true)
        {
            if (isDynamicColumn)
            {
                AddSheetColumnsWithCharacterLengths(sheet, 15);
            }
            else
            {
                AddSheetColumnsWithStaticWidth(sheet);
            }

            sheet.Append(data);

            MergeCells mergeCells;
            if (MergeCellSets.TryGetValue(CurrentSheetNumber,out mergeCells) && mergeCells.Count() > 0)
            {
                sheet.Append(mergeCells);
            }

            sheet.Append(new PageMargins() { Left = 0.25, Right = 0.25, Top = 0.25, Bottom = 0.25, Header = 0, Footer = 0 });
            sheet.Append(new PageSetup() { Orientation = OrientationValues.Landscape });
            part.Worksheet = sheet;
        }

        protected void SetRowHeight(Row row, double defaultHeight)
        {
            // The height grows from defaultHeight with the longest value seen in this row;
            // resetting to 100 keeps the next row from inheriting it.
            row.Height = (DoubleValue)ExcelUtilities.GetRowHeight(defaultHeight, CurrentRowMaxLength);
            CurrentRowMaxLength = 100;
        }

        protected string GetCalculationTypeText()
        {
            // Stays empty when the calculation type has no value, in which case the procedure-only
            // sentence is omitted too.
            string calculationText = "";
            if (baseReportData.reportData.calculationTypeIsEM.HasValue)
            {
                if (baseReportData.reportData.calculationTypeIsEM.Value)
                {
                    calculationText = "Calculations based on E/M Services";
                }
                else
                {
                    calculationText = "Calculations based on Total Services";
                }
                if (baseReportData.reportData.ExcludeProcedureOnly)
                {
                    calculationText += ". Procedure Only visits are excluded from visit accuracy statistics.";
                }
            }
            return calculationText;
        }

        /// <summary>
        /// Declares the prefixes used by attributes such as DyDescent on the rows, which belongs to
        /// the x14ac namespace.
        /// </summary>
        protected void AddContentPartNamespaces(Worksheet sheet)
        {
            sheet.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            sheet.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            sheet.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
        }

        protected void AddGroupHeadingRow(SheetData sheetData, ref int rowNumber, string HeadingName, int ColumnCount)
        {
            int columnIndex = 0;
            // add provider heading row
            Row headerRow = new Row { StyleIndex = 14, Height = 30, CustomHeight = true, ThickBot = true, DyDescent = 0.4 };
            AddMergedCell(headerRow, HeadingName, ColumnCount, ref columnIndex, rowNumber, CellStyleType.ProviderHeaderCell, XLCellValues.String);
            sheetData.Append(headerRow);
            // Advanced so the caller's next row follows the heading.
            rowNumber++;
        }

        protected void AddStandardDataRows(SheetData sheetData, ref int rowNumber, List<LoadVisitData> visits, bool bandRows=false)
        {
            Dictionary<string, string> headerText = ReportColumns.GetColumnHeaderText(false);
            // add a row for every visit
            foreach (LoadVisitData visit in visits)
            {
                // With banding on, odd row numbers get the banded row and cell styles.
                bool isBanded = bandRows ? rowNumber % 2 != 0 : false;
                // Reset before each visit so lengths from the previous row do not affect this
                // row's height.
                CurrentRowMaxLength = 100;
                // expect some header columns to be selected
                if (baseReportData.headerColumns.Count > 0)
                {
                    int columnIndex = 0;
                    Row visitRow = new Row { StyleIndex = (UInt32Value)(isBanded ? 2u : 1u), CustomHeight = true, DyDescent = 0.4};
                    // loop, add columns in the specified order
                    foreach (string columnId in baseReportData.headerColumns)
                    {
                        string idString;
                        // A header column the visit has no variable for gets an empty cell, so
                        // later values stay under their headers.
                        if (visit.HeaderVariables.TryGetValue(columnId, out idString))
                        {
                            string dataText = visit.GetHeaderData(idString);
                            AddCell(visitRow, dataText, ref columnIndex, rowNumber, CellStyleType.LeftAlign, XLCellValues.String, isBanded);
                        }
                        else if (headerText.ContainsKey(columnId))
                        {
                            AddCell(visitRow, string.Empty, ref columnIndex, rowNumber, CellStyleType.LeftAlign, XLCellValues.String, isBanded);
                        }
                    }
                    SetRowHeight(visitRow, 21);
                    sheetData.Append(visitRow);
                    rowNumber++;
                }
            }
        }

        protected void AddSummaryComments(SheetData sheetData, ref int rowNumber, int columnCount = DEFAULT_SUMMARY_WIDTH)
        {
            Row headerRow = new Row { StyleIndex = 15, Height = 30, CustomHeight = true, ThickBot = false, DyDescent = 0.4 };
            int columnIndex = 0;
            // The label is always merged across two columns.
            AddMergedCell(headerRow, "Summary Comments:", 2, ref columnIndex, rowNumber, CellStyleType.BorderlessHeader, XLCellValues.String);
            sheetData.Append(headerRow);
            rowNumber++;
            // The comment merge is capped at ten columns: a columnCount of 6 gives 6 and 14 gives
            // 10.
            int commentWidth = columnCount < DEFAULT_SUMMARY_WIDTH ? columnCount : DEFAULT_SUMMARY_WIDTH;
            Row noteRow = new Row { StyleIndex = 4, Height = 20, CustomHeight = true, ThickBot = false, DyDescent = 0.4 };
            columnIndex = 0;
            string summaryComments = baseReportData.summaryComments;
            // A null summary produces empty merged cells, since AddCell writes no value for null.
            AddMergedCell(noteRow, summaryComments, commentWidth, ref columnIndex, rowNumber, CellStyleType.Default, XLCellValues.String);
            sheetData.Append(noteRow);
            rowNumber++;
        }
    }
}
