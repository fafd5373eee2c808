/*
 * Builds a one-sheet Excel workbook from an encounterDetailData report, with a header row and then
 * one row per visit. CreatePackage stores the report and opens the package. CreateParts then adds
 * the workbook, shared-string, style and worksheet parts in that order, because the worksheet code
 * uses the Utilities object made with the string table. The header row sets the column letters in
 * dictHeaderRefs, plus NotesIndex and QuestionColumns. Each data row walks the same columns
 * through the static ColumnIndex. Text lengths gathered while writing set the column widths and
 * row heights. Decision, history and question cells get multi-line text from the builder methods
 * lower down.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Mibemex.DataAccess.Provided.Questions;
using ReportsGenerator.DataLoading;
using ReportsGenerator.WordReports;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Globalization;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// The report, Utilities and StringTable belong to each instance. The header references, column
    /// cursor, notes index and question column maps are static, so every instance shares them. They
    /// are reset when a header or data row starts, not when an object is created.
    /// </summary>
    public class EncounterDetailSpreadSheet
    {
        //holds the information from the given server for use in any of the generation methods
        private encounterDetailData report = new encounterDetailData();

        //utilities that encapsulate excel functionality for writing
        ExcelUtilities Utilities;

        //the cache of all the string in the document
        SharedStringTable StringTable;

        //hold the string id of the top rows so we don't have to calculate it later
        static Dictionary<int, string> dictHeaderRefs = null;

        //hold the index of the current column of the row
        static int ColumnIndex = 0;

        //hold the index of the column where the notes start
        static int NotesIndex = 0;

        //the following enduring questions and where they are on the sheet
        static Dictionary<int, int> QuestionColumns = new Dictionary<int, int>();

        /// <summary>
        /// Copied from QuestionColumns at the start of every data row. An entry is removed as each
        /// fixed question column is written. Whatever keys are left are the columns
        /// PrintRemainingOtherQuestions must still fill for that row.
        /// </summary>
        private static Dictionary<int, int> UnusedQuestionColumns;


        /// <summary>
        /// Entry point. The report must be assigned before CreateParts runs, because the workbook
        /// title, sheet name, decision layout and every row are read from it.
        /// </summary>
        public void CreatePackage(string filePath, encounterDetailData data)
        {
            report = data;

            // Disposing the document at the end of the using block is what writes the finished
            // package to filePath.
            using (var document = SpreadsheetDocument.Create(filePath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                CreateParts(document);
            }
        }

        /// <summary>
        /// The order matters. The workbook content names the sheet and points it at relationship
        /// "rId1". The string table must exist before the worksheet is generated, because
        /// AddRTFCell uses Utilities. Styles go in before the rows that refer to them by index.
        /// </summary>
        private void CreateParts(SpreadsheetDocument document)
        {
            var workbookPart1 = document.AddWorkbookPart();

            GenerateWorkbookPart1Content(workbookPart1);

            InitializeSharedStringTable(workbookPart1);

            // The style part is added under relationship id "rId3". The cells refer to its entries
            // only by StyleIndex.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId3");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // "rId1" must match the Id given to the Sheet element in GenerateWorkbookPart1Content.
            // If either one changes alone, the workbook loses its link to the sheet data.
            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            GenerateWorksheetPart1Content(worksheetPart1);

            // The package title is taken from the same report title that GetSheetName turns into
            // the sheet name.
            document.PackageProperties.Creator = "MIBEMEX®";
            document.PackageProperties.Title = report.reportData.title;
        }

        /// <summary>
        /// Creates the shared string part, keeps its table in StringTable and builds the
        /// ExcelUtilities helper around it. Every later RTF cell writes through this helper, so
        /// this call must come before worksheet generation.
        /// </summary>
        private void InitializeSharedStringTable(WorkbookPart workbook)
        {
            SharedStringTablePart stringTablePart = workbook.AddNewPart<SharedStringTablePart>();

            StringTable = new SharedStringTable();

            stringTablePart.SharedStringTable = StringTable;

            Utilities = new ExcelUtilities(StringTable);
        }

        #region Creation Methods

        // Generates content of workbookPart1.
        private void GenerateWorkbookPart1Content(WorkbookPart workbookPart1)
        {
            // Writes the workbook element with fixed file-version, view and calculation settings,
            // as literal values, plus a single sheet entry.
            Workbook workbook1 = new Workbook();
            workbook1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            FileVersion fileVersion1 = new FileVersion() { ApplicationName = "xl", LastEdited = "5", LowestEdited = "5", BuildVersion = "9303" };
            WorkbookProperties workbookProperties1 = new WorkbookProperties() { DefaultThemeVersion = (UInt32Value)124226U };

            BookViews bookViews1 = new BookViews();
            WorkbookView workbookView1 = new WorkbookView() { XWindow = 480, YWindow = 120, WindowWidth = (UInt32Value)27795U, WindowHeight = (UInt32Value)12585U };

            bookViews1.Append(workbookView1);

            Sheets sheets1 = new Sheets();
            // The sheet name comes from the report title through ExcelUtilities.GetSheetName. Id
            // "rId1" is the relationship id that CreateParts gives the worksheet part.
            Sheet sheet1 = new Sheet() { Name = ExcelUtilities.GetSheetName(report.reportData.title), SheetId = (UInt32Value)1U, Id = "rId1" };

            sheets1.Append(sheet1);
            CalculationProperties calculationProperties1 = new CalculationProperties() { CalculationId = (UInt32Value)145621U };

            workbook1.Append(fileVersion1);
            workbook1.Append(workbookProperties1);
            workbook1.Append(bookViews1);
            workbook1.Append(sheets1);
            workbook1.Append(calculationProperties1);

            // The workbook part gets its content here, before InitializeSharedStringTable adds the
            // string part to it.
            workbookPart1.Workbook = workbook1;
        }

        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            // Builds the rows first so that the column widths and the row count are known. It then
            // appends the worksheet children in the order SpreadsheetML requires: dimension, sheet
            // views, format properties, columns, sheet data, margins, page setup.
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            SheetData sheetData1 = new SheetData();

            // generate all columns to be the max of the first n rows where n is what you want else cap it
            List<int> headerLengths = new List<int>();

            // The header row must be built before any data row, because it fills dictHeaderRefs,
            // NotesIndex and QuestionColumns, which GenerateDataRow reads.
            sheetData1.Append(GenerateHeaderRow(headerLengths));

            //contains the largest character count in the column
            int[] columnsCharLength = headerLengths.ToArray();

            // Data rows start at spreadsheet row 2 because row 1 is the header. The same counter
            // becomes the row number in every cell reference.
            int index = 2;
            foreach (encounterDetailData.visitStruct visit in report.visits)
            {
                UInt32Value stylenumber = 1;
                // Even rows keep style 1 and odd rows take style 2. The first data row (2) is
                // plain, row 3 is shaded, row 4 plain, and so on.
                if (index % 2 != 0)
                {
                    stylenumber = 2;
                }
                sheetData1.Append(GenerateDataRow(visit, ref columnsCharLength, index, stylenumber));
                index++;
            }

            // After the loop, index is one past the last row written. Three visits fill rows 2 to
            // 4, so the range becomes "A1:BP5". The column bound BP is fixed and does not depend
            // on how many columns were written.
            SheetDimension sheetDimension1 = new SheetDimension() { Reference = "A1:BP" + index };
            worksheet1.Append(sheetDimension1);

            SheetViews sheetViews1 = new SheetViews();

            SheetView sheetView1 = new SheetView() { TabSelected = true, WorkbookViewId = (UInt32Value)0U };
            // Freezes the first two columns and the header row. The horizontal split is 2 columns
            // and the vertical split is 1 row, so the scrollable area starts at C2.
            Pane pane1 = new Pane() { HorizontalSplit = 2D, VerticalSplit = 1D, TopLeftCell = "C2", ActivePane = PaneValues.BottomRight, State = PaneStateValues.Frozen };

            sheetView1.Append(pane1);

            sheetViews1.Append(sheetView1);

            worksheet1.Append(sheetViews1);

            // Sets a default width of 20 and a default height of 21. Each data row still sets its
            // own height in GenerateDataRow.
            worksheet1.Append(new SheetFormatProperties() { DefaultColumnWidth = 20D, DefaultRowHeight = 21D, DyDescent = 0.25D });

            // The widths come from the combined header and data lengths. This must follow
            // SheetFormatProperties and come before SheetData to keep the schema order.
            worksheet1.Append(GenerateAllColumns(columnsCharLength));

            worksheet1.Append(sheetData1);

            // Narrow margins and landscape orientation for printing the wide sheet.
            worksheet1.Append(new PageMargins() { Left = 0.25D, Right = 0.25D, Top = 0.25D, Bottom = 0.25D, Header = 0D, Footer = 0D });
            worksheet1.Append(new PageSetup() { Orientation = OrientationValues.Landscape });

            worksheetPart1.Worksheet = worksheet1;
        }

        //creates the header row where it calculates the lengths of the column headers and returns the lengths as a list
        private Row GenerateHeaderRow(List<int> headerLengths)
        {
            // Rebuilt for every sheet. It maps each column index to its column letters, and data
            // cells look up their reference here by ColumnIndex.
            dictHeaderRefs = new Dictionary<int, string>();

            Row headerRow = new Row()
            {
                StyleIndex = 3,
                Height = 50.0D,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 0.4D
            };
            // Header cells start in column A. AddHeaderCell moves this shared cursor forward one
            // step per call.
            ColumnIndex = 0;

            AddHeaderCell(headerRow, headerLengths, "Patient ID");
            AddHeaderCell(headerRow, headerLengths, "Patient Name");
            AddHeaderCell(headerRow, headerLengths, "Sex");
            AddHeaderCell(headerRow, headerLengths, "Date of Birth");
            AddHeaderCell(headerRow, headerLengths, "Audit Date");
            AddHeaderCell(headerRow, headerLengths, "Visit Date");
            AddHeaderCell(headerRow, headerLengths, "Status");
            AddHeaderCell(headerRow, headerLengths, "Provider");
            AddHeaderCell(headerRow, headerLengths, "Specialty");
            AddHeaderCell(headerRow, headerLengths, "Service Type");
            AddHeaderCell(headerRow, headerLengths, "Requester");
            AddHeaderCell(headerRow, headerLengths, "Reviewer");
            AddHeaderCell(headerRow, headerLengths, "Payor");
            AddHeaderCell(headerRow, headerLengths, "Fee Schedule");
            AddHeaderCell(headerRow, headerLengths, "Conversion Factor");
            AddHeaderCell(headerRow, headerLengths, "Service Time");
            AddHeaderCell(headerRow, headerLengths, "Counseling");
            AddHeaderCell(headerRow, headerLengths, "Prolonged Time");
            AddHeaderCell(headerRow, headerLengths, "Psycotherapy Face to Face");
            AddHeaderCell(headerRow, headerLengths, "Additional Clinical Staff Time");
            AddHeaderCell(headerRow, headerLengths, "Psycotherapy Clinical Staff Time");
            AddHeaderCell(headerRow, headerLengths, "Provider Code");
            AddHeaderCell(headerRow, headerLengths, "Reviewer Code");
            AddHeaderCell(headerRow, headerLengths, "DC");
            AddHeaderCell(headerRow, headerLengths, "Provider RVU");
            AddHeaderCell(headerRow, headerLengths, "Reviewer RVU");
            AddHeaderCell(headerRow, headerLengths, "Provider Fee");
            AddHeaderCell(headerRow, headerLengths, "Reviewer Fee");
            AddHeaderCell(headerRow, headerLengths, "Difference");
            AddHeaderCell(headerRow, headerLengths, "Variance");
            AddHeaderCell(headerRow, headerLengths, "Points");
            AddHeaderCell(headerRow, headerLengths, "Provider Services");
            AddHeaderCell(headerRow, headerLengths, "Reviewer Services");
            AddHeaderCell(headerRow, headerLengths, "Eligibility");
            AddHeaderCell(headerRow, headerLengths, "History Level");
            AddHeaderCell(headerRow, headerLengths, "History");
            AddHeaderCell(headerRow, headerLengths, "Exam Type");
            AddHeaderCell(headerRow, headerLengths, "Exam Level");
            AddHeaderCell(headerRow, headerLengths, "Examination");
            AddHeaderCell(headerRow, headerLengths, "Medical Decision Type");
            AddHeaderCell(headerRow, headerLengths, "Medical Decision Level");

            // With split subcategories, the MDM columns depend on which decision types the report
            // has. AMA adds 4 columns, Marshfield 4 and Trailblazer 3, always in that order,
            // followed by 2 risk columns. GenerateDataRow skips exactly these counts, so the two
            // methods must change together.
            if (report.SplitDecisionSubcategories)
            {
                if (report.HasDecisionAMA)
                {
                    // A prefix is added only when another decision type is also present. With AMA
                    // alone the header is "Problem Level". With AMA and Trailblazer it becomes
                    // "AMA MDM Problem Level".
                    string AMAPrefix = report.HasDecisionMarshfield || report.HasDecisionTB ? "AMA MDM " : string.Empty;
                    AddHeaderCell(headerRow, headerLengths, AMAPrefix + "Problem Level");
                    AddHeaderCell(headerRow, headerLengths, AMAPrefix + "Number and Complexity of Problems Addressed");
                    AddHeaderCell(headerRow, headerLengths, AMAPrefix + "Data Level");
                    AddHeaderCell(headerRow, headerLengths, AMAPrefix + "Amount and/or Complexity of Data");
                }
                if (report.HasDecisionMarshfield)
                {
                    string MarshfieldPrefix = report.HasDecisionAMA || report.HasDecisionTB ? "Marshfield " : string.Empty;
                    AddHeaderCell(headerRow, headerLengths, MarshfieldPrefix + "Diagnosis/Management Level");
                    AddHeaderCell(headerRow, headerLengths, MarshfieldPrefix + "Diagnosis or Management Options");
                    AddHeaderCell(headerRow, headerLengths, MarshfieldPrefix + "Data Level");
                    AddHeaderCell(headerRow, headerLengths, MarshfieldPrefix + "Amount/Complexity of Data");
                }

                if (report.HasDecisionTB)
                {
                    string TBPrefix = report.HasDecisionAMA || report.HasDecisionMarshfield ? "Trailblazer " : string.Empty;
                    AddHeaderCell(headerRow, headerLengths, TBPrefix + "Number of Diagnosis");
                    AddHeaderCell(headerRow, headerLengths, TBPrefix + "Management Options");
                    AddHeaderCell(headerRow, headerLengths, TBPrefix + "Amount and Complexity of Data");
                }
                AddHeaderCell(headerRow, headerLengths, "MDM Risk Level");
                AddHeaderCell(headerRow, headerLengths, "MDM Risk");
            }
            else
            {
                // Without splitting, the whole decision text goes in one column.
                AddHeaderCell(headerRow, headerLengths, "Medical Decision");
            }

            // Records where the notes columns begin. Data rows jump the cursor here, so notes line
            // up however many decision cells a row wrote.
            NotesIndex = ColumnIndex;
            AddHeaderCell(headerRow, headerLengths, "Encounter Notes");
            AddHeaderCell(headerRow, headerLengths, "Consult Requirements");

            // This type's header is a literal string and is not recorded in QuestionColumns. The
            // data row fills its column in a fixed position instead.
            OtherQuestionSet.FlagNameRetrieved(OtherQuestionTypes.ConsultRequirementsQuestions);
            AddHeaderCell(headerRow, headerLengths, "Consult Requirements Questions");
            AddHeaderCell(headerRow, headerLengths, "Medical Necessity");
            AddHeaderCell(headerRow, headerLengths, "Medical Necessity Questions");
            AddHeaderCell(headerRow, headerLengths, "Incident to Requirements");

            OtherQuestionSet.FlagNameRetrieved(OtherQuestionTypes.IncidentTo);
            AddHeaderCell(headerRow, headerLengths, "Incident to Requirements Questions");
            AddHeaderCell(headerRow, headerLengths, "Teaching Physician");
            AddHeaderCell(headerRow, headerLengths, "Attending Resident");

            OtherQuestionSet.FlagNameRetrieved(OtherQuestionTypes.TeachingPhysician);
            AddHeaderCell(headerRow, headerLengths, "Teaching Physician Questions");

            AddHeaderCell(headerRow, headerLengths, "Split/Shared Code");
            AddHeaderCell(headerRow, headerLengths, "Additional Provider");
            // These six question types get headers named by OtherQuestionSet.GetName. Their
            // columns are recorded so each data row can strike them off UnusedQuestionColumns once
            // written.
            AddQuestionHeader(headerRow, headerLengths, OtherQuestionTypes.SharedSplitQuestions);
            AddQuestionHeader(headerRow, headerLengths, OtherQuestionTypes.NCD);
            AddQuestionHeader(headerRow, headerLengths, OtherQuestionTypes.IPPE);
            AddQuestionHeader(headerRow, headerLengths, OtherQuestionTypes.LCD);
            AddQuestionHeader(headerRow, headerLengths, OtherQuestionTypes.OfficeOutpatient);
            AddQuestionHeader(headerRow, headerLengths, OtherQuestionTypes.LoCTypeRequested);

            // Every other question type gets a header after the fixed ones, in the order
            // GetRemainingTypes returns them.
            PrintRemainingQuestionHeaders(headerRow, headerLengths);

            return headerRow;
        }

        // Handle adding the header text for an ehderlist question and flagging which list index you put it in
        private static void AddQuestionHeader(Row row1, List<int> headerLengths, OtherQuestionTypes questiontype)
        {
            // Stores the current column under the type's integer value before the cell is written,
            // so the stored index is the header's own column.
            QuestionColumns[(int)questiontype] = ColumnIndex;
            AddHeaderCell(row1, headerLengths, OtherQuestionSet.GetName(questiontype));
        }

        // Wrapper method for printing the extra question headers
        private static void PrintRemainingQuestionHeaders(Row row1, List<int> headerLengths)
        {
            // Each entry gives a type key and the header text shown for it.
            foreach (var type in OtherQuestionSet.GetRemainingTypes())
            {

                // Keys 35, 36 and 37 get no column. PrintRemainingOtherQuestions skips the same
                // three keys, so the header and data stay aligned.
                if (type.Key == 35 ||
                    type.Key == 36 ||
                    type.Key == 37)
                {
                    continue;
                }

                // Records the column for a remaining question type so data rows know which types
                // still need a cell.
                QuestionColumns[type.Key] = ColumnIndex;
                AddHeaderCell(row1, headerLengths, type.Value);
            }
        }

        /// <summary>
        /// Writes one header cell at the current column, records its letters in dictHeaderRefs,
        /// adds a width estimate to headerLengths and moves ColumnIndex forward.
        /// </summary>
        private static void AddHeaderCell(Row headerRow, List<int> headerLengths, string header)
        {
            // Turns the zero-based column index into column letters, so index 0 gives the "A" used
            // in "A1".
            string headerRef = ExcelUtilities.GetColumnFromIndex(ColumnIndex, true);

            Cell HeaderCell = new Cell()
            {
                CellReference = headerRef + "1",
                StyleIndex = 3,
                DataType = CellValues.String
            };

            // The header text is stored inline as a string cell, not through the shared string
            // table.
            HeaderCell.Append(new CellValue(header));

            headerRow.Append(HeaderCell);
            dictHeaderRefs[ColumnIndex] = headerRef;

            //get the widest width of the words
            string[] headerWords = header.Split(' ');
            // Headers wrap at spaces, so the width estimate uses the longest single word rather
            // than the whole text.
            int longest = 0;
            foreach (string headerpart in headerWords)
            {
                if (headerpart.Length > longest)
                {
                    longest = headerpart.Length;
                }
            }

            // Adds 3 characters of padding. For "Conversion Factor" the longest word is
            // "Conversion" (10 letters), so the estimate is 13.
            headerLengths.Add(longest + 3);
            ColumnIndex++;
        }

        /// <summary>
        /// Writes one visit across the same columns the header set up. It resets the cursor to
        /// column A and jumps it to NotesIndex before the notes. It tracks the longest text so the
        /// row height can be set. Cell references combine the column letters from dictHeaderRefs
        /// with rowNumber.
        /// </summary>
        private Row GenerateDataRow(encounterDetailData.visitStruct visit, ref int[] columnsCharLength, int rowNumber, UInt32Value styleNumber)
        {
            // Takes a fresh copy of the question columns for this row. The fixed question writers
            // remove their entries, and the rest are filled at the end.
            UnusedQuestionColumns = new Dictionary<int, int>(QuestionColumns);

            Row dataRow = new Row()
            {
                StyleIndex = styleNumber,
                CustomHeight = true,
                DyDescent = 0.4D
            };

            // The longest-text tracker starts at 100, so the row height is never worked out from
            // fewer than 100 characters.
            int largestcolumncharlength = 100;

            string strRowCount = rowNumber.ToString();

            // Break out the StyleIds because the first and last columns of
            // each report row have manual overrides to add borders
            // 1 - regular, 2 - regular gray, 3 - header, 4 first column, 5 first row, 6 last row
            UInt32Value[] columnStyles = {
                styleNumber,            // normal columns
                styleNumber + 7,        // first columns
                styleNumber + 9,        // first row columns
                styleNumber + 11        // last row columns
            };

            // Apply manual before on the second row to count as a header
            if (rowNumber == 2)
            {
                // The first data row gets a thick top border under the header.
                dataRow.ThickTop = true;
            }

            // The columnStyles array offsets the base style by 0, 7, 9 and 11. A plain row (style
            // 1) uses 1, 8, 10 and 12, and a shaded row (style 2) uses 2, 9, 11 and 13. The cursor
            // is reset so the first cell lands in column A.
            ColumnIndex = 0;
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.patientID);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.patient);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.gender);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.dateOfBirth);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.auditDate);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.visitDate.ToShortDateString());
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.status);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.provider);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.specialty);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.serviceType);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.requester);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.reviewer);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.payor);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.feeSchedule);
            // The percentage is stored as a fraction and written as a number cell with the
            // invariant culture, so the decimal point does not change with the locale. A stored 85
            // is written as 0.85.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[3], (visit.conversionFactorPercentage / 100f).ToString(CultureInfo.InvariantCulture), false);
            // Passing false writes a numeric cell. Numeric cells are not counted toward column
            // width or row height.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.faceToFace, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.counseling, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.prolongedFaceToFace, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.psychotherapyFaceToFace, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.clinicalStaff, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.prolongedClinicalStaff, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.ProviderCode);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.ReviewerCode);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.DC);
            // RVU and fee values are written with the invariant culture so Excel can read them as
            // numbers whatever the machine's locale.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.providerRVU.ToString(CultureInfo.InvariantCulture), false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.userRVU.ToString(CultureInfo.InvariantCulture), false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[2], visit.providerFee.ToString(CultureInfo.InvariantCulture), false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[2], visit.userFee.ToString(CultureInfo.InvariantCulture), false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[2], visit.feeDifference.ToString(CultureInfo.InvariantCulture), false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.variance);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.points.ToString(), false);

            // GetServicesStrings gives the provider services text at index 0 and the reviewer
            // services text at index 1, matching the two header columns.
            var servicestrings = ExcelUtilities.GetServicesStrings(visit.services);
            // Long text is cut to 32765 characters to stay under Excel's limit of 32,767
            // characters per cell. Because hasNewLine is true, the length is measured by
            // CalculateRowsWithNewLines.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], WordReports.WordReportUtilities.truncateText(servicestrings[0], 32765), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], WordReports.WordReportUtilities.truncateText(servicestrings[1], 32765), true, true);
            // The Eligibility column holds the IPPE question-and-answer text.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], WordReports.WordReportUtilities.truncateText(GenerateQuestionsAnswers(visit.IPPEQA), 32765), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.historyLevel, true, false);
            // The history text depends on the visit's history type. GetHistoryString returns an
            // empty string when a type-0 history has nothing documented.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], WordReports.WordReportUtilities.truncateText(GetHistoryString(visit), 32765), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.examType, true, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.examLevel, true, false);
            // The exam list is written one entry per line.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], WordReports.WordReportUtilities.truncateText(GenerateListString(visit.examList), 32765), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.decisionTypeText);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.decisionLevel, true, false);

            // Each visit fills only its own decision type's subcategory columns. Empty cells pad
            // the columns of the other types the report has, so the risk columns always land under
            // their headers.
            if (report.SplitDecisionSubcategories)
            {
                switch (visit.decisionType)
                {
                    // The Trailblazer columns come after any AMA and Marshfield columns. With AMA
                    // and Trailblazer in the report, 4 blanks are written, then the 3 Trailblazer
                    // cells and the 2 risk cells.
                    case 2: //trailblazer
                        int SkipColumnAmount = 0;
                        if (report.HasDecisionMarshfield)
                        {
                            SkipColumnAmount += 4;
                        }
                        if (report.HasDecisionAMA)
                        {
                            SkipColumnAmount += 4;
                        }
                        SkipValueCells(SkipColumnAmount, dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0]);

                        var tbResults = GenerateSplitTrailBlazerDecision(visit.trailblazer);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], tbResults[0]);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], tbResults[1]);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], tbResults[2]);
                        // The Trailblazer risk level sits in the "MDM Risk Level" column. The risk
                        // text is item 3 of the list GenerateSplitTrailBlazerDecision returns.
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.trailblazer.risks.riskLevel);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], tbResults[3]);
                        break;
                    // AMA columns come first, so the 4 AMA cells are written before any padding.
                    case 3: //AMA
                        var AMAResults = GenerateSplitAMADecision(visit.amaDecision);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.amaDecision.problems.strLevel);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], AMAResults[0]);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.amaDecision.data.strLevel);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], AMAResults[1]);

                        // The padding goes after the AMA cells. With all three types present, 4
                        // Marshfield and 3 Trailblazer blanks make 7 empty cells before the 2 risk
                        // cells.
                        int AMASkipColumnAmount = 0;
                        if (report.HasDecisionMarshfield)
                        {
                            AMASkipColumnAmount += 4;
                        }
                        if (report.HasDecisionTB)
                        {
                            AMASkipColumnAmount += 3;
                        }

                        SkipValueCells(AMASkipColumnAmount, dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0]);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.amaDecision.riskLevel);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], AMAResults[2]);
                        break;
                    // Any type other than 2 or 3, including 1, is laid out as Marshfield.
                    case 1: //marshfield
                    default:
                        var MarshfieldResults = GenerateSplitMarshFieldDecision(visit.marshfield);
                        // AMA columns come before Marshfield columns, so they are padded first.
                        if (report.HasDecisionAMA)
                        {
                            SkipValueCells(4, dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0]);
                        }

                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.marshfield.MarshfieldManagement.level);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], MarshfieldResults[0]);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.marshfield.amountComplexity.level);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], MarshfieldResults[1]);

                        // Trailblazer columns come after Marshfield, so they are padded after the
                        // 4 Marshfield cells.
                        if (report.HasDecisionTB)
                        {
                            SkipValueCells(3, dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0]);
                        }

                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.marshfield.riskLevel);
                        AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], MarshfieldResults[2]);
                        break;
                }
            }
            else
            {
                // Without splitting, one cell holds the full decision text for types 1, 2 and 3.
                // Any other type gets an empty cell.
                AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], WordReports.WordReportUtilities.truncateText(GetMedicalDecision(visit), 32765), true, true);
            }

            //rtf note
            ColumnIndex = NotesIndex;
            // The cursor was set to NotesIndex just above, so the notes start under "Encounter
            // Notes" however many decision columns were written. Notes are written as rich text
            // through Utilities.
            AddRTFCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.notes);
            // From here on, cells follow the fixed header order from "Consult Requirements" to
            // "Additional Provider". The question cells in this run are the ones recorded through
            // AddQuestionHeader.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.consultationRequirementsLevel, true, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.ConsultRequirementsQuestions), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.medicalNecessity);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateQuestionsAnswers(visit.medicalNecessityQA), true, true);
            // The incident-to text is shown only when the visit has incident-to requirements.
            // Otherwise the cell is left empty.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.hasIncidentToRequirements ? visit.incidentTo : "", true, false);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.IncidentTo), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.teachingPhysicianCode);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.resident);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.TeachingPhysician), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[1], visit.SplitSharedCode);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], visit.additionalProvider);
            // Split/shared questions are shown only when the visit has a split/shared code. Either
            // way, the type is removed from UnusedQuestionColumns.
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateSplitSharedQA(visit, OtherQuestionTypes.SharedSplitQuestions), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.NCD), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.IPPE), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.LCD), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.OfficeOutpatient), true, true);
            AddValueCell(dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], GenerateOtherQuestionQA(visit, OtherQuestionTypes.LoCTypeRequested), true, true);
            // Fills the question columns not yet written for this row, in header order.
            PrintRemainingOtherQuestions(ref dataRow, ref columnsCharLength, ref largestcolumncharlength, strRowCount, columnStyles[0], ref visit);

            // The row height is based on the default 21 and the longest text written, which is at
            // least 100 because of the starting value.
            dataRow.Height = ExcelUtilities.GetRowHeight(21D, largestcolumncharlength);
            return dataRow;
        }

        /// <summary>
        /// Writes skipCount empty string cells. This moves the column cursor forward so the
        /// following cells still match their header letters.
        /// </summary>
        private void SkipValueCells(int skipCount, Row dataRow, ref int[] columnsCharLength, ref int longestColumnLength, string strRowCount, UInt32Value style)
        {
            for (int fillercounter = 0; fillercounter < skipCount; fillercounter++)
            {
                AddValueCell(dataRow, ref columnsCharLength, ref longestColumnLength, strRowCount, style, "", true, true);
            }
        }

        // prints the remaining questions in order based on order established by the headers
        private static void PrintRemainingOtherQuestions(ref Row dataRow, ref int[] columnsCharLength, ref int longestColumnLength, string strRowCount, UInt32Value style, ref encounterDetailData.visitStruct visit)
        {
            // Tracks the furthest column reached so the cursor can be left there afterwards.
            int maxindex = 0;

            // This visit's remaining questions, keyed by the same integer type keys used in
            // QuestionColumns.
            Dictionary<int, OtherQuestionData> visitremaining = visit.otherQuestions.GetRemainingQuestionDict();
            // Visits the leftover types in order of their recorded column. Each cell takes the
            // next ColumnIndex rather than its stored column, so the sorted order is what places
            // it under the right header.
            foreach (int i in UnusedQuestionColumns.OrderBy((c) => c.Value).Select((c) => c.Key))
            {
                // These keys got no header column in PrintRemainingQuestionHeaders, so they get no
                // cell either.
                if (i == 35 ||
                    i == 36 ||
                    i == 37)
                {
                    continue;
                }

                string text;
                // A type with a column but no data for this visit still gets an empty cell, which
                // keeps later cells aligned.
                if (visitremaining.TryGetValue(i, out OtherQuestionData questionData))
                {
                    text = GenerateOtherQuestionQA(visit, questionData.QuestionType);
                }
                else
                {
                    text = string.Empty;
                }

                AddValueCell(dataRow, ref columnsCharLength, ref longestColumnLength, strRowCount, style, text, true, true);

                //keep track of the max index we are at
                if (ColumnIndex > maxindex)
                {
                    maxindex = ColumnIndex;
                }
            }

            //restore the column index of the largest index
            if (maxindex != 0)
            {
                ColumnIndex = maxindex;
            }
        }

        // generates the qa of an other question as option
        private static string GenerateOtherQuestionQA(encounterDetailData.visitStruct visit, int type)
        {
            // This integer-keyed version does not remove anything from UnusedQuestionColumns,
            // unlike the enum version.
            OtherQuestionData question = visit.otherQuestions.GetQuestions(type);
            if (question != null)
            {
                // The question's own printOnlyIfYes and printOnlyIfNotBlank flags decide which
                // answers are shown.
                return GenerateQuestionsAnswers(question.QuestionData, question.printOnlyIfYes, question.printOnlyIfNotBlank);
            }
            else
            {
                return "";
            }
        }

        // Adds the shared split data
        private static string GenerateSplitSharedQA(encounterDetailData.visitStruct visit, OtherQuestionTypes type)
        {
            // When there is a split/shared code, the enum overload does the work, including
            // removing the column.
            if (!string.IsNullOrEmpty(visit.SplitSharedCode))
            {
                return GenerateOtherQuestionQA(visit, type);
            }
            else
            {
                // Without a code, the column is still struck off and the question is flagged as
                // retrieved. This stops the leftover pass from writing a second cell for it.
                UnusedQuestionColumns.Remove((int)type);
                visit.otherQuestions.FlagQuestionRetrieved((int)type);
                return "";
            }
        }

        // generates the qa of an other question as option
        private static string GenerateOtherQuestionQA(encounterDetailData.visitStruct visit, OtherQuestionTypes type)
        {
            // Removing the type here is what stops PrintRemainingOtherQuestions from adding
            // another cell for it in the same row.
            UnusedQuestionColumns.Remove((int)type);
            OtherQuestionData question = visit.otherQuestions.GetQuestions(type);
            if (question != null)
            {
                return GenerateQuestionsAnswers(question.QuestionData, question.printOnlyIfYes, question.printOnlyIfNotBlank);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// adds the given rich text format text to the cell given
        /// </summary>
        /// <param name="dataRow">the row to add the cell to</param>
        /// <param name="columnsCharLength">a collections of columns to track the length of each column in case we need to update the maximum character length in the column</param>
        /// <param name="longestColumnLength">the longest character length we used in the process so far, will update it if we find a string column longer then it</param>
        /// <param name="strRowCount">Row count</param>
        /// <param name="rtf">the rich text to put in the cell</param>
        private void AddRTFCell(Row dataRow, ref int[] columnsCharLength, ref int longestColumnLength, string strRowCount, UInt32Value styleNumber, string rtf, bool isString = true,
            bool hasNewLine = false)
        {
            // The cell reference is built the same way as in AddValueCell. Utilities.MakeRtfCell
            // fills the content, using the report's KeepNoteFormatting preference and a
            // 32767-character limit.
            Cell dataCell = new Cell()
            {
                CellReference = dictHeaderRefs[ColumnIndex] + strRowCount,
                StyleIndex = styleNumber
            };

            // MakeRtfCell reports the length of the text it produced. This length, not the raw RTF
            // length, is used for width and height tracking.
            Utilities.MakeRtfCell(dataCell, rtf, out int lengthofstring, report.ReportPreferences.KeepNoteFormatting, 32767);
            dataRow.Append(dataCell);

            // Only a positive length is recorded, so an empty note leaves the column width and row
            // height trackers unchanged.
            if (isString && lengthofstring > 0)
            {
                //track the string length of the current column
                columnsCharLength[ColumnIndex] = ExcelUtilities.GetLargerSize(columnsCharLength[ColumnIndex], lengthofstring);

                //track the string length of the entire column index
                if (lengthofstring > longestColumnLength) longestColumnLength = lengthofstring;
            }
            // Moves the shared cursor on, so the next cell goes in the next column.
            ColumnIndex++;
        }

        /// <summary>
        /// adds the given text to the cell given
        /// </summary>
        /// <param name="dataRow">the row to add the cell to</param>
        /// <param name="columnsCharLength">a collections of columns to track the length of each column in case we need to update the maximum character length in the column</param>
        /// <param name="longestColumnLength">the longest character length we used in the process so far, will update it if we find a string column longer then it</param>
        /// <param name="strRowCount">Row count</param>
        /// <param name="value">the text to put in the cell</param>
        private static void AddValueCell(Row dataRow, ref int[] columnsCharLength, ref int longestColumnLength, string strRowCount, UInt32Value styleNumber, string value, bool isString = true,
            bool hasNewLine = false)
        {
            // Writes a string or numeric cell at the current column. For string cells it also
            // records the text length for column width and row height, then moves the shared
            // cursor forward.
            Cell dataCell = new Cell()
            {
                CellReference = dictHeaderRefs[ColumnIndex] + strRowCount,
                StyleIndex = styleNumber,
                DataType = isString ? CellValues.String : CellValues.Number
            };

            // A null value is written as an empty cell, so the column slot is still used.
            dataCell.Append(new CellValue(value ?? ""));
            dataRow.Append(dataCell);

            // Null values and numeric cells skip measuring, so they never widen a column or raise
            // the row height.
            if (isString && value != null)
            {
                int lengthofstring;
                if (hasNewLine)
                {
                    // Multi-line text is measured through CalculateRowsWithNewLines rather than by
                    // raw length.
                    lengthofstring = ExcelUtilities.CalculateRowsWithNewLines(value);
                }
                else
                {
                    lengthofstring = value.Length;
                }
                // Adds one character of padding. "Male" measures 4 and is recorded as 5.
                lengthofstring += 1;

                //track the string length of the current column
                columnsCharLength[ColumnIndex] = ExcelUtilities.GetLargerSize(columnsCharLength[ColumnIndex], lengthofstring);

                //track the string length of the entire column index
                if (lengthofstring > longestColumnLength) longestColumnLength = lengthofstring;
            }
            ColumnIndex++;
        }

        //gets the medical decision string based on reported decision type
        private string GetMedicalDecision(encounterDetailData.visitStruct visit)
        {
            // Types 1, 2 and 3 pick Marshfield, Trailblazer and AMA. Any other value returns an
            // empty string.
            string decisionstring = "";
            switch (visit.decisionType)
            {
                case 1: //marshfield
                    decisionstring = GenerateMarshFieldDecision(visit.marshfield);
                    break;
                case 2: //trailblazer
                    decisionstring = GenerateTrailBlazerDecision(visit.trailblazer);
                    break;
                case 3: //amalevels
                    decisionstring = GenerateAMADecision(visit.amaDecision);
                    break;
            }
            return decisionstring;
        }

        //generates the trailblazer decision split on the subcategories
        private List<string> GenerateSplitTrailBlazerDecision(encounterDetailData.TrailblazerStruct visit)
        {
            // Always returns four entries: problems, management options, data reviewed and risks.
            // Each is empty when that part has nothing, so the caller can index 0 to 3 safely.
            List<string> Decisions = new List<string>();
            // Counts of 4 or more show as "4+", so five problems give "4+". Each problem array
            // must have at least three entries: problem, plausible diagnoses and drugs.
            if (visit.problems.Any())
            {
                var sb = new StringBuilder();
                sb.Append(string.Format("Number of Diagnosis:{0}", "\n"));
                sb.Append(string.Format("{0} New or established problems for which the diagnosis and/or treatment plan is evident with or without diagnostic confirmation{1}",
                    visit.problems.Count >= 4 ? "4+" : visit.problems.Count().ToString(),
                    "\n"));
                sb.Append(string.Format("Problems:{0}", "\n"));

                foreach (string[] problem in visit.problems)
                {
                    sb.Append(string.Format("{0}  {1}", "Problem:", problem[0] + " -- "));
                    sb.Append(string.Format("{0}  {1}", "Plausible Diagnoses:", problem[1] + " -- "));
                    sb.Append(string.Format("{0}  {1}", "New or Current Drugs:", problem[2] + "\n"));
                }

                Decisions.Add(sb.ToString().Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            // CheckForValues looks for any positive int, true bool or non-empty string field in
            // the struct.
            if (CheckForValues(visit.TrailblazerManagement))
            {
                var sb = new StringBuilder();
                // The leading newline is removed by the Trim at the end of this block, so split
                // cells start with the heading.
                sb.Append(string.Format("{0}Management Options:{1}", "\n", "\n"));
                if (visit.TrailblazerManagement.openProcedure)
                {
                    sb.Append("Open or percutaneous therapeutic cardia, surgical or radiological procedure; minor or major\n");
                }

                if (visit.TrailblazerManagement.physicalTherapy)
                {
                    sb.Append("Physical, occupational, or speech therapy or other manipulation\n");
                }

                if (visit.TrailblazerManagement.closedTreatment)
                {
                    sb.Append("Closed treatment for fracture or dislocation\n");
                }

                if (visit.TrailblazerManagement.IVFluids)
                {
                    sb.Append("IV fluid or fluid component replacement, or establish TV access when record is clear that such involved physician decision-making and was not standard facility \"protocol\"\n");
                }

                if (visit.TrailblazerManagement.complexInsulin)
                {
                    sb.Append("Complex insulin prescription (SC or combo of SC/IV), hyperalimention, insulin drip or other complex IV admix prescription\n");
                }

                if (visit.TrailblazerManagement.conservativeMeasures)
                {
                    sb.Append("Conservative measures such as rest, ice/heat, specific diet, etc\n");
                }

                if (visit.TrailblazerManagement.radiationTherapy)
                {
                    sb.Append("Radiation therapy\n");
                }

                if (visit.TrailblazerManagement.jointInjection)
                {
                    sb.Append("Joint, body cavity, soft tissue, etc injection/aspiration\n");
                }

                if (visit.TrailblazerManagement.patientEducation)
                {
                    sb.Append("Patient education regarding self or home care\n");
                }

                if (visit.TrailblazerManagement.admitHospital)
                {
                    sb.Append("Decision to admit to hospital\n");
                }

                if (visit.TrailblazerManagement.discussCaseMaganagement_Options)
                {
                    sb.Append("Discuss case with other physician\n");
                }

                if (visit.TrailblazerManagement.other)
                {
                    sb.Append("Other\n");
                }

                Decisions.Add(sb.ToString().Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            if (CheckForValues(visit.amountComplexity))
            {
                var sb = new StringBuilder();
                sb.Append("Amount and Complexity of Data Reviewed or Ordered:\n");

                // Each procedure count is shown only when positive and is capped the same way. A
                // count of 6 shows as "4+" and a count of 2 as "2".
                if (visit.amountComplexity.labProcedures > 0)
                {
                    sb.Append(string.Format("{0} Order and/or review medically reasonable and necessary clinical laboratory procedures Note: Count laboratory panels as one procedure\n",
                        visit.amountComplexity.labProcedures >= 4 ? "4+" : visit.amountComplexity.labProcedures.ToString()));
                }

                if (visit.amountComplexity.radiologyProcedures > 0)
                {
                    sb.Append(string.Format("{0} Order and/or review medically reasonable and necessary diagnostic imaging studies in Radiology section\n",
                        visit.amountComplexity.radiologyProcedures >= 4 ? "4+" : visit.amountComplexity.radiologyProcedures.ToString()));
                }

                if (visit.amountComplexity.medicalProcedures > 0)
                {
                    sb.Append(string.Format("{0} Order and/or review medically reasonable and necessary diagnostic procedures in Medical section of CPT\n",
                        visit.amountComplexity.medicalProcedures >= 4 ? "4+" : visit.amountComplexity.medicalProcedures.ToString()));
                }

                if (visit.amountComplexity.independentVisualizations > 0)
                {
                    sb.Append(string.Format("{0} Independent visualization and interpretation of an image, EKG, or laboratory specimen not report for separate payment Note: Each visualization and interpretation is allowed one point\n",
                        visit.amountComplexity.independentVisualizations >= 4 ? "4+" : visit.amountComplexity.independentVisualizations.ToString()));
                }

                if (visit.amountComplexity.discussTestResults)
                {
                    sb.Append("Discuss test results with performing physician\n");
                }

                if (visit.amountComplexity.discussCaseDataReviewed)
                {
                    sb.Append("Discuss case with other physician(s) involved in patient's care or consult another physician (i.e., true consultation meaning seeking opinion or advice of another physician regarding the patient's care.) This does not include referring patient to another physician for future care\n");
                }

                if (visit.amountComplexity.physiologicMonitoring)
                {
                    sb.Append("Review of significant physiologic monitoring or testing of data not reported for separate payment (e.g., prolonged or serial cardiac monitoring data not qualifying for payment as rhythm electrocardiograms)\n");
                }

                if (visit.amountComplexity.orderNoSummary)
                {
                    sb.Append("Order/Review without summary\n");
                }

                if (visit.amountComplexity.orderSummary)
                {
                    sb.Append("Order/Review with summary\n");
                }

                Decisions.Add(sb.ToString().Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            // Passing null as the level makes GenerateRisksString fall back to risks.riskLevel.
            // With showLevel false the level line is left out anyway, because the risk level has
            // its own column.
            if (CheckForRisks(visit.risks))
            {
                Decisions.Add(GenerateRisksString(visit.risks, null, 11, false, false).Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            return Decisions;
        }

        //generates the trailblazer based level
        private string GenerateTrailBlazerDecision(encounterDetailData.TrailblazerStruct visit)
        {
            // Builds the same Trailblazer sections as the split version, joined into one string.
            // The risk section includes its "Risk:" level line.
            StringBuilder sb = new StringBuilder();

            // If there are no problems, nothing is written for this section, not even a heading.
            if (visit.problems.Any())
            {
                sb.Append(string.Format("Number of Diagnosis:{0}", "\n"));
                sb.Append(string.Format("{0} New or established problems for which the diagnosis and/or treatment plan is evident with or without diagnostic confirmation{1}",
                    visit.problems.Count >= 4 ? "4+" : visit.problems.Count().ToString(),
                    "\n"));
                sb.Append(string.Format("Problems:{0}", "\n"));

                foreach (string[] problem in visit.problems)
                {
                    sb.Append(string.Format("{0}  {1}", "Problem:", problem[0] + " -- "));
                    sb.Append(string.Format("{0}  {1}", "Plausible Diagnoses:", problem[1] + " -- "));
                    sb.Append(string.Format("{0}  {1}", "New or Current Drugs:", problem[2] + "\n"));
                }
            }

            if (CheckForValues(visit.TrailblazerManagement))
            {
                sb.Append(string.Format("{0}Management Options:{1}", "\n", "\n"));
                if (visit.TrailblazerManagement.openProcedure)
                {
                    sb.Append("Open or percutaneous therapeutic cardia, surgical or radiological procedure; minor or major\n");
                }

                if (visit.TrailblazerManagement.physicalTherapy)
                {
                    sb.Append("Physical, occupational, or speech therapy or other manipulation\n");
                }

                if (visit.TrailblazerManagement.closedTreatment)
                {
                    sb.Append("Closed treatment for fracture or dislocation\n");
                }

                if (visit.TrailblazerManagement.IVFluids)
                {
                    sb.Append("IV fluid or fluid component replacement, or establish TV access when record is clear that such involved physician decision-making and was not standard facility \"protocol\"\n");
                }

                if (visit.TrailblazerManagement.complexInsulin)
                {
                    sb.Append("Complex insulin prescription (SC or combo of SC/IV), hyperalimention, insulin drip or other complex IV admix prescription\n");
                }

                if (visit.TrailblazerManagement.conservativeMeasures)
                {
                    sb.Append("Conservative measures such as rest, ice/heat, specific diet, etc\n");
                }

                if (visit.TrailblazerManagement.radiationTherapy)
                {
                    sb.Append("Radiation therapy\n");
                }

                if (visit.TrailblazerManagement.jointInjection)
                {
                    sb.Append("Joint, body cavity, soft tissue, etc injection/aspiration\n");
                }

                if (visit.TrailblazerManagement.patientEducation)
                {
                    sb.Append("Patient education regarding self or home care\n");
                }

                if (visit.TrailblazerManagement.admitHospital)
                {
                    sb.Append("Decision to admit to hospital\n");
                }

                if (visit.TrailblazerManagement.discussCaseMaganagement_Options)
                {
                    sb.Append("Discuss case with other physician\n");
                }

                if (visit.TrailblazerManagement.other)
                {
                    sb.Append("Other\n");
                }
            }

            if (CheckForValues(visit.amountComplexity))
            {
                sb.Append("Amount and Complexity of Data Reviewed or Ordered:\n");

                if (visit.amountComplexity.labProcedures > 0)
                {
                    sb.Append(string.Format("{0} Order and/or review medically reasonable and necessary clinical laboratory procedures Note: Count laboratory panels as one procedure\n",
                        visit.amountComplexity.labProcedures >= 4 ? "4+" : visit.amountComplexity.labProcedures.ToString()));
                }

                if (visit.amountComplexity.radiologyProcedures > 0)
                {
                    sb.Append(string.Format("{0} Order and/or review medically reasonable and necessary diagnostic imaging studies in Radiology section\n",
                        visit.amountComplexity.radiologyProcedures >= 4 ? "4+" : visit.amountComplexity.radiologyProcedures.ToString()));
                }

                if (visit.amountComplexity.medicalProcedures > 0)
                {
                    sb.Append(string.Format("{0} Order and/or review medically reasonable and necessary diagnostic procedures in Medical section of CPT\n",
                        visit.amountComplexity.medicalProcedures >= 4 ? "4+" : visit.amountComplexity.medicalProcedures.ToString()));
                }

                if (visit.amountComplexity.independentVisualizations > 0)
                {
                    sb.Append(string.Format("{0} Independent visualization and interpretation of an image, EKG, or laboratory specimen not report for separate payment Note: Each visualization and interpretation is allowed one point\n",
                        visit.amountComplexity.independentVisualizations >= 4 ? "4+" : visit.amountComplexity.independentVisualizations.ToString()));
                }

                if (visit.amountComplexity.discussTestResults)
                {
                    sb.Append("Discuss test results with performing physician\n");
                }

                if (visit.amountComplexity.discussCaseDataReviewed)
                {
                    sb.Append("Discuss case with other physician(s) involved in patient's care or consult another physician (i.e., true consultation meaning seeking opinion or advice of another physician regarding the patient's care.) This does not include referring patient to another physician for future care\n");
                }

                if (visit.amountComplexity.physiologicMonitoring)
                {
                    sb.Append("Review of significant physiologic monitoring or testing of data not reported for separate payment (e.g., prolonged or serial cardiac monitoring data not qualifying for payment as rhythm electrocardiograms)\n");
                }

                if (visit.amountComplexity.orderNoSummary)
                {
                    sb.Append("Order/Review without summary\n");
                }

                if (visit.amountComplexity.orderSummary)
                {
                    sb.Append("Order/Review with summary\n");
                }
            }

            // showLevel is true here, so this part starts with a blank line and "Risk:" followed
            // by the risk level.
            if (CheckForRisks(visit.risks))
            {
                sb.Append(GenerateRisksString(visit.risks, null, 11, false, true));
            }

            // Drops the final character, the trailing newline. A result of 2 characters or fewer
            // is kept whole.
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        //Generates the text for the four MDM blocks of the marshfield report
        private List<string> GenerateSplitMarshFieldDecision(encounterDetailData.marshfieldStruct visit)
        {
            // Returns three entries: management, data and risks. They fill Marshfield items 0, 1
            // and 2 in GenerateDataRow, while the level columns are read straight from the struct.
            List<string> Decisions = new List<string>();

            if (CheckForValues(visit.MarshfieldManagement))
            {
                StringBuilder sb = new StringBuilder();

                // The cap depends on the category. Self-limited and inadequately controlled counts
                // cap at "2+", the others at "4+", so a self-limited count of 3 shows as "2+".
                if (visit.MarshfieldManagement.self > 0)
                {
                    sb.Append(string.Format("{0} Self - limited or minor problem(s){1}",
                        (visit.MarshfieldManagement.self >= 2 ? "2+" : visit.MarshfieldManagement.self.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.establishedImproved > 0)
                {
                    sb.Append(string.Format("{0} Established diagnosis - improved, well-controlled, resolving, or resolved{1}",
                        (visit.MarshfieldManagement.establishedImproved >= 4 ? "4+" : visit.MarshfieldManagement.establishedImproved.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.establishedInadequately > 0)
                {
                    sb.Append(string.Format("{0} Established diagnosis - inadequately controlled, worsening, or failing to change as expected{1}",
                        (visit.MarshfieldManagement.establishedInadequately >= 2 ? "2+" : visit.MarshfieldManagement.establishedInadequately.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.newProblemNoWorkUp > 0)
                {
                    sb.Append(string.Format("{0} New Problem - No additional work-up planned{1}",
                        (visit.MarshfieldManagement.newProblemNoWorkUp >= 4 ? "4+" : visit.MarshfieldManagement.newProblemNoWorkUp.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.newProblemAdditionalWorkUp > 0)
                {
                    sb.Append(string.Format("{0} New Problem - Additional work-up planned{1}",
                        (visit.MarshfieldManagement.newProblemAdditionalWorkUp >= 4 ? "4+" : visit.MarshfieldManagement.newProblemAdditionalWorkUp.ToString()),
                        "\n"));
                }

                Decisions.Add(sb.ToString().Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            if (CheckForValues(visit.amountComplexity))
            {
                StringBuilder sb = new StringBuilder();
                // The data items are yes/no flags, each written as a "- " line.
                if (visit.amountComplexity.review80000)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and/or order of clinical lab tests (CPT codes in the 80000 series)", "\n"));
                }

                if (visit.amountComplexity.review70000)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and/or order of tests in CPT radiology section (nuclear medicine and all imaging except echocardiography and cardiac cath) (CPT codes in the 70000 series)", "\n"));
                }

                if (visit.amountComplexity.review90000)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and/or order of tests in CPT medicine section (EEG, EKG, echocardiography, cardiac cath, non-invasive vascular studies, pulmonary function studies) (CPT codes in the 90000 series)", "\n"));
                }

                if (visit.amountComplexity.discussion)
                {
                    sb.Append(string.Format("- {0}{1}", "Discussion of tests with performing physician", "\n"));
                }

                if (visit.amountComplexity.independent)
                {
                    sb.Append(string.Format("- {0}{1}", "Independent review of image, tracing, or specimen", "\n"));
                }

                if (visit.amountComplexity.decisionOld)
                {
                    sb.Append(string.Format("- {0}{1}", "Decision to obtain old records and/or obtain history from someone other than the patient", "\n"));
                }

                if (visit.amountComplexity.reviewOld)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and summarization of old records and/or obtaining history from someone other than the patient", "\n"));
                }

                Decisions.Add(sb.ToString().Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            if (CheckForRisks(visit.risks))
            {
                // The risk level is passed in but not shown (showLevel is false), because it has
                // its own column.
                string RiskString = GenerateRisksString(visit.risks, visit.riskLevel, 11, false, false);
                Decisions.Add(RiskString.Trim());
            }
            else
            {
                Decisions.Add(string.Empty);
            }

            return Decisions;
        }

        // Generates the decision string of the marshfield report
        // Each section is bulleted with the distinct decision numbers
        private string GenerateMarshFieldDecision(encounterDetailData.marshfieldStruct visit)
        {
            // The full Marshfield text. Each section heading carries that section's level, and the
            // risk section is added with its level line.
            StringBuilder sb = new StringBuilder();

            if (CheckForValues(visit.MarshfieldManagement))
            {
                // The level is written after the heading and a fixed run of spaces.
                sb.Append(string.Format("Diagnosis or Management Options:      {0}{1}", visit.MarshfieldManagement.level, "\n"));

                if (visit.MarshfieldManagement.self > 0)
                {
                    sb.Append(string.Format("{0} Self - limited or minor problem(s){1}",
                        (visit.MarshfieldManagement.self >= 2 ? "2+" : visit.MarshfieldManagement.self.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.establishedImproved > 0)
                {
                    sb.Append(string.Format("{0} Established diagnosis - improved, well-controlled, resolving, or resolved{1}",
                        (visit.MarshfieldManagement.establishedImproved >= 4 ? "4+" : visit.MarshfieldManagement.establishedImproved.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.establishedInadequately > 0)
                {
                    sb.Append(string.Format("{0} Established diagnosis - inadequately controlled, worsening, or failing to change as expected{1}",
                        (visit.MarshfieldManagement.establishedInadequately >= 2 ? "2+" : visit.MarshfieldManagement.establishedInadequately.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.newProblemNoWorkUp > 0)
                {
                    sb.Append(string.Format("{0} New Problem - No additional work-up planned{1}",
                        (visit.MarshfieldManagement.newProblemNoWorkUp >= 4 ? "4+" : visit.MarshfieldManagement.newProblemNoWorkUp.ToString()),
                        "\n"));
                }

                if (visit.MarshfieldManagement.newProblemAdditionalWorkUp > 0)
                {
                    sb.Append(string.Format("{0} New Problem - Additional work-up planned{1}",
                        (visit.MarshfieldManagement.newProblemAdditionalWorkUp >= 4 ? "4+" : visit.MarshfieldManagement.newProblemAdditionalWorkUp.ToString()),
                        "\n"));
                }
            }

            if (CheckForValues(visit.amountComplexity))
            {
                // The leading newline leaves a blank line between this section and the management
                // section.
                sb.Append(string.Format("{0}Amount/Complexity of Data:      {1}{2}", "\n", visit.amountComplexity.level, "\n"));
                if (visit.amountComplexity.review80000)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and/or order of clinical lab tests (CPT codes in the 80000 series)", "\n"));
                }

                if (visit.amountComplexity.review70000)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and/or order of tests in CPT radiology section (nuclear medicine and all imaging except echocardiography and cardiac cath) (CPT codes in the 70000 series)", "\n"));
                }

                if (visit.amountComplexity.review90000)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and/or order of tests in CPT medicine section (EEG, EKG, echocardiography, cardiac cath, non-invasive vascular studies, pulmonary function studies) (CPT codes in the 90000 series)", "\n"));
                }

                if (visit.amountComplexity.discussion)
                {
                    sb.Append(string.Format("- {0}{1}", "Discussion of tests with performing physician", "\n"));
                }

                if (visit.amountComplexity.independent)
                {
                    sb.Append(string.Format("- {0}{1}", "Independent review of image, tracing, or specimen", "\n"));
                }

                if (visit.amountComplexity.decisionOld)
                {
                    sb.Append(string.Format("- {0}{1}", "Decision to obtain old records and/or obtain history from someone other than the patient", "\n"));
                }

                if (visit.amountComplexity.reviewOld)
                {
                    sb.Append(string.Format("- {0}{1}", "Review and summarization of old records and/or obtaining history from someone other than the patient", "\n"));
                }
            }

            if (CheckForRisks(visit.risks))
            {
                // The default arguments (isAMA false, showLevel true) add a blank line and a
                // "Risk:" level line, and leave blank lines between the risk subsections.
                sb.Append(GenerateRisksString(visit.risks, visit.riskLevel, 11));
            }

            // Removes the last character, the trailing newline, once the text is longer than 2
            // characters.
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        //generates the AMA decision split on the subcategories
        private List<string> GenerateSplitAMADecision(encounterDetailData.AMAReportDecision visit)
        {
            // Returns three entries: problems, data and risks. A null decision gives three empty
            // strings, so AMAResults[0..2] can always be read.
            List<string> Decisions = new List<string>();

            if (visit != null)
            {
                // Both flags are worked out once and used again to decide whether an empty data
                // section still shows a "None" line.
                bool hasProblems = CheckForValues(visit.problems);
                bool hasRisks = CheckForRisks(visit.risks);

                if (hasProblems)
                {
                    StringBuilder sb = new StringBuilder();
                    // Each problem category with a positive count adds its own text on its own
                    // line. The count itself is not printed.
                    if (visit.problems.SelfLimited > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.SelfLimitedText));
                    }

                    if (visit.problems.StableChronic > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.StableChronicText));
                    }

                    if (visit.problems.AcuteUncomplicated > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteUncomplicatedText));
                    }

                    if (visit.problems.StableAcute > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.StableAcuteText));
                    }

                    if (visit.problems.AcuteUncomplicatedHospital > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteUncomplicatedHospitalText));
                    }

                    if (visit.problems.ChronicExacerbated > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.ChronicExacerbatedText));
                    }

                    if (visit.problems.UndiagnosedNew > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.UndiagnosedNewText));
                    }

                    if (visit.problems.AcuteSystemic > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteSystemicText));
                    }

                    if (visit.problems.AcuteComplicated > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteComplicatedText));
                    }

                    if (visit.problems.ChronicSevere > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.ChronicSevereText));
                    }

                    if (visit.problems.AcuteThreat > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteThreatText));
                    }

                    if (visit.problems.MultipleMorbidities > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.MultipleMorbiditiesText));
                    }

                    Decisions.Add(sb.ToString().Trim());
                }
                else
                {
                    Decisions.Add(string.Empty);
                }

                // A null level gives a null comparison, which counts as false, so data without a
                // level is treated as no data.
                if (visit.data.level?.CompareTo(0) > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    if (visit.data.NoteReview > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.NoteReviewText));
                    }

                    if (visit.data.TestReview > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.TestReviewText));
                    }

                    if (visit.data.TestOrder > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.TestOrderText));
                    }

                    if (visit.data.Historian)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.HistorianText));
                    }

                    if (visit.data.Interpretation)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.InterpretationText));
                    }

                    if (visit.data.Discussion)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.DiscussionText));
                    }

                    Decisions.Add(sb.ToString().Trim());
                }
                else if (hasProblems || hasRisks)
                {
                    // When problems or risks exist but there is no data, the cell says so, rather
                    // than being left blank like an empty decision.
                    Decisions.Add("Amount and / or Complexity of Data to be Reviewed and Analyzed: None");
                }
                else
                {
                    Decisions.Add(string.Empty);
                }

                if (hasRisks)
                {
                    // isAMA true puts the risk subsections together without blank lines. showLevel
                    // false leaves the level to its own column.
                    Decisions.Add(GenerateRisksString(visit.risks, visit.riskLevel, 11, true, false).Trim());
                }
                else
                {
                    Decisions.Add(string.Empty);
                }
            }
            else
            {
                // Three empty entries, matching the three items the non-null path adds.
                Decisions.AddRange(new string[] { string.Empty, string.Empty, string.Empty });
            }

            return Decisions;
        }

        // Generates the full decision string of the amalevels report
        private string GenerateAMADecision(encounterDetailData.AMAReportDecision visit)
        {
            // The full AMA text. Problem lines, data lines or a "None" data line, and the risk
            // section are joined into one string, which is empty when visit is null.
            StringBuilder sb = new StringBuilder();

            if (visit != null)
            {

                bool hasProblems = CheckForValues(visit.problems);
                bool hasRisks = CheckForRisks(visit.risks);

                if (hasProblems)
                {
                    if (visit.problems.SelfLimited > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.SelfLimitedText));
                    }

                    if (visit.problems.StableChronic > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.StableChronicText));
                    }

                    if (visit.problems.AcuteUncomplicated > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteUncomplicatedText));
                    }

                    if (visit.problems.StableAcute > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.StableAcuteText));
                    }

                    if (visit.problems.AcuteUncomplicatedHospital > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteUncomplicatedHospitalText));
                    }

                    if (visit.problems.ChronicExacerbated > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.ChronicExacerbatedText));
                    }

                    if (visit.problems.UndiagnosedNew > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.UndiagnosedNewText));
                    }

                    if (visit.problems.AcuteSystemic > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteSystemicText));
                    }

                    if (visit.problems.AcuteComplicated > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteComplicatedText));
                    }

                    if (visit.problems.ChronicSevere > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.ChronicSevereText));
                    }

                    if (visit.problems.AcuteThreat > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.AcuteThreatText));
                    }

                    if (visit.problems.MultipleMorbidities > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.problems.MultipleMorbiditiesText));
                    }
                }

                if (visit.data.level?.CompareTo(0) > 0)
                {
                    if (visit.data.NoteReview > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.NoteReviewText));
                    }

                    if (visit.data.TestReview > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.TestReviewText));
                    }

                    if (visit.data.TestOrder > 0)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.TestOrderText));
                    }

                    if (visit.data.Historian)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.HistorianText));
                    }

                    if (visit.data.Interpretation)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.InterpretationText));
                    }

                    if (visit.data.Discussion)
                    {
                        sb.Append(string.Format("{0}\n", visit.data.DiscussionText));
                    }
                }
                else if (hasProblems || hasRisks)
                {
                    // Starts with a newline to separate it from the problem lines. Only used when
                    // problems or risks exist but there is no data.
                    sb.Append(string.Format("{0}{1}", "\n", "Amount and/or Complexity of Data to be Reviewed and Analyzed:      None\n"));
                }

                if (hasRisks)
                {
                    // isAMA true leaves out the blank lines between risk subsections. The level
                    // line is kept because showLevel defaults to true.
                    sb.Append(string.Format("{0}", GenerateRisksString(visit.risks, visit.riskLevel, 11, true)));
                }
            }

            // Removes the trailing newline. For a null decision the builder is empty and the
            // method returns an empty string.
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        //generates the risks string used in all the various reports
        private string GenerateRisksString(encounterDetailData.RiskStruct risks, string Level = null, int IndentSpaces = 11, bool isAMA = false, bool showLevel = true)
        {
            // Builds the risk text shared by every decision format. There is an optional level
            // line, then a bulleted list for each non-empty risk group.
            StringBuilder sb = new StringBuilder();
            // When no level is given, or it is empty, the struct's own riskLevel is used instead.
            if (string.IsNullOrEmpty(Level))
            {
                Level = risks.riskLevel;
            }

            // For AMA the groups follow each other directly. For the other formats a blank line
            // goes before each group after the presenting problems.
            string newLine = isAMA ? "" : "\n";

            if (showLevel)
            {
                sb.Append(string.Format("{0}Risk:      {1}{2}", "\n", Level, "\n"));
            }

            if (risks.presentingProblems.Any())
            {
                string presentingProblemStr = "";

                // One presenting problem uses the singular heading and several use "Presenting
                // Problem(s):". Each entry is written as "- text".
                if (risks.presentingProblems.Count() == 1)
                {
                    presentingProblemStr = "Presenting Problem:\n";
                }
                else
                {
                    presentingProblemStr = "Presenting Problem(s):\n";
                }

                sb.Append(presentingProblemStr);

                foreach (string problem in risks.presentingProblems)
                {
                    sb.Append(string.Format("- {0}\n", problem));
                }
            }

            if (risks.diagnosticProcedures.Any())
            {
                sb.Append(string.Format("{0}Diagnostic Procedures:\n", newLine));
                foreach (string diagnosticProc in risks.diagnosticProcedures)
                {
                    sb.Append(string.Format("- {0}\n", diagnosticProc));
                }
            }

            if (risks.managementOptions.Any())
            {
                sb.Append(string.Format("{0}Management Options:\n", newLine));
                foreach (string managementOption in risks.managementOptions)
                {
                    sb.Append(string.Format("- {0}\n", managementOption));
                }
            }

            if (risks.amaRisks.Any())
            {
                sb.Append(string.Format("{0}Risk of Complications and/or Morbidity or Mortality of Patient Management:\n", newLine));
                foreach (string amarisk in risks.amaRisks)
                {
                    sb.Append(string.Format("- {0}\n", amarisk));
                }
            }

            return sb.ToString();
        }

        // generates the history string to display based on the 3 different types
        private static string GetHistoryString(encounterDetailData.visitStruct visit)
        {
            // Type 0 is the PFSH-based history, type 1 IPPE and type 2 AWV. Any other type returns
            // an empty string.
            string HistoryString = "";
            if (visit.historyType == 0)
            {
                // A type-0 history with no chief complaint, no chronic disease count and every
                // list empty gives an empty cell instead of a page of empty headings.
                if (!visit.PFSHLists.chiefComplaintIsDocumented && string.IsNullOrEmpty(visit.PFSHLists.chronicDiseaseCount) && visit.PFSHLists.FamilyList.Count <= 0 && visit.PFSHLists.HPIList.Count <= 0 && visit.PFSHLists.PastList.Count <= 0 && visit.PFSHLists.ROSList.Count <= 0 && visit.PFSHLists.SocialList.Count <= 0)
                {
                    return "";
                }
                HistoryString = GenerateMarshFieldHistory(visit.PFSHLists, visit.SkipEmptyHistory);
            }
            else if (visit.historyType == 1)
            {
                HistoryString = GenerateIPPEHistory(visit.IPPELists);
            }
            else if (visit.historyType == 2)
            {
                // A service type containing "G0438" marks an initial visit, which changes the AWV
                // wording and adds two sections.
                HistoryString = GenerateAWVHistory(visit.AWVLists, visit.serviceType.Contains("G0438"));
            }
            return HistoryString;
        }

        // generates the standard AWV history strings
        private static string GenerateAWVHistory(encounterDetailData.AWVListsStruct theHistory, bool isInitialVisit)
        {
            // Writes every AWV heading, each followed by its comma-separated list. An initial
            // visit uses "Establish" and the plain health risk heading. Other visits use "Update"
            // and leave out the depression and functional-ability sections.
            StringBuilder sb = new StringBuilder();

            string EstablishString;
            string HealthRiskAssessmentstring;
            if (isInitialVisit)
            {
                EstablishString = "Establish";
                HealthRiskAssessmentstring = "Health Risk Assessment";
            }
            else
            {
                EstablishString = "Update";
                HealthRiskAssessmentstring = "Update Health Risk Assessment";
            }

            sb.Append(HealthRiskAssessmentstring + "\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.HealthRiskAssessmentList));
            sb.Append("\n" + EstablishString + " Medical/Family History\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.EstablishMedicalFamilyHistoryList));
            if (isInitialVisit)
            {
                sb.Append("\nReview Potential Risk Factors for Depression\n");
                sb.Append(GenerateCommaSeperatedString(theHistory.PotentialRiskFacorsList));
                sb.Append("\nReview Functional Ability and Level of Safety\n");
                sb.Append(GenerateCommaSeperatedString(theHistory.FunctionalAbilityLevelSafetyList));
            }
            sb.Append("\nAssessment\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.AssessmentList));
            sb.Append("\n" + EstablishString + " List of Providers and Suppliers\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.ProvidersAndSuppliersList));
            sb.Append("\nDetection of Cognitive Impairment\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.CognitiveImpairmentList));
            sb.Append("\n" + EstablishString + " Written Screening Schedule\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.CounselBeneficiaryList));
            sb.Append("\n" + EstablishString + " List of Risk Factors and Conditions\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.RiskFactorsAndConditionsList));
            sb.Append("\nFurnish Personalized Health Advice and Referral\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.PersonalizedHealthAdviceList));
            // Drops the last character. This is the newline after the final list, or after its
            // heading when that list is empty.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        // generates the standard IPPE history strings
        private static string GenerateIPPEHistory(encounterDetailData.IPPEListsStruct theHistory)
        {
            // Writes the fixed IPPE headings with their lists. Only the first two sections have no
            // blank line between them.
            StringBuilder sb = new StringBuilder();
            sb.Append("Review Medical and Social History\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.HistoryList));
            sb.Append("Review Potential Risk Factors for Depression\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.ReviewPotentialRiskFactorsList));
            sb.Append("\nReview Functional Ability and Level of Safety\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.RequiredScreeningList));
            sb.Append("\nExamination\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.ExamComponenetsRequiredList));
            sb.Append("\nEnd of Life Planning\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.EndOfLifePlanningList));
            sb.Append("\nEducation, Counseling, and Referrals\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.EducationCounselingAndReferralsList));
            // Removes the final newline, in the same way as the AWV history.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        // generates the marsh field history string
        private static string GenerateMarshFieldHistory(encounterDetailData.PFSHStruct theHistory, bool SkipEmptyHistory)
        {
            // When SkipEmptyHistory is set, only the chief complaint (if documented) is returned,
            // without the chronic disease count or the section lists. Otherwise the count comes
            // first, then each section heading with its level and list.
            StringBuilder sb = new StringBuilder();

            if (!SkipEmptyHistory)
            {
                sb.Append(theHistory.chronicDiseaseCount + "\n");
            }

            if (theHistory.chiefComplaintIsDocumented)
            {
                sb.Append("Chief Complaint Documented:\n" + theHistory.chiefComplaint + "\n");
            }

            if (SkipEmptyHistory)
            {
                // This early return keeps the trailing newline, because the trimming below is
                // skipped.
                return sb.ToString();
            }

            sb.Append("\nHistory of Present Illness (HPI):            " + theHistory.HPILevel + "\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.HPIList));
            sb.Append("\nReview of Systems (ROS):                     " + theHistory.ROSLevel + "\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.ROSList));
            sb.Append("\nPast, Family & Social History (PFSH):     " + theHistory.PFSHLevel + "\nPAST:\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.PastList));
            sb.Append("\nFAMILY:\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.FamilyList));
            sb.Append("\nSOCIAL:\n");
            sb.Append(GenerateCommaSeperatedString(theHistory.SocialList));
            // Drops the newline after the final SOCIAL list, or after its heading when that list
            // is empty.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        
        // checks to see if any risks were populated
        private static bool CheckForRisks(encounterDetailData.RiskStruct risks)
        {
            // Returns true as soon as any of the four risk lists has an entry. Empty lists in all
            // four give false.
            if (risks.diagnosticProcedures.Count > 0)
            {
                return true;
            }
            if (risks.managementOptions.Count > 0)
            {
                return true;
            }
            if (risks.presentingProblems.Count > 0)
            {
                return true;
            }
            if (risks.amaRisks.Count > 0)
            {
                return true;
            }
            return false;
        }

        // generates a string that is a list of strings
        private static string GenerateListString(List<string> theList)
        {
            // Writes each entry on its own line and then drops the final newline. A single
            // one-character entry such as "A" gives "A\n", which is only 2 characters long, so
            // that newline is kept.
            StringBuilder sb = new StringBuilder();
            foreach (string exam in theList)
            {
                sb.Append(exam + "\n");
            }

            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }

        // generates a comma seperated string
        private static string GenerateCommaSeperatedString(List<string> historyList)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string item in historyList)
            {
                // An item counts as last when its text equals the final item's text, so an earlier
                // duplicate also ends a line. For example, [a, b, a] gives "a\nb, a\n". An empty
                // list gives an empty string.
                if (item.Equals(historyList.LastOrDefault()))
                {
                    sb.Append(item + "\n");
                }
                else
                {
                    sb.Append(item + ", ");
                }
            }
            return sb.ToString();
        }
        
        //checks the given struct for a filled in value in it, if we find one stop searching
        private static bool CheckForValues(object theStructToCheck)
        {
            // Reads the public fields of the object's runtime type by reflection. Only Int32,
            // Boolean and String fields are checked, and any other field type is ignored.
            FieldInfo[] TheFields = theStructToCheck.GetType().GetFields();

            foreach (FieldInfo entry in TheFields)
            {
                var value = entry.GetValue(theStructToCheck);
                switch (entry.FieldType.Name)
                {
                    case "Int32":
                        // Only a positive number counts, so zero and negative counts leave the
                        // struct looking empty.
                        if ((int)value > 0) return true;
                        break;
                    case "Boolean":
                        if ((bool)value) return true;
                        break;
                    case "String":
                        // A string counts as filled when it has at least one character.
                        if (value.ToString().Length > 0) return true;
                        break;
                    default: break;
                }
            }
            return false;
        }

        // generates the question and answer strings for ipp, cacr, nmt, consult, incidentto questions
        private static string GenerateQuestionsAnswers(encounterDetailData.QAStruct qAndAs, bool printOnlyIfYes = false, bool printOnlyIfNotBlank = false)
        {
            // question and answer are parallel lists read by the same index. A null question list
            // gives an empty string.
            if (qAndAs.question != null)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < qAndAs.question.Count; i++)
                {
                    // An empty question writes a blank line as a spacer. A real question writes
                    // "question - answer" unless a filter skips it.
                    if (!string.IsNullOrEmpty(qAndAs.question[i]))
                    {
                        string answer = qAndAs.answer[i];
                        // printOnlyIfYes keeps only answers that are exactly "Yes".
                        // printOnlyIfNotBlank drops answers that are empty strings.
                        if (printOnlyIfYes && answer != "Yes")
                        {
                            continue;
                        }
                        if (printOnlyIfNotBlank && answer == "")
                        {
                            continue;
                        }
                        sb.Append(qAndAs.question[i] + " - " + answer + "\n");
                    }
                    else
                    {
                        sb.Append("\n");
                    }
                }
                // Removes the trailing newline. Questions ["Q1", ""] with answers ["Yes", ""]
                // build "Q1 - Yes\n\n" and return "Q1 - Yes\n".
                if (sb.Length > 2)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                return sb.ToString();
            }
            else
            {
                return "";
            }
        }

        //generate all the column heading autosizes
        private static Columns GenerateAllColumns(int[] columnsCharLength)
        {
            // Makes one Column element per tracked column. Column numbers are 1-based, so array
            // index 0 becomes column 1.
            Columns columns = new Columns();
            //generate all columns to be the max of the first n rows where n is what you want else cap it
            for (uint i = 0; i < columnsCharLength.Length; i++)
            {
                uint columnNum = i + 1;
                // The width is worked out from the character count for Gill Sans MT at size 11,
                // and is marked as a custom width.
                Column col1 = new Column()
                {
                    Min = columnNum,
                    Max = columnNum,
                    Width = ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, columnsCharLength[i]),
                    CustomWidth = true,
                    BestFit = true
                };

                columns.Append(col1);
            }

            return columns;
        }

        // Generates content of workbookStylesPart1.
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            // The styles come from the shared ReportsStyleSheet. Style indices 1 to 13 used by the
            // rows here must exist in it.
            Stylesheet stylesheet1 = ReportsStyleSheet.GenerateStyleSheet();

            workbookStylesPart1.Stylesheet = stylesheet1;
        }

        #endregion
    }
}
