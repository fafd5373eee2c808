/*
 * Builds a single-sheet spreadsheet for one patient's notes: a header row, a row with the patient
 * ID and name, then one row per attached note. CreatePackage stores the data in the report field
 * first, and CreateParts then builds the workbook, styles and worksheet parts, so the worksheet
 * generator reads that field. The workbook's Sheet and the worksheet part are linked by the shared
 * relationship id "rId1". While rows are written, two character counts are kept for columns A and
 * B, and at the end they are turned into column widths.
 */
using ReportsGenerator.DataLoading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;

namespace ReportsGenerator.ExcelReports
{
    public class InteliNoteSpreadSheet
    {
        /// <summary>
        /// The data is shared between CreatePackage and GenerateWorksheetPart1Content. One instance
        /// holds one report at a time, so calls that share an instance overwrite each other's data.
        /// </summary>
        inteliNoteData report = new inteliNoteData();

        // Creates an Excel file by using the Open XML SDK.
        public void CreatePackage(String filePath, inteliNoteData data)
        {
            report = data;

            // Disposing the document at the end of the using block saves and closes the package,
            // so every part built in CreateParts is written to filePath there.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                this.CreateParts(document);
            }
        }

        private void CreateParts(SpreadsheetDocument document)
        {
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            GenerateWorkbookPart1Content(workbookPart1);

            // The styles part gets id "rId3". The worksheet part must get "rId1", because that is
            // the Id given to the Sheet in GenerateWorkbookPart1Content.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);

            // These core package properties are set after all parts exist. The title is fixed and
            // does not depend on the report data.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = "InteliNote Report";
        }

        // Generates content of workbookPart1.
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            DocumentFormat.OpenXml.Spreadsheet.Workbook workbook1 = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            Sheets sheets1 = new Sheets();
            Sheet sheet1 = new Sheet() { Name = "InteliNote Report", SheetId = (UInt32Value)1U, Id = "rId1" };

