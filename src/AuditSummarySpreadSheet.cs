/*
 * Writes a one-sheet Excel workbook that summarizes audit results. CreatePackage stores the data
 * in the shared report field and opens a new package. CreateParts then adds the workbook, styles
 * and worksheet parts and sets the document title. The worksheet generator builds a header row
 * whose optional column groups depend on flags in report.reportData, then a grand-total row, then
 * detail rows per office, per provider or per office and provider through AddStatRow, then a block
 * from AddSummaryBlock. A running column index and a row counter place each cell built here, and
 * header cell pairs are collected as merge ranges that are written after the sheet data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportsGenerator.DataLoading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows.Forms;
using System.Globalization;

namespace ReportsGenerator.ExcelReports
{
    public partial class AuditSummarySpreadSheet
    {
        /// <summary>
        /// Public entry point for this class; the other methods here are private and are reached
        /// through CreateParts from this call, so report is always set before any of them read it.
        /// </summary>
        public void CreatePackage(string filePath, auditSummaryData data)
        {
            // The report data is kept in a field so the generator methods can read it. This must
            // be set before CreateParts runs, because the field's default has unset flags.
            report = data;
            // SpreadsheetDocument.Create starts a new workbook package at filePath. Disposing it
            // at the end of the using block writes the parts and closes the file, so the file is
            // only complete once the block exits.
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                // All parts must be generated inside the using block, because the package cannot
                // be changed after it has been disposed.
                CreateParts(package);
            }
        }

        // Adds child parts and generates content of the specified part.
        private void CreateParts(SpreadsheetDocument document)
        {
            // The worksheet part's relationship id must match the Sheet.Id "rId2" set in
            // GenerateWorkbookPart1Content.
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            // The workbook XML names relationship id rId2 before that part exists; this works
            // because relationship ids are only resolved when the package is saved.
            GenerateWorkbookPart1Content(workbookPart1);

            // The StyleIndex values used on cells in the worksheet (1, 3, 4, 8 and 12) are
            // positions in the cell formats of this styles part, so the two must be changed
            // together.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            WorksheetPart worksheetPart2 = workbookPart1.AddNewPart<WorksheetPart>("rId2");
            GenerateWorksheetPart2Content(worksheetPart2);

            // A fixed creator string goes into the package core properties, and the report title
            // becomes the document title shown in the file properties.
            document.PackageProperties.Creator = "MIBEMEX®";
            // The same title also supplies the sheet name in GenerateWorkbookPart1Content, so both
            // come from one value.
            document.PackageProperties.Title = report.reportData.title;
        }

        // Generates content of workbookPart1.
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            Workbook workbook1 = new Workbook();
            // The r prefix is needed because Sheet.Id is written as the r:id attribute in the
            // relationships namespace.
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            Sheets sheets1 = new Sheets();
            // Excel sheet names must be at most 31 characters and must not contain characters such
            // as : \ / ? * [ ], so the title is made to keep those rules.
            Sheet sheet1 = new Sheet() { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = "rId2" };
            // SheetId must be unique within the workbook; this is the only sheet, so 1 is used.
            sheets1.Append(sheet1);

            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };

            // The SpreadsheetML schema fixes the order of workbook children (fileVersion,
            // workbookPr, bookViews, sheets, calcPr), so these appends must keep this order or
            // Excel treats the file as damaged.
            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            // Setting Workbook attaches the root element to the part, and it is written out when
            // the package is disposed.
            workbookPart1.Workbook = workbook1;
        }

        // Generates content of auditSummaryWorksheetPart2.
        private void GenerateWorksheetPart2Content(WorksheetPart worksheetPart1)
        {
            // list of tuples to hold which cells we're merged cells.
            System.Collections.Generic.List<Tuple<string, string>> mergedCellsTuple = new System.Collections.Generic.List<Tuple<string, string>>();
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            // This element is filled only at the end from mergedCellsTuple, because the schema
            // places mergeCells after sheetData.
            MergeCells mergeCells1 = new MergeCells();
            // Any value of finErrror other than "N", including null, selects the gross variant;
            // the same flag chooses the header text and the value passed to
            // GetFinancialErrorExcel, so the label and the number always agree.
            bool usingNetError = report.reportData.finErrror == "N"; // used in the header.
            // Both widths start at 19 and go to AddStatRow by ref; whatever values they hold after
            // the detail rows are written become the widths of the office and provider columns.
            int maxWidthOffice = 19;
            int maxWidthProvider = 19;
            int autoColumnWidth = 15; // width for normal columns.
            // Column letters for the RVU and points groups, recorded while the header is built and
            // reused for the total row so its cells fall under the matching headers; they stay
            // null when their flag is off and are then not read here.
            string columnRVU = null;
            string columnUserRVU = null;
            string columnPoints = null;
            string columnPointsPercent = null;

            // These flags decide which columns exist in the header, the total row and the column
            // widths, so all three sections must test the same flags in the same order to keep the
            // columns lined up.
            bool displayPointTotals = report.reportData.displayAuditPointTotals.Value;
            bool displayRVUTotals = report.reportData.displayWorkRVUTotals.Value;
            bool byOffice = report.reportData.byOffice.Value;
            bool byProvider = report.reportData.byProvider.Value;

            // numRows is the 1-based Excel row number of the row being built, and after each
            // append it is the next free row; columnIndex is the 0-based position in ColumnLetters
            // for the next cell of the current row.
            var numRows = 1;
            var columnIndex = 0;

            SheetData sheetData1 = new SheetData();
            // CustomHeight must be true for the height of 35 to be used instead of an automatic
            // row height.
            Row table2HeaderRow1 = new Row() { StyleIndex = 3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
            // add header to the mix.
            if (byOffice)
            {
                // Office and Provider lead the row when enabled, so each enabled flag shifts the
                // later headers right by one; with both on, Total Visits sits at index 2, and with
                // neither it sits at index 0.
                table2HeaderRow1.Append(new Cell(new CellValue("Office"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
            }
            if (byProvider)
            {
                table2HeaderRow1.Append(new Cell(new CellValue("Provider"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
            }
            table2HeaderRow1.Append(new Cell(new CellValue("Total Visits"))
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            columnIndex++;
            table2HeaderRow1.Append(new Cell(new CellValue("Total Billed"))
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            columnIndex++;
            table2HeaderRow1.Append(new Cell(new CellValue("*Accurately Coded"))
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            columnIndex++;
            // Blank companion cell for a merge: the range pairs the previous index with this one
            // in row 1, so "*Accurately Coded" spans the count column and the percent column
            // written under it in the total row. With both grouping flags on, these are indexes 4
            // and 5.
            table2HeaderRow1.Append(new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            // Each tuple holds the two ends of a range; the ends are joined with a colon when
            // MergeCells is written at the end.
            mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
            columnIndex++;
            // Under, over and wrong category follow the same pattern of a text cell, a blank cell
            // and a merge pair, so each of these groups takes two columns.
            table2HeaderRow1.Append(new Cell(new CellValue("*Under Coded"))
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            columnIndex++;
            table2HeaderRow1.Append(new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
            columnIndex++;
            table2HeaderRow1.Append(new Cell(new CellValue("*Over Coded"))
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            columnIndex++;
            table2HeaderRow1.Append(new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
            columnIndex++;
            table2HeaderRow1.Append(new Cell(new CellValue("*Wrong Category (WC)"))
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            columnIndex++;
            table2HeaderRow1.Append(new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            });
            mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
            columnIndex++;
            // The financial error header is a single unmerged column, matching the single value
            // cell in the total row.
            var cell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 3U,
                DataType = CellValues.String
            };
            if (usingNetError)
                cell.Append(new CellValue("Net Financial Error"));
            else
                cell.Append(new CellValue("Gross Financial Error"));

            table2HeaderRow1.Append(cell);
            columnIndex++;
            if (displayRVUTotals)
            {
                // optional 2 cells for RVU totals if displayRVUTotals is set.
                columnRVU = ColumnLetters[columnIndex];
                var cell2 = new Cell()
                {
                    CellReference = columnRVU + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                };
                // The two RVU headers are separate cells and are not merged, unlike the points
                // pair below.
                cell2.Append(new CellValue("Provider RVUs"));
                table2HeaderRow1.Append(cell2);
                columnIndex++;
                columnUserRVU = ColumnLetters[columnIndex];
                var cell3 = new Cell()
                {
                    CellReference = columnUserRVU + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                };
                cell3.Append(new CellValue("User RVUs"));
                table2HeaderRow1.Append(cell3);
                columnIndex++;
            }
            if (displayPointTotals)
            {
                // The points header spans two columns through the blank cell5 and a merge; the
                // total row puts the point fraction text in the first column and the percentage in
                // the second.
                columnPoints = ColumnLetters[columnIndex];
                var cell4 = new Cell()
                {
                    CellReference = columnPoints + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                };
                cell4.Append(new CellValue("Points"));
                table2HeaderRow1.Append(cell4);
                columnIndex++;
                columnPointsPercent = ColumnLetters[columnIndex];
                var cell5 = new Cell()
                {
                    CellReference = columnPointsPercent + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                };
                table2HeaderRow1.Append(cell5);
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
            }
            // if report.IncludeAdditiionalStatistics is on add in more columns.
            if (report.reportData.IncludeAdditionalStatistics)
            {
                // total diagnoses
                table2HeaderRow1.Append(new Cell(new CellValue("Total Diagnoses"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                // The additional statistics add ten columns: for diagnoses and then procedures,
                // one total column plus correct and incorrect headers that are each merged over a
                // count column and a percent column (1 + 2 + 2 = 5 per group).
                columnIndex++;
                // correct Diagnoses
                table2HeaderRow1.Append(new Cell(new CellValue("Diagnoses Correct"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                table2HeaderRow1.Append(new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
                // incorrect diagnoses
                table2HeaderRow1.Append(new Cell(new CellValue("Diagnoses Incorrect"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                table2HeaderRow1.Append(new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
                // total procedures
                table2HeaderRow1.Append(new Cell(new CellValue("Total Procedures"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                // correct Procedures
                table2HeaderRow1.Append(new Cell(new CellValue("Procedures Correct"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                table2HeaderRow1.Append(new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
                // incorrect procedures
                table2HeaderRow1.Append(new Cell(new CellValue("Procedures Incorrect"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                table2HeaderRow1.Append(new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
            }
            // The modifier group adds five columns in the same total, correct and incorrect shape.
            if (report.reportData.ShowModStats)
            {
                // total modifiers
                table2HeaderRow1.Append(new Cell(new CellValue("Total Modifiers"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                // correct modifiers
                table2HeaderRow1.Append(new Cell(new CellValue("Modifiers Correct"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                table2HeaderRow1.Append(new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
                // incorrect modifiers
                table2HeaderRow1.Append(new Cell(new CellValue("Modifiers Incorrect"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                columnIndex++;
                table2HeaderRow1.Append(new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 3U,
                    DataType = CellValues.String
                });
                mergedCellsTuple.Add(new Tuple<string, string>(ColumnLetters[columnIndex - 1] + numRows.ToString(), ColumnLetters[columnIndex] + numRows.ToString()));
                columnIndex++;
            }
            // columnIndex is now one past the last header cell; for example, with both grouping
            // flags on and no optional groups there are 13 header cells at indexes 0 to 12, so
            // lastColumn is ColumnLetters[12]. It sets the right edge of the sheet dimension.
            var lastColumn = ColumnLetters[columnIndex - 1];

            sheetData1.Append(table2HeaderRow1);
            numRows++;
            // Resetting the index makes the total row start again at the first column, directly
            // under the header.
            columnIndex = 0;

            // change height back on normal rows.
            Row row = new Row() { StyleIndex = (UInt32Value)1U, Height = 20D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
            // The grouping columns of the total row hold labels instead of a name.
            if (byOffice)
            {
                row.Append(new Cell(new CellValue("All Offices"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 1U,
                    DataType = CellValues.String
                });
                columnIndex++;
            }
            if (byProvider)
            {
                row.Append(new Cell(new CellValue("All Providers"))
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 1U,
                    DataType = CellValues.String
                });
                columnIndex++;
            }

            // The grand total supplies the main audit counts through AuditSummaryStats, and the
            // diagnosis, procedure and modifier counts directly.
            ReportsGenerator.DataLoading.AuditSummaryStatistics totalStats = report.GrandTotal.AuditSummaryStats;
            ReportsGenerator.DataLoading.clsReportTotals totalOverall = report.GrandTotal;

            // In the data rows, counts use style 8, the billed amount style 4, and percentages and
            // the financial error style 12.
            Cell visitsCountCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            visitsCountCell.Append(new CellValue(totalStats.VisitCount.ToString()));
            row.Append(visitsCountCell);
            columnIndex++;

            Cell totalBilledCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 4U,
                DataType = CellValues.Number
            };
            // Fractional values are formatted with InvariantCulture because cell value text must
            // use a period as the decimal separator; a culture that uses a comma would write text
            // that Excel cannot read as a number.
            totalBilledCell.Append(new CellValue(totalStats.TotalBilled.ToString(CultureInfo.InvariantCulture)));
            row.Append(totalBilledCell);
            columnIndex++;

            Cell accurateCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            accurateCell.Append(new CellValue(totalStats.EMAccurate.ToString()));
            row.Append(accurateCell);
            columnIndex++;
            // This percent cell fills the second column of the merged "*Accurately Coded" header,
            // so the count-then-percent order must stay as it is to match the header.
            Cell accuratePercentCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            accuratePercentCell.Append(new CellValue(totalStats.EMAccuratePercentExcel.ToString(CultureInfo.InvariantCulture)));
            row.Append(accuratePercentCell);
            columnIndex++;

            Cell undercodeCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            undercodeCell.Append(new CellValue(totalStats.UnderCoded.ToString()));
            row.Append(undercodeCell);
            columnIndex++;
            Cell undercodePercentCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            undercodePercentCell.Append(new CellValue(totalStats.UnderCodedPercentExcel.ToString(CultureInfo.InvariantCulture)));
            row.Append(undercodePercentCell);
            columnIndex++;

            Cell overCodeCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            overCodeCell.Append(new CellValue(totalStats.OverCoded.ToString()));
            row.Append(overCodeCell);
            columnIndex++;
            Cell overCodePercentCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            overCodePercentCell.Append(new CellValue(totalStats.OverCodedPercentExcel.ToString(CultureInfo.InvariantCulture)));
            row.Append(overCodePercentCell);
            columnIndex++;

            Cell wrongCategoryCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 8U,
                DataType = CellValues.Number
            };
            wrongCategoryCell.Append(new CellValue(totalStats.WrongCategory.ToString()));
            row.Append(wrongCategoryCell);
            columnIndex++;
            Cell wrongCategoryPercentCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            wrongCategoryPercentCell.Append(new CellValue(totalStats.WrongCategoryPercentExcel.ToString(CultureInfo.InvariantCulture)));
            row.Append(wrongCategoryPercentCell);
            columnIndex++;

            Cell financialErrorCell = new Cell()
            {
                CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                StyleIndex = 12U,
                DataType = CellValues.Number
            };
            // Passing usingNetError keeps this value in step with the Net or Gross label chosen
            // for the header.
            financialErrorCell.Append(new CellValue(totalStats.GetFinancialErrorExcel(usingNetError).ToString(CultureInfo.InvariantCulture))); // decimal as percentage
            row.Append(financialErrorCell);
            columnIndex++;
            // The RVU and points cells take the letters recorded in the header pass, and
            // columnIndex is still advanced so that the additional statistics cells after them
            // land on the right columns.
            if (displayRVUTotals)
            {
                Cell RVUCell = new Cell()
                {
                    CellReference = columnRVU + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                RVUCell.Append(new CellValue(totalStats.ProviderRVU.ToString(CultureInfo.InvariantCulture)));
                row.Append(RVUCell);
                columnIndex++;
                Cell UserRVUCell = new Cell()
                {
                    CellReference = columnUserRVU + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                UserRVUCell.Append(new CellValue(totalStats.UserRVU.ToString(CultureInfo.InvariantCulture)));
                row.Append(UserRVUCell);
                columnIndex++;
            }
            if (displayPointTotals)
            {
                // The point fraction is appended as given and typed as a string, so Excel shows it
                // as text; the percentage next to it stays numeric.
                Cell AuditPointsCell = new Cell()
                {
                    CellReference = columnPoints + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.String
                };
                AuditPointsCell.Append(new CellValue(totalStats.ProviderPointFraction));
                row.Append(AuditPointsCell);
                columnIndex++;
                Cell AuditProviderPointsCell = new Cell()
                {
                    CellReference = columnPointsPercent + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                AuditProviderPointsCell.Append(new CellValue(totalStats.ProviderPointPercent.ToString(CultureInfo.InvariantCulture)));
                row.Append(AuditProviderPointsCell);
                columnIndex++;

            } 
            // add count Stats columns
            if (report.reportData.IncludeAdditionalStatistics)
            {
                // total dx
                Cell totalDxCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                // The values follow the header order exactly: a total, then a correct count and
                // percent, then an incorrect count and percent, first for diagnoses and then for
                // procedures.
                totalDxCell.Append(new CellValue(totalOverall.DxStats.Total.ToString()));
                row.Append(totalDxCell);
                columnIndex++;
                // correct Dx
                Cell CorrectDxCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                CorrectDxCell.Append(new CellValue(totalOverall.DxStats.Correct.ToString()));
                row.Append(CorrectDxCell);
                columnIndex++;
                Cell CorrectDxPercentCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                CorrectDxPercentCell.Append(new CellValue(totalOverall.DxStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture)));
                row.Append(CorrectDxPercentCell);
                columnIndex++;
                // incorrect Dx
                Cell incorrectDxCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                incorrectDxCell.Append(new CellValue(totalOverall.DxStats.Incorrect.ToString()));
                row.Append(incorrectDxCell);
                columnIndex++;
                Cell incorrectDxPercentCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                incorrectDxPercentCell.Append(new CellValue(totalOverall.DxStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture)));
                row.Append(incorrectDxPercentCell);
                columnIndex++;
                // total Procedures
                Cell totalProceduresCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                totalProceduresCell.Append(new CellValue(totalOverall.ProcedureStats.Total.ToString()));
                row.Append(totalProceduresCell);
                columnIndex++;
                // correct Procedures
                Cell CorrectProceduresCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                CorrectProceduresCell.Append(new CellValue(totalOverall.ProcedureStats.Correct.ToString()));
                row.Append(CorrectProceduresCell);
                columnIndex++;
                Cell CorrectProceduresPercentCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                CorrectProceduresPercentCell.Append(new CellValue(totalOverall.ProcedureStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture)));
                row.Append(CorrectProceduresPercentCell);
                columnIndex++;
                // incorrect Procedures
                Cell incorrectProceduresCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                incorrectProceduresCell.Append(new CellValue(totalOverall.ProcedureStats.Incorrect.ToString()));
                row.Append(incorrectProceduresCell);
                columnIndex++;
                Cell incorrectProceduresPercentCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                incorrectProceduresPercentCell.Append(new CellValue(totalOverall.ProcedureStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture)));
                row.Append(incorrectProceduresPercentCell);
                columnIndex++;

            }
            // Modifier values use the same five-cell layout as the diagnosis and procedure groups.
            if (report.reportData.ShowModStats)
            {
                // total modifiers
                Cell totalModsCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                totalModsCell.Append(new CellValue(totalOverall.ModStats.Total.ToString()));
                row.Append(totalModsCell);
                columnIndex++;
                // correct modifiers
                Cell CorrectModsCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                CorrectModsCell.Append(new CellValue(totalOverall.ModStats.Correct.ToString()));
                row.Append(CorrectModsCell);
                columnIndex++;
                Cell CorrectModsPercentCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                CorrectModsPercentCell.Append(new CellValue(totalOverall.ModStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture)));
                row.Append(CorrectModsPercentCell);
                columnIndex++;
                // incorrect modifiers
                Cell incorrectModsCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 8U,
                    DataType = CellValues.Number
                };
                incorrectModsCell.Append(new CellValue(totalOverall.ModStats.Incorrect.ToString()));
                row.Append(incorrectModsCell);
                columnIndex++;
                Cell incorrectModsPercentCell = new Cell()
                {
                    CellReference = ColumnLetters[columnIndex] + numRows.ToString(),
                    StyleIndex = 12U,
                    DataType = CellValues.Number
                };
                incorrectModsPercentCell.Append(new CellValue(totalOverall.ModStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture)));
                row.Append(incorrectModsPercentCell);
                columnIndex++;

            }

            // After the header and the total row, numRows is 3, so detail rows start on row 3.
            sheetData1.Append(row);
            numRows++;

            // build rows.

            if (byProvider && byOffice)
            {
                // sort offices alphabetical
                foreach (OfficeInformation.officeData office in report.officeData.dictOffices.Values.OrderBy(x => x.name))
                {
                    // Offices come in name order; OrderBy on strings uses the default comparer,
                    // which follows the current culture.
                    String officeName = office.name;
                    // need to sort providers
                    Dictionary<string, auditSummaryData.auditSummaryProviderClass> officeProviderDict = new Dictionary<string, auditSummaryData.auditSummaryProviderClass>();
                    // Providers are keyed by name, with null or empty names grouped under "(No
                    // Provider)"; the dictionary lets them be sorted by key afterwards and keeps
                    // only the last provider seen for each name within one office.
                    foreach (OfficeInformation.ProviderClassVisits pcv in office.providerVisitList)
                    {
                        // Entries that are not auditSummaryProviderClass give null from the as
                        // cast and are skipped.
                        auditSummaryData.auditSummaryProviderClass pc = pcv as auditSummaryData.auditSummaryProviderClass;
                        if (pc != null)
                        {

                            string providerName = !string.IsNullOrEmpty(pc.ProviderName) ? pc.ProviderName : "(No Provider)";
                            officeProviderDict[providerName] = pc;
                        }
                    }
                    foreach (KeyValuePair<string, auditSummaryData.auditSummaryProviderClass> providerObject in officeProviderDict.OrderBy(x => x.Key))
                    {
                        // The key is used only for sorting; the row gets the provider's own
                        // ProviderName, which can be empty for a provider stored under "(No
                        // Provider)". numRows and the two widths travel by ref so later rows and
                        // the column widths see what this call leaves.
                        AddStatRow(sheetData1, ref numRows, providerObject.Value.Stats, officeName, providerObject.Value.ProviderName, byOffice, byProvider, displayRVUTotals, displayPointTotals, usingNetError, ref maxWidthOffice, ref maxWidthProvider);
                    }
                }
            }
            else if (byProvider && !byOffice)
            {
                // grab first office, and grab the providers from it.
                OfficeInformation.officeData office = report.officeData.dictOffices.Values.First();
                // First takes whichever office the dictionary enumerates first and throws
                // InvalidOperationException when there are no offices; only the providers of that
                // one office are listed.
                Dictionary<string, auditSummaryData.auditSummaryProviderClass> officeProviderDict = new Dictionary<string, auditSummaryData.auditSummaryProviderClass>();
                foreach (OfficeInformation.ProviderClassVisits pcv in office.providerVisitList)
                {
                    auditSummaryData.auditSummaryProviderClass pc = pcv as auditSummaryData.auditSummaryProviderClass;
                    if (pc != null)
                    {

                        string providerName = !string.IsNullOrEmpty(pc.ProviderName) ? pc.ProviderName : "(No Provider)";
                        officeProviderDict[providerName] = pc;
                    }
                }
                // byOffice is false in this branch, so the office name passed on is null.
                foreach (KeyValuePair<string, auditSummaryData.auditSummaryProviderClass> providerObject in officeProviderDict.OrderBy(x => x.Key))
                {
                    // pass null as the office name, because it is the same office for all providers.
                    AddStatRow(sheetData1, ref numRows, providerObject.Value.Stats, null, providerObject.Value.ProviderName, byOffice, byProvider, displayRVUTotals, displayPointTotals, usingNetError, ref maxWidthOffice, ref maxWidthProvider);
                }
            }
            else if (!byProvider && byOffice)
            {
                // sort offices alphabetical
                foreach (OfficeInformation.officeData office in report.officeData.dictOffices.Values.OrderBy(x => x.name))
                {
                    String officeName = office.name;
                    // Offices that have no entry in dictOfficeStats under their id get no row.
                    if (report.dictOfficeStats.ContainsKey(office.id))
                        AddStatRow(sheetData1, ref numRows, report.dictOfficeStats[office.id], officeName, null, byOffice, byProvider, displayRVUTotals, displayPointTotals, usingNetError, ref maxWidthOffice, ref maxWidthProvider);
                }
            }
            // When neither grouping flag is set, none of the branches above runs, so the sheet
            // holds only the header, the total row and this block. The merge list is passed on so
            // that ranges added here are written with the header merges.
            AddSummaryBlock(sheetData1, mergedCellsTuple, ref numRows);

            // numRows is the next free row, so the last used row is numRows - 1; for example, if
            // numRows is 10 here, the reference ends at row 9.
            SheetDimension sheetDimension1 = new SheetDimension() { Reference = "A1:" + lastColumn + (numRows - 1).ToString() };

            // The schema fixes the order of worksheet children (dimension, sheetViews,
            // sheetFormatPr, cols, sheetData, mergeCells, pageMargins, pageSetup), and the appends
            // below follow it, so a new element must be inserted at its schema position.
            worksheet1.Append(sheetDimension1);

            SheetViews sheetViews1 = new SheetViews();

            SheetView sheetView1 = new SheetView() { TabSelected = false, WorkbookViewId = (UInt32Value)0U };
            // VerticalSplit is written as the ySplit attribute; a value of 1 with a frozen state
            // keeps the top row in place, and A2 is the first cell of the scrolling pane, so the
            // header stays in view.
            Pane pane1 = new Pane() { VerticalSplit = 1D, TopLeftCell = "A2", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet1.Append(sheetViews1);
            // The default width of 25 applies to any column that has no entry in Columns.
            worksheet1.Append(new SheetFormatProperties() { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });
            var cwidths = new Columns();
            // The eleven base widths match the eleven fixed columns from Total Visits to the
            // financial error: 19 for visits and for billed, autoColumnWidth for the four count
            // and percent pairs, and 19 for the financial error.
            System.Collections.Generic.List<int> columnWidths = new System.Collections.Generic.List<int>() { 
                                    19,
                                    19,
                                    // standard entries
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    autoColumnWidth,
                                    19
            };
            // adjust columnWidths
            if (byProvider)
                columnWidths.Insert(0,maxWidthProvider);
            // Inserting the provider width and then the office width at index 0 puts the office
            // first and the provider second, matching the header order; with both flags on, the
            // list has 13 entries.
            if (byOffice)
                columnWidths.Insert(0,maxWidthOffice);
            // Column Min and Max are 1-based, unlike the 0-based columnIndex used for the cells.
            uint colIndex = 1; // start with one and move on.
            foreach (int width in columnWidths)
            {

                Column column = new Column() { Min = colIndex, Max = colIndex, Width = width };
                cwidths.Append(column);
                colIndex++;
            }
            // add one column for each RVU!
            if (displayRVUTotals)
            {
                // Optional widths are appended in the same group order as the header (RVU, points,
                // additional statistics, modifiers), so colIndex carries on after the base widths;
                // with both grouping flags on, the RVU columns become 14 and 15.
                Column column = new Column() { Min = colIndex, Max = colIndex, Width = 19 };
                colIndex++;
                Column column2 = new Column() { Min = colIndex, Max = colIndex, Width = 19 };
                colIndex++;
                cwidths.Append(column);
                cwidths.Append(column2);
            }
            // display some total stats, if display is turned on.
            if (displayPointTotals)
            {
                Column column = new Column() { Min = colIndex, Max = colIndex, Width = 15 };
                colIndex++;
                Column column2 = new Column() { Min = colIndex, Max = colIndex, Width = 15 };
                colIndex++;
                cwidths.Append(column);
                cwidths.Append(column2);
            }
            if (report.reportData.IncludeAdditionalStatistics)
            {
                // Ten widths match the ten additional columns: 19 for each total column and 15 for
                // each count or percent column.
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 19 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 19 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
            }
            if (report.reportData.ShowModStats)
            {
                // Five widths match the five modifier columns, with 19 for the total column.
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 19 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
                cwidths.Append(new Column() { Min = colIndex, Max = colIndex, Width = 15 });
                colIndex++;
            }
            worksheet1.Append(cwidths);

            worksheet1.Append(sheetData1);

            foreach (Tuple<string, string> tp in mergedCellsTuple)
            {
                mergeCells1.Append(new MergeCell() { Reference = tp.Item1 + ":" + tp.Item2 });
            }

            // The header always adds at least four merge ranges, so this element is never written
            // empty.
            worksheet1.Append(mergeCells1);
            // Page margins are given in inches, and the page is set to landscape orientation.
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            // Setting Worksheet attaches the built tree to the part; it is written when the
            // package is disposed in CreatePackage.
            worksheetPart1.Worksheet = worksheet1;
        }
    }
}
