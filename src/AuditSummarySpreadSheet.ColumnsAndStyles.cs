/*
 * Builds the worksheet's column layout and attaches the report stylesheet for the audit summary
 * spreadsheet. GenerateAllColumns turns an array of per-column character lengths into 31
 * single-column definitions and returns them for the caller to place in a worksheet. Each
 * definition is sized through ExcelUtilities.GetMaxColumnWidth, using one fixed font name and
 * size. GenerateWorkbookStylesPart1Content takes a stylesheet from
 * ReportsStyleSheet.GenerateStyleSheet and sets it as the content of the styles part it is given.
 * Neither method reads or writes fields of the class, so the two can be called in either order.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ReportsGenerator.ExcelReports
{
    public partial class AuditSummarySpreadSheet
    {
        /// <summary>
        /// Generates the column definitions, sizing each column from its maximum character length.
        /// Width and CustomWidth are both set so that Excel honours the column widths.
        /// </summary>
        /// <param name="columnsCharLength">Maximum character length of each of the 31 columns.</param>
        /// <returns>The column definitions for the worksheet.</returns>
        private static Columns GenerateAllColumns(Int32[] columnsCharLength)
        {
            // Columns maps to the cols element of the worksheet XML. The schema places cols before
            // sheetData, so whoever inserts the returned value must put it ahead of the sheet
            // data.
            Columns columns = new Columns();
            // Min and Max are 1-based and equal, so each entry covers exactly one column, while
            // the array index is 0-based: column 1 reads element 0 and column 31 reads element 30.
            // The array needs at least 31 entries or a later read throws IndexOutOfRangeException.
            // A null array throws on this first read, and entries past index 30 are ignored. The
            // font name and size are literals, not read from the stylesheet, so widths stay sized
            // for Gill Sans MT 11 even if the stylesheet's font changes.
            Column column1 = new Column() { Min = 1U, Max = 1U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[0]), CustomWidth = true, BestFit = true };
            Column column2 = new Column() { Min = 2U, Max = 2U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[1]), CustomWidth = true, BestFit = true };
            Column column3 = new Column() { Min = 3U, Max = 3U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[2]), CustomWidth = true, BestFit = true };
            Column column4 = new Column() { Min = 4U, Max = 4U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[3]), CustomWidth = true, BestFit = true };
            Column column5 = new Column() { Min = 5U, Max = 5U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[4]), CustomWidth = true, BestFit = true };
            Column column6 = new Column() { Min = 6U, Max = 6U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[5]), CustomWidth = true, BestFit = true };
            Column column7 = new Column() { Min = 7U, Max = 7U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[6]), CustomWidth = true, BestFit = true };
            // Worked case: if index 7 holds 12, then 12 is passed to GetMaxColumnWidth as the
            // length for column H, which has Min = Max = 8.
            Column column8 = new Column() { Min = 8U, Max = 8U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[7]), CustomWidth = true, BestFit = true };
            Column column9 = new Column() { Min = 9U, Max = 9U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[8]), CustomWidth = true, BestFit = true };
            Column column10 = new Column() { Min = 10U, Max = 10U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[9]), CustomWidth = true, BestFit = true };
            Column column11 = new Column() { Min = 11U, Max = 11U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[10]), CustomWidth = true, BestFit = true };
            Column column12 = new Column() { Min = 12U, Max = 12U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[11]), CustomWidth = true, BestFit = true };
            Column column13 = new Column() { Min = 13U, Max = 13U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[12]), CustomWidth = true, BestFit = true };
            Column column14 = new Column() { Min = 14U, Max = 14U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[13]), CustomWidth = true, BestFit = true };
            Column column15 = new Column() { Min = 15U, Max = 15U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[14]), CustomWidth = true, BestFit = true };
            Column column16 = new Column() { Min = 16U, Max = 16U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[15]), CustomWidth = true, BestFit = true };
            Column column17 = new Column() { Min = 17U, Max = 17U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[16]), CustomWidth = true, BestFit = true };
            Column column18 = new Column() { Min = 18U, Max = 18U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[17]), CustomWidth = true, BestFit = true };
            Column column19 = new Column() { Min = 19U, Max = 19U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[18]), CustomWidth = true, BestFit = true };
            Column column20 = new Column() { Min = 20U, Max = 20U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[19]), CustomWidth = true, BestFit = true };
            Column column21 = new Column() { Min = 21U, Max = 21U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[20]), CustomWidth = true, BestFit = true };
            Column column22 = new Column() { Min = 22U, Max = 22U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[21]), CustomWidth = true, BestFit = true };
            Column column23 = new Column() { Min = 23U, Max = 23U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[22]), CustomWidth = true, BestFit = true };
            Column column24 = new Column() { Min = 24U, Max = 24U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[23]), CustomWidth = true, BestFit = true };
            Column column25 = new Column() { Min = 25U, Max = 25U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[24]), CustomWidth = true, BestFit = true };
            Column column26 = new Column() { Min = 26U, Max = 26U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[25]), CustomWidth = true, BestFit = true };
            Column column27 = new Column() { Min = 27U, Max = 27U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[26]), CustomWidth = true, BestFit = true };
            Column column28 = new Column() { Min = 28U, Max = 28U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[27]), CustomWidth = true, BestFit = true };
            Column column29 = new Column() { Min = 29U, Max = 29U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[28]), CustomWidth = true, BestFit = true };
            Column column30 = new Column() { Min = 30U, Max = 30U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[29]), CustomWidth = true, BestFit = true };
            // This is the last defined column. A report with a 32nd column would get no entry for
            // it, so that column would fall back to the sheet's default width.
            Column column31 = new Column() { Min = 31U, Max = 31U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[30]), CustomWidth = true, BestFit = true };

            // Appending in ascending Min order keeps the col entries sorted and non-overlapping,
            // as spreadsheet readers expect. Reordering these appends, or giving two entries
            // overlapping Min..Max ranges, can make Excel flag the file as needing repair.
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
            columns.Append(column15);
            columns.Append(column16);
            columns.Append(column17);
            columns.Append(column18);
            columns.Append(column19);
            columns.Append(column20);
            columns.Append(column21);
            columns.Append(column22);
            columns.Append(column23);
            columns.Append(column24);
            columns.Append(column25);
            columns.Append(column26);
            columns.Append(column27);
            columns.Append(column28);
            columns.Append(column29);
            columns.Append(column30);
            columns.Append(column31);

            // The returned element is not yet attached to any worksheet; the caller is responsible
            // for adding it.
            return columns;
        }

        /// <summary>
        /// Applies the shared report stylesheet to the workbook styles part.
        /// </summary>
        /// <param name="workbookStylesPart1">The workbook styles part to fill.</param>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            // Cells in the workbook choose their formatting by a style index into the cellXfs list
            // of whatever stylesheet this part holds. Any StyleIndex written to a cell must
            // therefore exist in the stylesheet returned here.
            Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();
            // Setting the part's root element replaces any stylesheet content the part already
            // held. The new content is written out when the package is saved.
            workbookStylesPart1.Stylesheet = stylesheet1;
        }
    }
}
