/*
 * Builds an Excel workbook file with two worksheets from one providerAccuracyData object. The
 * first worksheet lists every visit under a banner for each provider. The second gives
 * per-provider totals and then one row of totals for the whole report. CreatePackage stores the
 * data in the report field, then CreateParts adds the workbook, styles and worksheet parts, and
 * each generator reads report as it goes. Both worksheet generators walk offices and then
 * providers, appending rows one by one while a running row counter builds the matching cell
 * references. Two nullable flags in the report data decide whether RVU and points columns appear
 * on the totals sheet, and its header, data rows, totals row and merges must all follow the same
 * branches.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using static ReportsGenerator.DataLoading.OfficeInformation;
using System;
using System.Linq;
using System.Globalization;

namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderAccuracySpreadSheet
    {
        /// <summary>
        /// The data must be fully loaded before this call, including both display flags, because
        /// the generators read it while each part is built.
        /// </summary>
        public void CreatePackage(string filePath, providerAccuracyData data)
        {
            // The field is set before any part is built because every generator reads report
            // rather than taking the data as a parameter. A generator run before this line would
            // see the empty object the field starts with.
            report = data;
            // Disposing the package at the end of the using block saves the parts to the file and
            // closes it, so the file is complete only once CreatePackage returns.
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                CreateParts(package);
            }
        }

        // Adds child parts and generates content of the specified part.
        private void CreateParts(SpreadsheetDocument document)
        {
            // The workbook part is created and filled first because the styles and worksheet parts
            // are added as its children.
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            GenerateWorkbookPart1Content(workbookPart1);

            // The relationship ids matter: "rId1" and "rId2" must match the Id values of the Sheet
            // entries written in GenerateWorkbookPart1Content, which is how each sheet name finds
            // its worksheet part. "rId3" only has to differ from them.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // The visit-list worksheet, linked to the first Sheet entry through "rId1".
            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);

            // The totals worksheet, linked to the second Sheet entry through "rId2".
            WorksheetPart worksheetPart2 = workbookPart1.AddNewPart<WorksheetPart>("rId2");
            GenerateWorksheetPart2Content(worksheetPart2);

            // The document properties record a fixed creator string and use the report title as
            // the file title, the same title that heads the first sheet and, once cleaned, names
            // its tab.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = report.reportData.title;
        }

        // Generates content of workbookPart1.
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            // Children are appended further down in the order the SpreadsheetML schema sets for a
            // workbook: file version, properties, book views, sheets, calculation properties.
            // Excel checks that order when it opens the file.
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            // The version, build, window and calculation numbers in this method are fixed values
            // written as they stand and do not depend on the report.
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            // The window position and size apply to the whole workbook, and both sheet views point
            // back to this single view through WorkbookViewId 0.
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            // Tab order follows append order, so the visit sheet comes first and the totals sheet
            // second. SheetId values must be unique within the workbook.
            Sheets sheets1 = new Sheets();
            // Excel sheet names must be at most 31 characters and must not contain characters such
            // as : \ / ? * [ ], so the title is made to keep those rules.
            Sheet sheet1 = new Sheet() { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = "rId1" };
            // A fixed tab name for the totals sheet. Excel requires sheet names in one workbook to
            // differ, so the cleaned report title has to differ from this name.
            Sheet sheet2 = new Sheet() { Name = "Provider and Report Totals", SheetId = (UInt32Value)2U, Id = "rId2" };
            sheets1.Append(sheet1);
            sheets1.Append(sheet2);

            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };

            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            // Assigning the element to the part is what puts this XML into the package; until then
            // the tree exists only in memory.
            workbookPart1.Workbook = workbook1;
        }

        // Generates content of worksheetPart1: the visits of each provider.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            // Lays out the visit list: a merged title banner in row 1, a fixed header in row 2,
            // then for each provider a merged name banner followed by one row per visit. Every
            // provider after the first gets a blank spacer row before it. While writing visit rows
            // it records the longest text per column in len, which GenerateAllColumns later turns
            // into column widths.
            Worksheet worksheet1 = new Worksheet();

            // The r, mc and x14ac prefixes are declared on the root so that attributes such as
            // DyDescent, which belong to the x14ac namespace, can be written on rows and on the
            // sheet format properties.
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            // Merges are gathered here as rows are built and appended after the sheet data, since
            // the schema places mergeCells after sheetData.
            MergeCells mergeCells1 = new MergeCells();
            SheetData sheetData1 = new SheetData();

            // Column widths start at the lengths of the header labels in row 2 and grow to the
            // longest text written in each column of A to L.
            int[] len = { 10, 10, 12, 13, 2, 18, 11, 13, 8, 12, 12, 6 };

            //the title banner in row 1, merged across A to L
            Row titleRow = new Row() { StyleIndex = (UInt32Value)14U, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
            // Only A1 holds the title text. B1 to L1 are added empty but with the same style so
            // the banner style covers the whole merged range.
            Cell titleCell = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)14U, DataType = CellValues.String };
            titleCell.Append(new CellValue(report.reportData.title));
            titleRow.Append(titleCell);
            // The loop counts over character codes, so 'B' to 'L' gives 11 cells and (char)i turns
            // each code back into a column letter. This only works for single-letter columns A to
            // Z.
            for (int i = 'B'; i <= 'L'; i++)
            {
                titleRow.Append(new Cell() { CellReference = ((char)i).ToString() + "1", StyleIndex = (UInt32Value)14U, DataType = CellValues.String });
            }
            // The merge range must span exactly the cells created above, A1 through L1.
            mergeCells1.Append(new MergeCell() { Reference = "A1:L1" });
            sheetData1.Append(titleRow);

            //the header row in row 2
            sheetData1.Append(GenerateReportHeaderRow());

            // Rows carry no RowIndex, so their position comes from append order alone. rowCount
            // must rise exactly once per appended row so the cell references written into each row
            // agree with where the row lands.
            int rowCount = 3; //starting at 3; previous rows = title and header rows
            // Offices are visited in the dictionary's enumeration order and providers in list
            // order, and the sheet shows them in that order.
            foreach (var officeItem in report.officeData.dictOffices)
            {
                // An office with no providers adds nothing, and a provider with no visits still
                // gets its spacer and banner rows.
                foreach (providerAccuracyData.providerTotalsClass providerTotals in officeItem.Value.providerVisitList)
                {
                    //add an off set row between each provider on the report
                    if (rowCount != 3)
                    {
                        // rowCount is 3 only before the first provider is written, so every later
                        // provider gets one blank row of height 25 ahead of its banner. For
                        // example, if the first provider has two visits, its banner is row 3, its
                        // visits are rows 4 and 5, the spacer is row 6 and the next banner is row
                        // 7.
                        sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
                        ++rowCount;
                    }

                    //the provider's name banner, merged across A to L
                    Row row = new Row() { StyleIndex = (UInt32Value)14U, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                    // The provider banner repeats the title pattern at the current row: text in
                    // column A, empty styled cells B to L, and a merge from A to L.
                    Cell providerNameCell = new Cell() { CellReference = "A" + rowCount.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String };
                    providerNameCell.Append(new CellValue(providerTotals.providerName));
                    row.Append(providerNameCell);
                    for (int i = 'B'; i <= 'L'; i++)
                    {
                        row.Append(new Cell() { CellReference = ((char)i).ToString() + rowCount.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String });
                    }
                    // The merge reference is built from the same rowCount as the cells; with
                    // rowCount 7 it reads "A7:L7".
                    mergeCells1.Append(new MergeCell() { Reference = "A" + rowCount.ToString() + ":L" + rowCount.ToString() });
                    sheetData1.Append(row);
                    // Counts the banner row, so visit rows start on the next row.
                    ++rowCount;

                    //one row for each visit of the provider
                    foreach (LoadVisitData visit in providerTotals.visitList)
                    {
                        // The values in header order: A to I are text cells (style 1), J to L
                        // number cells (style 8).
                        string[] values = { visit.patientID, visit.visitDate.ToShortDateString(), visit.patient, visit.ReviewerCode, visit.DC, visit.teachingPhysicianCode,
                            visit.incidentTo, visit.ProviderCode, visit.variance, visit.providerRVU.ToString(CultureInfo.InvariantCulture), visit.userRVU.ToString(CultureInfo.InvariantCulture), visit.points.ToString() };
                        // Each visit row writes all twelve columns A to L in header order. Adding
                        // or moving a column means changing values, the header labels, the
                        // starting values in len and GenerateAllColumns together.
                        Row dataRow = new Row() { StyleIndex = (UInt32Value)8U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                        for (int i = 0; i < values.Length; i++)
                        {
                            // 'A' + i maps the array index to a column letter; for example, i = 10
                            // gives K. The i < 9 test is what splits text columns from number
                            // columns, so the three numeric values must stay last in values.
                            Cell visitCell = new Cell() { CellReference = ((char)('A' + i)).ToString() + rowCount.ToString(), StyleIndex = (UInt32Value)(i < 9 ? 1U : 8U), DataType = i < 9 ? CellValues.String : CellValues.Number };
                            //a null text becomes an empty cell
                            visitCell.Append(new CellValue(values[i] ?? ""));
                            dataRow.Append(visitCell);
                            // Widths follow the character count of the written text, and null
                            // counts as nothing. A column J value written as "1.25" counts 4,
                            // which stays below the header length 12, so the header label still
                            // sets that width.
                            if (values[i] != null && values[i].Length > len[i])
                            {
                                len[i] = values[i].Length;
                            }
                        }
                        // Appended only after all twelve cells are in place, and followed by
                        // exactly one row increment.
                        sheetData1.Append(dataRow);
                        ++rowCount;
                    }
                }
            }

            // rowCount is one past the last written row.
            worksheet1.Append(new SheetDimension() { Reference = "A1:L" + (rowCount - 1).ToString() });

            SheetViews sheetViews1 = new SheetViews();
            // TabSelected marks this sheet's tab, so the workbook opens on the visit list.
            SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // Freezing rows 1 and 2 keeps the title and the column headers visible while
            // scrolling through the visits.
            sheetView1.Append(new Pane() { VerticalSplit = 2D, TopLeftCell = "A3", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen });
            sheetViews1.Append(sheetView1);
            worksheet1.Append(sheetViews1);

            // The schema fixes the order of worksheet children: dimension, sheet views, sheet
            // format properties, columns, sheet data, merge cells, page margins, page setup. The
            // appends here follow that order, and Excel may refuse or repair a file whose
            // worksheet children are out of order.
            worksheet1.Append(new SheetFormatProperties() { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });
            // len now holds the longest text seen in each column, so widths are computed only
            // after all visit rows are built.
            worksheet1.Append(GenerateAllColumns(len));
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);
            // Narrow margins and landscape orientation apply when the sheet is printed.
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart1.Worksheet = worksheet1;
        }

        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart2Content(WorksheetPart worksheetPart1)
        {
            // Lays out the totals sheet: a header row in row 1, then for each provider a merged
            // name banner and one data row of totals, then a spacer, a "Totals for All Providers"
            // banner and one report-wide data row. The two display flags pick which of columns D
            // to G are written. dataColumnStop, the header row, both data-row builders and the
            // merges must all agree on that choice.
            Worksheet worksheet1 = new Worksheet();
            
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            MergeCells mergeCells1 = new MergeCells();

            // The "Accurately Coded*" label in B1 spans B and C because column C holds the
            // matching percentage and has no label of its own.
            mergeCells1.Append(new MergeCell() { Reference = "B1:C1" });

            // dataColumnStop is the character code of the last used column, so adding to it moves
            // the letter. 'C' plus 4 is 'G' with both flags set, 'C' plus 2 is 'E' with only one
            // set, and with neither set it stays 'C'.
            int dataColumnStop = 'C';
            // The flags are nullable and read through .Value, which throws
            // InvalidOperationException when a flag has no value, so both must be set before the
            // workbook is built.
            if (report.reportData.displayWorkRVUTotals.Value && report.reportData.displayPoints.Value)
            {
                // With RVUs shown, "Total Points" sits in F1 and is merged over G1, above the
                // points percentage column.
                mergeCells1.Append(new MergeCell() { Reference = "F1:G1" });
                dataColumnStop += 4; //+4 for all columns
            }
            else if (report.reportData.displayPoints.Value)
            {
                // Without RVUs, the points pair moves two columns left to D and E, so its header
                // label is merged over D1:E1.
                mergeCells1.Append(new MergeCell() { Reference = "D1:E1" });
                dataColumnStop += 2; //+2 for 2 rvus columns are not displayed
            }
            else if (report.reportData.displayWorkRVUTotals.Value)
            {
                dataColumnStop += 2; //+2 for 2 point columns are not displayed; no merge cells b/c there is no header row
            }

            // As on the visit sheet, rows have no row indexes and are placed by append order,
            // starting with the header row.
            SheetData sheetData1 = new SheetData();

            //the header row with RVUs and Points
            sheetData1.Append(GenerateTotalsHeaderRow(report.reportData.displayWorkRVUTotals.Value, report.reportData.displayPoints.Value));

            int rowCount = 2; //starting at 2; previous row = below header row
            foreach (var officeItem in report.officeData.dictOffices)
            {
                foreach (providerAccuracyData.providerTotalsClass providerTotals in officeItem.Value.providerVisitList)
                {
                    //add an off set row between each provider on the report
                    if (rowCount != 2)
                    {
                        // The first provider has no spacer. Each later provider gets one blank row
                        // before its banner, so the first provider takes two rows and each later
                        // one takes three.
                        sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
                        ++rowCount;
                    }

                    // The provider banner is merged from A across all displayed columns up to
                    // dataColumnStop, so it never runs past the last written data column.
                    Row row = new Row() { StyleIndex = (UInt32Value)14U, Height = 30D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                    Cell providerNameCell = new Cell() { CellReference = "A" + rowCount.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String };
                    providerNameCell.Append(new CellValue(providerTotals.providerName));
                    row.Append(providerNameCell);
                    // The loop bound is inclusive. With dataColumnStop at 'E' it writes B, C, D
                    // and E, which makes five banner cells counting A.
                    for (int i = 'B'; i <= dataColumnStop; i++)
                    {
                        row.Append(new Cell() { CellReference = ((char)i).ToString() + rowCount.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String });
                    }
                    //add a merge cell for data row - the starting point of a data row is from A to dataColumnStop
                    mergeCells1.Append(new MergeCell() { Reference = "A" + rowCount.ToString() + ":" + ((char)dataColumnStop).ToString() + rowCount.ToString() });

                    sheetData1.Append(row);
                    ++rowCount;

                    // Columns A to C are always written: the visit count, the accurately coded
                    // count and the accuracy percentage.
                    Row dataRow = new Row() { StyleIndex = (UInt32Value)8U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
                    Cell totalVisitsCell = new Cell() { CellReference = "A" + rowCount.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                    // Counts are written with the default ToString. The fractional values below
                    // use InvariantCulture so the decimal separator is always a dot, the form
                    // number cells need in the XML.
                    totalVisitsCell.Append(new CellValue(providerTotals.totalVisits.ToString()));
                    dataRow.Append(totalVisitsCell);
                    Cell accuratelyCodedCell = new Cell() { CellReference = "B" + rowCount.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                    accuratelyCodedCell.Append(new CellValue(providerTotals.totalAccuratelyCoded.ToString()));
                    dataRow.Append(accuratelyCodedCell);
                    Cell percentAccuratelyCodedCell = new Cell() { CellReference = "C" + rowCount.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                    // For example, 92.5 passed in becomes 0.925 in the cell.
                    percentAccuratelyCodedCell.Append(new CellValue((providerTotals.percentAccuratelyCoded / 100).ToString(CultureInfo.InvariantCulture))); //divide by 100 b/c number passed in is 100.00 and needs to show up as 100.00%
                    dataRow.Append(percentAccuratelyCodedCell);

                    // The nested branches mirror the header row. With RVUs, D and E hold the RVU
                    // totals, and points, if shown, follow in F and G. Without RVUs, points take D
                    // and E.
                    if (report.reportData.displayWorkRVUTotals.Value)
                    {
                        Cell providerRVUsCell = new Cell() { CellReference = "D" + rowCount.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                        providerRVUsCell.Append(new CellValue(providerTotals.providerRVUs.ToString(CultureInfo.InvariantCulture)));
                        dataRow.Append(providerRVUsCell);
                        Cell userRVUsCell = new Cell() { CellReference = "E" + rowCount.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                        userRVUsCell.Append(new CellValue(providerTotals.userRVUs.ToString(CultureInfo.InvariantCulture)));
                        dataRow.Append(userRVUsCell);

                        if (report.reportData.displayPoints.Value)
                        {
                            // The points cell is text in the form achieved/possible, such as
                            // "45/50", so it is typed as a string rather than a number.
                            Cell pointsCell = new Cell() { CellReference = "F" + rowCount.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.String };
                            pointsCell.Append(new CellValue(providerTotals.totalPoints.ToString() + "/" + providerTotals.totalPossiblePoints.ToString()));
                            dataRow.Append(pointsCell);
                            Cell percentCell = new Cell() { CellReference = "G" + rowCount.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                            // Uses the same style as the column C percentage, and the value is
                            // divided by 100 for the same reason; 90 becomes 0.9.
                            percentCell.Append(new CellValue((providerTotals.percentTotalPoints / 100).ToString(CultureInfo.InvariantCulture)));
                            dataRow.Append(percentCell);
                        }
                    }
                    else if (report.reportData.displayPoints.Value)
                    {
                        // The same two cells as F and G above, moved two columns left because the
                        // RVU columns are absent.
                        Cell pointsCell = new Cell() { CellReference = "D" + rowCount.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.String };
                        pointsCell.Append(new CellValue(providerTotals.totalPoints.ToString() + "/" + providerTotals.totalPossiblePoints.ToString()));
                        dataRow.Append(pointsCell);
                        Cell percentCell = new Cell() { CellReference = "E" + rowCount.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                        percentCell.Append(new CellValue((providerTotals.percentTotalPoints / 100).ToString(CultureInfo.InvariantCulture)));
                        dataRow.Append(percentCell);
                    }
                    //append data row
                    sheetData1.Append(dataRow);

                    ++rowCount;
                }
            }

            //add an off set row between each provider on the report and reports totals
            sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D });
            ++rowCount;

            //header row for the report totals section
            Row reportHeaderRow = new Row() { StyleIndex = (UInt32Value)14U, Height = 30D, CustomHeight = true , ThickBot = true, DyDescent = (DoubleValue)0.4D };
            
            // The report-wide banner is built like a provider banner, with fixed text and the same
            // merge from A to dataColumnStop, so it lines up with the provider sections above it.
            Cell reportTitleCell = new Cell() { CellReference = "A" + rowCount.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String };
            reportTitleCell.Append(new CellValue("Totals for All Providers"));
            reportHeaderRow.Append(reportTitleCell);

            //add the other columns to the row, starting at column B
            for (int i = 'B'; i <= dataColumnStop; i++)
            {
                reportHeaderRow.Append(new Cell() { CellReference = ((char)i).ToString() + rowCount.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String });
            }

            //add a merge cell for data row - the starting point of a data row is from A to dataColumnStop
            mergeCells1.Append(new MergeCell() { Reference = "A" + rowCount.ToString() + ":" + ((char)dataColumnStop).ToString() + rowCount.ToString() });

            //append the complete row
            sheetData1.Append(reportHeaderRow);

            // The totals data row goes on the row right after its banner. rowCount is passed in so
            // its cell references match that position.
            ++rowCount;

            //report totals data row
            sheetData1.Append(GenerateReportTotalsRow(rowCount));

            ++rowCount;

            SheetDimension sheetDimension1 = new SheetDimension() { Reference = "A1:" + ((char)dataColumnStop).ToString() + rowCount.ToString() };

            worksheet1.Append(sheetDimension1);

            SheetViews sheetViews1 = new SheetViews();
            // TabSelected is false here so only the first sheet is selected when the workbook
            // opens.
            SheetView sheetView1 = new SheetView() { TabSelected = false, WorkbookViewId = (UInt32Value)0U };
            // Freezing row 1 keeps the totals header visible while scrolling through the provider
            // sections.
            Pane pane1 = new Pane() { VerticalSplit = 1D, TopLeftCell = "A2", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);
            sheetViews1.Append(sheetView1);

            worksheet1.Append(sheetViews1);

            worksheet1.Append(new SheetFormatProperties() { DefaultColumnWidth = 25D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            Columns columns1 = new Columns();
            // Widths here are fixed rather than measured. All seven columns A to G get a width
            // whatever the display flags, so unused columns simply keep one.
            Column column11 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 11D};
            Column column21 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 10D};
            Column column31 = new Column() { Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = 10D };
            Column column41 = new Column() { Min = (UInt32Value)4U, Max = (UInt32Value)4U, Width = 10D };
            Column column51 = new Column() { Min = (UInt32Value)5U, Max = (UInt32Value)5U, Width = 10D };
            Column column61 = new Column() { Min = (UInt32Value)6U, Max = (UInt32Value)6U, Width = 10D };
            Column column71 = new Column() { Min = (UInt32Value)7U, Max = (UInt32Value)7U, Width = 10D };

            columns1.Append(column11);
            columns1.Append(column21);
            columns1.Append(column31);
            columns1.Append(column41);
            columns1.Append(column51);
            columns1.Append(column61);
            columns1.Append(column71);

            // Appended in the same schema order as on the first sheet: columns before sheet data,
            // merges after it.
            worksheet1.Append(columns1);
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart1.Worksheet = worksheet1;
        }
        /// <summary>
        /// This builds the "Totals for All Providers" data row at rowNumber, using report-wide
        /// values. Its column layout and flag branches must stay the same as the per-provider data
        /// rows.
        /// </summary>
        private Row GenerateReportTotalsRow(int rowNumber)
        {
            Row row = new Row() { StyleIndex = (UInt32Value)8U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };
            Cell cell1 = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            // Values come from report.reportData rather than from a provider's totals. Each cell
            // otherwise matches the per-provider data row in reference, style and type.
            cell1.Append(new CellValue(report.reportData.totalVisits.ToString()));
            row.Append(cell1);
            Cell cell2 = new Cell() { CellReference = "B" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            cell2.Append(new CellValue(report.reportData.totalAccuratelyCoded.ToString()));
            row.Append(cell2);
            Cell cell3 = new Cell() { CellReference = "C" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            cell3.Append(new CellValue((report.reportData.percentAccuratelyCoded / 100).ToString(CultureInfo.InvariantCulture))); //divide by 100 b/c number passed in is 100.00 and needs to show up as 100.00%
            row.Append(cell3);

            // Uses the same flag branches as the header and provider rows, so the cells in D to G
            // sit under the same labels.
            if (report.reportData.displayWorkRVUTotals.Value)
            {
                Cell cell41 = new Cell() { CellReference = "D" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                cell41.Append(new CellValue(report.reportData.providerRVUTotal.ToString(CultureInfo.InvariantCulture)));
                row.Append(cell41);
                Cell cell51 = new Cell() { CellReference = "E" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                cell51.Append(new CellValue(report.reportData.userRVUTotal.ToString(CultureInfo.InvariantCulture)));
                row.Append(cell51);

                if (report.reportData.displayPoints.Value)
                {
                    Cell cell61 = new Cell() { CellReference = "F" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.String };
                    // Written as achieved/possible text, like the per-provider points cell.
                    cell61.Append(new CellValue(report.reportData.totalPointsAchieved.ToString() + "/" + report.reportData.totalPointsPossible.ToString()));
                    row.Append(cell61);
                    Cell cell71 = new Cell() { CellReference = "G" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                    
                    //divide by 100 b/c number passed in is 100.00 and needs to show up as 100.00%
                    cell71.Append(new CellValue((report.reportData.percentPointsAchieved / 100).ToString(CultureInfo.InvariantCulture)));
                    
                    row.Append(cell71);
                }
            }
            else if (report.reportData.displayPoints.Value)
            {
                Cell cell61 = new Cell() { CellReference = "D" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.String };
                cell61.Append(new CellValue(report.reportData.totalPointsAchieved.ToString() + "/" + report.reportData.totalPointsPossible.ToString()));
                row.Append(cell61);
                Cell cell71 = new Cell() { CellReference = "E" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };

                //divide by 100 b/c number passed in is 100.00 and needs to show up as 100.00%
                cell71.Append(new CellValue((report.reportData.percentPointsAchieved / 100).ToString(CultureInfo.InvariantCulture)));

                row.Append(cell71);
            }

            // The caller appends this row and then advances its own row counter; this method
            // changes no count.
            return row;
        }

        /// <summary>
        /// This lays out a fixed header in row 2 across A:L, under the title banner of
        /// GenerateWorksheetPart1Content.
        /// </summary>
        private static Row GenerateReportHeaderRow()
        {
            // Style 3 and height 40 set the header apart from the visit rows. The labels must stay
            // in the same order as the values array built for each visit.
            Row row = new Row() { StyleIndex = (UInt32Value)3U, Height = 40D,  CustomHeight = true, ThickBot = true, DyDescent = (DoubleValue)0.4D };

            Cell cell1 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell1.Append(new CellValue("Patient ID"));
            row.Append(cell1);

            Cell cell2 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell2.Append(new CellValue("Visit Date"));
            row.Append(cell2);

            Cell cell3 = new Cell() { CellReference = "C2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell3.Append(new CellValue("Patient Name"));
            row.Append(cell3);

            Cell cell4 = new Cell() { CellReference = "D2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell4.Append(new CellValue("Reviewer Code"));
            row.Append(cell4);

            Cell cell5 = new Cell() { CellReference = "E2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell5.Append(new CellValue("DC"));
            row.Append(cell5);

            Cell cell6 = new Cell() { CellReference = "F2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell6.Append(new CellValue("Teaching Physician"));
            row.Append(cell6);

            // The variable numbers here do not follow the columns; each cell's position comes from
            // its CellReference. The cells are still appended in column order G, H, I, as rows
            // expect.
            Cell cell9 = new Cell() { CellReference = "G2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell9.Append(new CellValue("Incident To"));
            row.Append(cell9);

            Cell cell7 = new Cell() { CellReference = "H2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell7.Append(new CellValue("Provider Code"));
            row.Append(cell7);

            Cell cell8 = new Cell() { CellReference = "I2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String};
            cell8.Append(new CellValue("Variance"));
            row.Append(cell8);

            Cell cell10 = new Cell() { CellReference = "J2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell10.Append(new CellValue("Provider RVU"));
            row.Append(cell10);

            Cell cell11 = new Cell() { CellReference = "K2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell11.Append(new CellValue("Reviewer RVU"));
            row.Append(cell11);

            Cell cell12 = new Cell() { CellReference = "L2", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell12.Append(new CellValue("Points"));
            row.Append(cell12);

            return row;
        }
        /// <summary>
        /// Builds row 1 of the totals sheet with labels for whichever columns the two flags turn
        /// on. C1, G1 and E1 are added empty because GenerateWorksheetPart2Content merges each with
        /// the label to its left.
        /// </summary>
        private static Row GenerateTotalsHeaderRow(bool showRVUs, bool showPoints)
        {
            Row row = new Row() { StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, ThickBot = true, DyDescent = (DoubleValue)0.4D };

            Cell cell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell1.Append(new CellValue("Total Visits"));
            row.Append(cell1);

            Cell cell2 = new Cell() { CellReference = "B1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            cell2.Append(new CellValue("Accurately Coded*"));
            row.Append(cell2);

            Cell cell3 = new Cell() { CellReference = "C1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row.Append(cell3);

            if (showRVUs)
            {
                Cell cell4 = new Cell() { CellReference = "D1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell4.Append(new CellValue("Provider RVUs"));
                row.Append(cell4);

                Cell cell5 = new Cell() { CellReference = "E1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell5.Append(new CellValue("Reviewer RVUs"));
                row.Append(cell5);

                if (showPoints)
                {
                    Cell cell6 = new Cell() { CellReference = "F1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                    cell6.Append(new CellValue("Total Points"));
                    row.Append(cell6);

                    Cell cell7 = new Cell() { CellReference = "G1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                    row.Append(cell7);
                }
            }
            else if (showPoints)
            {
                // Without RVUs, "Total Points" moves to D1 so it sits above the points text
                // written in column D.
                Cell cell4 = new Cell() { CellReference = "D1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                cell4.Append(new CellValue("Total Points"));
                row.Append(cell4);

                Cell cell5 = new Cell() { CellReference = "E1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
                row.Append(cell5);
            }

            return row;
        }
        /// <summary>
        /// Turns the per-column character counts into widths for columns 1 to 12 by passing each
        /// count to ExcelUtilities.GetMaxColumnWidth with one font name and size 11. The array
        /// needs at least twelve entries, and index 0 is column A.
        /// </summary>
        private static Columns GenerateAllColumns(int[] columnsCharLength)
        {
            Columns columns1 = new Columns();
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[0]), CustomWidth = true, BestFit = true };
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

            // Columns are appended in ascending order with no overlapping ranges, as a cols
            // element expects.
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
            return columns1;
        }

        /// <summary>
        /// Fills the styles part from ReportsStyleSheet.GenerateStyleSheet. Every StyleIndex used
        /// in this class (0, 1, 3, 8, 12 and 14) is a position in that stylesheet's cell format
        /// list, so reordering that list changes how these cells look.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();
            workbookStylesPart1.Stylesheet = stylesheet1;
        }

        /// <summary>
        /// Starts as an empty object and is replaced by CreatePackage. Every generator reads it, so
        /// the instance holds the data of the last workbook it built.
        /// </summary>
        providerAccuracyData report = new providerAccuracyData();
    }
}
