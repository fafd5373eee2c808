using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;

namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderSummarySpreadSheet
    {
        providerSummaryData report = new providerSummaryData();
        /// <summary>
        /// Sets widths for columns 1 to 12 from the measured character lengths. The array needs at
        /// least 12 entries, or the indexing throws IndexOutOfRangeException. Each width is
        /// measured for 11pt Gill Sans MT, so it only matches if the style sheet uses that font.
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
            // Columns must be appended in ascending Min order; Excel may reject out-of-order or
            // overlapping column ranges.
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
        /// The StyleIndex values used for cells, such as 3 for these headers, are positions in this
        /// style sheet. Changing its order changes how every report cell is formatted.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();
            workbookStylesPart1.Stylesheet = stylesheet1;
        }
        /// <summary>
        /// Writes four two-column merged headers into row 2, straight after the cells already in
        /// headerRow, so the caller must pass the row-2 header row. After this call the row holds 8
        /// more cells.
        /// </summary>
        private static void AddDiagnosesProceduresHeaders(Row headerRow,MergeCells allMergedCells)
        {        
            // Each new cell's column letter comes from the cells already in the row: the letter is
            // 'A' (65) plus the count, so 4 existing cells put "Diagnosis Correct" in E2. Only
            // single letters are built, so this needs the row to end before column Z (at most 18
            // cells before this call).
            int counter = headerRow.Count();
            Cell cell1 = new Cell
            {
                CellReference = (char)(counter + 65) + "2",
                StyleIndex = 3U,
                DataType = CellValues.String,
                CellValue = new CellValue("Diagnosis Correct")
            };
            headerRow.Append(cell1);
            // Each label spans two columns. The merge reference names this column and the next
            // one, for example "E2:F2". The blank cell appended right after fills that second
            // column, which keeps the row's cells in column order.
            allMergedCells.Append(new MergeCell() { Reference = (char)(counter + 65) + "2:" + (char)(counter + 65 + 1) + "2" });
            counter = counter + 1;
            // This empty cell carries the same style as the label, so the merged area's border and
            // fill reach across both columns.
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

            // Here the merge is added before the label cell is appended. Its range still starts at
            // the label's column, because counter has not moved yet.
            allMergedCells.Append(new MergeCell(){Reference = (char)(counter + 65) + "2:" + (char)(counter + 65 + 1) + "2"});
            headerRow.Append(cell4);
            counter = counter + 1;

            // cell5 is the blank second half of the "Procedures incorrect" merge. It has no value,
            // only the header style.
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
