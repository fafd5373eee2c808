/*
 * Tests three single-sheet reports. Each test builds the report's data object in memory, writes it
 * to a temporary workbook with the spreadsheet class's CreatePackage, and reads it back with
 * WorkbookReader. The assertions cover cell texts, row heights and merges, and check that each
 * page-setup relationship id names a part its sheet holds.
 */
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    /// <summary>
    /// CommaDecimalCulture switches each test instance to de-DE and restores the earlier culture on
    /// dispose. Expected texts such as "0.9" therefore show that numbers are stored with a dot
    /// whatever the current culture is.
    /// </summary>
    public class SimpleReportsTests : CommaDecimalCulture
    {
        [Fact]
        public void SpecialtyReportListsEachCodeAndName()
        {
            SpecialtyData data = new SpecialtyData();
            data.reportData.title = "Specialties";
            data.SpecialtyList.Add(new SpecialtyData.SpecialtyStruct { code = "01", specialtyName = "General Practice" });
            // A 40-character code beside a one-letter name checks that a long code alone does not
            // make its row taller.
            data.SpecialtyList.Add(new SpecialtyData.SpecialtyStruct { code = new string('9', 40), specialtyName = "X" });

            using (WorkbookReader book = WorkbookReader.Write(path => new SpecialtySpreadSheet().CreatePackage(path, data)))
            {
                // The report title is expected both as the only sheet's name and as the package
                // Title property.
                Assert.Equal(new[] { "Specialties" }, book.SheetNames);
                Assert.Equal("Specialties", book.Title);
                Assert.Equal(new[] { "Specialty Code", "Specialty Name" }, book.RowTexts("Specialties", 1));
                Assert.Equal(new[] { "01", "General Practice" }, book.RowTexts("Specialties", 2));
                Assert.Equal(new[] { new string('9', 40), "X" }, book.RowTexts("Specialties", 3));
                // a long code with a short name needs one row, not the 409-point maximum
                Row third = book.Sheet("Specialties").Descendants<Row>().ElementAt(2);
                Assert.Equal(17.25, third.Height.Value);
                // An empty list means every PageSetup relationship id written to a sheet resolves
                // to a part of that sheet.
                Assert.Empty(book.MissingRelationships());
            }
        }

        [Fact]
        public void InteliNoteReportShowsPatientAndEachNote()
        {
            // Row 1 should hold the "Patient ID" heading and row 2 the ID and name, with the notes
            // following one per row from A3 in the order added.
            inteliNoteData data = new inteliNoteData { patID = "123456789", patName = "Al" };
            data.attachedDocumentStruct.Notes.Add(new AttachedDocumentLoadUtilities.DocumentNotesStruct { description = "First note" });
            data.attachedDocumentStruct.Notes.Add(new AttachedDocumentLoadUtilities.DocumentNotesStruct { description = "Second note" });

            using (WorkbookReader book = WorkbookReader.Write(path => new InteliNoteSpreadSheet().CreatePackage(path, data)))
            {
                const string sheet = "InteliNote Report";
                Assert.Equal("Patient ID", book.Text(sheet, "A1"));
                Assert.Equal(new[] { "123456789", "Al" }, book.RowTexts(sheet, 2).Take(2));
                Assert.Equal("First note", book.Text(sheet, "A3"));
                Assert.Equal("Second note", book.Text(sheet, "A4"));
                Row patientRow = book.Sheet(sheet).Descendants<Row>().ElementAt(1);
                // The patient row is expected at the same single-line height of 17.25 as the
                // specialty rows.
                Assert.Equal(17.25, patientRow.Height.Value);
                Assert.Empty(book.MissingRelationships());
            }
        }

        [Fact]
        public void DiagnosisProceduresReportWritesProvidersTotalsAndComments()
        {
            // Each provider's name goes in a banner row with that provider's figures in the row
            // below (rows 2–3 and 5–6). The all-provider totals follow in rows 8–9, and the
            // summary comments in A12.
            diagnosisProceduresData data = new diagnosisProceduresData { summaryComments = "Reviewed in March." };
            data.reportData.title = "Diagnosis";
            data.reportData.totalDiagnosisAccuracy = 30;
            data.reportData.totalDiagnosisCorrect = 24;
            data.reportData.percentDiagnosisCorrect = 80;
            data.reportData.totalProceduresIncorrect = 3;
            data.reportData.percentProceduresIncorrect = 12.5;
            data.providerVisitsAndTotals.Add(new diagnosisProceduresData.providerTotalsStruct
            {
                providerName = "Dr. Adams", totalDiagnoses = 10, totalDiagnosesCorrect = 9, percentDiagnosesCorrect = 90,
                totalDiagnosesIncorrect = 1, percentDiagnosesIncorrect = 10
            });
            data.providerVisitsAndTotals.Add(new diagnosisProceduresData.providerTotalsStruct
            {
                providerName = "Dr. Baker", totalProcedures = 4, totalProceduresCorrect = 3, percentProceduresCorrect = 75
            });

            using (WorkbookReader book = WorkbookReader.Write(path => new DiagnosisProceduresSpreadSheet().CreatePackage(path, data)))
            {
                const string sheet = "Diagnosis";
                Assert.Equal("Dr. Adams", book.Text(sheet, "A2"));
                // Percentages are expected as fractions, so 90 reads back as "0.9" and 10 as
                // "0.1".
                Assert.Equal(new[] { "10", "9", "0.9", "1", "0.1" }, book.RowTexts(sheet, 3).Take(5));
                Assert.Equal("Dr. Baker", book.Text(sheet, "A5"));
                // Dr. Baker has only procedure figures, which come after the first five cells of
                // row 6; 75 percent reads back as "0.75".
                Assert.Equal(new[] { "4", "3", "0.75" }, book.RowTexts(sheet, 6).Skip(5).Take(3));
                Assert.Equal("Totals for All Providers", book.Text(sheet, "A8"));
                Assert.Equal(new[] { "30", "24", "0.8" }, book.RowTexts(sheet, 9).Take(3));
                // After eight cells, row 9 ends with the incorrect-procedure total and its
                // percentage, 12.5 becoming "0.125".
                Assert.Equal(new[] { "3", "0.125" }, book.RowTexts(sheet, 9).Skip(8));
                Assert.Equal("Reviewed in March.", book.Text(sheet, "A12"));
                // The provider banner spans A to J, the ten cells that the totals row holds.
                Assert.Contains("A2:J2", book.Merges(sheet));
                Assert.Empty(book.MissingRelationships());
            }
        }
    }
}
