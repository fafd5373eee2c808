/*
 * Checks ExcelUtilities' column-letter, row-height and wrapped-text arithmetic, and the
 * RTF-to-cell text conversion, by comparing each call with a worked expected value.
 */
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    public class ExcelUtilitiesTests
    {
        [Theory]
        [InlineData(0, "A")]
        [InlineData(25, "Z")]
        [InlineData(26, "AA")]
        [InlineData(27, "AB")]
        [InlineData(701, "ZZ")]
        [InlineData(702, "AAA")]
        public void ColumnLettersRoundTrip(int index, string letters)
        {
            // Column letters are zero-based bijective base 26. 26 is the first two-letter column
            // "AA", and 702 = 26 + 26*26 is the first three-letter one. The function and the
            // lookup must agree, and parsing a cell reference back ignores the row digits after
            // the letters.
            Assert.Equal(letters, ExcelUtilities.GetColumnFromIndex(index));
            Assert.Equal(letters, new ColumnLetterLookup()[index]);
            Assert.Equal(index, ExcelUtilities.GetIndexFromColumn(letters + "12"));
        }

        [Fact]
        public void RowHeightGrowsPerWrappedLineUpToExcelsMaximum()
        {
            // A text length of zero leaves the given height unchanged.
            Assert.Equal(21, ExcelUtilities.GetRowHeight(21, 0, 100));
            Assert.Equal(17.25, ExcelUtilities.GetRowHeight(21, 100));
            // 250 characters at 100 per line wrap to 3 lines of 11.25 each.
            Assert.Equal(3 * 11.25, ExcelUtilities.GetRowHeight(15, 250, 100));
            // A very long text is clamped at 409 rather than growing further.
            Assert.Equal(409, ExcelUtilities.GetRowHeight(21, 100000));
            // the longest of several texts decides, and never less than one line
            Assert.Equal(2 * 17.25, ExcelUtilities.GetRowHeight(21, new[] { 5, 150, 40 }));
            Assert.Equal(17.25, ExcelUtilities.GetRowHeight(21, new[] { 40, 1 }));
        }

        [Fact]
        public void TextWithNewLinesCountsWholeRows()
        {
            Assert.Equal(5, ExcelUtilities.CalculateRowsWithNewLines("short"));
            // Each line between breaks counts as at least one whole 100-character row, and "\r\n"
            // is a single break. So three short lines give 300, and a 150-character line takes two
            // rows before its one-letter line adds a third.
            Assert.Equal(300, ExcelUtilities.CalculateRowsWithNewLines("one\r\ntwo\nthree"));
            Assert.Equal(300, ExcelUtilities.CalculateRowsWithNewLines(new string('x', 150) + "\n" + "y"));
            // With a line width of zero the result is 0.
            Assert.Equal(0, ExcelUtilities.CalculateRowsWithNewLines("text", 0));
        }

        [Fact]
        public void SpecialCharactersJoinTheWordsAroundThem()
        {
            var document = Itenso.Rtf.Support.RtfInterpreterTool.BuildDoc(Itenso.Rtf.Support.RtfParserTool.Parse(
                @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Don\rquote t\_stop \ldblquote A\rdblquote\par}"));
            // Each control word becomes its Unicode character with no space added, so the words on
            // both sides stay joined. TrimEnd keeps the comparison free of trailing whitespace
            // from the paragraph end.
            Assert.Equal("Don\u2019t\u2011stop \u201CA\u201D", new RtfExcelConverter(document).Convert().InnerText.TrimEnd());
        }
    }
}
