/*
 * Writes a list of specialties to a new one-sheet Excel workbook using the Open XML SDK.
 * CreatePackage stores the data in the report field and then builds the workbook, styles and
 * worksheet parts, and each generator reads that field. The workbook part must exist before its
 * child parts are added. The sheet entry in the workbook and the worksheet part are linked through
 * the shared relationship id "rId1". The worksheet gets a frozen header row and one row per
 * specialty, and its row heights and column widths are sized from the text lengths.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// Builds the specialty list spreadsheet
    /// </summary>
    public class SpecialtySpreadSheet
    {
        /// <summary>
        /// Shared state for the generator methods; CreatePackage replaces it, so the data passed
        /// there is what every part is built from.
        /// </summary>
        ReportsGenerator.DataLoading.SpecialtyData report = new ReportsGenerator.DataLoading.SpecialtyData();
        #region Create Package
        public void CreatePackage(string filePath, ReportsGenerator.DataLoading.SpecialtyData data)
        {
            // Must be assigned before CreateParts runs, because the sheet name, the document title
            // and every data row are read from this field.
            report = data;
            // Disposing the package at the end of the using block is what saves and closes the
            // file.
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                CreateParts(package);
            }
        }

        void CreateParts(SpreadsheetDocument document)
        {
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            GenerateWorkbookPart1Content(workbookPart1);

            // Styles are taken from ManagementStyleSheet, so the StyleIndex values 1, 2 and 3 used
            // on the worksheet must exist in that stylesheet.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // The id "rId1" must match the Id given to the Sheet in GenerateWorkbookPart1Content,
            // or the workbook's sheet entry points at no worksheet.
            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);

            document.PackageProperties.Creator = "MIBEMEX®";
            // The same title also becomes the sheet name through ExcelUtilities.GetSheetName.
            document.PackageProperties.Title = report.reportData.title;

        }

        //Create The Workbook
        void GenerateWorkbookPart1Content(DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart1)
        {
            DocumentFormat.OpenXml.Spreadsheet.Workbook workbook2 = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
            workbook2.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };
            bookViews1.Append(workbookView1);

            Sheets sheets1 = new Sheets();
            // The sheet name is taken from the report title, cut and cleaned because Excel
            // rejects sheet names over 31 characters or containing characters such as / \ ? * [ ].
            Sheet sheet1 = new Sheet() { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = 
                                        "rId1" };
            // SheetId 1 and relationship "rId1" tie this single sheet to the worksheet part
            // created in CreateParts.
            sheets1.Append(sheet1);
            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U, };
            // Children are appended in the order the SpreadsheetML schema sequence requires
            // (fileVersion, workbookPr, bookViews, sheets, calcPr).
            workbook2.Append(fileVersion1);
            workbook2.Append(workbookProperties1);
            workbook2.Append(bookViews1);
            workbook2.Append(sheets1);
            workbook2.Append(calculationProperties1);
            workbookPart1.Workbook = workbook2;
        }



        //This method generates the sheet's contents 
        void GenerateWorksheetPart1Content(DocumentFormat.OpenXml.Packaging.WorksheetPart worksheetPart1)
        {
            DocumentFormat.OpenXml.Spreadsheet.Worksheet worksheet1 = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            {
                // Create Header Row
                SheetData sheetData1 = new SheetData();
                // Header row uses style 3 and ThickBot, and the first data row sets ThickTop to
                // match.
                DocumentFormat.OpenXml.Spreadsheet.Row rowHeading = new DocumentFormat.OpenXml.Spreadsheet.Row() { StyleIndex = 3U, Height = 25D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };
                DocumentFormat.OpenXml.Spreadsheet.Cell cellHA = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "A1", StyleIndex = 3U, DataType = CellValues.String };
                cellHA.Append(new CellValue("Specialty Code"));
                rowHeading.Append(cellHA);

                DocumentFormat.OpenXml.Spreadsheet.Cell cellHB = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "B1", StyleIndex = 3U, DataType = CellValues.String };
                cellHB.Append(new CellValue("Specialty Name"));
                rowHeading.Append(cellHB);
                sheetData1.Append(rowHeading);

                // Starting widths in characters for columns A and B. Each data row can widen them
                // through GetLargerSize, based on the length of that row's text.
                int[] nWidths = new int[] { 18, 18 };

                //Generate one row per specialty
                int RowCount = 2;
                // Each specialty's code and specialtyName must be non-null, because their Length
                // is read below. With an empty list no data rows are written and the sheet holds
                // only the header.
                foreach (ReportsGenerator.DataLoading.SpecialtyData.SpecialtyStruct specialty in report.SpecialtyList)
                {
                    UInt32 iRowStyle = 0;
                    // Row shading alternates by sheet row number: row 2 gets style 1, row 3 gets
                    // style 2, row 4 gets style 1 again.
                    if (RowCount % 2 != 0)
                    {
                        iRowStyle = 2;
                    }
                    else
                    {
                        iRowStyle = 1;
                    }
                    DocumentFormat.OpenXml.Spreadsheet.Row tempRow = new DocumentFormat.OpenXml.Spreadsheet.Row() { StyleIndex = iRowStyle, CustomHeight = true, DyDescent = 0.4D };
                    if (RowCount == 2)
                    {
                        tempRow.ThickTop = (BooleanValue)true;
                    }
                    DocumentFormat.OpenXml.Spreadsheet.Cell _cell1 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "A" + RowCount.ToString(), StyleIndex = iRowStyle, DataType = CellValues.String };
                    _cell1.Append(new CellValue(specialty.code));
                    tempRow.Append(_cell1);

                    DocumentFormat.OpenXml.Spreadsheet.Cell _cell2 = new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellReference = "B" + RowCount.ToString(), StyleIndex = iRowStyle, DataType = CellValues.String };
                    _cell2.Append(new CellValue(specialty.specialtyName));
                    tempRow.Append(_cell2);


                    // Height comes from ExcelUtilities, using a base of 21 and the lengths of both
                    // cell texts, so a row with longer text can be sized differently from the
                    // default.
                    tempRow.Height = ExcelUtilities.GetRowHeight(21, new[] { specialty.code.Length, specialty.specialtyName.Length });
                    sheetData1.Append(tempRow);

                    // Advanced after the row is written, so after the loop it is one past the last
                    // data row, or still 2 when the list is empty.
                    RowCount++;

                    //Set Column Width
                    nWidths[0] = ExcelUtilities.GetLargerSize(nWidths[0], specialty.code.Length);
                    nWidths[1] = ExcelUtilities.GetLargerSize(nWidths[1], specialty.specialtyName.Length);

                }
                // RowCount has already moved one past the last data row, so the last row is the one
                // before it: with three specialties this gives "A1:B4".
                SheetDimension dimension1 = new SheetDimension() { Reference = "A1:B" + (RowCount - 1).ToString() };
                // With no specialties the reference becomes "A1:B1", covering only the header.
                worksheet1.Append(dimension1);

                SheetViews sheetViews1 = new SheetViews();
                SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
                // A vertical split of one row with the state set to frozen keeps the header
                // visible while scrolling; the lower pane starts at A2 and is the active one.
                Pane pane1 = new Pane() { VerticalSplit = 1D, TopLeftCell = "A2", ActivePane = PaneValues.BottomLeft, State = PaneStateValues.Frozen };

                sheetView1.Append(pane1);


                sheetViews1.Append(sheetView1);
                worksheet1.Append(sheetViews1);
                // The defaults apply only where no explicit value is set; data rows get their own
                // computed height.
                worksheet1.Append(new SheetFormatProperties() { DefaultColumnWidth = 20D, DefaultRowHeight = 21D, DyDescent = 0.25D });

                Columns columns1 = new Columns();
                // The column width is computed for the Gill Sans MT 11 font from the largest
                // character count seen in the loop.
                Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, nWidths[0]), CustomWidth = true, BestFit = true };
                Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, nWidths[1]), CustomWidth = true, BestFit = true };
                columns1.Append(column1);
                columns1.Append(column2);
                worksheet1.Append(columns1);
                // sheetData is filled first so that the column widths are known, but it is
                // appended after the cols element because the schema orders cols before sheetData.
                // Margins and page setup follow it.
                worksheet1.Append(sheetData1);
                worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0.0D, Footer = 0.0D });
 
                // Landscape printing with quarter-inch margins and no header or footer space.
                worksheet1.Append(new PageSetup { Orientation = OrientationValues.Landscape });
            }
            worksheetPart1.Worksheet = worksheet1;
        }

        //This method generates the styles and fonts used on the sheet 
        void GenerateWorkbookStylesPart1Content(DocumentFormat.OpenXml.Packaging.WorkbookStylesPart workbookStylesPart1)
        {
            // The stylesheet is built by the shared ManagementStyleSheet generator rather than
            // defined here, so changes to it affect how this sheet looks.
            DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet1 = ManagementStyleSheet.GenerateStyleSheet();
 
            workbookStylesPart1.Stylesheet = stylesheet1;
        }
        #endregion
    }
}
