/*
 * Builds one data row of the audit summary worksheet from a provider's totals and appends it to
 * the given sheet data. AddStatRow places cells left to right using a running column counter.
 * Because of this, the optional office, provider, RVU, audit-point, diagnosis/procedure and
 * modifier groups shift or extend every column after them. The caller's row number and the office
 * and provider width counters are passed by reference, so successive calls share them. Each call
 * writes at the current row number and then advances it by one. Cell style indices switch between
 * neighbouring values according to whether the row number is even or odd.
 */
using System;
using System.Linq;
using System.Globalization;
using ReportsGenerator.DataLoading;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.ExtendedProperties;

namespace ReportsGenerator.ExcelReports
{
    public partial class AuditSummarySpreadSheet
    {
        /// <summary>
        /// The byOffice, ByProvider, displayWorkRVUs and displayAuditPoints arguments decide which
        /// optional columns appear. The diagnosis, procedure and modifier groups are controlled
        /// instead by flags on report.reportData. OfficeWidth and ProviderWidth hold across calls
        /// so the caller can size those columns after all rows are written. isNet is passed only to
        /// GetFinancialErrorExcel and has no other effect on this row.
        /// </summary>
        private void AddStatRow(SheetData sheetData1, ref int rowNumber, clsReportTotals providerData,
            String OfficeName, String ProviderName, bool byOffice, bool ByProvider, bool displayWorkRVUs, 
            bool displayAuditPoints, bool isNet, ref int OfficeWidth, ref int ProviderWidth)
        {
            // Zero-based index into ColumnLetters. It is increased once per cell, or by ten when a
            // skipped group must still take its place, so ColumnLetters[col] is always the letter
            // of the next free column. For example, with both name columns on, visits land at
            // index 2 and total billed at index 3. With neither on, they land at 0 and 1.
            int col = 0;
            // Even row numbers get offset 0 and odd ones get 1, so row 6 uses base styles as they
            // are and row 7 uses each base style plus one. Every cell below adds this same offset
            // to its base index (1, 4, 8 or 12), which keeps the whole row on one side of the
            // alternation.
            uint shadingOffset = (uint)(rowNumber % 2 == 0 ? 0 : 1);
            // CustomHeight must be true for the fixed 20-point Height to be used. The row is only
            // built in memory here and is attached to the sheet at the end, once all of its cells
            // are in place.
            Row visitTRow = new Row() { StyleIndex = 1 + shadingOffset, Height = 20D, CustomHeight = true, ThickBot = false, DyDescent = .4 };
            // Visit, billing, coding-accuracy, RVU and audit-point values all come from this one
            // statistics object. Diagnosis, procedure and modifier figures come from separate
            // properties on providerData, which may be null.
            AuditSummaryStatistics stats = providerData.AuditSummaryStats;
            if (byOffice)
            {
                // The current width and the office name's length are passed to
                // ExcelUtilities.GetLargerSize, and the result is stored back into the caller's
                // counter. A null office name counts as length 0, so it never stops the call from
                // running.
                OfficeWidth = ExcelUtilities.GetLargerSize(OfficeWidth, OfficeName?.Length ?? 0 );
                Cell cOfficeNew = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 1 + shadingOffset,
                    DataType = CellValues.String
                };
                cOfficeNew.Append(new CellValue() { Text = OfficeName });
                visitTRow.Append(cOfficeNew);
                col++;
            }
            // When this column is present it sits immediately after the office column if that is
            // shown, and otherwise in the first column.
            if (ByProvider)
            {
                Cell cProviderNew = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 1 + shadingOffset,
                    DataType = CellValues.String
                };
                // A null or empty provider name is written as "(No Provider)". The width update on
                // the next line measures this substituted text, not the original value, so the
                // column leaves room for the placeholder.
                string ProviderNameToDisplay = String.IsNullOrEmpty(ProviderName) ? "(No Provider)" : ProviderName;
                ProviderWidth = ExcelUtilities.GetLargerSize(ProviderWidth, ProviderNameToDisplay.Length);
                cProviderNew.Append(new CellValue() { Text = ProviderNameToDisplay });
                visitTRow.Append(cProviderNew);
                col++;
            }

