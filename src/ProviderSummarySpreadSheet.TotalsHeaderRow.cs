/*
 * Builds one header row of column labels for a totals table as an Open XML spreadsheet Row. Every
 * cell shares style index 3 and is stored with the String data type. Columns A through S are
 * always emitted. The two flags decide whether RVU and point headings follow, so the row ends at
 * S, U or W. Cells are appended strictly left to right, because Excel expects the cells of a row
 * in ascending column order.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;

namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderSummarySpreadSheet
    {
        // Generates Row instance.
        private static DocumentFormat.OpenXml.Spreadsheet.Row GenerateTotalsHeaderRow(bool showRVUs, bool showPoints)
        {
            // The row itself also takes style index 3 and a thick bottom edge. CustomHeight = true
            // makes Excel keep the fixed 35-point height instead of autofitting it, which leaves
            // room for the longer labels. No RowIndex is set, so the hard-coded "1" in every cell
            // reference is what places these cells on the first row.
            DocumentFormat.OpenXml.Spreadsheet.Row row1 = new DocumentFormat.OpenXml.Spreadsheet.Row() { StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            // DataType String paired with a CellValue stores the label as inline formula-string
            // text rather than in the shared string table, so no shared string part is needed for
            // these headings.
            DocumentFormat.OpenXml.Spreadsheet.Cell cell17 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "A1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell17.Append(new CellValue("Total Visits"));

            row1.Append(cell17);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell18 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "B1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell18.Append(new CellValue("Accurately Coded*"));

            row1.Append(cell18);

            // C1 gets no value but keeps style 3, so the header styling and bottom edge run
            // unbroken across the column. The blank cells E1, G1, I1, L1, N1, Q1 and S1 below
            // follow the same pattern.
            DocumentFormat.OpenXml.Spreadsheet.Cell cell19 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "C1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell19);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell21 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "D1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell21.Append(new CellValue("Under Coded/Billed*"));

            row1.Append(cell21);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell22 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "E1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell22);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell25 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "F1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell25.Append(new CellValue("Over Coded/Billed*"));

            row1.Append(cell25);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell27 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "G1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell27);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell28 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "H1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell28.Append(new CellValue("Wrong Category (WC)*"));

            row1.Append(cell28);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell30 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "I1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell30);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell31 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "J1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            // From J onward the labels come in groups of a total followed by correct and incorrect
            // counts. Those groups do not use the strict label-then-blank alternation of B through
            // H: J and K are adjacent labels, and so are O and P.
            cell31.Append(new CellValue("Total Diagnosis"));

            row1.Append(cell31);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell32 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "K1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell32.Append(new CellValue("Diagnosis Correct"));

            row1.Append(cell32);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell33 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "L1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell33);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell35 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "M1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell35.Append(new CellValue("Diagnosis Incorrect"));

            row1.Append(cell35);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell37 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "N1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell37);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell38 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "O1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell38.Append(new CellValue("Total Procedures"));

            row1.Append(cell38);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell40 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "P1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell40.Append(new CellValue("Procedures Correct"));

            row1.Append(cell40);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell41 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "Q1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell41);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell42 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "R1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell42.Append(new CellValue("Procedures Incorrect"));

            row1.Append(cell42);

            DocumentFormat.OpenXml.Spreadsheet.Cell cell44 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "S1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            // S1 is the last column emitted unconditionally. With both flags false the method
            // returns 19 cells, A1 through S1.
            row1.Append(cell44);

            // The RVU columns, when present, take T and U, which pushes any points heading two
            // columns right. The optional headings therefore never share a column letter.
            if (showRVUs)
            {
                DocumentFormat.OpenXml.Spreadsheet.Cell cell45 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "T1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell45.Append(new CellValue("Provider RVUs"));

                row1.Append(cell45);

                DocumentFormat.OpenXml.Spreadsheet.Cell cell46 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "U1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell46.Append(new CellValue("Reviewer RVUs"));

                row1.Append(cell46);

                // Points are only checked inside the RVU branch here; the else-if below covers
                // points without RVUs. Both flags true gives 23 cells ending at W1.
                if (showPoints)
                {
                    DocumentFormat.OpenXml.Spreadsheet.Cell cell48 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "V1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                    cell48.Append(new CellValue("Total Points"));

                    row1.Append(cell48);

                    // W1 is a styled blank after "Total Points", matching the label-then-blank
                    // spacing used earlier in the row.
                    DocumentFormat.OpenXml.Spreadsheet.Cell cell50 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "W1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

                    row1.Append(cell50);
                }
            }
            else if (showPoints)
            {
                // Without RVUs, "Total Points" moves left into T1, the column "Provider RVUs"
                // would otherwise use. Any code that reads these columns must apply the same flag
                // logic to find it.
                DocumentFormat.OpenXml.Spreadsheet.Cell cell47 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "T1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell47.Append(new CellValue("Total Points"));

                row1.Append(cell47);

                // U1 is the styled blank after the points heading, so points without RVUs yields
                // 21 cells. That is the same count as RVUs without points, but the labels in T and
                // U differ.
                DocumentFormat.OpenXml.Spreadsheet.Cell cell49 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "U1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

                row1.Append(cell49);
            }

            // The row is returned detached; the caller must append it to sheet data for it to
            // appear in the workbook.
            return row1;
        }
    }
}
