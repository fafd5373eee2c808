/*
 * Tests the two grouped totals reports: net fee per provider across offices, and visits grouped by
 * billed code. Visit and Provider build in-memory fixtures, and each workbook is written to a
 * temporary file and read back. The fact tests pin the whole layout: title, headings, a banner,
 * visit rows, a totals row and a blank spacer for each group, plus merges, dimension, pane and
 * widths. The theory tests send each on/off mix of RVU and Difference columns through
 * AssertOptionalColumns.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    /// <summary>
    /// Under the de-DE culture, numbers are still expected with a dot, while dates are compared
    /// against the current culture's short date string.
    /// </summary>
    public class TotalsReportsTests : CommaDecimalCulture
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Every visit shares Day, and the reviewer code is "R" plus the provider code, so a null
        /// code yields "R". RVUs and fee default to zero for tests that do not look at them.
        /// </summary>
        private static LoadVisitData Visit(string patientID, string code, double providerRVU = 0, double userRVU = 0, decimal fee = 0)
        {
            return new LoadVisitData
            {
                patientID = patientID, patient = "Pat " + patientID, visitDate = Day, serviceType = "Office", ReviewerCode = "R" + code,
                DC = "Y", incidentTo = "N", teachingPhysicianCode = "T1", ProviderCode = code, variance = "+1",
                providerRVU = providerRVU, userRVU = userRVU, feeDifference = fee
            };
        }

        private static providerNetFeeTotalsData.providerTotalsClass Provider(string name, params LoadVisitData[] visits)
        {
            providerNetFeeTotalsData.providerTotalsClass provider = new providerNetFeeTotalsData.providerTotalsClass { providerName = name };
            provider.visitList.AddRange(visits);
            return provider;
        }

        /// <summary>
        /// Takes the rowNumber-th Row element rather than the row whose index is rowNumber, so it
        /// matches only while every earlier row has an element. It returns the reference of that
        /// row's last cell element.
        /// </summary>
        private static string LastCell(WorkbookReader book, string sheet, int rowNumber)
        {
            return book.Sheet(sheet).Descendants<Row>().ElementAt(rowNumber - 1).Elements<Cell>().Last().CellReference.Value;
        }

        [Fact]
        public void NetFeeTotalsReportListsEachProvidersVisitsAndNetFeeTotal()
        {
            // displayFeeDifference adds the Difference column K after the ten visit columns,
            // giving eleven headings.
            providerNetFeeTotalsData data = new providerNetFeeTotalsData { displayFeeDifference = true };
            data.reportData.title = "Net Fee Totals for All Offices";
            OfficeInformation.officeData north = new OfficeInformation.officeData();
            north.providerVisitList.Add(Provider("Dr. Adams", Visit("P1", "99213", fee: -10.5m), Visit("P2", "99214", fee: 3.25m)));
            OfficeInformation.officeData south = new OfficeInformation.officeData();
            LoadVisitData unnamed = Visit("P3", "99215", fee: 2m);
            // The null patient name should read back as an empty B9, and the long variance becomes
            // the widest text in column J.
            unnamed.patient = null;
            unnamed.variance = "Undercoded by two levels";
            south.providerVisitList.Add(Provider("Dr. Baker", unnamed));
            data.officeData.dictOffices.Add("north", north);
            data.officeData.dictOffices.Add("south", south);

            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderNetFeeTotalsSpreadSheet().CreatePackage(path, data)))
            {
                const string sheet = "Net Fee Totals for All Offices";
                Assert.Equal(new[] { sheet }, book.SheetNames);
                Assert.Equal(sheet, book.Title);
                Assert.Equal(sheet, book.Text(sheet, "A1"));
                Assert.Equal(new[] { "Patient ID", "Patient Name", "Visit Date", "Service Type", "Reviewer Code", "DC", "Incident To",
                    "Teaching Physician", "Provider Code", "Variance", "Difference" }, book.RowTexts(sheet, 2));
                Assert.Equal("Dr. Adams", book.Text(sheet, "A3"));
                Assert.Equal(new[] { "P1", "Pat P1", Day.ToShortDateString(), "Office", "R99213", "Y", "N", "T1", "99213", "+1", "-10.5" },
                    book.RowTexts(sheet, 4));
                Assert.Equal("P2", book.Text(sheet, "A5"));
                // The totals row leaves nine blanks and sums only the difference: -10.5 + 3.25 =
                // -7.25. Row 7 stays empty as the spacer before the next banner.
                Assert.Equal(new[] { "Totals" }.Concat(Enumerable.Repeat("", 9)).Concat(new[] { "-7.25" }), book.RowTexts(sheet, 6));
                Assert.Empty(book.RowTexts(sheet, 7));
                Assert.Equal("Dr. Baker", book.Text(sheet, "A8"));
                Assert.Equal("", book.Text(sheet, "B9"));
                // Dr. Baker's group has its banner in row 8, its lone visit in row 9 and its
                // totals in row 10, where K10 repeats the single fee of 2.
                Assert.Equal("2", book.Text(sheet, "K10"));
                // Only the title and the two provider banners are merged, each across all eleven
                // columns.
                Assert.Equal(new[] { "A1:K1", "A3:K3", "A8:K8" }, book.Merges(sheet));
                Worksheet worksheet = book.Sheet(sheet);
                Assert.Equal("A1:K10", worksheet.SheetDimension.Reference.Value);
                // The sheet's single pane splits at A3, so the title and heading rows sit above
                // the split.
                Assert.Equal("A3", worksheet.Descendants<Pane>().Single().TopLeftCell.Value);
                // widths follow the longest heading or cell text; the title and banners do not count
                Column[] columns = worksheet.Descendants<Column>().ToArray();
                Assert.Equal(14, columns.Length);
                // Each expected width comes from the same GetMaxColumnWidth call, using the
                // column's longest text. In H that is the heading "Teaching Physician" rather than
                // the data "T1".
                Assert.Equal(ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, "Patient ID".Length), columns[0].Width.Value);
                Assert.Equal(ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, "Teaching Physician".Length), columns[7].Width.Value);
                Assert.Equal(ExcelUtilities.GetMaxColumnWidth("Gill Sans MT", 11, unnamed.variance.Length), columns[9].Width.Value);
                Assert.Equal(3, columns[13].Width.Value);
            }
        }

        [Fact]
        public void BilledCodeTotalsReportGroupsVisitsByCodeWithCounts()
        {
            // The codes test ordinal, case-sensitive grouping. The expected order is the
            // null-and-empty group, then 99214, G0102 and g0101, because digits sort before upper
            // case and upper case before lower.
            billedCodeTotalsData data = new billedCodeTotalsData();
            data.reportData.title = "Billed Codes";
            data.visits.Add(Visit("P1", "99214"));
            data.visits.Add(Visit("P2", "g0101"));
            data.visits.Add(Visit("P3", null));
            data.visits.Add(Visit("P4", "99214"));
            data.visits.Add(Visit("P5", "G0102"));
            data.visits.Add(Visit("P6", ""));

            using (WorkbookReader book = WorkbookReader.Write(path => new BilledCodeTotalsSpreadSheet().CreatePackage(path, data)))
            {
                const string sheet = "Billed Codes";
                Assert.Equal(sheet, book.Title);
                Assert.Equal(sheet, book.Text(sheet, "A1"));
                Assert.Equal(new[] { "Patient ID", "Patient Name", "Visit Date", "Reviewer Code", "Provider Code", "Count" }, book.RowTexts(sheet, 2));
                // a null code groups with "", and codes come in ordinal order
                Assert.Equal("", book.Text(sheet, "A3"));
                // A visit row leaves Count empty and shows an empty provider code for the null
                // code; the count appears only on the group's totals row.
                Assert.Equal(new[] { "P3", "Pat P3", Day.ToShortDateString(), "R", "", "" }, book.RowTexts(sheet, 4));
                Assert.Equal("P6", book.Text(sheet, "A5"));
                Assert.Equal(new[] { "Totals", "", "", "", "", "2" }, book.RowTexts(sheet, 6));
                Assert.Empty(book.RowTexts(sheet, 7));
                // Each group takes a banner, its visits, a totals row and a spacer. So 99214 fills
                // rows 8–12, G0102 rows 13–16 and g0101 rows 17–19.
                Assert.Equal("99214", book.Text(sheet, "A8"));
                Assert.Equal(new[] { "P1", "P4" }, new[] { book.Text(sheet, "A9"), book.Text(sheet, "A10") });
                Assert.Equal("2", book.Text(sheet, "F11"));
                Assert.Equal("G0102", book.Text(sheet, "A13"));
                Assert.Equal("g0101", book.Text(sheet, "A17"));
                Assert.Equal("P2", book.Text(sheet, "A18"));
                Assert.Equal(new[] { "Totals", "", "", "", "", "1" }, book.RowTexts(sheet, 19));
                Assert.Equal(new[] { "A1:F1", "A3:F3", "A8:F8", "A13:F13", "A17:F17" }, book.Merges(sheet));
                Assert.Equal("A1:F19", book.Sheet(sheet).SheetDimension.Reference.Value);
                // Nine column definitions are expected for six data columns, just as the net fee
                // sheet has fourteen for eleven.
                Assert.Equal(9, book.Sheet(sheet).Descendants<Column>().Count());
            }
        }

        // rvuColumns and difference name where the header puts them; null hides them
        [Theory]
        [InlineData(null, null, "J")]
        [InlineData("KL", null, "L")]
        [InlineData("KL", "M", "M")]
        public void NetFeeTotalsRowsPlaceOptionalColumnsAsTheHeader(string rvuColumns, string difference, string last)
        {
            // In the net fee report the visit columns end at J. The RVU columns take K and L, and
            // Difference follows at M when both are on.
            providerNetFeeTotalsData data = new providerNetFeeTotalsData { displayFeeDifference = difference != null };
            data.reportData.title = "Net Fee";
            data.reportData.displayWorkRVUTotals = rvuColumns != null;
            OfficeInformation.officeData office = new OfficeInformation.officeData();
            // The two visits give known sums: provider RVUs 1.5 + 2.25 = 3.75, reviewer RVUs 2 + 3
            // = 5, and fees -10.5 + 4.25 = -6.25.
            office.providerVisitList.Add(Provider("Dr. Adams", Visit("P1", "99213", 1.5, 2, -10.5m), Visit("P2", "99214", 2.25, 3, 4.25m)));
            data.officeData.dictOffices.Add("north", office);

            using (WorkbookReader book = WorkbookReader.Write(path => new ProviderNetFeeTotalsSpreadSheet().CreatePackage(path, data)))
            {
                // With no optional columns, the net fee totals row holds only its "Totals" label
                // in A.
                AssertOptionalColumns(book, "Net Fee", rvuColumns, difference, last, "A");
            }
        }

        [Theory]
        [InlineData("GH", null, "H")]
        [InlineData(null, "G", "G")]
        [InlineData("GH", "I", "I")]
        public void BilledCodeTotalsRowsPlaceOptionalColumnsAsTheHeader(string rvuColumns, string difference, string last)
        {
            billedCodeTotalsData data = new billedCodeTotalsData { displayFeeDifference = difference != null };
            data.reportData.title = "Billed";
            data.reportData.displayWorkRVUTotals = rvuColumns != null;
            data.visits.Add(Visit("P1", "99213", 1.5, 2, -10.5m));
            data.visits.Add(Visit("P2", "99213", 2.25, 3, 4.25m));

            using (WorkbookReader book = WorkbookReader.Write(path => new BilledCodeTotalsSpreadSheet().CreatePackage(path, data)))
            {
                AssertOptionalColumns(book, "Billed", rvuColumns, difference, last, "F");
            }
        }

        // One group (banner in row 3) of the visits above: row 4 is the first visit, row 6 the totals
        private static void AssertOptionalColumns(WorkbookReader book, string sheet, string rvuColumns, string difference, string last, string bareTotalsLast)
        {
            Assert.Contains("A1:" + last + "1", book.Merges(sheet));
            Assert.Contains("A3:" + last + "3", book.Merges(sheet));
            Assert.Equal(last + "2", LastCell(book, sheet, 2));
            Assert.Equal(last + "4", LastCell(book, sheet, 4));
            // The totals row reaches the last column when any optional column is on; otherwise it
            // ends at the report's own bare totals cell.
            Assert.Equal((rvuColumns ?? difference) == null ? bareTotalsLast + "6" : last + "6", LastCell(book, sheet, 6));
            Assert.Equal("A1:" + last + "6", book.Sheet(sheet).SheetDimension.Reference.Value);
            if (rvuColumns != null)
            {
                // The two letters of rvuColumns split into the provider and reviewer column
                // letters.
                string provider = rvuColumns.Substring(0, 1), reviewer = rvuColumns.Substring(1);
                Assert.Equal(new[] { "Provider RVUs", "Reviewer RVUs" }, new[] { book.Text(sheet, provider + "2"), book.Text(sheet, reviewer + "2") });
                Assert.Equal(new[] { "1.5", "2" }, new[] { book.Text(sheet, provider + "4"), book.Text(sheet, reviewer + "4") });
                Assert.Equal(new[] { "3.75", "5" }, new[] { book.Text(sheet, provider + "6"), book.Text(sheet, reviewer + "6") });
                // Cell style indexes are pinned exactly, so reordering the stylesheet's cell
                // formats breaks these assertions.
                Assert.Equal(18U, book.FindCell(sheet, provider + "6").StyleIndex.Value);
            }
            if (difference != null)
            {
                Assert.Equal("Difference", book.Text(sheet, difference + "2"));
                Assert.Equal("-10.5", book.Text(sheet, difference + "4"));
                Assert.Equal("-6.25", book.Text(sheet, difference + "6"));
                // The visit difference cell and the totals difference cell are expected to carry
                // different styles, 10 and 19.
                Assert.Equal(new[] { 10U, 19U }, new[] { book.FindCell(sheet, difference + "4").StyleIndex.Value, book.FindCell(sheet, difference + "6").StyleIndex.Value });
            }
        }
    }
}
