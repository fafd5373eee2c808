/*
 * Appends the summary section of an audit summary sheet: a blank spacer row, a "Summary Comments:"
 * label, the report's summary text and a fixed footnote. Each row is appended in order and
 * rowIndex is raised after each one, so on entry it must hold the number of the next row, and on
 * return it has grown by four. Merged ranges are not applied here; each is added to the caller's
 * MergePairs list as a start and end cell reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;

namespace ReportsGenerator.ExcelReports
{
    public partial class AuditSummarySpreadSheet
    {
        /// <summary>
        /// AddSummaryBlock takes the comment text from this instance's summaryComments.
        /// </summary>
        private auditSummaryData report = new auditSummaryData();
        private ColumnLetterLookup ColumnLetters = new ColumnLetterLookup();

        private void AddSummaryBlock(SheetData sheetData1, List<Tuple<string, string>> MergePairs, ref int rowIndex)
        {
            // Rows carry no RowIndex, so cell references built from rowIndex stay correct only
            // while every appended row is counted.
            sheetData1.Append(new Row() { StyleIndex = 0, Height = 15 });
            rowIndex++;

            #region Row with Summary

            Row row = new Row() { StyleIndex = 15, Height = 30, CustomHeight = true, ThickBot = true, DyDescent = .40 };

            Cell cell = new Cell()
            {
                CellReference = $"A{rowIndex}",
                StyleIndex = 15,
                DataType = CellValues.String,
            };

            // The label spans columns A to B, while the rows below span A to K.
            MergePairs.Add(new Tuple<string, string>($"A{rowIndex}", $"B{rowIndex}"));
            cell.Append(new CellValue("Summary Comments:"));
            row.Append(cell);

            sheetData1.Append(row);

            rowIndex++;

            #endregion

            #region Summary

            Row row2 = new Row() { StyleIndex = 4, Height = 20, CustomHeight = true, ThickBot = false, DyDescent = .40 };
            MergePairs.Add(new Tuple<string, string>($"A{rowIndex}", $"K{rowIndex}"));
            string summaryComments = report.summaryComments;
            Cell cellSummary = new Cell()
            {
                CellReference = $"A{rowIndex}",
                StyleIndex = 0,
                DataType = CellValues.String,
            };
            cellSummary.Append(new CellValue(summaryComments));
            row2.Append(cellSummary);

            // The height grows with the line count CalculateRowsWithNewLines reports for the text,
            // replacing the 20 set when the row was built.
            var rowHeight = ExcelUtilities.GetRowHeight(30, ExcelUtilities.CalculateRowsWithNewLines(summaryComments, 500));
            row2.Height = rowHeight;
            sheetData1.Append(row2);

            rowIndex++;

            #endregion

            #region Merge separat

            MergePairs.Add(new Tuple<string, string>($"A{rowIndex}", $"K{rowIndex}"));

            Row row3 = new Row() { StyleIndex = 4, Height = 15, CustomHeight = true, ThickBot = false, DyDescent = .40 };
            Cell cell3 = new Cell()
            {
                CellReference = $"A{rowIndex}",
                StyleIndex = 4,
                DataType = CellValues.String,
            };
            cell3.Append(new CellValue("*Combined number of Accurately, Under, Over, and WC can exceed number of Total Visits. WC may also be counted as Under or Over Coded."));
            row3.Append(cell3);

            sheetData1.Append(row3);

            rowIndex++;
            #endregion
        }

    }
}
