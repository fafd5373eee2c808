/*
 * Builds a one-sheet Excel workbook that reports diagnosis and procedure counts and percentages,
 * first for each provider and then for all providers, with summary comments at the end.
 * CreatePackage stores the data in the report field and opens the file package. CreateParts then
 * adds the workbook, styles and worksheet parts, and each part is filled by its own Generate
 * method, which reads report. The worksheet is built from top to bottom with a running rowNumber
 * that forms every cell reference, so every row that is appended, including blank spacer rows,
 * must also move rowNumber forward.
 */
using System;
using System.Linq;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;


namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// One instance writes one file per CreatePackage call, and the report field holds that call's
    /// data while the parts are generated.
    /// </summary>
    public class DiagnosisProceduresSpreadSheet
    {
        /* Create the package and save it to the selected path */
        public void CreatePackage(string filePath, diagnosisProceduresData data)
        {
            // This must be assigned before CreateParts runs, because every Generate method and the
            // package title read report rather than taking the data as a parameter.
            report = data;
            // Disposing the document at the end of the using block writes the finished package to
            // filePath, so all parts must be complete before the block exits.
            using (SpreadsheetDocument package = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                // All parts are created inside the using block, while the package is still open.
                CreateParts(package);
            }
        }

        /* Generate the excel spread sheet */
        private void CreateParts(SpreadsheetDocument document)
        {
            // The workbook part is the root that the styles and worksheet parts are attached to,
            // so it has to exist before them.
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            GenerateWorkbookPart1Content(workbookPart1);

            // The relationship id only has to be unique within the workbook part, because nothing
            // in this class refers to the styles part by id.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // "rId1" must match the Id given to the Sheet in GenerateWorkbookPart1Content, because
            // that relationship is how the workbook finds this worksheet; if one is changed, the
            // other must change too.
            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);

            // The creator and title are package metadata and do not affect cell content. The title
            // comes from the same report title that names the sheet tab.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = report.reportData.title;
        }

        /* Generate Workbook with one sheet, handle lines to allow differing sheet names for different reports. */
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            // These are fixed workbook metadata values that are written unchanged for every
            // report.
            FileVersion fileVersion1 = new FileVersion(){ ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties(){ DefaultThemeVersion = (UInt32Value)124226U};

            BookViews bookViews1 = new BookViews();
            // The window position and size are stored in the file and only affect how the workbook
            // window first opens.
            WorkbookView workbookView1 = new WorkbookView(){ XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, 
                WindowHeight = (UInt32Value)12585U};

            bookViews1.Append(workbookView1);

            // The workbook has exactly one sheet, with SheetId 1.
            Sheets sheets1 = new Sheets();
            // The report title becomes the sheet tab name, made to follow Excel's sheet-name
            // rules (at most 31 characters, and none of : \ / ? * [ ]).
            Sheet sheet1 = new Sheet(){ Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = "rId1" };

            sheets1.Append(sheet1);
            CalculationProperties calculationProperties1 = new CalculationProperties(){ CalculationId = (UInt32Value)145621U};

            // The children are appended in the order that the SpreadsheetML schema expects for a
            // workbook element: file version, properties, book views, sheets, then calculation
            // properties.
            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            workbookPart1.Workbook = workbook1;
        }

        /* Generate the worksheet part for the diagnosis/procedures report */
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            // The merge list is created up front, so that the provider loop and later sections can
            // add ranges as rows are built. It is attached to the worksheet only after SheetData,
            // as the schema requires.
            MergeCells mergeCells1 = new MergeCells();
            // Each of these four header merges joins a count column with the percent column to its
            // right, so a label such as "Diagnosis Correct" spans B and C. The right-hand cells
            // C1, E1, H1 and J1 are still created empty below so that they carry header style 3.
            mergeCells1.Append(new MergeCell() { Reference = "B1:C1" });
            mergeCells1.Append(new MergeCell() { Reference = "D1:E1" });
            mergeCells1.Append(new MergeCell() { Reference = "G1:H1" });
            mergeCells1.Append(new MergeCell() { Reference = "I1:J1" });

            SheetData sheetData1 = new SheetData();
            // Row 1 is the column header row, and it stays visible because of the frozen pane set
            // up near the end of this method.
            Row row1 = new Row(){ StyleIndex = (UInt32Value)3U, Height = 35D, CustomHeight = true, 
                ThickBot = true, DyDescent = 0.4D };

            Cell cell1 = new Cell(){ CellReference = "A1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            cell1.Append(new CellValue("Total Diagnosis"));

            row1.Append(cell1);

            Cell cell2 = new Cell(){ CellReference = "B1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            cell2.Append(new CellValue("Diagnosis Correct"));

            row1.Append(cell2);

            Cell cell3 = new Cell(){ CellReference = "C1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell3);

            Cell cell4 = new Cell(){ CellReference = "D1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            cell4.Append(new CellValue("Diagnosis Incorrect"));

            row1.Append(cell4);

            Cell cell5 = new Cell(){ CellReference = "E1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell5);

            Cell cell6 = new Cell(){ CellReference = "F1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            cell6.Append(new CellValue("Total Procedures"));

            row1.Append(cell6);

            Cell cell7 = new Cell(){ CellReference = "G1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            cell7.Append(new CellValue("Procedures Correct"));

            row1.Append(cell7);

            Cell cell8 = new Cell(){ CellReference = "H1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell8);

            Cell cell9 = new Cell(){ CellReference = "I1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            cell9.Append(new CellValue("Procedures Incorrect"));

            row1.Append(cell9);

            Cell cell10 = new Cell(){ CellReference = "J1", StyleIndex = (UInt32Value)3U, DataType = CellValues.String };

            row1.Append(cell10);

            sheetData1.Append(row1);

            // Row 1 holds the headers, so data starts at row 2. No row here sets RowIndex, so rows
            // take their position from the order they are appended, and rowNumber must match that
            // count or the cell references will point at the wrong row.
            int rowNumber = 2;
            foreach(diagnosisProceduresData.providerTotalsStruct provider in report.providerVisitsAndTotals)
            {
                // A blank spacer row goes before every provider except the first. With two
                // providers, the first uses rows 2–3, the spacer is row 4, and the second uses
                // rows 5–6.
                if (rowNumber != 2)
                {
                    sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, 
                        ThickBot = false, DyDescent = 0.4D });
                    rowNumber++;
                }

                Row provider_name_row = new Row() { StyleIndex = (UInt32Value)14U, Height = 30D, CustomHeight = true, 
                    ThickBot = true, DyDescent = 0.4D };

                // The first of each provider's two rows is a name band. The name is placed in
                // column A and then merged across A to J.
                Cell provider_name_Cell = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String };

                provider_name_Cell.Append(new CellValue(provider.providerName));

                provider_name_row.Append(provider_name_Cell);

                // This loop adds the nine cells B through J, so every cell in the merged A:J band
                // carries style 14.
                for (char letter = 'B'; letter <= 'J'; letter++)  // Fill in the rest of the provider header
                {
                    provider_name_row.Append(new Cell() { CellReference = letter.ToString() + rowNumber.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String });
                }

                // The merge range is built from the same rowNumber as the cells, for example
                // "A5:J5" for the second provider.
                mergeCells1.Append(new MergeCell() { Reference = "A" + rowNumber.ToString() + ":J" + rowNumber.ToString()});
                sheetData1.Append(provider_name_row);
                rowNumber++;

                // The second row holds the provider's numbers, in the same column order as the
                // headers in row 1: counts in A, B, D, F, G and I, with style 8, and percent cells
                // in C, E, H and J, with style 12.
                Row provider_header_Row = new Row() { StyleIndex = (UInt32Value)8U, Height = 18D, CustomHeight = true, ThickBot = false, DyDescent = 0.4D };

                Cell total_diagnosis_Cell = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                total_diagnosis_Cell.Append(new CellValue(provider.totalDiagnoses.ToString()));
                provider_header_Row.Append(total_diagnosis_Cell);

                Cell diagnosis_correct_Cell = new Cell() { CellReference = "B" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                diagnosis_correct_Cell.Append(new CellValue(provider.totalDiagnosesCorrect.ToString()));
                provider_header_Row.Append(diagnosis_correct_Cell);

                Cell diagnosis_percent_correct_Cell = new Cell() { CellReference = "C" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                // Each percent value is divided by 100 before it is written, so the cell holds a
                // fraction rather than a whole percentage. The invariant culture makes sure a '.'
                // is the decimal separator in the XML, whatever the machine's locale.
                diagnosis_percent_correct_Cell.Append(new CellValue((provider.percentDiagnosesCorrect/100).ToString(CultureInfo.InvariantCulture)));
                provider_header_Row.Append(diagnosis_percent_correct_Cell);

                Cell diagnosis_incorrect_Cell = new Cell() { CellReference = "D" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                diagnosis_incorrect_Cell.Append(new CellValue(provider.totalDiagnosesIncorrect.ToString()));
                provider_header_Row.Append(diagnosis_incorrect_Cell);

                Cell diagnosis_percent_incorrect_Cell = new Cell() { CellReference = "E" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                diagnosis_percent_incorrect_Cell.Append(new CellValue((provider.percentDiagnosesIncorrect/100).ToString(CultureInfo.InvariantCulture)));
                provider_header_Row.Append(diagnosis_percent_incorrect_Cell);

                Cell procedure_total_Cell = new Cell() { CellReference = "F" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                procedure_total_Cell.Append(new CellValue(provider.totalProcedures.ToString()));
                provider_header_Row.Append(procedure_total_Cell);

                Cell procedure_correct_Cell = new Cell() { CellReference = "G" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                procedure_correct_Cell.Append(new CellValue(provider.totalProceduresCorrect.ToString()));
                provider_header_Row.Append(procedure_correct_Cell);

                Cell percent_procedure_correct_Cell = new Cell() { CellReference = "H" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                percent_procedure_correct_Cell.Append(new CellValue((provider.percentProceduresCorrect/100).ToString(CultureInfo.InvariantCulture)));
                provider_header_Row.Append(percent_procedure_correct_Cell);

                Cell procedures_incorrect_Cell = new Cell() { CellReference = "I" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
                procedures_incorrect_Cell.Append(new CellValue(provider.totalProceduresIncorrect.ToString()));
                provider_header_Row.Append(procedures_incorrect_Cell);

                Cell percent_procedures_incorrect_Cell = new Cell() { CellReference = "J" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
                percent_procedures_incorrect_Cell.Append(new CellValue((provider.percentProceduresIncorrect/100).ToString(CultureInfo.InvariantCulture)));
                provider_header_Row.Append(percent_procedures_incorrect_Cell);

                sheetData1.Append(provider_header_Row);

                // Each provider uses two rows, plus one spacer row from the second provider on, so
                // after N providers (N ≥ 1) rowNumber is 3N+1.
                rowNumber++;
            }  // End Of Diagnoses & Procedures

            // This spacer is always added, even when there are no providers. In that case
            // rowNumber is still 2, the spacer takes row 2, and the totals band starts at row 3.
            sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, 
                ThickBot = false, DyDescent = 0.4D });  // Separate Allphysicians Rows
            rowNumber++;

            // The all-providers section uses the same layout as one provider: a style-14 name band
            // merged across A to J, and then a row of numbers.
            Row allphys_name_row = new Row() { StyleIndex = (UInt32Value)14U, Height = 30D, CustomHeight = true, 
                ThickBot = true, DyDescent = 0.4D };

            Cell allphys_name_Cell = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String };

            allphys_name_Cell.Append(new CellValue("Totals for All Providers"));

            allphys_name_row.Append(allphys_name_Cell);

            // As in the provider loop, B through J are filled so the merged band has styled cells
            // across its full width.
            for (char letter = 'B'; letter <= 'J'; letter++)  // Fill in the rest of the allphysicians name header
            {
                allphys_name_row.Append(new Cell() { CellReference = letter.ToString() + rowNumber.ToString(), StyleIndex = (UInt32Value)14U, DataType = CellValues.String });
            }

            mergeCells1.Append(new MergeCell() { Reference = "A" + rowNumber.ToString() + ":J" + rowNumber.ToString()});
            sheetData1.Append(allphys_name_row);
            rowNumber++;

            // Start of the allphysicians diagnosis/procedures header
            Row allproviders_header_Row = new Row() { StyleIndex = (UInt32Value)8U, Height = 18D, CustomHeight = true, 
                ThickBot = false, DyDescent = 0.4D };

            // Column A receives report.reportData.totalDiagnosisAccuracy, which sits under the
            // "Total Diagnosis" header.
            Cell allproviders_total_diagnosis_Cell = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            allproviders_total_diagnosis_Cell.Append(new CellValue(report.reportData.totalDiagnosisAccuracy.ToString()));
            allproviders_header_Row.Append(allproviders_total_diagnosis_Cell);

            Cell allproviders_correct_diagnosis_Cell = new Cell() { CellReference = "B" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            allproviders_correct_diagnosis_Cell.Append(new CellValue(report.reportData.totalDiagnosisCorrect.ToString()));
            allproviders_header_Row.Append(allproviders_correct_diagnosis_Cell);

            Cell allproviders_percent_diag_correct_Cell = new Cell() { CellReference = "C" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            // The all-provider percentages are also divided by 100 and written with the invariant
            // culture, the same as the per-provider cells.
            allproviders_percent_diag_correct_Cell.Append(new CellValue((report.reportData.percentDiagnosisCorrect/100).ToString(CultureInfo.InvariantCulture)));
            allproviders_header_Row.Append(allproviders_percent_diag_correct_Cell);

            Cell allproviders_incorrect_diagnosis_Cell = new Cell() { CellReference = "D" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            allproviders_incorrect_diagnosis_Cell.Append(new CellValue(report.reportData.totalDiagnosisIncorrect.ToString()));
            allproviders_header_Row.Append(allproviders_incorrect_diagnosis_Cell);

            Cell allproviders_percent_diag_incorrect_Cell = new Cell() { CellReference = "E" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            allproviders_percent_diag_incorrect_Cell.Append(new CellValue((report.reportData.percentDiagnosisIncorrect/100).ToString(CultureInfo.InvariantCulture)));
            allproviders_header_Row.Append(allproviders_percent_diag_incorrect_Cell);

            Cell allproviders_total_procedures_Cell = new Cell() { CellReference = "F" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            // Column F receives report.reportData.totalProcedureAccuracy, which sits under the
            // "Total Procedures" header.
            allproviders_total_procedures_Cell.Append(new CellValue(report.reportData.totalProcedureAccuracy.ToString()));
            allproviders_header_Row.Append(allproviders_total_procedures_Cell);

            Cell allproviders_procedures_correct_Cell = new Cell() { CellReference = "G" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            allproviders_procedures_correct_Cell.Append(new CellValue(report.reportData.totalProceduresCorrect.ToString()));
            allproviders_header_Row.Append(allproviders_procedures_correct_Cell);

            Cell allproviders_percent_procedures_correct_Cell = new Cell() { CellReference = "H" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            allproviders_percent_procedures_correct_Cell.Append(new CellValue((report.reportData.percentProceduresCorrect/100).ToString(CultureInfo.InvariantCulture)));
            allproviders_header_Row.Append(allproviders_percent_procedures_correct_Cell);

            Cell allproviders_procedures_incorrect_Cell = new Cell() { CellReference = "I" + rowNumber.ToString(), StyleIndex = (UInt32Value)8U, DataType = CellValues.Number };
            allproviders_procedures_incorrect_Cell.Append(new CellValue(report.reportData.totalProceduresIncorrect.ToString()));
            allproviders_header_Row.Append(allproviders_procedures_incorrect_Cell);

            Cell allproviders_percent_procedures_incorrect_Cell = new Cell() { CellReference = "J" + rowNumber.ToString(), StyleIndex = (UInt32Value)12U, DataType = CellValues.Number };
            allproviders_percent_procedures_incorrect_Cell.Append(new CellValue((report.reportData.percentProceduresIncorrect/100).ToString(CultureInfo.InvariantCulture)));
            allproviders_header_Row.Append(allproviders_percent_procedures_incorrect_Cell);

            sheetData1.Append(allproviders_header_Row);

            rowNumber++;
            // End Of Allphysicians Section


            // Save Summary Comments
            sheetData1.Append(new Row() { StyleIndex = (UInt32Value)0U, Height = 25D, CustomHeight = true, 
                ThickBot = false, DyDescent = 0.4D });
            // A blank row separates the totals from the comments section and also moves rowNumber
            // forward.
            rowNumber++;

            Row summary_row = new Row() { StyleIndex = (UInt32Value)15U, Height = 30D, CustomHeight = true, 
                ThickBot = false, DyDescent = 0.4D };

            // Only A:B is merged for the "Summary Comments:" label, while the comment text in the
            // next row spans A to J.
            mergeCells1.Append(new MergeCell() { Reference = "A" + rowNumber.ToString() + ":B" + rowNumber.ToString()});
            Cell comment_header_Cell = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)15U, DataType = CellValues.String };

            comment_header_Cell.Append(new CellValue("Summary Comments:"));
            summary_row.Append(comment_header_Cell);
            sheetData1.Append(summary_row);
            
            // The comment text goes in the row directly below the label.
            rowNumber++;
            Row summary_text_row = new Row() { StyleIndex = (UInt32Value)4U, Height = 20D, CustomHeight = true,
                ThickBot = false, DyDescent = 0.4D };

            mergeCells1.Append(new MergeCell() { Reference = "A" + rowNumber.ToString() + ":J" + rowNumber.ToString()});
            // The comment text is written as one string cell, so any line breaks it contains stay
            // inside that single merged cell.
            string text = report.summaryComments;
            // The cell uses StyleIndex 0 even though its row is created with style 4.
            Cell Comment_Cell = new Cell() { CellReference = "A" + rowNumber.ToString(), StyleIndex = (UInt32Value)0U, DataType = CellValues.String };
            Comment_Cell.Append(new CellValue(text));
            summary_text_row.Append(Comment_Cell);
            // The height of 20 set above is replaced by a value that ExcelUtilities computes from
            // a line count of the comment text. This lets a long or multi-line comment show fully
            // in its single merged row.
            summary_text_row.Height = ExcelUtilities.GetRowHeight(20, ExcelUtilities.CalculateRowsWithNewLines(text, 400));
            sheetData1.Append(summary_text_row);
            

            // With N providers, the comment text sits in row 3N+6, and rowNumber finishes at 3N+7.
            rowNumber++;
            //  End of Comments

            SheetDimension sheetDimension1 = new SheetDimension(){ Reference = "A1:J" + rowNumber.ToString() };
            worksheet1.Append(sheetDimension1);

            SheetViews sheetViews1 = new SheetViews();
            SheetView sheetView1 = new SheetView(){ TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // In the Open XML SDK, VerticalSplit maps to the ySplit attribute, so a value of 1
            // freezes the top row. TopLeftCell A2 is the first cell of the scrolling pane, which
            // keeps the headers in row 1 visible as the sheet scrolls.
            Pane pane1 = new Pane(){ VerticalSplit = 1D, TopLeftCell = "A2", ActivePane = PaneValues.BottomRight, 
                State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);
            // The default width of 25 applies only to columns after J, because A through J get
            // explicit widths below.
            SheetFormatProperties sheetFormatProperties1 = new SheetFormatProperties(){ DefaultColumnWidth = 25D, 
                DefaultRowHeight = 21D, DyDescent = 0.25D };

            Columns columns1 = new Columns();
            // Columns A and F, which hold the two totals, are 19 wide, and the other eight columns
            // are 15 wide. Min and Max are 1-based column numbers, so each entry covers a single
            // column.
            Column column1 = new Column(){ Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 19D};
            Column column2 = new Column(){ Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 15D};
            Column column3 = new Column(){ Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = 15D};
            Column column4 = new Column(){ Min = (UInt32Value)4U, Max = (UInt32Value)4U, Width = 15D};
            Column column5 = new Column(){ Min = (UInt32Value)5U, Max = (UInt32Value)5U, Width = 15D};
            Column column6 = new Column(){ Min = (UInt32Value)6U, Max = (UInt32Value)6U, Width = 19D};
            Column column7 = new Column(){ Min = (UInt32Value)7U, Max = (UInt32Value)7U, Width = 15D};
            Column column8 = new Column(){ Min = (UInt32Value)8U, Max = (UInt32Value)8U, Width = 15D};
            Column column9 = new Column(){ Min = (UInt32Value)9U, Max = (UInt32Value)9U, Width = 15D};
            Column column10 = new Column(){ Min = (UInt32Value)10U, Max = (UInt32Value)10U, Width = 15D};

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

            // The worksheet children must follow the schema order: dimension, sheet views, format
            // properties, columns, sheet data, merge cells, page margins, then page setup.
            // Appending them out of order can produce a file that Excel reports as damaged.
            worksheet1.Append(sheetViews1);
            worksheet1.Append(sheetFormatProperties1);
            worksheet1.Append(columns1);
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);

            // Margins in SpreadsheetML are given in inches, so these are quarter-inch margins with
            // no header or footer space.
            PageMargins pageMargins1 = new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, 
                Header = 0.0D, Footer = 0.0D };

            // Landscape orientation gives the ten columns more room when the sheet is printed.
            PageSetup pageSetup1 = new PageSetup() { Orientation = OrientationValues.Landscape };

            worksheet1.Append(pageMargins1);
            worksheet1.Append(pageSetup1);

            // The worksheet XML is attached to the part only after it has been fully built.
            worksheetPart1.Worksheet = worksheet1;
        }

        /* Utility method to generate style settings for later use in the styles parts. */
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            // The stylesheet is shared through ReportsStyleSheet, so the style indices 0, 3, 4, 8,
            // 12, 14 and 15 used in this class depend on that stylesheet's cell format order.
            Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();

            workbookStylesPart1.Stylesheet = stylesheet1;
        }

        /// <summary>
        /// This starts as an empty instance and is replaced by the data passed to CreatePackage
        /// before any part is generated.
        /// </summary>
        diagnosisProceduresData report = new diagnosisProceduresData();
    }
}
