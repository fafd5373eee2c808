/*
 * Builds a two-sheet Open XML workbook from a productivity report. CreatePackage keeps the report
 * data both in the base class and in a typed field, then hands the base MakeSpreadsheet two sheet
 * names and two builder delegates in matching order. The first builder writes a title, a header
 * and then, office by office, each group's visit rows. The second writes a totals header, a grand
 * total row, one totals row per group in the same order, and summary comments. Both builders
 * thread a running row number by ref through the helpers, then add dimensions, view, format
 * properties and finish the sheet.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using static ReportsGenerator.DataLoading.OfficeInformation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ReportsGenerator.ExcelReports
{

    public class ProductivitySpreadsheet : BaseSpreadsheet
    {

        #region Local variables

        /// <summary>
        /// The same object as base.baseReportData, kept under its specific type so the sheet
        /// builders can read productivity-only members such as ByOffice, GrandTotal and
        /// isNetFinancialError.
        /// </summary>
        private ReportsGenerator.DataLoading.productivityReportData report;

        #endregion
        #region Class methods

        public void CreatePackage(string filePath, ReportsGenerator.DataLoading.productivityReportData data)
        {
            BaseSpreadsheet.MakeSheet[] sheetBuilders;
            string[] sheetNames;
            // Both fields are set before MakeSpreadsheet because the builder delegates read
            // this.report; a builder run while it is still null would throw
            // NullReferenceException.
            base.baseReportData = data;
            this.report = data;
            // The first sheet takes its name from the report title, and the totals sheet has a
            // fixed name.
            sheetNames = new string[2]
            {
                this.report.reportData.title,
                "Report Totals"
            };
            // Position matters here: the builder at each index pairs with the name at the same
            // index in sheetNames.
            sheetBuilders = new MakeSheet[2] {
                this.CreateSheet1,
                this.CreateSheet2
                };
            base.MakeSpreadsheet(filePath, sheetNames, sheetBuilders);
        }

        /// <summary>
        /// Writes the detail sheet: a merged title row, the header row from MakeHeaderRow, then for
        /// every group a heading row, its visit rows and a tall empty spacer row.
        /// </summary>
        private void CreateSheet1(WorksheetPart worksheetPart)
        {
            DocumentFormat.OpenXml.Spreadsheet.Worksheet worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();
            base.AddContentPartNamespaces(worksheet);
            DocumentFormat.OpenXml.Spreadsheet.SheetData sheetData = new DocumentFormat.OpenXml.Spreadsheet.SheetData();
            int rowNumber = 1;
            DocumentFormat.OpenXml.Spreadsheet.Row titleRow = new DocumentFormat.OpenXml.Spreadsheet.Row();
            titleRow.StyleIndex = 0u;
            titleRow.Height = 15d;
            titleRow.CustomHeight = true;
            titleRow.ThickBot = true;
            // DyDescent 0.4 matches the descent set on every other row this class builds.
            titleRow.DyDescent = 4d / 10d;
            int columnIndex = 0;
            // The title text is merged across five columns starting at column 0; columnIndex is
            // advanced by the helper but is not used again afterwards.
            base.AddMergedCell(titleRow, this.GetCalculationTypeText(), 5, ref columnIndex, 1, CellStyleType.Default, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, false, false);
            sheetData.Append(titleRow);
            // The title row is built here rather than by a helper, so the row counter has to be
            // advanced by hand.
            rowNumber++;
            DocumentFormat.OpenXml.Spreadsheet.Row headerRow = base.MakeHeaderRow(rowNumber, false, false, false);
            sheetData.Append(headerRow);
            rowNumber++;
            // Count() enumerates the header row's child elements, so this is the number of header
            // cells; group heading rows are sized to that width.
            int headerColumnCount = headerRow.Count();
            foreach (officeData office in this.report.officeData.dictOffices.Values)
            {
                // Groups are written office by office in dictionary enumeration order, then in
                // list order within each office. The cast throws InvalidCastException if a list
                // entry is not a TotalsClass.
                foreach (ReportsGenerator.DataLoading.productivityReportData.TotalsClass totalsClass in office.providerVisitList)
                {
                    // The helpers advance rowNumber themselves for each row they append.
                    base.AddGroupHeadingRow(sheetData, ref rowNumber, totalsClass.GroupName, headerColumnCount);
                    base.AddStandardDataRows(sheetData, ref rowNumber, totalsClass.visitList, true);
                    // Accounts for the spacer row appended just below; that row carries no
                    // explicit index, so incrementing before or after the append gives the same
                    // result.
                    rowNumber++;
                    sheetData.Append(new OpenXmlElement[1]
                    {
                    new DocumentFormat.OpenXml.Spreadsheet.Row()
                    {
                        // A 45-point row with no cells separates one group from the next.
                        StyleIndex = 0u,
                        Height = 45d,
                        CustomHeight = true,
                        ThickBot = false,
                        DyDescent = 4d / 10d
                    }
                    });
                }
            }
            // Called after all rows are written, so that rowNumber covers the last row.
            this.SetSheetDimensions(worksheet, rowNumber);
            // A3 is the first cell beneath the title row and the header row.
            base.SetView(worksheet, true, PaneValues.BottomRight, "A3", 2d, -1d);
            // Appended after the dimension and view calls; the SpreadsheetML schema places
            // sheetFormatPr after those elements and before sheetData.
            worksheet.Append(new OpenXmlElement[1]
            {
            new DocumentFormat.OpenXml.Spreadsheet.SheetFormatProperties()
            {
                DefaultColumnWidth = 25d,
                DefaultRowHeight = 21d,
                DyDescent = 4d / 16d
            }
            });
            base.FinishSheet(worksheetPart, worksheet, sheetData, true);
        }

        /// <summary>
        /// Writes the totals sheet. With rowNumber starting at 1, the header goes on row 1 and the
        /// grand total on row 2, and the first group starts on row 3.
        /// </summary>
        private void CreateSheet2(WorksheetPart worksheetPart)
        {
            DocumentFormat.OpenXml.Spreadsheet.Worksheet worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();
            base.AddContentPartNamespaces(worksheet);
            DocumentFormat.OpenXml.Spreadsheet.SheetData sheetData = new DocumentFormat.OpenXml.Spreadsheet.SheetData();
            int rowNumber = 1;
            // Must start at 0 because AddTotalsHeader uses it as the first column and advances it
            // through every header cell.
            int headerColumnCount = 0;
            this.AddTotalsHeader(sheetData, ref rowNumber, ref headerColumnCount);
            this.AddTotalsRow(sheetData, ref rowNumber, this.report.GrandTotal);
            // After AddTotalsHeader returns, headerColumnCount holds the number of header columns it
            // wrote.
            foreach (officeData office in this.report.officeData.dictOffices.Values)
            {
                foreach (ReportsGenerator.DataLoading.productivityReportData.TotalsClass totalsClass in office.providerVisitList)
                {
                    this.AddTotalsRow(sheetData, ref rowNumber, totalsClass);
                }
            }
            // The final header width is passed so the comment rows can match the width of the
            // table.
            this.AddSummaryComments(sheetData, ref rowNumber, headerColumnCount);
            this.SetSheetDimensions(worksheet, rowNumber);
            // A2 is the first cell below this sheet's single header row.
            base.SetView(worksheet, false, PaneValues.BottomRight, "A2", 1d, -1d);
            worksheet.Append(new OpenXmlElement[1]
            {
            new DocumentFormat.OpenXml.Spreadsheet.SheetFormatProperties()
            {
                DefaultColumnWidth = 25d,
                DefaultRowHeight = 21d,
                DyDescent = 4d / 16d
            }
            });
            base.FinishSheet(worksheetPart, worksheet, sheetData, false);
        }

        /// <summary>
        /// Writes the totals header row. Its flags and column order must mirror AddTotalsRow so
        /// that each header sits above its value. With ByOffice set and no optional sections, the
        /// spans are 1+1+1+1+4×2+1 = 13 columns, matching the 13 cells AddTotalsRow writes under
        /// the same flags. On return, columnIndex holds the header width.
        /// </summary>
        private void AddTotalsHeader(DocumentFormat.OpenXml.Spreadsheet.SheetData sheetData, ref int rowNumber, ref int columnIndex)
        {
            DocumentFormat.OpenXml.Spreadsheet.Row row = new DocumentFormat.OpenXml.Spreadsheet.Row()
            {
                StyleIndex = 3u,
                Height = 35d,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 4d / 10d
            };
            if (this.report.ByOffice)
            {
                // The Office column exists only in by-office reports, under the same flag that
                // makes AddTotalsRow write group.OfficeName.
                base.AddCell(row, "Office", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            }
            // Only the label changes here: the cell beneath it is always the group's GroupName,
            // whether the group is a provider or a reviewer.
            if (this.report.ByProvider)
            {
                base.AddCell(row, "Provider", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            }
            else
            {
                base.AddCell(row, "Reviewer", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            }
            base.AddCell(row, "Total Visits", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            base.AddCell(row, "Total Billed", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            // Each of these headings spans two columns because AddTotalsRow writes a count
            // followed by its percentage beneath it.
            base.AddMergedCell(row, "*Accurately Coded", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            base.AddMergedCell(row, "*Under Coded", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            base.AddMergedCell(row, "*Over Coded", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            base.AddMergedCell(row, "*Wrong Category (WC)", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            // The label follows isNetFinancialError, the same flag AddTotalsRow passes to
            // GetFinancialErrorExcel, so the heading and the figure agree.
            String financialErrorLabel = this.report.isNetFinancialError ? "Net Financial Error" : "Gross Financial Error";
            base.AddCell(row, financialErrorLabel, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            // Two single columns sit over the rounded provider and user RVU values.
            if (this.report.reportData.displayWorkRVUTotals == true)
            {
                base.AddCell(row, "Provider RVUs", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
                base.AddCell(row, "User RVUs", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            }
            if (this.report.reportData.displayAuditPointTotals == true)
            {
                // Spans the point fraction text and the point percentage.
                base.AddMergedCell(row, "Points", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            }
            // These headings span 1+2+2+1+2+2 = 10 columns, matching the ten diagnosis and
            // procedure cells in each totals row.
            if (this.report.reportData.IncludeAdditionalStatistics)
            {
                base.AddCell(row, "Total Diagnoses", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
                base.AddMergedCell(row, "Diagnoses Correct", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
                base.AddMergedCell(row, "Diagnoses Incorrect", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
                base.AddCell(row, "Total Procedures", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
                base.AddMergedCell(row, "Procedures Correct", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
                base.AddMergedCell(row, "Procedures Incorrect", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            }
            // These headings span 1+2+2 = 5 columns, matching the modifier total plus the correct
            // and incorrect count/percent pairs.
            if (this.report.reportData.ShowModStats)
            {
                base.AddCell(row, "Total Modifiers", ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
                base.AddMergedCell(row, "Modifiers Correct", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
                base.AddMergedCell(row, "Modifiers Incorrect", 2, ref columnIndex, rowNumber, CellStyleType.Header, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true, true);
            }
            sheetData.Append(row);
            // Advanced once for the single header row, so the next row written goes directly
            // beneath it.
            rowNumber++;
        }

        /// <summary>
        /// Writes one row of summary statistics for a group; the same method writes the grand total
        /// row. columnIndex restarts at 0 for each row, and every optional section is gated by the
        /// same flag, in the same order, as in AddTotalsHeader.
        /// </summary>
        private void AddTotalsRow(DocumentFormat.OpenXml.Spreadsheet.SheetData sheetData, ref int rowNumber, ReportsGenerator.DataLoading.productivityReportData.TotalsClass group)
        {
            DocumentFormat.OpenXml.Spreadsheet.Row row = new DocumentFormat.OpenXml.Spreadsheet.Row()
            {
                StyleIndex = 3u,
                Height = 35d,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 4d / 10d
            };
            int columnIndex = 0;
            if (this.report.ByOffice)
            {
                // Written only for by-office reports, keeping this row aligned with the optional
                // Office header.
                base.AddCell(row, group.OfficeName, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            }
            base.AddCell(row, group.GroupName, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.VisitCount, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            // Billed totals use the currency style, while the plain counts around them use the
            // centered style.
            base.AddCell(row, group.Stats.AuditSummaryStats.TotalBilled, ref columnIndex, rowNumber, CellStyleType.CurrencyCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            // Each coding outcome is written as a count then its percentage value, filling the two
            // columns under one merged heading.
            base.AddCell(row, group.Stats.AuditSummaryStats.EMAccurate, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.EMAccuratePercentExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.UnderCoded, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.UnderCodedPercentExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.OverCoded, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.OverCodedPercentExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.WrongCategory, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            base.AddCell(row, group.Stats.AuditSummaryStats.WrongCategoryPercentExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            // The net or gross figure is chosen by the same flag that picked the header label.
            base.AddCell(row, group.Stats.AuditSummaryStats.GetFinancialErrorExcel(this.report.isNetFinancialError), ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            if (this.report.reportData.displayWorkRVUTotals == true)
            {
                // Rounding to two decimals changes only the stored cell value, for example 3.14159
                // becomes 3.14; the statistics themselves are left as they are.
                base.AddCell(row, Math.Round(group.Stats.AuditSummaryStats.ProviderRVU, 2), ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, Math.Round(group.Stats.AuditSummaryStats.UserRVU, 2), ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            }
            if (this.report.reportData.displayAuditPointTotals == true)
            {
                // The point fraction is written as a string cell, so it stays text; the percentage
                // next to it is written as a number.
                base.AddCell(row, group.Stats.AuditSummaryStats.ProviderPointFraction, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.String, false, true);
                base.AddCell(row, group.Stats.AuditSummaryStats.ProviderPointPercent, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            }
            if (this.report.reportData.IncludeAdditionalStatistics)
            {
                // Diagnosis statistics come first, then procedure statistics, each as a total
                // followed by correct and incorrect count/percent pairs.
                base.AddCell(row, group.Stats.DxStats.Total, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.DxStats.Correct, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.DxStats.PercentCorrectExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.DxStats.Incorrect, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.DxStats.PercentIncorrectExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ProcedureStats.Total, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ProcedureStats.Correct, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ProcedureStats.PercentCorrectExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ProcedureStats.Incorrect, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ProcedureStats.PercentIncorrectExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            }
            if (this.report.reportData.ShowModStats)
            {
                // Modifier statistics follow the same total, correct and incorrect pattern as the
                // diagnosis and procedure blocks.
                base.AddCell(row, group.Stats.ModStats.Total, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ModStats.Correct, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ModStats.PercentCorrectExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ModStats.Incorrect, ref columnIndex, rowNumber, CellStyleType.Centered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
                base.AddCell(row, group.Stats.ModStats.PercentIncorrectExcel, ref columnIndex, rowNumber, CellStyleType.PercentCentered, DocumentFormat.OpenXml.Spreadsheet.CellValues.Number, false, true);
            }
            // Each call appends one row and advances the shared counter by one, so callers can
            // chain totals rows directly.
            sheetData.Append(row);
            rowNumber++;
        }



        #endregion

    }
}
