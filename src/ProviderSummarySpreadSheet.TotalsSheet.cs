/*
 * Builds the totals worksheet of the provider summary workbook from the class's report. The sheet
 * has a header row, then for each office an optional "Office:" banner, and for each provider a
 * merged name banner followed by one row of counts and percents. It ends with a "Totals for All
 * Providers" banner and a totals row. Columns A to S are fixed, while T to W depend on the RVU and
 * points flags. The character code in lastColumns sets the width of every banner, merge and the
 * sheet dimension, and currRow tracks the row each appended row lands on.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2010.Excel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ReportsGenerator.DataLoading;
using static ReportsGenerator.DataLoading.OfficeInformation;
using static ReportsGenerator.DataLoading.providerSummaryData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace ReportsGenerator.ExcelReports
{
    public partial class ProviderSummarySpreadSheet
    {

        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart2Content(WorksheetPart worksheetPart1)
        {
            Worksheet worksheet1 = new Worksheet();
            // mc and x14ac are declared on the root so that the DyDescent attribute set on the
            // rows, which belongs to the x14ac namespace, can be written.
            worksheet1.AddNamespaceDeclaration("r",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc",
                "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac",
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");


            MergeCells mergeCells1 = new MergeCells();
            mergeCells1.Append(new MergeCell()
            {
                Reference = "B1:C1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "D1:E1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "F1:G1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "H1:I1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "K1:L1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "M1:N1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "P1:Q1"
            });
            mergeCells1.Append(new MergeCell()
            {
                Reference = "R1:S1"
            });
            // lastColumns is the character code of the last used column letter; 83 is 'S'. With
            // both RVUs and points it rises by 4 to 87 ('W'), and with only one of them by 2 to 85
            // ('U'). The (char) casts below make single letters only, so it must stay at most 90
            // ('Z').
            int lastColumns = 83;
            if(report.reportData.displayWorkRVUTotals.Value && report.reportData.displayPoints.Value)
            {
                // Points take V:W after the RVU columns T and U, which are left unmerged.
                mergeCells1.Append(new MergeCell()
                {
                    Reference = "V1:W1"
                });
                lastColumns += 2;
                lastColumns += 2;
            }else if (report.reportData.displayPoints.Value) { 
                 // Without RVUs the points pair moves left to T:U.
                 mergeCells1.Append(new MergeCell()
                {
                    Reference = "T1:U1"
                });
                 lastColumns += 2;
            }
            else if (report.reportData.displayWorkRVUTotals.Value) {
                // RVUs alone widen the range to U but add no header merge.
                lastColumns += 2;
            }

            SheetData sheetData1 = new SheetData();
            // Row 1 is the header; it gets the same two flags that chose the column layout above.
            sheetData1.Append(GenerateTotalsHeaderRow(report.reportData.displayWorkRVUTotals.Value,
                report.reportData.displayPoints.Value));

            // Data starts on row 2. Rows carry no RowIndex, so a row's place is its append order.
            // Each append must be matched by exactly one currRow += 1, or the cell references and
            // merges point at the wrong row.
            int currRow = 2;

            // A provider's rows always come under its own office, and offices follow the
            // dictionary's enumeration order.
            foreach(KeyValuePair<string,officeData> office in report.officeData.dictOffices)
            {
                // Without byOffice, no office heading is written, and the providers of all offices
                // simply follow one another.
                if (report.reportData.byOffice==true) 
                {

                    // A blank spacer row separates blocks; only a block that starts at row 2 skips
                    // it, so the first banner sits right under the header.
                    if (currRow != 2)
                    {
                        sheetData1.Append(new Row()
                        {
                            StyleIndex = 0U,
                            Height = 25D,
                            CustomHeight = true,
                            ThickBot = false,
                            DyDescent = 0.4D
                        });
                        currRow += 1;
                    }


                    Row spacingProviderRow = new Row()
                    {
                        StyleIndex = 14U,
                        Height = 30D,
                        CustomHeight = true,
                        ThickBot = true,
                        DyDescent = 0.4D
                    };
                    // Column A holds the text; the merge below stretches it across the row.
                    Cell officeNameCell = new Cell()
                    {
                        CellReference = "A" + currRow,
                        StyleIndex = 14U,
                        DataType = CellValues.String,
                    };
                    officeNameCell.Append(new CellValue("Office: " + office.Value.name));

                    spacingProviderRow.Append(officeNameCell);

                    


                    // Empty cells from B (code 66) to the last column also get style 14, so the
                    // whole merged banner is formatted, not just A.
                    for (int c = 66; c <= lastColumns; c++)
                    {
                        spacingProviderRow.Append(new Cell()
                        {
                            CellReference = ((char)c).ToString() + currRow,
                            StyleIndex = 14U,
                            DataType = CellValues.String,
                        });
                    }

                    // Example: with no RVUs and no points, a banner on row 2 merges A2:S2.
                    mergeCells1.Append(new MergeCell()
                    {
                        Reference = "A" + currRow + ":"+ ((char)lastColumns).ToString() + currRow
                    });
                    sheetData1.Append(spacingProviderRow);
                    currRow += 1;
                }

                // Through the using static import, each entry is cast to
                // providerSummaryData.providerTotalsClass; an entry of any other class throws
                // InvalidCastException here.
                foreach (providerTotalsClass data in office.Value.providerVisitList)
                {
                    // With byOffice, currRow has already passed the office banner, so a spacer
                    // also lies between it and the first provider. Example: office banner on row
                    // 2, spacer on 3, provider banner on 4, data on 5.
                    if (currRow != 2)
                    {
                        sheetData1.Append(new Row()
                        {
                            StyleIndex = 0U,
                            Height = 25D,
                            CustomHeight = true,
                            ThickBot = false,
                            DyDescent = 0.4D
                        });
                        currRow += 1;
                    }


                    Row spacingProviderRow = new Row()
                    {
                        StyleIndex = 14U,
                        Height = 30D,
                        CustomHeight = true,
                        ThickBot = true,
                        DyDescent = 0.4D
                    };
                    Cell nameCell = new Cell()
                    {
                        CellReference = "A" + currRow,
                        StyleIndex = 14U,
                        DataType = CellValues.String,
                    };
                    nameCell.Append(new CellValue(data.providerName));

                    spacingProviderRow.Append(nameCell);




                    // Same styled fill and merge as the office banner, so both banner kinds span
                    // the same columns.
                    for (int c = 66; c <= lastColumns; c++)
                    {
                        spacingProviderRow.Append(new Cell()
                        {
                            CellReference = ((char)c).ToString() + currRow,
                            StyleIndex = 14U,
                            DataType = CellValues.String,
                        });
                    }

                    mergeCells1.Append(new MergeCell()
                    {
                        Reference = "A" + currRow + ":"+ ((char)lastColumns).ToString() + currRow
                    });
                    sheetData1.Append(spacingProviderRow);
                    currRow += 1;

                    // One data row per provider, with counts in style 8 and fractions in style 12.
                    Row rowProvider1 = new Row()
                    {
                        StyleIndex = 8U,
                        Height = 18D,
                        CustomHeight = true,
                        ThickBot = false,
                        DyDescent = 0.4D
                    };
                    Cell totalVisitsCell = new Cell()
                    {
                        CellReference = "A" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    // Counts are ints, so plain ToString() gives digits with no separator.
                    totalVisitsCell.Append(new CellValue(data.totalVisits.ToString()));

                    rowProvider1.Append(totalVisitsCell);

                    Cell accuratelyCodedCell = new Cell()
                    {
                        CellReference = "B" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    accuratelyCodedCell.Append(new CellValue(data.totalAccuratelyCoded.ToString()));

                    rowProvider1.Append(accuratelyCodedCell);

                    Cell percentAccuratelyCodedCell = new Cell()
                    {
                        CellReference = "C" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    // The percents are stored on the 0 - 100 scale but the cell holds a fraction,
                    // so 87.5 becomes 0.875. InvariantCulture keeps the decimal point as '.',
                    // which the file format needs whatever the machine's culture.
                    percentAccuratelyCodedCell.Append(new CellValue((data.percentAccuratelyCoded/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentAccuratelyCodedCell);

                    Cell underCodedCell = new Cell()
                    {
                        CellReference = "D" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    underCodedCell.Append(new CellValue(data.totalUnderCoded.ToString()));

                    rowProvider1.Append(underCodedCell);

                    Cell percentUnderCodedCell = new Cell()
                    {
                        CellReference = "E" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentUnderCodedCell.Append(new CellValue((data.percentUnderCoded/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentUnderCodedCell);

                    Cell overCodedCell = new Cell()
                    {
                        CellReference = "F" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    overCodedCell.Append(new CellValue(data.totalOverCoded.ToString()));

                    rowProvider1.Append(overCodedCell);

                    Cell percentOverCodedCell = new Cell()
                    {
                        CellReference = "G" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentOverCodedCell.Append(new CellValue((data.percentOverCoded/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentOverCodedCell);

                    Cell wrongCategoryCell = new Cell()
                    {
                        CellReference = "H" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    wrongCategoryCell.Append(new CellValue(data.totalWrongCategory.ToString()));

                    rowProvider1.Append(wrongCategoryCell);

                    Cell percentWrongCategoryCell = new Cell()
                    {
                        CellReference = "I" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentWrongCategoryCell.Append(new CellValue((data.percentWrongCategory/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentWrongCategoryCell);

                    // J is the diagnosis total; its correct and incorrect parts follow in K to N,
                    // each with its percent.
                    Cell totalDiagnosesCell = new Cell()
                    {
                        CellReference = "J" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    totalDiagnosesCell.Append(new CellValue(data.totalDiagnoses.ToString()));

                    rowProvider1.Append(totalDiagnosesCell);

                    Cell diagnosesCorrectCell = new Cell()
                    {
                        CellReference = "K" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    diagnosesCorrectCell.Append(new CellValue(data.totalDiagnosesCorrect.ToString()));

                    rowProvider1.Append(diagnosesCorrectCell);

                    Cell percentDiagnosesCorrectCell = new Cell()
                    {
                        CellReference = "L" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentDiagnosesCorrectCell.Append(new CellValue((data.percentDiagnosesCorrect/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentDiagnosesCorrectCell);

                    Cell diagnosesIncorrectCell = new Cell()
                    {
                        CellReference = "M" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    diagnosesIncorrectCell.Append(new CellValue(data.totalDiagnosesIncorrect.ToString()));

                    rowProvider1.Append(diagnosesIncorrectCell);

                    Cell percentDiagnosesIncorrectCell = new Cell()
                    {
                        CellReference = "N" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentDiagnosesIncorrectCell.Append(new CellValue((data.percentDiagnosesIncorrect/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentDiagnosesIncorrectCell);

                    // O to S repeat that layout for procedures.
                    Cell totalProceduresCell = new Cell()
                    {
                        CellReference = "O" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    totalProceduresCell.Append(new CellValue(data.totalProcedures.ToString()));

                    rowProvider1.Append(totalProceduresCell);

                    Cell proceduresCorrectCell = new Cell()
                    {
                        CellReference = "P" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    proceduresCorrectCell.Append(new CellValue(data.totalProceduresCorrect.ToString()));

                    rowProvider1.Append(proceduresCorrectCell);

                    Cell percentProceduresCorrectCell = new Cell()
                    {
                        CellReference = "Q" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentProceduresCorrectCell.Append(new CellValue((data.percentProceduresCorrect/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentProceduresCorrectCell);

                    Cell proceduresIncorrectCell = new Cell()
                    {
                        CellReference = "R" + currRow,
                        StyleIndex = 8U,
                        DataType = CellValues.Number,
                    };
                    proceduresIncorrectCell.Append(new CellValue(data.totalProceduresIncorrect.ToString()));

                    rowProvider1.Append(proceduresIncorrectCell);

                    Cell percentProceduresIncorrectCell = new Cell()
                    {
                        CellReference = "S" + currRow,
                        StyleIndex = 12U,
                        DataType = CellValues.Number,
                    };
                    percentProceduresIncorrectCell.Append(new CellValue((data.percentProceduresIncorrect/100f).ToString(CultureInfo.InvariantCulture)));

                    rowProvider1.Append(percentProceduresIncorrectCell);

                    // The optional cells follow lastColumns: RVUs in T and U when shown, then
                    // points in the next two columns.
                    if (report.reportData.displayWorkRVUTotals.Value)
                    {
                        Cell providerRVUsCell = new Cell()
                        {
                            CellReference = "T" + currRow,
                            StyleIndex = 8U,
                            DataType = CellValues.Number,
                        };
                        // RVUs are doubles and use InvariantCulture for the same reason as the
                        // percents.
                        providerRVUsCell.Append(new CellValue(data.providerRVUs.ToString(CultureInfo.InvariantCulture)));

                        rowProvider1.Append(providerRVUsCell);

                        Cell userRVUsCell = new Cell()
                        {
                            CellReference = "U" + currRow,
                            StyleIndex = 8U,
                            DataType = CellValues.Number,
                        };
                        userRVUsCell.Append(new CellValue(data.userRVUs.ToString(CultureInfo.InvariantCulture)));

                        rowProvider1.Append(userRVUsCell);

                        if (report.reportData.displayPoints.Value)
                        {
                            // A String cell, so a value such as 45/50 stays text instead of being
                            // read as a number.
                            Cell pointsCell = new Cell()
                            {
                                CellReference = "V" + currRow,
                                StyleIndex = 8U,
                                DataType = CellValues.String,
                            };
                            pointsCell.Append(new CellValue(data.totalPoints.ToString()+ "/"+ data.totalPossiblePoints.ToString()));
                            rowProvider1.Append(pointsCell);

                            Cell percentPointsCell = new Cell()
                            {
                                CellReference = "W" + currRow,
                                StyleIndex = 12U,
                                DataType = CellValues.Number,
                            };
                            percentPointsCell.Append(new CellValue((data.percentTotalPoints/100f).ToString(CultureInfo.InvariantCulture)));

                            rowProvider1.Append(percentPointsCell);
                        }
                    }
                    else if (report.reportData.displayPoints.Value)
                    {
                        // Points without RVUs move to T and U, matching the T1:U1 header merge.
                        Cell pointsCell = new Cell()
                        {
                            CellReference = "T" + currRow,
                            StyleIndex = 8U,
                            DataType = CellValues.String,
                        };
                        pointsCell.Append(new CellValue(data.totalPoints.ToString() + "/" + data.totalPossiblePoints.ToString()));
                        rowProvider1.Append(pointsCell);

                        Cell percentPointsCell = new Cell()
                        {
                            CellReference = "U" + currRow,
                            StyleIndex = 12U,
                            DataType = CellValues.Number,
                        };
                        percentPointsCell.Append(new CellValue((data.percentTotalPoints/100f).ToString(CultureInfo.InvariantCulture)));

                        rowProvider1.Append(percentPointsCell);
                    }

                    // The cells were added left to right, the order a row's cells must be in,
                    // before the row itself is appended.
                    sheetData1.Append(rowProvider1);
                    currRow += 1;
                    

                }

            }

            // The totals block is always written, even with no offices; in that case the spacer
            // takes row 2, the banner row 3 and the totals row 4.
            sheetData1.Append(new Row()
            {
                StyleIndex = 0U,
                Height = 25D,
                CustomHeight = true,
                ThickBot = false,
                DyDescent = 0.4D
            });
            currRow += 1;

            // Same banner layout as the provider banners: style 14 text in A, styled empty cells
            // out to the last column, merged across.
            Row spacingRow = new Row()
            {
                StyleIndex = 14U,
                Height = 30D,
                CustomHeight = true,
                ThickBot = true,
                DyDescent = 0.4D
            };
            Cell individualCell = new Cell()
            {
                CellReference = "A" + currRow,
                StyleIndex = 14U,
                DataType = CellValues.String,
            };
            individualCell.Append(new CellValue("Totals for All Providers"));

            spacingRow.Append(individualCell);

            

            for (int c = 66; c <= lastColumns; c++)
            {
                spacingRow.Append(new Cell()
                {
                    CellReference = ((char)c).ToString() + currRow,
                    StyleIndex = 14U,
                    DataType = CellValues.String,
                });
            }

            mergeCells1.Append(new MergeCell()
            {
                Reference = "A" + currRow + ":" + ((char)lastColumns).ToString() + currRow
            });
            sheetData1.Append(spacingRow);
            currRow += 1;

            // GenerateReportTotalsRow is given currRow, the row it will occupy.
            sheetData1.Append(GenerateReportTotalsRow(currRow));
            currRow += 1;

            // The dimension runs from A1 to the last column letter. currRow has already been
            // advanced once more, so the range ends on the row before it, the totals row.
            SheetDimension sheetDimension1 = new SheetDimension()
            {
                Reference = "A1:" + ((char)lastColumns).ToString() + (currRow - 1)
            };

            // Elements go onto the worksheet in the order the schema fixes: dimension, sheet
            // views, format properties, columns, sheet data, merges, margins, page setup.
            worksheet1.Append(sheetDimension1);


            SheetViews sheetViews1 = new SheetViews();
            // TabSelected is false, so this sheet is not the selected tab.
            SheetView sheetView1 = new SheetView()
            {
                TabSelected = false,
                WorkbookViewId = 0U
            };
            // VerticalSplit of 1 freezes the top row, with scrolling starting at A2, so the header
            // stays in view.
            sheetView1.Append(new Pane()
            {
                VerticalSplit = 1D,
                TopLeftCell = "A2",
                ActivePane = PaneValues.BottomRight,
                State = PaneStateValues.Frozen
            });

            sheetViews1.Append(sheetView1);
            worksheet1.Append(sheetViews1);
            // These defaults apply only where nothing else is set: columns without a width entry
            // use 25, and rows without a height use 21.
            worksheet1.Append(new SheetFormatProperties()
            {
                DefaultColumnWidth = 25D,
                DefaultRowHeight = 21D,
                DyDescent = 0.25D
            });


            // Widths cover columns 1 to 23 (A to W) whatever the flags. Min and Max are equal, so
            // each entry covers one column.
            Columns columns1 = new Columns();
            Column column1 = new Column()
            {
                Min = 1U,
                Max = 1U,
                Width = 11D
            };
            Column column2 = new Column()
            {
                Min = 2U,
                Max = 2U,
                Width = 10D
            };
            Column column3 = new Column()
            {
                Min = 3U,
                Max = 3U,
                Width = 10D
            };
            Column column4 = new Column()
            {
                Min = 4U,
                Max = 4U,
                Width = 10D
            };
            Column column5 = new Column()
            {
                Min = 5U,
                Max = 5U,
                Width = 10D
            };
            Column column6 = new Column()
            {
                Min = 6U,
                Max = 6U,
                Width = 10D
            };
            Column column7 = new Column()
            {
                Min = 7U,
                Max = 7U,
                Width = 10D
            };
            Column column8 = new Column()
            {
                Min = 8U,
                Max = 8U,
                Width = 10D
            };
            Column column9 = new Column()
            {
                Min = 9U,
                Max = 9U,
                Width = 10D
            };
            // Column 10 (J), the diagnosis total, is wider at 13; columns 15 (O) and 17 (Q) are
            // 15.
            Column column10 = new Column()
            {
                Min = 10U,
                Max = 10U,
                Width = 13D
            };
            Column column11 = new Column()
            {
                Min = 11U,
                Max = 11U,
                Width = 10D
            };
            Column column12 = new Column()
            {
                Min = 12U,
                Max = 12U,
                Width = 10D
            };
            Column column13 = new Column()
            {
                Min = 13U,
                Max = 13U,
                Width = 10D
            };
            Column column14 = new Column()
            {
                Min = 14U,
                Max = 14U,
                Width = 10D
            };
            Column column15 = new Column()
            {
                Min = 15U,
                Max = 15U,
                Width = 15D
            };
            Column column16 = new Column()
            {
                Min = 16U,
                Max = 16U,
                Width = 10D
            };
            Column column17 = new Column()
            {
                Min = 17U,
                Max = 17U,
                Width = 15D
            };
            Column column18 = new Column()
            {
                Min = 18U,
                Max = 18U,
                Width = 10D
            };
            Column column19 = new Column()
            {
                Min = 19U,
                Max = 19U,
                Width = 10D
            };
            // Columns 20 to 23 (T to W), the optional RVU and points columns, are 12 wide.
            Column column20 = new Column()
            {
                Min = 20U,
                Max = 20U,
                Width = 12D
            };
            Column column21 = new Column()
            {
                Min = 21U,
                Max = 21U,
                Width = 12D
            };
            Column column22 = new Column()
            {
                Min = 22U,
                Max = 22U,
                Width = 12D
            };
            Column column23 = new Column()
            {
                Min = 23U,
                Max = 23U,
                Width = 12D
            };

            columns1.Append(column1);
            columns1.Append(column2);
            columns1.Append(column3);
            columns1.Append(column4);
            columns1.Append(column5);
            columns1.Append(column6);
            columns1.Append(column7);
            columns1.Append(column8);
            columns1.Append(column9);
            columns1.Append(column10);
            columns1.Append(column11);
            columns1.Append(column12);
            columns1.Append(column13);
            columns1.Append(column14);
            columns1.Append(column15);
            columns1.Append(column16);
            columns1.Append(column17);
            columns1.Append(column18);
            columns1.Append(column19);
            columns1.Append(column20);
            columns1.Append(column21);
            columns1.Append(column22);
            columns1.Append(column23);

            worksheet1.Append(columns1);

            worksheet1.Append(sheetData1);
            // All merges gathered while building the header and banners are added here, after
            // sheetData, where the schema places them.
            worksheet1.Append(mergeCells1);
            // Quarter-inch margins with no space reserved for a header or footer, and landscape so
            // the wide row fits.
            worksheet1.Append(new PageMargins()
            {
                Left = 0.25D,
                Right = 0.25D,
                Top = 0.25D,
                Bottom = 0.25D,
                Header = 0D,
                Footer = 0D
            });
            worksheet1.Append(new PageSetup()
            {
                Orientation = OrientationValues.Landscape
            });

            // Setting Worksheet makes the finished tree the part's root element.
            worksheetPart1.Worksheet = worksheet1;
        }
    }
}
