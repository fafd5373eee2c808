/*
 * Turns an interpreted RTF document into an Excel SharedStringItem made of formatted runs, capping
 * the total text at a chosen length. Convert resets per-call state and walks the document's
 * visuals. The base visitor dispatches each visual to DoVisitText, DoVisitSpecial or DoVisitBreak,
 * which build output through the shared CurrentRun and CurrentText fields, and a break closes the
 * current run. Runs holding only whitespace are dropped. Separately, GetPrintableNotesRtf replaces
 * control characters in raw RTF using a RichTextBox that is reused across calls and released by
 * Dispose.
 */
using System;
using System.Linq;
using System.Drawing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using Itenso.Rtf;
using Itenso.Rtf.Support;
using Itenso.Rtf.Interpreter;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// Visitor converting an rtf document into an Excel shared string item.
    /// </summary>
    internal class RtfExcelConverter : RtfVisualVisitorBase, IDisposable
    {
        /// <summary>
        /// Source of the visuals Convert walks; the parameterless constructor leaves it unset, so
        /// RtfDocument must be assigned before calling Convert.
        /// </summary>
        private IRtfDocument rtfDocument;
        private readonly RtfExcelSettings settings = null;

        private RtfTextAlignment currentAlignment;
        private Run CurrentRun;
        private Text CurrentText;
        /// <summary>
        /// Matches ASCII control characters except tab, line feed and carriage return, which are
        /// left in the text.
        /// </summary>
        private static Regex regNonPrintableCharacters = new Regex(@"[\x00-\x08\x0B\x0C\x0E-\x1F]", RegexOptions.Compiled);
        /// <summary>
        /// Created on first use by GetPrintableNotesRtf and reused by later calls; released by
        /// Dispose or the finalizer.
        /// </summary>
        private RichTextBox rtb;
        private int TruncateLength; //32767 is the excel truncation max
        /// <summary>
        /// Built fresh by each Convert; runs are appended to it as they close.
        /// </summary>
        private SharedStringItem ReturnStringItem;

        /// <summary>
        /// Create a new RtfExcelConverter instance.
        /// </summary>
        public RtfExcelConverter()
        {
            settings = new RtfExcelSettings();
        } // RtfExcelConverter

        /// <summary>
        /// Create a new RtfExcelConverter instance.
        /// </summary>
        public RtfExcelConverter(IRtfDocument rtfDocument)
            : this(rtfDocument, new RtfExcelSettings())
        {
        } // RtfExcelConverter

        /// <summary>
        /// Create a new RtfExcelConverter instance.
        /// </summary>
        public RtfExcelConverter(IRtfDocument rtfDocument, RtfExcelSettings settings)
        {
            if (rtfDocument == null)
            {
                throw new ArgumentNullException("rtfDocument");
            } // if

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            } // if

            this.rtfDocument = rtfDocument;
            this.settings = settings;
        } // RtfExcelConverter

        /// <summary>
        /// Fallback that releases the text box when Dispose was not called.
        /// </summary>
        ~RtfExcelConverter()
        {
            if (rtb != null)
                rtb.Dispose();
        }

        /// <summary>
        /// Disposes the text box on the calling thread rather than leaving it to the finalizer.
        /// </summary>
        public void Dispose()
        {
            if (rtb != null)
                rtb.Dispose();
            rtb = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The RtfDocument object.
        /// </summary>
        public IRtfDocument RtfDocument
        {
            get { return rtfDocument; }
            set { rtfDocument = value; }
        } // RtfDocument

        /// <summary>
        /// Length of the converted text.
        /// </summary>
        public int TextLength { get; private set; }

        /// <summary>
        /// The rtf settings.
        /// </summary>
        public RtfExcelSettings Settings
        {
            get { return settings; }
        } // Settings

        /// <summary>
        /// Adds the current text to the text length and truncates it when the maximum length is exceeded.
        /// </summary>
        private bool IsWithinMaxLength()
        {
            // Once the cap is reached, nothing more is counted or trimmed.
            if (TextLength >= TruncateLength)
                return false;

            // Counting lags one text behind: DoVisitText calls this before replacing CurrentText,
            // so each text is measured only after any special characters and line breaks have been
            // appended to it.
            var currentTextLength = CurrentText.Text.Length;
            if (TextLength + currentTextLength > TruncateLength)
            {
                // Fix text length, Add ... and return false end the conversion
                var trimTextLength = TruncateLength - TextLength;
                // Example: with a cap of 32767, TextLength 32760 and a current text of 10
                // characters, trimTextLength is 7, so the text becomes its first 4 characters plus
                // "..." and TextLength ends at exactly 32767. Math.Max keeps the Substring length
                // from going negative when fewer than 3 characters remain.
                CurrentText.Text = CurrentText.Text.Substring(0, Math.Max(0, trimTextLength - 3)) + "...";
                TextLength += trimTextLength;
                return false;
            }
            else
            {
                TextLength += currentTextLength;
                return true;
            }
        }

        /// <summary>
        /// Result of the visitor.
        /// </summary>
        public SharedStringItem Convert(int Truncate = 32767)
        {
            // Per-call state is reset here, so one instance can convert repeatedly; the initial
            // CurrentText is not attached to any run.
            TruncateLength = Truncate;
            TextLength = 0;
            ReturnStringItem = new SharedStringItem();
            CurrentRun = new Run();
            CurrentText = new Text() { Space = SpaceProcessingModeValues.Preserve };
            this.currentAlignment = RtfTextAlignment.Left;
            foreach (IRtfVisual visual in this.rtfDocument.VisualContent)
            {
                // Stops as soon as the counted length reaches the cap, leaving the remaining
                // visuals unconverted.
                if (TextLength >= TruncateLength)
                    break;

                // For a break, the visit appends a newline to CurrentText first; the run holding
                // it is then closed below and a new one started.
                visual.Visit(this);
                if (visual.Kind == RtfVisualKind.Break)
                {
                    if (RunHasContent(CurrentRun))
                        ReturnStringItem.AppendChild(CurrentRun);
                    CurrentRun = new Run();
                }
            } // foreach
            
            if (RunHasContent(CurrentRun))
                ReturnStringItem.AppendChild(CurrentRun);

            // Measures the final text, which no later DoVisitText call counted. The return value
            // is ignored, but if the cap is passed, the Text already placed in a run is trimmed in
            // place.
            IsWithinMaxLength();

            CurrentRun = new Run();

            return ReturnStringItem;
        } // Convert

        /// <summary>
        /// True only when some Text in the run contains a non-whitespace character, so runs holding
        /// only spaces or newlines are never appended.
        /// </summary>
        private bool RunHasContent(Run run)
        {
            bool returnValue = false;
            if (CurrentRun != null && CurrentRun.HasChildren)
            {
                foreach (var childElement in run.Descendants<Text>())
                {
                    if (!string.IsNullOrWhiteSpace(childElement.Text))
                    {
                        returnValue = true;
                        break;
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Visit a RTF visual.
        /// </summary>
        /// <param name="visualText">The visual object.</param>
        protected override void DoVisitText(IRtfVisualText visualText)
        {
            // Text exactly equal to this string is dropped, with no effect on runs or on the
            // counted length.
            if (visualText.Text.Equals("Mibemex Sans Serif;"))
                return;

            // Hidden text is skipped unless the settings ask to show it, though its alignment is
            // still recorded.
            if (visualText.Format.IsHidden && settings.IsShowHiddenText == false)
            {
                this.currentAlignment = visualText.Format.Alignment;
                return;
            } // if

            // Closes the previous run before starting a new one with this visual's formatting.
            if (RunHasContent(CurrentRun))
            {
                // Append current run to shareItemString
                ReturnStringItem.Append(CurrentRun);
            }
            CurrentRun = new Run();
            var runProperties = new RunProperties();
            var runFont = new RunFont { Val = visualText.Format.Font.Name };

            runProperties.Append(runFont);
            if (visualText.Format.IsBold)
            {
                runProperties.Append(new Bold());
            }
            if (visualText.Format.IsItalic)
            {
                runProperties.Append(new Italic());
            }
            if (visualText.Format.IsStrikeThrough)
            {
                runProperties.Append(new Strike());
            }
            // For a colour without a known name, Color.Name gives eight hex digits in ARGB order;
            // dropping the first two keeps RGB, e.g. "ff336699" becomes "336699".
            string serializableColor = visualText.Format.ForegroundColor.AsDrawingColor.Name.ToString();
            serializableColor = serializableColor.Substring(2);
            runProperties.Append(
                new Color()
                {
                    Rgb = new HexBinaryValue() { Value = serializableColor }
                });
            // RTF font sizes are in half-points, so a format size of 24 becomes 12.
            var fontSize = new FontSize()
            {
                Val = visualText.Format.FontSize / 2d
            };
            runProperties.Append(fontSize);
            if (visualText.Format.IsUnderline)
            {
                runProperties.Append(
                    new Underline()
                    {
                        Val = UnderlineValues.Single
                    });
            }

            // Texts is split up into multiple parts by the RtfInterpreter, Concatenate them into the workbook-cell
            if (IsWithinMaxLength())
            {
                // When the cap was hit, this branch is skipped and the new run stays empty, so
                // RunHasContent later discards it. Otherwise the text gets a fresh Text element,
                // replacing the one just measured.
                this.CurrentText = new Text() { Space = SpaceProcessingModeValues.Preserve };
                
                this.CurrentText.Text = visualText.Text;
                this.currentAlignment = visualText.Format.Alignment;

                this.CurrentRun.Append(runProperties);
                this.CurrentRun.Append(CurrentText);
            }
        } // DoVisitText

        /// <summary>
        /// Visit a RTF visual.
        /// </summary>
        /// <param name="visualImage">The visual object.</param>
        protected override void DoVisitImage(IRtfVisualImage visualImage)
        {
            // Images are not converted.
        } // DoVisitImage

        /// <see cref="RtfVisualVisitorBase.DoVisitSpecial" />
        protected override void DoVisitSpecial(IRtfVisualSpecialChar visualSpecialChar)
        {
            // Special characters are appended to the most recent Text element, with its spaces
            // preserved.
            CurrentText.Space = SpaceProcessingModeValues.Preserve;

            string specialChar;
            switch (visualSpecialChar.CharKind)
            {
                case RtfVisualSpecialCharKind.Bullet:
                    specialChar = "• ";
                    break;
                case RtfVisualSpecialCharKind.EmDash:
                    specialChar = "—";
                    break;
                case RtfVisualSpecialCharKind.EmSpace:
                    specialChar = "\u2003";            // em space
                    break;
                case RtfVisualSpecialCharKind.EnDash:
                    specialChar = "–";
                    break;
                case RtfVisualSpecialCharKind.EnSpace:
                    specialChar = "\u2002";            // en space
                    break;
                case RtfVisualSpecialCharKind.LeftDoubleQuote:
                    specialChar = "“";
                    break;
                case RtfVisualSpecialCharKind.RightDoubleQuote:
                    specialChar = "”";
                    break;
                case RtfVisualSpecialCharKind.LeftSingleQuote:
                    specialChar = "‘";
                    break;
                case RtfVisualSpecialCharKind.RightSingleQuote:
                    specialChar = "’";
                    break;
                case RtfVisualSpecialCharKind.NonBreakingHyphen:
                    specialChar = "‑";
                    break;
                case RtfVisualSpecialCharKind.NonBreakingSpace:
                    specialChar = "\u00A0";
                    break;
                case RtfVisualSpecialCharKind.OptionalHyphen:
                    specialChar = "\u00AD";
                    break;
                default:
                    // Any other kind adds nothing.
                    specialChar = "";
                    break;
            } // switch
            CurrentText.Text += specialChar;
        } // DoVisitSpecial

        /// <see cref="RtfVisualVisitorBase.DoVisitBreak" />
        protected override void DoVisitBreak(IRtfVisualBreak visualBreak)
        {
            // The newline lands in the current Text; Convert then closes the run that holds it.
            CurrentText.Text += Environment.NewLine;
        } // DoVisitBreak

        
        /// <summary>
        /// Loads the RTF into the text box and replaces control characters in its plain text
        /// through selection edits, so the formatting is kept, then returns the re-serialized RTF.
        /// A match at index 0 is removed and any later match becomes a space, e.g. "A\x01B" becomes
        /// "A B". Each pass changes one character, so the loop ends once no match remains.
        /// </summary>
        public string GetPrintableNotesRtf(string notesRtf)
        {
            if (rtb == null)
                rtb = new RichTextBox();
            rtb.Rtf = notesRtf;
            int firstNonPrintableCharacterMatchIndex;
            while ((firstNonPrintableCharacterMatchIndex = GetFirstNonPrintableCharacterMatchIndex(rtb.Text)) >= 0
                && firstNonPrintableCharacterMatchIndex < rtb.Text.Length)
            {
                rtb.SelectionStart = firstNonPrintableCharacterMatchIndex;
                rtb.SelectionLength = 1;
                if (firstNonPrintableCharacterMatchIndex == 0)
                    rtb.SelectedText = "";
                else
                    rtb.SelectedText = " ";
            }

            return rtb.Rtf;
        }
        /// <summary>
        /// Returns the index of the first control character, or -1 when there is none.
        /// </summary>
        private int GetFirstNonPrintableCharacterMatchIndex(string txt)
        {
            Match match = regNonPrintableCharacters.Match(txt);
            if (match.Success)
            {
                return match.Index;
            }
            return -1;
        }


    } // RtfExcelConverter
} // ReportsGenerator.ExcelReports
