/*
 * Builds the column-title row of the provider summary sheet as an Open XML row, with twelve text
 * cells in columns A through L of row 2, all sharing one style.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using CellValues = DocumentFormat.OpenXml.Spreadsheet.CellValues;
namespace ReportsGenerator.ExcelReports
{
	public partial class ProviderSummarySpreadSheet
	{
		private static Row GenerateReportHeaderRow()
		{
			// CustomHeight must be true for Excel to keep the fixed 40-point Height instead of
			// auto-sizing the row; ThickBot flags a thick bottom border on the row.
			Row headerRow = new Row { StyleIndex = 3, Height = 40, CustomHeight = true, ThickBot = true, DyDescent = 0.40 };

			// Every cell reference names row 2, but the Row sets no RowIndex, so the references
			// alone tie these cells to row 2; DataType String stores the text in the cell itself,
			// not in the shared string table.
			Cell colA2 = new Cell { CellReference = "A2", StyleIndex = 3, DataType = CellValues.String };
			colA2.Append(new CellValue("Patient ID"));

			Cell colB2 = new Cell { CellReference = "B2", StyleIndex = 3, DataType = CellValues.String };
			colB2.Append(new CellValue("Visit Date"));

			Cell colC2 = new Cell { CellReference = "C2", StyleIndex = 3, DataType = CellValues.String };
			colC2.Append(new CellValue("Patient Name"));

			Cell colD2 = new Cell { CellReference = "D2", StyleIndex = 3, DataType = CellValues.String };
			colD2.Append(new CellValue("Reviewer Code"));

			Cell colE2 = new Cell { CellReference = "E2", StyleIndex = 3, DataType = CellValues.String };
			colE2.Append(new CellValue("DC"));

			Cell colF2 = new Cell { CellReference = "F2", StyleIndex = 3, DataType = CellValues.String };
			colF2.Append(new CellValue("Teaching Physician"));

			Cell colG2 = new Cell { CellReference = "G2", StyleIndex = 3, DataType = CellValues.String };
			colG2.Append(new CellValue("Incident To"));

			Cell colH2 = new Cell { CellReference = "H2", StyleIndex = 3, DataType = CellValues.String };
			colH2.Append(new CellValue("Provider Code"));

			Cell colI2 = new Cell { CellReference = "I2", StyleIndex = 3, DataType = CellValues.String };
			colI2.Append(new CellValue("Variance"));

			Cell colJ2 = new Cell { CellReference = "J2", StyleIndex = 3, DataType = CellValues.String };
			colJ2.Append(new CellValue("Provider RVU"));

			Cell colK2 = new Cell { CellReference = "K2", StyleIndex = 3, DataType = CellValues.String };
			colK2.Append(new CellValue("Reviewer RVU"));

			Cell colL2 = new Cell { CellReference = "L2", StyleIndex = 3, DataType = CellValues.String };
			colL2.Append(new CellValue("Points"));

			// Append keeps argument order, so the cells stay in ascending column order, which
			// Excel expects within a row.
			headerRow.Append(colA2, colB2, colC2, colD2, colE2, colF2, colG2, colH2, colI2, colJ2, colK2, colL2);

			// The row is returned without being attached to any worksheet.
			return headerRow;
		}
	}
}
