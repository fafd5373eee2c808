using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

// The report writers share static state and WinForms controls: run the tests one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportsGenerator.Tests
{
    /// <summary>
    /// Reads back the workbook a report wrote
    /// </summary>
    internal sealed class WorkbookReader : IDisposable
    {
        private readonly SpreadsheetDocument document;

        public WorkbookReader(string path)
        {
            document = SpreadsheetDocument.Open(path, false);
        }

        /// <summary>
        /// Writes a workbook to a new temporary file and opens it
        /// </summary>
        public static WorkbookReader Write(Action<string> createPackage)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            createPackage(path);
            return new WorkbookReader(path);
        }

        public string Title { get { return document.PackageProperties.Title; } }

        public List<string> SheetNames
        {
            get { return document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Select(s => s.Name.Value).ToList(); }
        }

        public Worksheet Sheet(string name)
        {
            Sheet sheet = document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single(s => s.Name == name);
            return ((WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id)).Worksheet;
        }

        public Cell FindCell(string sheet, string reference)
        {
            return Sheet(sheet).Descendants<Cell>().SingleOrDefault(c => c.CellReference == reference);
        }

        /// <summary>
        /// The text a cell shows (shared strings resolved), null when the cell is missing
        /// </summary>
        public string Text(string sheet, string reference)
        {
            Cell cell = FindCell(sheet, reference);
            if (cell == null)
                return null;
            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
                return SharedString(int.Parse(cell.CellValue.Text)).InnerText;
            return cell.CellValue == null ? "" : cell.CellValue.Text;
        }

        public double Number(string sheet, string reference)
        {
            return double.Parse(Text(sheet, reference), CultureInfo.InvariantCulture);
        }

        public SharedStringItem SharedString(int index)
        {
            return document.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(index);
        }

        /// <summary>
        /// The texts of a row's cells by cell reference column
        /// </summary>
        public List<string> RowTexts(string sheet, int rowNumber)
        {
            return Sheet(sheet).Descendants<Cell>()
                .Where(c => RowOf(c.CellReference) == rowNumber)
                .Select(c => Text(sheet, c.CellReference)).ToList();
        }

        public List<string> Merges(string sheet)
        {
            return Sheet(sheet).Descendants<MergeCell>().Select(m => m.Reference.Value).ToList();
        }

        /// <summary>
        /// Relationship ids that the sheets' page setups name and their parts do not hold
        /// </summary>
        public List<string> MissingRelationships()
        {
            return document.WorkbookPart.WorksheetParts
                .SelectMany(part => part.Worksheet.Elements<PageSetup>()
                    .Where(p => p.Id != null && !part.Parts.Any(r => r.RelationshipId == p.Id.Value)).Select(p => p.Id.Value))
                .ToList();
        }

        private static int RowOf(string reference)
        {
            return int.Parse(new string(reference.Where(char.IsDigit).ToArray()));
        }

        public void Dispose()
        {
            document.Dispose();
        }
    }

    /// <summary>
    /// Runs a test class's reports under a culture that writes "," as its decimal separator
    /// </summary>
    public abstract class CommaDecimalCulture : IDisposable
    {
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        protected CommaDecimalCulture()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
