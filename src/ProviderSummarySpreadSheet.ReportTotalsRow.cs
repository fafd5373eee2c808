/*
 * Builds one SpreadsheetML row that holds the report-wide totals for the provider summary sheet,
 * reading every value from report.reportData on the shared report instance. Count cells and
 * percentage cells alternate in three blocks: visit coding in A–I, diagnosis in J–N and procedures
 * in O–S. Percentages arrive on a 0–100 scale and are divided by 100 before they are written. What
 * follows column S depends on two flags. With work RVU totals on, T and U hold the RVU totals and
 * the points pair moves to V and W; with them off, the points pair sits in T and U.
 */
using System;
using System.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows.Forms;
using System.Windows;
using System.Globalization;
using ReportsGenerator.DataLoading;



namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderSummarySpreadSheet
    {
        /// <summary>
        /// Builds the single totals row at the bottom of the provider summary. rowNumber is used
        /// directly as the row number in every cell reference, so the caller must pass the 1-based
        /// sheet row where the totals belong, not the number of data rows.
        /// </summary>
        private Row GenerateReportTotalsRow(int rowNumber)
        {
            // The row's CustomHeight makes the height of 18 take effect. The row itself has no
            // RowIndex, so its position comes from where the caller inserts it, and that must
            // match rowNumber or the cell references will point at a different row.
            Row containerRow = new Row() { StyleIndex = 8, Height = 18, CustomHeight = true, ThickBot = false, DyDescent = 0.4 };
            // Column A holds the overall visit count. Count cells use StyleIndex 8 and percentage
            // cells use StyleIndex 12. These indices point into the workbook's stylesheet, so they
            // must stay aligned with its entries.
            Cell providerSummaryTotalVisits = new Cell()
            {
                CellReference = "A" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            // CellValue stores the count as text, and DataType Number tells the spreadsheet to
            // read that text as a number rather than as a string.
            providerSummaryTotalVisits.Append(new CellValue(report.reportData.totalVisits.ToString()));
            // Cells are appended in column order A, B, C and onward, because SpreadsheetML expects
            // a row's cells in ascending column order. A new column must be inserted at its place
            // in this sequence, and every later reference must be shifted by one letter to match.
            containerRow.Append(providerSummaryTotalVisits);
            Cell providerSummaryTotalAccurate = new Cell()
            {
                CellReference = "B" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            // Column B holds the accurately coded count and C its percentage. The same
            // count-then-percentage pairing repeats for under-coded (D, E), over-coded (F, G) and
            // wrong-category (H, I).
            providerSummaryTotalAccurate.Append(new CellValue(report.reportData.totalAccuratelyCoded.ToString()));
            containerRow.Append(providerSummaryTotalAccurate);
            Cell providerSummaryPercentAccurateTotal = new Cell()
            {
                CellReference = "C" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            // Dividing by 100 turns 87.5 into 0.875, the fraction that a percent number format
            // displays as 87.5%. InvariantCulture keeps the decimal separator a period, which the
            // file format needs whatever the machine's regional settings are.
            providerSummaryPercentAccurateTotal.Append(new CellValue((report.reportData.percentAccuratelyCoded / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentAccurateTotal);

            Cell providerSummaryTotalUnder = new Cell()
            {
                CellReference = "D" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalUnder.Append(new CellValue(report.reportData.totalUnderCoded.ToString()));
            containerRow.Append(providerSummaryTotalUnder);
            Cell providerSummaryPercentUnderTotal = new Cell()
            {
                CellReference = "E" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentUnderTotal.Append(new CellValue((report.reportData.percentUnderCoded / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentUnderTotal);
            Cell providerSummaryTotalOver = new Cell()
            {
                CellReference = "F" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalOver.Append(new CellValue(report.reportData.totalOverCoded.ToString()));
            containerRow.Append(providerSummaryTotalOver);
            Cell providerSummaryPercentOverTotal = new Cell()
            {
                CellReference = "G" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentOverTotal.Append(new CellValue((report.reportData.percentOverCoded / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentOverTotal);
            Cell providerSummaryTotalWrongCategory = new Cell()
            {
                CellReference = "H" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalWrongCategory.Append(new CellValue(report.reportData.totalWrongCategory.ToString()));
            containerRow.Append(providerSummaryTotalWrongCategory);
            Cell providerSummaryPercentWrongCategoryTotal = new Cell()
            {
                CellReference = "I" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentWrongCategoryTotal.Append(new CellValue((report.reportData.percentWrongCategory / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentWrongCategoryTotal);

            // Diagnosis
            Cell providerSummaryTotalDxAccuracy = new Cell()
            {
                CellReference = "J" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            // The diagnosis block opens in J with a total accuracy value that has no percentage
            // partner. It is followed by the correct pair (K, L) and the incorrect pair (M, N).
            providerSummaryTotalDxAccuracy.Append(new CellValue(report.reportData.totalDiagnosisAccuracy.ToString()));
            containerRow.Append(providerSummaryTotalDxAccuracy);
            Cell providerSummaryTotalDxCorrect = new Cell()
            {
                CellReference = "K" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalDxCorrect.Append(new CellValue(report.reportData.totalDiagnosisCorrect.ToString()));
            containerRow.Append(providerSummaryTotalDxCorrect);
            Cell providerSummaryPercentDxCorrectTotal = new Cell()
            {
                CellReference = "L" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentDxCorrectTotal.Append(new CellValue((report.reportData.percentDiagnosisCorrect /100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentDxCorrectTotal);
            Cell providerSummaryTotalDxIncorrect = new Cell()
            {
                CellReference = "M" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalDxIncorrect.Append(new CellValue(report.reportData.totalDiagnosisIncorrect.ToString()));
            containerRow.Append(providerSummaryTotalDxIncorrect);
            Cell providerSummaryPercentDxIncorrectTotal = new Cell()
            {
                CellReference = "N" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentDxIncorrectTotal.Append(new CellValue((report.reportData.percentDiagnosisIncorrect / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentDxIncorrectTotal);

            // Procedures
            Cell providerSummaryTotalProceduresAccuracy = new Cell()
            {
                CellReference = "O" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            // The procedures block mirrors the diagnosis layout five columns to the right:
            // accuracy in O, correct in P and Q, and incorrect in R and S.
            providerSummaryTotalProceduresAccuracy.Append(new CellValue(report.reportData.totalProcedureAccuracy.ToString()));
            containerRow.Append(providerSummaryTotalProceduresAccuracy);
            Cell providerSummaryTotalProceduresCorrect = new Cell()
            {
                CellReference = "P" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalProceduresCorrect.Append(new CellValue(report.reportData.totalProceduresCorrect.ToString()));
            containerRow.Append(providerSummaryTotalProceduresCorrect);
            Cell providerSummaryPercentProceduresCorrectTotal = new Cell()
            {
                CellReference = "Q" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentProceduresCorrectTotal.Append(new CellValue((report.reportData.percentProceduresCorrect / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentProceduresCorrectTotal);
            Cell providerSummaryTotalProceduresIncorrect = new Cell()
            {
                CellReference = "R" + rowNumber,
                StyleIndex = 8,
                DataType = CellValues.Number
            };
            providerSummaryTotalProceduresIncorrect.Append(new CellValue(report.reportData.totalProceduresIncorrect.ToString()));
            containerRow.Append(providerSummaryTotalProceduresIncorrect);
            Cell providerSummaryPercentProceduresIncorrectTotal = new Cell()
            {
                CellReference = "S" + rowNumber,
                StyleIndex = 12,
                DataType = CellValues.Number
            };
            providerSummaryPercentProceduresIncorrectTotal.Append(new CellValue((report.reportData.percentProceduresIncorrect / 100).ToString(CultureInfo.InvariantCulture)));
            containerRow.Append(providerSummaryPercentProceduresIncorrectTotal);
            // From column T onward the layout depends on two flags. With both on, T and U hold the
            // RVU totals and V and W hold the points. With RVU only, the row ends at U. With
            // points only, the points go in T and U. With both off, the row ends at S.
            if (report.reportData.displayWorkRVUTotals.Value)
            {
                Cell providerSummaryTotalWorkRVU = new Cell()
                {
                    CellReference = "T" + rowNumber,
                    StyleIndex = 8,
                    DataType = CellValues.Number
                };
                // The RVU totals are formatted with InvariantCulture, so any fractional part keeps
                // a period as its decimal separator.
                providerSummaryTotalWorkRVU.Append(new CellValue(report.reportData.providerRVUTotal.ToString(CultureInfo.InvariantCulture)));
                containerRow.Append(providerSummaryTotalWorkRVU);
                Cell providerSummaryTotalUserRVU = new Cell()
                {
                    CellReference = "U" + rowNumber,
                    StyleIndex = 8,
                    DataType = CellValues.Number
                };
                providerSummaryTotalUserRVU.Append(new CellValue(report.reportData.userRVUTotal.ToString(CultureInfo.InvariantCulture)));
                containerRow.Append(providerSummaryTotalUserRVU);
                // The points flag is checked separately inside each branch, so the points pair
                // always lands directly after the last column the RVU choice fills.
                if (report.reportData.displayPoints.Value)
                {
                    Cell providerSummaryTotalPoints = new Cell()
                    {
                        CellReference = "V" + rowNumber,
                        StyleIndex = 8,
                        DataType = CellValues.String
                    };
                    // The points cell holds text, not a number. The achieved and possible totals
                    // are joined with a slash, so 45 of 50 becomes "45/50", which is why DataType
                    // is String here. The spreadsheet will not treat this cell as numeric.
                    providerSummaryTotalPoints.Append(new CellValue(report.reportData.totalPointsAchieved.ToString() + "/" + report.reportData.totalPointsPossible.ToString()));
                    containerRow.Append(providerSummaryTotalPoints);
                    Cell providerSummaryPercentPointsTotal = new Cell()
                    {
                        CellReference = "W" + rowNumber,
                        StyleIndex = 12,
                        DataType = CellValues.Number
                    };
                    // The points percentage follows the same 0–100 to fraction rule as the other
                    // percentage cells, so 90 is written as 0.9.
                    providerSummaryPercentPointsTotal.Append(new CellValue((report.reportData.percentPointsAchieved / 100).ToString(CultureInfo.InvariantCulture)));
                    containerRow.Append(providerSummaryPercentPointsTotal);
                }
            }
            else
            {
                // Without the RVU columns, the points pair moves left into T and U. This leaves no
                // empty columns between the procedures block and the points.
                if (report.reportData.displayPoints.Value)
                {
                    Cell providerSummaryTotalPoints = new Cell()
                    {
                        CellReference = "T" + rowNumber,
                        StyleIndex = 8,
                        DataType = CellValues.String
                    };
                    providerSummaryTotalPoints.Append(new CellValue(report.reportData.totalPointsAchieved.ToString() + "/" + report.reportData.totalPointsPossible.ToString()));
                    containerRow.Append(providerSummaryTotalPoints);
                    Cell providerSummaryPercentPointsTotal = new Cell()
                    {
                        CellReference = "U" + rowNumber,
                        StyleIndex = 12,
                        DataType = CellValues.Number
                    };
                    // This cell matches the one built in the RVU branch except for its column
                    // letter. A change to how points are written must be made in both branches, or
                    // the two layouts will differ.
                    providerSummaryPercentPointsTotal.Append(new CellValue((report.reportData.percentPointsAchieved / 100).ToString(CultureInfo.InvariantCulture)));
                    containerRow.Append(providerSummaryPercentPointsTotal);
                }
                
            }
            // The row is returned unattached; nothing here adds it to a worksheet, so placing it
            // is left to the caller.
            return containerRow;
        }
    }
}