            // From here on the columns are always written, in this fixed order: visits, total
            // billed, then count and percentage pairs for accurate, under-coded, over-coded and
            // wrong-category visits, then the financial error.
            Cell cVisitsNew = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 8 + shadingOffset,
                DataType = CellValues.Number
            };
            // Integer counts are written with the parameterless ToString. Fractional values
            // further down use the invariant culture, so the stored number text keeps a period as
            // decimal separator whatever the machine's regional settings.
            cVisitsNew.Append(new CellValue() { Text = stats.VisitCount.ToString() });
            visitTRow.Append(cVisitsNew);
            col++;


            Cell cTotalBilled = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 4 + shadingOffset,
                DataType = CellValues.Number
            };
            // Total billed uses base style 4, unlike the counts (8) and the percentage-style
            // values (12). Its text is formatted with the invariant culture, as spreadsheet number
            // cells expect.
            cTotalBilled.Append(new CellValue() { Text = stats.TotalBilled.ToString(CultureInfo.InvariantCulture) });
            visitTRow.Append(cTotalBilled);
            col++;

            Cell cRight = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 8 + shadingOffset,
                DataType = CellValues.Number
            };
            cRight.Append(new CellValue() { Text = stats.EMAccurate.ToString() });
            visitTRow.Append(cRight);
            col++;

            Cell cRightPer = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 12 + shadingOffset,
                DataType = CellValues.Number

            };
            // The value comes from the EMAccuratePercentExcel property rather than being computed
            // here, and is written as a plain number with the invariant culture.
            cRightPer.Append(new CellValue() { Text = stats.EMAccuratePercentExcel.ToString(CultureInfo.InvariantCulture) });
            visitTRow.Append(cRightPer);
            col++;

            Cell cUnder = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 8 + shadingOffset,
                DataType = CellValues.Number

            };
            cUnder.Append(new CellValue() { Text = stats.UnderCoded.ToString() });
            visitTRow.Append(cUnder);
            col++;

            Cell cUnderPer = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 12 + shadingOffset,
                DataType = CellValues.Number
            };
            cUnderPer.Append(new CellValue() { Text = stats.UnderCodedPercentExcel.ToString(CultureInfo.InvariantCulture) });
            visitTRow.Append(cUnderPer);
            col++;


            // Over-coded and wrong-category values follow the same pattern as the pairs above: a
            // count cell on style 8 followed by a percentage-style cell on style 12.
            Cell cOverCode = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 8 + shadingOffset,
                DataType = CellValues.Number
            };
            cOverCode.Append(new CellValue() { Text = stats.OverCoded.ToString() });
            visitTRow.Append(cOverCode);
            col++;
            Cell cOverPer = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 12 + shadingOffset,
                DataType = CellValues.Number
            };
            cOverPer.Append(new CellValue() { Text = stats.OverCodedPercentExcel.ToString(CultureInfo.InvariantCulture) });
            visitTRow.Append(cOverPer);
            col++;

            Cell cWrong = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 8 + shadingOffset,
                DataType = CellValues.Number
            };
            cWrong.Append(new CellValue() { Text = stats.WrongCategory.ToString() });
            visitTRow.Append(cWrong);
            col++;
            Cell cWrongPer = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 12 + shadingOffset,
                DataType = CellValues.Number
            };
            cWrongPer.Append(new CellValue() { Text = stats.WrongCategoryPercentExcel.ToString(CultureInfo.InvariantCulture) });
            visitTRow.Append(cWrongPer);
            col++;

            Cell cFinancialError = new Cell()
            {
                CellReference = ColumnLetters[col] + rowNumber.ToString(),
                StyleIndex = 12 + shadingOffset,
                DataType = CellValues.Number

            };
            // GetFinancialErrorExcel picks the net or non-net figure according to isNet. The cell
            // uses base style 12, the same as the percentage columns.
            cFinancialError.Append(new CellValue() { Text = stats.GetFinancialErrorExcel(isNet).ToString(CultureInfo.InvariantCulture) });
            visitTRow.Append(cFinancialError);
            col++;

            // Provider and user RVUs are added only when requested, as two adjacent numeric
            // columns. If the flag is off, col is not advanced, so the audit-point and later
            // groups move two columns to the left.
            if (displayWorkRVUs)
            {
                Cell cProviderRVUs = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber,
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                // The value is rounded to two decimal places before formatting, so 12.3456 is
                // written as 12.35. Math.Round uses its default midpoint handling here, which
                // rounds to even.
                cProviderRVUs.Append(new CellValue() { Text = Math.Round(stats.ProviderRVU,2).ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cProviderRVUs);
                col++;

                Cell cUserRVUs = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber,
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cUserRVUs.Append(new CellValue() { Text = Math.Round(stats.UserRVU, 2).ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cUserRVUs);
                col++;
            }

            // Audit points take two more columns when enabled. If disabled, col is left unchanged,
            // just as with the RVU group.
            if (displayAuditPoints)
            {
                Cell cAuditPoints = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber,
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.String
                };
                // ProviderPointFraction is already text and is stored as a string cell. The
                // neighbouring percentage is stored as a number on style 12.
                cAuditPoints.Append(new CellValue() { Text = stats.ProviderPointFraction });
                visitTRow.Append(cAuditPoints);
                col++;

                Cell cAuditPercent = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber,
                    StyleIndex = 12 + shadingOffset,
                    DataType = CellValues.Number
                };
                cAuditPercent.Append(new CellValue() { Text = stats.ProviderPointPercent.ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cAuditPercent);
                col++;
            }


            // Diagnosis and procedure columns are written only when both stat sets are present. If
            // either is null the ten cells are left empty for this row alone, and col still moves
            // past them so the later columns stay under their headings.
            if (report.reportData.IncludeAdditionalStatistics && 
                providerData.DxStats != null && providerData.ProcedureStats != null)
            {
                // This block writes five diagnosis cells followed by five procedure cells, each
                // set in the same order: total, correct, percent correct, incorrect, percent
                // incorrect. That accounts for the ten columns skipped in the else branch.
                Cell cTotalDx = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cTotalDx.Append(new CellValue() { Text = providerData.DxStats.Total.ToString() });
                visitTRow.Append(cTotalDx);
                col++;

                Cell cCorrectDx = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cCorrectDx.Append(new CellValue() { Text = providerData.DxStats.Correct.ToString() });
                visitTRow.Append(cCorrectDx);
                col++;

                Cell cPercentCorrect = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 12 + shadingOffset,
                    DataType = CellValues.Number
                };
                // Percentages come from the stat object's Excel-specific properties and are
                // formatted with the invariant culture. Totals and counts use the parameterless
                // ToString.
                cPercentCorrect.Append(new CellValue() { Text = providerData.DxStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cPercentCorrect);
                col++;

                Cell cIncorrectDx = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cIncorrectDx.Append(new CellValue() { Text = providerData.DxStats.Incorrect.ToString() });
                visitTRow.Append(cIncorrectDx);
                col++;

                Cell cPercentIncorrect = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 12 + shadingOffset,
                    DataType = CellValues.Number
                };
                cPercentIncorrect.Append(new CellValue() { Text = providerData.DxStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cPercentIncorrect);
                col++;

                // The procedure cells start at the column right after the diagnosis
                // percent-incorrect cell and copy the diagnosis layout exactly.
                Cell cTotalProcedures = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cTotalProcedures.Append(new CellValue() { Text = providerData.ProcedureStats.Total.ToString() });
                visitTRow.Append(cTotalProcedures);
                col++;

                Cell cCorrectProcedures = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cCorrectProcedures.Append(new CellValue() { Text = providerData.ProcedureStats.Correct.ToString() });
                visitTRow.Append(cCorrectProcedures);
                col++;

                Cell cPercentCorrectProcedures = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 12 + shadingOffset,
                    DataType = CellValues.Number
                }; 
                cPercentCorrectProcedures.Append(new CellValue() { Text = providerData.ProcedureStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cPercentCorrectProcedures);
                col++;

                Cell cIncorrectProcedures = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 8 + shadingOffset,
                    DataType = CellValues.Number
                };
                cIncorrectProcedures.Append(new CellValue() { Text = providerData.ProcedureStats.Incorrect.ToString() });
                visitTRow.Append(cIncorrectProcedures);
                col++;

                Cell cPercentIncorrectProcedures = new Cell()
                {
                    CellReference = ColumnLetters[col] + rowNumber.ToString(),
                    StyleIndex = 12 + shadingOffset,
                    DataType = CellValues.Number
                };
                cPercentIncorrectProcedures.Append(new CellValue() { Text = providerData.ProcedureStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture) });
                visitTRow.Append(cPercentIncorrectProcedures);
                col++;
            }
            else if (report.reportData.IncludeAdditionalStatistics)
            {
                // No cells are created for these ten positions, so the row simply has no cells
                // there. Skipping them keeps the modifier group at the same column it has on rows
                // where the stats exist.
                col += 10;
            }

            // The five modifier cells follow the same total, correct, percent, incorrect, percent
            // layout. This is the last group in the row, so when ModStats is null the missing
            // cells leave no later column out of place and col needs no adjustment.
            if (report.reportData.ShowModStats && providerData.ModStats != null)
            {
                    Cell cTotalModifier = new Cell()
                    {
                        CellReference = ColumnLetters[col] + rowNumber.ToString(),
                        StyleIndex = 8 + shadingOffset,
                        DataType = CellValues.Number
                    };
                    cTotalModifier.Append(new CellValue() { Text = providerData.ModStats.Total.ToString() });
                    visitTRow.Append(cTotalModifier);
                    col++;

                    Cell cCorrectModifier = new Cell()
                    {
                        CellReference = ColumnLetters[col] + rowNumber.ToString(),
                        StyleIndex = 8 + shadingOffset,
                        DataType = CellValues.Number
                    };
                    cCorrectModifier.Append(new CellValue() { Text = providerData.ModStats.Correct.ToString() });
                    visitTRow.Append(cCorrectModifier);
                    col++;

                    Cell cPercentCorrectModifier = new Cell()
                    {
                        CellReference = ColumnLetters[col] + rowNumber.ToString(),
                        StyleIndex = 12 + shadingOffset,
                        DataType = CellValues.Number
                    };
                    cPercentCorrectModifier.Append(new CellValue() { Text = providerData.ModStats.PercentCorrectExcel.ToString(CultureInfo.InvariantCulture) });
                    visitTRow.Append(cPercentCorrectModifier);
                    col++;

                    Cell cIncorrectModifier = new Cell()
                    {
                        CellReference = ColumnLetters[col] + rowNumber.ToString(),
                        StyleIndex = 8 + shadingOffset,
                        DataType = CellValues.Number
                    };
                    cIncorrectModifier.Append(new CellValue() { Text = providerData.ModStats.Incorrect.ToString() });
                    visitTRow.Append(cIncorrectModifier);
                    col++;

                    Cell cPercentIncorrectModifier = new Cell()
                    {
                        CellReference = ColumnLetters[col] + rowNumber.ToString(),
                        StyleIndex = 12 + shadingOffset,
                        DataType = CellValues.Number
                    };
                    cPercentIncorrectModifier.Append(new CellValue() { Text = providerData.ModStats.PercentIncorrectExcel.ToString(CultureInfo.InvariantCulture) });
                    visitTRow.Append(cPercentIncorrectModifier);
                    col++;
            }


            // The finished row is appended to the sheet data only after every cell has been added.
            // Its cells are in ascending column order because col only ever increases.
            sheetData1.Append(visitTRow);
            // The caller's row counter is advanced here, so the next AddStatRow call writes to the
            // following row. That row takes the other shading offset because its parity differs.
            rowNumber++;
        }
    }
}