            sheets1.Append(sheet1);
            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };

            // SpreadsheetML fixes the order of a workbook's children, and these appends follow it.
            // Reordering them can produce a file that Excel reports as damaged.
            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            workbookPart1.Workbook = workbook1;
        }

        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            DocumentFormat.OpenXml.Spreadsheet.Worksheet worksheet1 = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            SheetData sheetData1 = new SheetData();

            // The header row uses style index 3 and a fixed 25-point height for both the row and
            // its cells. It holds six labels, A1 to F1.
            Row row1 = new Row() { StyleIndex = (UInt32Value)3U, Height = 25D, CustomHeight = true, DyDescent = 0.4D };

            Cell cell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            CellValue cellValue29 = new CellValue("Patient ID");

            cell1.Append(cellValue29);

            Cell cell2 = new Cell() { CellReference = "B1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            CellValue cellValue33 = new CellValue("Patient Name");

            cell2.Append(cellValue33);

            Cell cell3 = new Cell() { CellReference = "C1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            CellValue cellValue37 = new CellValue("Gender");

            cell3.Append(cellValue37);

            Cell cell4 = new Cell() { CellReference = "D1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            CellValue cellValue41 = new CellValue("DOB");

            cell4.Append(cellValue41);

            Cell cell5 = new Cell() { CellReference = "E1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            CellValue cellValue45 = new CellValue("Visit Date");

            cell5.Append(cellValue45);

            Cell cell6 = new Cell() { CellReference = "F1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };
            CellValue cellValue49 = new CellValue("Attending Provider");

            cell6.Append(cellValue49);

            row1.Append(cell1);
            row1.Append(cell2);
            row1.Append(cell3);
            row1.Append(cell4);
            row1.Append(cell5);
            row1.Append(cell6);

            sheetData1.Append(row1);

            // Column widths collected from row 2 start here; the note rows below can only widen
            // them.
            int[] columnSizeArray = new int[] { 18, 18 };

            // This 25-point height is only a starting value, because it is replaced after the
            // cells are added.
            Row row2 = new Row() { StyleIndex = (UInt32Value)3U, Height = 25D, CustomHeight = true, ThickBot = true, DyDescent = 0.4D };

            // Patient values use style index 1.
            Cell cell7 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)1U, DataType = CellValues.String };
            CellValue cellValue57 = new CellValue(report.patID);

            cell7.Append(cellValue57);

            Cell cell8 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)1U, DataType = CellValues.String };
            CellValue cellValue61 = new CellValue(report.patName);

            cell8.Append(cellValue61);

            row2.Append(cell7);
            row2.Append(cell8);

            // The row height comes from GetRowHeight with base 21 and the lengths of both values.
            // report.patID and report.patName must therefore be non-null, or reading .Length
            // throws.
            row2.Height = ExcelUtilities.GetRowHeight(21, new[] { report.patID.Length, report.patName.Length });

            sheetData1.Append(row2);

            columnSizeArray[0] = ExcelUtilities.GetLargerSize(columnSizeArray[0], report.patID.Length);
            columnSizeArray[1] = ExcelUtilities.GetLargerSize(columnSizeArray[1], report.patName.Length);

            // Note rows start at row 3, right below the patient row.
            int rowCounter = 3;

            // for each note, make a row
            foreach (AttachedDocumentLoadUtilities.DocumentNotesStruct notes in report.attachedDocumentStruct.Notes)
            {
                UInt32Value tempStyleIndex;
                // Note rows alternate styles by row number. Row 3 gets style 2, row 4 gets style
                // 1, row 5 gets style 2, and so on.
                if (rowCounter % 2 != 0)
                {
                    tempStyleIndex = 2;
                }
                else
                {
                    tempStyleIndex = 1;
                }

                // No height is set here; it is filled in from the note's text length once the cell
                // is added.
                Row rowX = new Row() { StyleIndex = tempStyleIndex, CustomHeight = true, DyDescent = 0.4D };

                if (rowCounter == 2)
                {
                    rowX.ThickTop = true;
                }

                // Each note fills only column A of its row, and the reference is built from the
                // counter, for example "A3" for the first note.
                Cell cellX = new Cell() { CellReference = "A" + (rowCounter).ToString(), StyleIndex = tempStyleIndex, DataType = CellValues.String };
                CellValue cellValueX = new CellValue(notes.description);

                cellX.Append(cellValueX);

                rowX.Append(cellX);

                // This uses the single-length overload of GetRowHeight with the same base of 21.
                // notes.description must be non-null.
                rowX.Height = ExcelUtilities.GetRowHeight(21, notes.description.Length);

                sheetData1.Append(rowX);
                rowCounter = rowCounter + 1;
                // Both tracked widths take the description length, so a long note widens column B
                // as well as column A.
                columnSizeArray[0] = ExcelUtilities.GetLargerSize(columnSizeArray[0], notes.description.Length);
                columnSizeArray[1] = ExcelUtilities.GetLargerSize(columnSizeArray[1], notes.description.Length);
            }



            // The range spans the header's columns A to F; rowCounter has already been advanced
            // past the last note, so the last row is the one before it (with no notes it is 2).
            SheetDimension sheetDimension1 = new SheetDimension() { Reference = "A1:F" + (rowCounter - 1).ToString() };
            // The worksheet's children are appended in the order SpreadsheetML requires:
            // dimension, sheetViews, sheetFormatPr, cols, sheetData, pageMargins, pageSetup.
            // sheetData was built first but is appended later for that reason.
            worksheet1.Append(sheetDimension1);

            SheetViews sheetViews1 = new SheetViews();

            SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // A frozen split below row 1, with A2 as the top-left cell of the lower pane, keeps
            // the header row visible while scrolling.
            Pane pane1 = new Pane() { VerticalSplit = 1D, TopLeftCell = "A2", ActivePane = PaneValues.BottomLeft, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet1.Append(sheetViews1);
            // Rows and columns without their own size fall back to width 20 and height 21.
            worksheet1.Append(new SheetFormatProperties() { DefaultColumnWidth = 20D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            Columns columns1 = new Columns();
            // Only columns A and B get explicit widths. The tracked character counts are passed to
            // GetMaxColumnWidth with the font name and size 11, and columns C to F keep the
            // default width.
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnSizeArray[0]), CustomWidth = true, BestFit = true };
            Column column2 = new Column() { Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnSizeArray[1]), CustomWidth = true, BestFit = true };

            columns1.Append(column1);
            columns1.Append(column2);

            worksheet1.Append(columns1);
            worksheet1.Append(sheetData1);
            // Quarter-inch margins with no header or footer space, together with landscape
            // orientation, set up the printed page.
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart1.Worksheet = worksheet1;
        }

        // Generates content of workbookStylesPart1.
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            // The cells above use style indices 1, 2 and 3, so the stylesheet returned here must
            // define cell formats at least up to index 3.
            DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet1 = ManagementStyleSheet.GenerateStyleSheet();
            workbookStylesPart1.Stylesheet = stylesheet1;
        }
    }
}
