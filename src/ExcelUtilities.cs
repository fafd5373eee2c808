using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

//Open XML
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

using ReportsGenerator.DataLoading;
using ReportsGenerator.WordReports;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// A class to hold formatting, serialization, etc. helper utilities
    /// If the SharedStringTable is given it will add strings to the shared
    /// string table rather than adding them directly to the document (smaller,
    /// faster loading)
    /// </summary>
    class ExcelUtilities
    {
        /// <summary>
        /// Class to help manage the Shared strings
        /// used to lookup from text to index so they can
        /// be read in Excel.
        /// </summary>
        private class SharedStringManager
        {
            //Dictionary to look up word to index on merge
            Dictionary<string, int> SharedStringLookup = new Dictionary<string, int>();

            /// <summary>
            /// Initializer
            /// </summary>
            /// <param name="stringTable">Table to manage</param>
            public SharedStringManager(SharedStringTable stringTable)
            {
                // The manager assumes it owns every item in this table. Each index it hands out
                // equals the item's position, so anything appended to the table from outside would
                // shift those positions.
                this.StringTable = stringTable;
            }

            /// <summary>
            /// String table
            /// </summary>
            public SharedStringTable StringTable { get; set; }

            /// <summary>
            /// Add a Text item to the collection
            /// </summary>
            /// <param name="text">Text to add</param>
            /// <param name="MakeTextItem">Add to string table or not</param>
            /// <returns>Index</returns>
            public int AddSharedString(string text, bool MakeTextItem = true)
            {
                // Lookup uses the trimmed text, but the stored item keeps the untrimmed text. So
                // "A " and "A" share one index and display whichever was added first.
                string textLookup = text.Trim();
                int index;
                if (SharedStringLookup.TryGetValue(textLookup, out index))
                {
                    return index;
                }

                // The new index is the dictionary count before insertion. This equals the table
                // position only while every append goes through this class, one append per new
                // key.
                index = SharedStringLookup.Count;
                SharedStringLookup[textLookup] = index;


                // With false, only the lookup entry is created. The caller registers the key first
                // and appends the matching item afterwards, and only for a new key.
                if (MakeTextItem)
                {
                    StringTable.AppendChild(new SharedStringItem(new Text(text)));
                }

                return index;
            }

            /// <summary>
            /// Add Text item in rich text format
            /// </summary>
            /// <param name="item">item to add</param>
            /// <returns>Index of item</returns>
            public int AddSharedString(SharedStringItem item)
            {
                // The rich markup (InnerXml) is the key, so identical formatted notes map to one
                // entry. Only a new key takes the next position, and only then is the item appended.
                int newIndex = SharedStringLookup.Count;
                int index = AddSharedString(item.InnerXml, false);
                if (index == newIndex)
                {
                    StringTable.AppendChild(item);
                }
                return index;
            }
        }

        /// <summary>
        /// Manager for shared strings
        /// </summary>
        private SharedStringManager StringManager;

        /// <summary>
        /// Generic initializer, no shared string manager
        /// </summary>
        public ExcelUtilities()
        {

        }

        /// <summary>
        /// Init with string table to shrink the excel file
        /// </summary>
        /// <param name="stringTable">Table of string values</param>
        public ExcelUtilities(SharedStringTable stringTable)
        {
            // A null table leaves StringManager unset, so cells are later written inline as plain
            // strings instead of shared strings.
            if(stringTable != null)
            {
                StringManager = new SharedStringManager(stringTable);
            }
        }

        /// <summary>
        /// Get maximum width of a column
        /// </summary>
        /// <param name="font">Font of data</param>
        /// <param name="fontSize">Size of font used</param>
        /// <param name="textLength">Length of text in column</param>
        /// <returns></returns>
        public static double GetMaxColumnWidth(string font, int fontSize, int textLength)
        {
            return GetMaxColumnWidth(font, fontSize, textLength, 100);
        }

        /// <summary>
        /// Get the proper column width
        /// </summary>
        /// <param name="font">Font</param>
        /// <param name="fontSize">Size of font</param>
        /// <param name="textLength">Length of text</param>
        /// <param name="rowLength">Width allotted</param>
        /// <returns>Maximum width of a cell</returns>
        public static double GetMaxColumnWidth(string font, int fontSize, int textLength, int rowLength)
        {
            // Any non-positive input skips font measuring entirely and returns the fixed minimum
            // of 3.
            if(fontSize < 1 || textLength < 1 || rowLength <1)
            {
                //Return a minimum value
                return 3;
            }


            // The width comes from measuring real glyphs with GDI+, so the result depends on the
            // fonts installed on the machine running the report.
            double avgCharWitdh;
            using (System.Drawing.Font theFont = new System.Drawing.Font(font, fontSize))
            using (var img = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(img))
            {
                //Get the Size
                SizeF zeroSize = g.MeasureString("0", theFont);
                SizeF WSize = g.MeasureString("W", theFont);
                SizeF oneSize = g.MeasureString("1", theFont);
                SizeF lSize = g.MeasureString("l", theFont);
                SizeF hyphenSize = g.MeasureString("-", theFont);
                SizeF underscore = g.MeasureString("_", theFont);
                SizeF MSize = g.MeasureString("M", theFont);

                // This averages narrow and wide glyphs so mixed text is neither under- nor
                // over-sized. The 35 removed is 5 per glyph across the seven measurements.
                avgCharWitdh = zeroSize.Width + WSize.Width + oneSize.Width + lSize.Width + hyphenSize.Width + underscore.Width + MSize.Width - 35.0f;
                avgCharWitdh = avgCharWitdh / 7.0;
            }

            double maxWidth;
            // Converts pixel width to column units. For example, 20 characters at an average of 8
            // give (160 - 12 + 5) / 8 = 19.125.
            maxWidth = (textLength * avgCharWitdh - 12 + 5) / 8.0;

            // The result is clamped to the range 8..rowLength. If rowLength is below 8, small text
            // still returns 8, because the lower bound is checked first.
            if (maxWidth < 8)
                maxWidth = 8;

            else if (maxWidth > rowLength)
                maxWidth = rowLength;

            return maxWidth;
        }

        /// <summary>
        /// Get the row height (box size shenanigans - strings only work on a percentage if there aren't any line breaks)
        /// </summary>
        /// <param name="singleRowHeight">Height of a single row in the spreadsheet before being multiplied</param>
        /// <param name="stringLength">Average length of all strings</param>
        /// <returns>Height of a row in the spreadsheet</returns>
        public static double GetRowHeight(double singleRowHeight, int stringLength)
        {
            return ExcelUtilities.GetRowHeight(singleRowHeight, stringLength, 100);
        }

        /// <summary>
        /// Get the row height (box size shenanigans - strings only work on a percentage if there aren't any line breaks)
        /// </summary>
        /// <param name="singleRowHeight">Height of a single row in the spreadsheet before being multiplied</param>
        /// <param name="stringLength">Length of a given string</param>
        /// <param name="columnWidth">Width of a single column in the spreadsheet</param>
        /// <returns>Height of a row in the spreadsheet</returns>
        public static double GetRowHeight(double singleRowHeight, int stringLength, double columnWidth)
        {
            // With nothing to wrap, the row keeps its single height and no padding is removed.
            if (stringLength < 1 || columnWidth < 1)
            {
                //Return a minimum value
                return singleRowHeight;
            }
            //See how many rows are required
            double rowsRequired = Math.Ceiling(stringLength / columnWidth);
            // Each wrapped line costs the single height minus 3.75. For example, height 15, length
            // 250 and width 100 give ceil(2.5) = 3, so 11.25 * 3 = 33.75.
            double retVal = (singleRowHeight - 3.75) * rowsRequired;

            // 409 points is the tallest row Excel allows, so larger values are capped.
            if (retVal > 409)
                return 409;
            return retVal;
        }

        /// <summary>
        /// Get the maximum row height (box size shenanigans - strings only work on a percentage if there aren't any line breaks)
        /// </summary>
        /// <param name="singleRowHeight">Height of a single row in the spreadsheet before being multiplied</param>
        /// <param name="stringLengths">Set of string lengths</param>
        /// <returns>Height of a row in the spreadsheet</returns>
        public static double GetRowHeight(double singleRowHeight, int[] stringLengths)
        {
            return GetRowHeight(singleRowHeight, stringLengths, 100);
        }

        /// <summary>
        /// Get the maximum row height (box size shenanigans - strings only work on a percentage if there aren't any line breaks)
        /// </summary>
        /// <param name="singleRowHeight">Height of a single row in the spreadsheet before being multiplied</param>
        /// <param name="stringLengths">Set of string lengths</param>
        /// <param name="maximumWidth">Width of a column</param>
        /// <returns>Height of a row in the spreadsheet</returns>
        public static double GetRowHeight(double singleRowHeight, int[] stringLengths, double maximumWidth)
        {
            // The starting value is the column width, so the result is never shorter than one full
            // row. An empty array also yields one row.
            int maxLength = (int)maximumWidth;
            foreach (int theLength in stringLengths)
            {
                if (theLength > maxLength)
                    maxLength = theLength;
            }
            return GetRowHeight(singleRowHeight, maxLength, maximumWidth);
        }

        /// <summary>
        /// Calculate how large a cell should be based on character lengths and cell dimensions
        /// </summary>
        /// <param name="theText">Text to compute</param>
        /// <returns>Space required in characters</returns>
        public static int CalculateRowsWithNewLines(string theText)
        {
            return CalculateRowsWithNewLines(theText, 100);
        }

        /// <summary>
        /// Calculate how large a cell should be based on character lengths and cell dimensions
        /// </summary>
        /// <param name="theText">Text to compute</param>
        /// <param name="maximumWidth">Width of a cell</param>
        /// <returns>Space required in characters</returns>
        public static int CalculateRowsWithNewLines(string theText, double maximumWidth)
        {
            if (maximumWidth > 0)
            {
                int requiredLength;
                // Short single-line text returns its raw length. Everything else is rounded up to
                // whole rows of maximumWidth characters. A null theText throws here.
                if (theText.Length <= maximumWidth && !theText.Trim().Contains('\n'))
                    return theText.Length;
                else
                {
                    //We can fit a row in the excel - compute the upper approximation
                    //for (+ 1 of the remaining rows)
                    requiredLength = 0;
                    // Both Windows and Unix line endings split lines, and empty lines are kept so
                    // each blank line still costs a full row.
                    string[] lines = theText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                    foreach (string line in lines)
                    {
                        //Split on Newlines
                        if (line.Length <= maximumWidth)
                        {
                            //Can fit the line and a new space for lines
                            requiredLength += (int)maximumWidth;
                        }
                        else
                        {
                            // A long line is rounded up to whole rows. For example, 150 characters
                            // at width 100 give 2 rows, so 200 is added.
                            double newSpace = line.Length / maximumWidth;
                            newSpace = Math.Ceiling(newSpace);
                            requiredLength += (int)(newSpace * maximumWidth);
                        }
                    }
                }
                return requiredLength;
            }
            // A width of zero or less means no layout is possible, so 0 is returned whatever the
            // text.
            return 0;
        }

        /// <summary>
        /// Simple max function
        /// </summary>
        /// <param name="currentLength">Currently computed length</param>
        /// <param name="newLength">Length of a new column</param>
        /// <returns>Larger of the two parameters</returns>
        public static int GetLargerSize(int currentLength, int newLength)
        {
            // Ties return currentLength. Either value is correct because they are equal.
            if (currentLength < newLength)
                return newLength;
            return currentLength;
        }

        /// <summary>
        /// Sheet name Excel accepts for a report title
        /// </summary>
        /// <param name="title">Report title</param>
        /// <returns>The title with each of : \ / ? * [ ] made a "-", cut to 31 characters</returns>
        public static string GetSheetName(string title)
        {
            string name = Regex.Replace(title, @"[:\\/?*\[\]]", "-");
            return name.Length > 31 ? name.Substring(0, 31) : name;
        }

        /// <summary>
        /// Get the provider's and reviewer's service data as text strings (Services, Diagnosis, Modifier)
        /// </summary>
        /// <param name="visit">Serviecs</param>
        /// <returns>String of services</returns>
        public static string[] GetServicesStrings(Dictionary<int, LoadVisitData.ProcessedServicesData> visit)
        {
            return ExcelUtilities.GetServicesStrings(visit, true, true);
        }
        
        /// <summary>
        /// Get the services as lists of strings, printing all of the text data as
        /// RTF-ready text
        /// </summary>
        /// <param name="visit">Services</param>
        /// <param name="printModifers">Should we print modifiers</param>
        /// <param name="printDiagnosis">Should we print diagnosis codes</param>
        /// <returns>Array of text notes for all visit data</returns>
        public static string[] GetServicesStrings(Dictionary<int, LoadVisitData.ProcessedServicesData> visit, bool printModifers, bool printDiagnosis)
        {
            // The two builders are filled in lockstep. Every line added to one gets a matching
            // line or a blank line in the other, so provider and reviewer cells line up row by row
            // when shown side by side.
            StringBuilder ProviderNotes = new StringBuilder();
            StringBuilder ReviewerNotes = new StringBuilder();

            // Numbering starts at 1 and only counts non-historical services. The output order
            // follows the dictionary's enumeration order.
            int proceduresWritten = 1;
            foreach (KeyValuePair<int, LoadVisitData.ProcessedServicesData> service in visit)
            {
                LoadVisitData.ProcessedServicesData serviceProcessed = service.Value;
                // Key -1 marks the historical entry. It is printed as "Code:" without a number, or
                // as a blank line when both sides have no text beyond one character.
                if (service.Key == -1)
                {
                    //Print out the Historical but don't count it in the numbering
                    if (serviceProcessed.Provider.procedureText.Length > 1 || serviceProcessed.Reviewer.procedureText.Length > 1)
                    {
                        ProviderNotes.Append("Code:     " + serviceProcessed.Provider.procedureText + "\n");
                        ReviewerNotes.Append("Code:     " + serviceProcessed.Reviewer.procedureText + "\n");
                    }
                    else
                    {
                        ProviderNotes.Append("\n");
                        ReviewerNotes.Append("\n");
                    }
                }
                else
                {
                    ProviderNotes.Append("Proc. Code " + proceduresWritten.ToString() + ":     " + serviceProcessed.GetProcedureText(true) + "\n");
                    ReviewerNotes.Append("Proc. Code " + proceduresWritten.ToString() + ":     " + serviceProcessed.GetProcedureText(false) + "\n");

                    ++proceduresWritten;
                }

                if (printDiagnosis)
                {
                    if (serviceProcessed.Provider.diagnosisText != null || serviceProcessed.Reviewer.diagnosisText != null)
                    {
                        // Loops to the longer of the two diagnosis lists as reported by
                        // GetDiagnosisLength. The shorter or null side is padded with blank lines.
                        int diagnosisCount = WordReports.WordReportUtilities.GetDiagnosisLength(serviceProcessed.Provider.diagnosisText, serviceProcessed.Reviewer.diagnosisText);
                        for (int diagLoop = 0; diagLoop < diagnosisCount; ++diagLoop)
                        {
                            if (serviceProcessed.Provider.diagnosisText != null)
                            {
                                //Print out provider diagnosis
                                if (diagLoop < serviceProcessed.Provider.diagnosisText.Length)
                                {
                                    ProviderNotes.Append("    Diagnosis " + (diagLoop + 1).ToString() + ":     " +
                                        serviceProcessed.Provider.diagnosisText[diagLoop] + "\n");
                                }
                                else
                                {
                                    ProviderNotes.Append("\n");
                                }
                            }
                            else
                            {
                                ProviderNotes.Append("\n");
                            }

                            if (serviceProcessed.Reviewer.diagnosisText != null)
                            {
                                //Print out reviewer diagnosis
                                if (diagLoop < serviceProcessed.Reviewer.diagnosisText.Length)
                                {
                                    ReviewerNotes.Append("    Diagnosis " + (diagLoop + 1).ToString() + ":     " +
                                        serviceProcessed.Reviewer.diagnosisText[diagLoop] + "\n");
                                }
                                else
                                {
                                    ReviewerNotes.Append("\n");
                                }
                            }
                            else
                            {
                                ReviewerNotes.Append("\n");
                            }
                        }
                    }
                }

                if (printModifers)
                {
                    if (serviceProcessed.Provider.modifiers.Count > 0 ||
                        serviceProcessed.Reviewer.modifiers.Count > 0)
                    {
                        int maxModifiers = 0;
                        // On a tie the provider count is used. The counts are equal, so nothing is
                        // lost.
                        if (serviceProcessed.Provider.modifiers.Count >= serviceProcessed.Reviewer.modifiers.Count)
                        {
                            //Provider has more modifiers
                            maxModifiers = serviceProcessed.Provider.modifiers.Count;
                        }
                        else
                        {
                            //Reviewer has more modifiers
                            maxModifiers = serviceProcessed.Reviewer.modifiers.Count;
                        }

                        //Add them in order
                        for (int modLoop = 0; modLoop < maxModifiers; ++modLoop)
                        {
                            if (modLoop < serviceProcessed.Provider.modifiers.Count)
                            {
                                ProviderNotes.Append("      Modifier " + (modLoop + 1).ToString() + ":     " + serviceProcessed.Provider.modifiers[modLoop] + "\n");
                            }
                            else
                            {
                                ProviderNotes.Append("\n");
                            }

                            if(modLoop < serviceProcessed.Reviewer.modifiers.Count)
                            {
                                ReviewerNotes.Append("      Modifier " + (modLoop + 1).ToString() + ":     " + serviceProcessed.Reviewer.modifiers[modLoop] + "\n");
                            }
                            else
                            {
                                ReviewerNotes.Append("\n");
                            }
                        }
                    }
                }
            }

            //Remove last new line character
            if (ProviderNotes.Length > 2)
                ProviderNotes.Remove(ProviderNotes.Length - 1, 1);

            if (ReviewerNotes.Length > 2)
                ReviewerNotes.Remove(ReviewerNotes.Length - 1, 1);

            // Index 0 is the provider text and index 1 is the reviewer text. Callers depend on
            // this order.
            return new string[] { ProviderNotes.ToString(), ReviewerNotes.ToString() };
        }

        /// <summary>
        /// Get string from rich text format
        /// </summary>
        /// <param name="theRTF">RTF text</param>
        /// <returns>String format</returns>
        public static string GetRTFText(string theRTF)
        {
            // A RichTextBox control does the RTF-to-plain-text conversion, so this must run where
            // Windows Forms controls can be created.
            using (var rtb = new RichTextBox())
            {
                rtb.Rtf = theRTF;
                return rtb.Text;
            }
        }

        /// <summary>
        /// Convert rtf notes into text with the formatting itself converted later
        /// </summary>
        /// <param name="theRTF">RTF document as string</param>
        /// <param name="length">Length of output text in char</param>
        /// <param name="truncateLength">Maximum number of bytes</param>
        /// <returns>Binary object to print to file</returns>
        public static SharedStringItem ConvertRTF2Text(string theRTF, out int length, int truncateLength = (1 << 15) - 1)
        {
            try
            {
                // length is assigned first because an out parameter must be set before any path
                // leaves the method.
                length = 0;
                //Make an RTF from the textbox
                using (RtfExcelConverter converter = new RtfExcelConverter())
                using (var rtb = new RichTextBox())
                {
                    // The plain-text copy is used only to measure the length. The formatted item
                    // comes from the separate parse below.
                    rtb.Rtf = theRTF;

                    // The notes are first reduced to printable RTF by GetPrintableNotesRtf, then
                    // parsed and interpreted into a document the converter walks.
                    var rtfDocument = Itenso.Rtf.Support.RtfInterpreterTool.BuildDoc(Itenso.Rtf.Support.RtfParserTool.Parse(converter.GetPrintableNotesRtf(theRTF)));
                    converter.RtfDocument = rtfDocument;

                    //Doc with formatting in it
                    SharedStringItem item = converter.Convert(truncateLength);

                    //Get the character count when not in RTF format
                    length = CalculateRowsWithNewLines(rtb.Text);

                    // length is measured on the plain text with the default width of 100, not on
                    // the item's markup.
                    return item;
                }
            }
            catch (Exception)
            {
                // Invalid RTF gives null, so the caller falls back to plain text
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                length = 0;
                return null;
            }
        }

        /// <summary>
        /// Use the string table if it's given or set the string value directly
        /// </summary>
        /// <param name="cell">Cell to set</param>
        /// <param name="text">String value</param>
        public void SetSharedStringValue(Cell cell, string text)
        {
            // Shared strings store each distinct text once, and the cell holds only its index in
            // the table.
            if (StringManager != null)
            {
                //Reduce File Size
                cell.DataType = CellValues.SharedString;
                // AddSharedString returns an existing index for text that matches after trimming,
                // so repeated values cost one table entry.
                cell.Append(new CellValue(StringManager.AddSharedString(text).ToString()));
            }
            else
            {
                //Increase the file size
                cell.DataType = CellValues.String;
                cell.Append(new CellValue(text));
            }
        }
        
        /// <summary>
        /// Convert rtf notes properly into an excel cell
        /// as either a string value or a shared string value created directly
        /// from the rtf with formatting preserved
        /// </summary>
        /// <param name="cell">Cell to create</param>
        /// <param name="rtf">RTF value</param>
        /// <param name="length">Character count returned (for spacing purposes) will be character count in text</param>
        /// <param name="KeepFormatting">Should the RTF be maintained - only works with string tables</param>
        public void MakeRtfCell(Cell cell, string rtf, out int length, bool KeepFormatting = true, int TruncateLength = (1 << 15) - 1)
        {
            length = 0;
            // Formatting can only be kept through a shared string item, so it needs a string
            // table. Without one, the cell falls back to plain text.
            if (KeepFormatting && StringManager != null)
            {
                //Make RTF Shared String
                cell.DataType = CellValues.SharedString;

                //Make the String
                SharedStringItem sharedStringItem = ConvertRTF2Text(rtf, out length, TruncateLength);

                // A null item is treated as RTF that could not be converted, and the cell is
                // written as plain text instead.
                if(sharedStringItem != null)
                {
                    // The item is added as-is. Its markup becomes the dedup key for later
                    // identical notes.
                    int indexIntoTable = StringManager.AddSharedString(sharedStringItem);
                    cell.Append(new CellValue(indexIntoTable.ToString()));
                }
                else
                {
                    //Invalid Rich Text format - fall back to text
                    cell.DataType = CellValues.String;

                    // The text is cut to TruncateLength; 32767 characters is Excel's per-cell limit.
                    string text = WordReports.WordReportUtilities.truncateText(GetRTFText(rtf), TruncateLength);
                    //if visit notes exceed the cell limitation of (1 << 15) - 1 characters
                    //the excel file fails to open. Therefore, we will truncate it here.
                    length = CalculateRowsWithNewLines(text);
                    cell.Append(new CellValue(text));
                }
            }
            else
            {
                //Convert RTF - lose formatting
                cell.DataType = CellValues.String;

                // The same TruncateLength cut applies here, because Excel refuses to open a file
                // with a cell over 32767 characters.
                string text = WordReports.WordReportUtilities.truncateText(GetRTFText(rtf), TruncateLength);
                //if visit notes exceed the cell limitation of (1 << 15) - 1 characters
                //the excel file fails to open. Therefore, we will truncate it here.

                length = CalculateRowsWithNewLines(text);
                cell.Append(new CellValue(text));
            }
        }

        /// <summary>
        /// Generate the header with format for the first column
        /// </summary>
        /// <param name="rowNumber">Row number (1 based for excel)</param>
        /// <param name="headerColumns">Columns to print header for</param>
        /// <param name="stringLengths">String lengths</param>
        /// <returns>Formatted header row</returns>
        public static Row GenerateHeaderRow(int rowNumber, List<string> headerColumns, ref int[] stringLengths)
        {
            return GenerateHeaderRow(rowNumber, headerColumns, ref stringLengths, false, false);
        }

        /// <summary>
        /// Generate the header with format for the first column
        /// </summary>
        /// <param name="rowNumber">Row number (1 based for excel)</param>
        /// <param name="headerColumns">Columns to print header for</param>
        /// <param name="stringLengths">String lengths</param>
        /// <param name="printServices">Print the services</param>
        /// <param name="printNotes">print the notes</param>
        /// <returns>Formatted header row</returns>
        public static Row GenerateHeaderRow(int rowNumber, List<string> headerColumns, ref int[] stringLengths, bool printServices, bool printNotes)
        {
            // Columns with no known header text are skipped without leaving a gap, so later cells
            // shift left into consecutive letters.
            Dictionary<string, string> headers = ReportsGenerator.DataLoading.ReportColumns.GetColumnHeaderText(false);
            // index counts from 'A'; the cell reference takes the column letters for its offset, so
            // columns past Z get two letters.
            int index = (int)'A';

            // Style index 3 refers to a style defined in the workbook's stylesheet. The fixed
            // height of 50 is kept because CustomHeight is set.
            Row theRow = new Row() { StyleIndex = 3, Height = 50, CustomHeight = true, ThickBot = true, DyDescent = 0.4 };
            foreach(string col in headerColumns)
            {
                string value;
                if(headers.TryGetValue(col, out value))
                {
                    //Serialize
                    Cell cell = new Cell()
                    {
                        CellReference = GetColumnFromIndex(index - (int)'A') + rowNumber.ToString(),
                        StyleIndex = 3,
                        DataType = CellValues.String
                    };
                    cell.Append(new CellValue(value));
                    theRow.Append(cell);

                    // stringLengths is indexed by column offset from A, so it must be at least as
                    // long as the number of written columns.
                    stringLengths[index - (int)'A'] = GetLargerSize(stringLengths[index - (int)'A'], value.Length);
                    ++index;
                }
            }

            if (printServices)
            {
                Cell cell2 = new Cell()
                {
                    CellReference = GetColumnFromIndex(index - (int)'A') + rowNumber.ToString(),
                    StyleIndex = 3,
                    DataType = CellValues.String
                };
                cell2.Append(new CellValue("Provider Services"));
                theRow.Append(cell2);
                // The fixed width hint of 20 is used for service columns instead of the header
                // text length.
                stringLengths[index - (int)'A'] = GetLargerSize(stringLengths[index - (int)'A'], 20);
                ++index;

                Cell cell3 = new Cell()
                {
                    CellReference = GetColumnFromIndex(index - (int)'A') + rowNumber.ToString(),
                    StyleIndex = 3,
                    DataType = CellValues.String
                };
                cell3.Append(new CellValue("Reviewer Services"));
                theRow.Append(cell3);
                stringLengths[index - (int)'A'] = GetLargerSize(stringLengths[index - (int)'A'], 20);
                ++index;
            }

            // The notes column always follows the service columns when both are printed. Callers
            // filling data rows must use the same order.
            if (printNotes)
            {
                Cell cell4 = new Cell()
                {
                    CellReference = GetColumnFromIndex(index - (int)'A') + rowNumber.ToString(),
                    StyleIndex = 3,
                    DataType = CellValues.String
                };
                cell4.Append(new CellValue("Encounter Notes"));
                theRow.Append(cell4);
                stringLengths[index - (int)'A'] = GetLargerSize(stringLengths[index - (int)'A'], 20);
                ++index;
            }

            return theRow;
        }

        /// <summary>
        /// Given a column, get the base index
        /// </summary>
        /// <param name="column">Column letter (zero-based)</param>
        /// <returns>Index (may be one-based from original container) - if not found -1</returns>
        public static int GetIndexFromColumn(string column)
        {
            int index = -1;
            // A null or empty input returns -1.
            if (!string.IsNullOrEmpty(column))
            {
                index = 0;
                for (int colLoop = 0; colLoop < column.Length; ++colLoop)
                {
                    // Reading stops at the first digit, so a full reference such as "AB12" works.
                    // Lowercase letters are not shifted, so they give wrong offsets.
                    if (Char.IsDigit(column[colLoop]))
                    {
                        //It has ended
                        break;
                    }
                    else
                    {
                        //Add letter offset to the index
                        index *= 26;
                        // Letters are read as bijective base 26 digits with A = 1. For example,
                        // "AB" gives 1 * 26 + 2 = 28, which becomes 27 after the shift to
                        // zero-based.
                        index += (column[colLoop] - 'A') + 1;
                    }
                }
                //Excel index is one-based
                index -= 1;
            }

            return index;
        }

        /// <summary>
        /// Get a column letter from the index
        /// </summary>
        /// <param name="index">index (zero based)</param>
        /// <returns>Column letter for index</returns>
        public static string GetColumnFromIndex(int index, bool is0Based = true)
        {
            string columnRef = "";
            int theValue = index;

            //Account for 0 base
            if (is0Based)
            {
                // The conversion below is one-based, so a zero-based input is moved up first.
                theValue++;
            }

            // A one-based value of 0 or less produces an empty string.
            while (theValue > 0)
            {
                //Make Column Reference
                int remainder = (theValue - 1) % 26;
                // Subtracting 1 before the modulo maps 26 to Z instead of needing a zero digit.
                // For example, zero-based 27 gives 28: remainder 1 is B, then (28 - 2) / 26 = 1 is
                // A, so the result is "AB".
                columnRef = "" + ((char)(remainder + (int)'A')) + columnRef;

                theValue = (theValue - (remainder + 1)) / 26;
            }

            return columnRef;
        }
    }

    /// <summary>
    /// A class to make getting the indices as letters from a 1-base incremented iteration
    /// efficient. Cache the column values into a static dictionary
    /// </summary>
    public class ColumnLetterLookup
    {
        /// <summary>
        /// Static container for the look up values
        /// </summary>
        private static Dictionary<int, string> ColumnLetters = new Dictionary<int,string>();

        /// <summary>
        /// Look up the index as given by [
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Text as per column</returns>
        public string this[int index]
        {
            get
            {
                string firstLookup;
                // The cache is static, so it is shared by all instances for the life of the
                // process. Keys are zero-based indexes.
                if (ColumnLetters.TryGetValue(index, out firstLookup))
                {
                    return firstLookup;
                }

                //Not calculated yet - generate it
                ColumnLetters[index] = ExcelUtilities.GetColumnFromIndex(index, true);
                return ColumnLetters[index];
            }
        }

    }
}
