/*
 * Builds the complete styles tree for a spreadsheet workbook and returns it as one Stylesheet
 * element. GenerateStyleSheet creates the cell formats itself and gets the numbering formats,
 * fonts, fills and borders from the private helpers. Every list is indexed from zero in the order
 * its entries are appended, and each cell format points into the other lists by those positions. A
 * change to any helper's order therefore has to be matched in the cell formats. Each call builds a
 * fresh tree, and the class holds no fields.
 */
using DocumentFormat.OpenXml;
using SlicerStyles = DocumentFormat.OpenXml.Office2010.Excel.SlicerStyles;
using DocumentFormat.OpenXml.Spreadsheet;
using Drawing = DocumentFormat.OpenXml.Drawing;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// All members are static builders with no fields, so a returned Stylesheet shares no elements
    /// with the one from an earlier call.
    /// </summary>
    class ReportsStyleSheet
    {
        // Generate the Stylesheet
        public static Stylesheet GenerateStyleSheet()
        {
            // The Ignorable list names the x14ac prefix so that readers which do not know that
            // namespace skip its attributes instead of rejecting the part. The KnownFonts
            // attribute set in GenerateFonts is written in that namespace.
            Stylesheet stylesheet1 = new()
            {
                MCAttributes = new MarkupCompatibilityAttributes()
                {
                    Ignorable = "x14ac"
                }
            };
            // Both prefixes are declared on the root because the Ignorable attribute belongs to
            // the mc namespace and refers to x14ac only by prefix. An undeclared prefix there
            // would leave the ignorable content unresolvable.
            stylesheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            stylesheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            // This single master format is the target of FormatId = 0 in every cell format and of
            // the Normal style below. Its zero ids pick the built-in General number format and the
            // first font, fill and border from the helper lists.
            CellStyleFormats cellStyleFormats1 = new();
            cellStyleFormats1.Append(new OpenXmlElement[]
            {
                new CellFormat() { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 }
            });
            // A cell's style index is its format's position in this list, counted from 0. The
            // Append calls further down fix that order, so a format inserted anywhere but at the
            // end shifts every later index and changes how already styled cells render.
            CellFormats cellFormats1 = new();

            // index 0
            CellFormat cellFormat1 = new()
            {
                NumberFormatId = 0,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0
            };
            // Index 0 is also used by cells that carry no style index. It sets an alignment but no
            // Apply flags, unlike the formats after it.
            cellFormat1.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 1
            CellFormat cellFormat2 = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Indices 1 to 13, except 3, come in pairs that differ only in FillId: (1,2), (4,5),
            // (6,7), (8,9), (10,11) and (12,13). The first of each pair uses FillId 0 and the
            // second FillId 3, so moving to the neighbouring index changes only the background
            // while the number format, font and alignment stay the same.
            cellFormat2.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 2
            CellFormat cellFormat3 = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 0,
                FillId = 3,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Fills count from 0, so FillId 3 is the fourth Fill appended in GenerateFills, the
            // one built as f4, not f3.
            cellFormat3.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 3
            CellFormat cellFormat4 = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 1,
                FillId = 2,
                BorderId = 1,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyFill = true,
                ApplyBorder = true,
                ApplyAlignment = true
            };
            // Index 3 combines the bold font at FontId 1, the solid fill built as f3 (FillId 2)
            // and BorderId 1 (medium side lines and a double bottom line). Text is centred both
            // ways, and this format sets ApplyFill and ApplyBorder.
            cellFormat4.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 4
            CellFormat cellFormat5 = new CellFormat()
            {
                NumberFormatId = 167U,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // NumberFormatId 167 refers to the custom currency code defined in
            // GenerateNumberingFormats. If this id and that definition drift apart, cells point at
            // a format that does not exist in the part.
            cellFormat5.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 5
            CellFormat cellFormat6 = new()
            {
                NumberFormatId = 167U,
                FontId = 0,
                FillId = 3,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Same currency format as index 4, with the FillId 3 background.
            cellFormat6.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 6
            CellFormat cellFormat7 = new()
            {
                NumberFormatId = 10,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // NumberFormatId 10 is a built-in format id, so unlike 167 it needs no entry in
            // NumberingFormats.
            cellFormat7.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 7
            CellFormat cellFormat8 = new()
            {
                NumberFormatId = 10,
                FontId = 0,
                FillId = 3,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Counterpart of index 6 with the FillId 3 background.
            cellFormat8.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 8
            CellFormat cellFormat9 = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Indices 8 to 13 repeat the general, currency and id-10 pairs of indices 1 to 2 and 4
            // to 7. Horizontal alignment becomes Center instead of Left, and the vertical
            // alignment stays Top.
            cellFormat9.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 9
            CellFormat cellFormat10 = new()
            {
                NumberFormatId = 0,
                FontId = 0,
                FillId = 3,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Centred general format with the FillId 3 background, mirroring index 2.
            cellFormat10.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 10
            CellFormat cellFormat11 = new()
            {
                NumberFormatId = 167U,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Centred counterpart of index 4, using currency id 167 with no fill.
            cellFormat11.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 11
            CellFormat cellFormat12 = new()
            {
                NumberFormatId = 167U,
                FontId = 0,
                FillId = 3,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Centred counterpart of index 5, combining currency id 167 with FillId 3.
            cellFormat12.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 12
            CellFormat cellFormat13 = new()
            {
                NumberFormatId = 10,
                FontId = 0,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Centred counterpart of index 6.
            cellFormat13.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 13
            CellFormat cellFormat14 = new()
            {
                NumberFormatId = 10,
                FontId = 0,
                FillId = 3,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Centred counterpart of index 7.
            cellFormat14.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true } });

            // index 14
            CellFormat cellFormat15 = new()
            {
                NumberFormatId = 0,
                FontId = 2,
                FillId = 4,
                BorderId = 2,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Index 14 uses FontId 2, the solid fill built as f5 (FillId 4) and BorderId 2 with
            // its thick bottom line. Text is left aligned and vertically centred.
            cellFormat15.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 15
            CellFormat cellFormat16 = new()
            {
                NumberFormatId = 0,
                FontId = 1,
                FillId = 2,
                BorderId = 0,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyFill = true,
                ApplyBorder = true,
                ApplyAlignment = true
            };
            // Index 15 matches index 3 except for BorderId 0, so it keeps the header font, fill
            // and centring but has no side lines or double bottom line.
            cellFormat16.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 16
            CellFormat cellFormat17 = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 3,
                FillId = 0,
                BorderId = 3,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Indices 16 to 20 all use FontId 3 and BorderId 3, which has a thick top line, and
            // differ only in number format and horizontal alignment. Index 16 is general text
            // aligned left, 17 general aligned right, 18 general centred, 19 currency centred and
            // 20 id 10 centred.
            cellFormat17.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 17
            CellFormat cellFormat18 = new()
            {
                NumberFormatId = 0,
                FontId = 3,
                FillId = 0,
                BorderId = 3,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Right-aligned variant of index 16, with the same font and top border.
            cellFormat18.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Right, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 18
            CellFormat cellFormat19 = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = 3,
                FillId = 0,
                BorderId = 3,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Centred general variant of the index 16 to 20 group.
            cellFormat19.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 19
            CellFormat cellFormat20 = new()
            {
                NumberFormatId = 167U,
                FontId = 3,
                FillId = 0,
                BorderId = 3,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Currency id 167 within the bold, top-bordered group.
            cellFormat20.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // index 20
            CellFormat cellFormat21 = new()
            {
                NumberFormatId = 10,
                FontId = 3,
                FillId = 0,
                BorderId = 3,
                FormatId = 0,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true
            };
            // Built-in number format 10 within the same bold, top-bordered group, and the last
            // cell format in the list.
            cellFormat21.Append(new OpenXmlElement[] { new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = true } });

            // Append order alone determines each format's index. The trailing comments must stay
            // in step with these lines, and a new format belongs after index 20.
            cellFormats1.Append(new OpenXmlElement[] { cellFormat1 });           // Index 0
            cellFormats1.Append(new OpenXmlElement[] { cellFormat2 });           // Index 1
            cellFormats1.Append(new OpenXmlElement[] { cellFormat3 });           // Index 2
            cellFormats1.Append(new OpenXmlElement[] { cellFormat4 });           // Index 3
            cellFormats1.Append(new OpenXmlElement[] { cellFormat5 });           // Index 4
            cellFormats1.Append(new OpenXmlElement[] { cellFormat6 });           // Index 5
            cellFormats1.Append(new OpenXmlElement[] { cellFormat7 });           // Index 6
            cellFormats1.Append(new OpenXmlElement[] { cellFormat8 });           // Index 7
            cellFormats1.Append(new OpenXmlElement[] { cellFormat9 });           // Index 8
            cellFormats1.Append(new OpenXmlElement[] { cellFormat10 });          // Index 9
            cellFormats1.Append(new OpenXmlElement[] { cellFormat11 });          // Index 10
            cellFormats1.Append(new OpenXmlElement[] { cellFormat12 });          // Index 11
            cellFormats1.Append(new OpenXmlElement[] { cellFormat13 });          // Index 12
            cellFormats1.Append(new OpenXmlElement[] { cellFormat14 });          // Index 13
            cellFormats1.Append(new OpenXmlElement[] { cellFormat15 });          // Index 14
            cellFormats1.Append(new OpenXmlElement[] { cellFormat16 });          // Index 15
            cellFormats1.Append(new OpenXmlElement[] { cellFormat17 });          // Index 16
            cellFormats1.Append(new OpenXmlElement[] { cellFormat18 });          // Index 17
            cellFormats1.Append(new OpenXmlElement[] { cellFormat19 });          // Index 18
            cellFormats1.Append(new OpenXmlElement[] { cellFormat20 });          // Index 19
            cellFormats1.Append(new OpenXmlElement[] { cellFormat21 });          // Index 20

            // Count 1 matches the one style appended. BuiltinId 0 marks it as the built-in Normal
            // style, and its FormatId 0 selects the only entry in CellStyleFormats.
            CellStyles cellStyles1 = new CellStyles() { Count = (UInt32Value)1U };
            cellStyles1.Append(new OpenXmlElement[]
            {
                new CellStyle()
                {
                    Name = "Normal",
                    FormatId = (UInt32Value)0U,
                    BuiltinId = (UInt32Value)0U
                }
            });

            // The extension list carries data outside the base schema and is appended last, after
            // every other child of the stylesheet.
            StylesheetExtensionList stylesheetExtensionList1 = new StylesheetExtensionList();
            // The Uri identifies to readers which extension schema this element's content follows.
            // Readers that do not recognise it skip the element.
            StylesheetExtension stylesheetExtension1 = new() { Uri = "{EB79DEF2-80B8-43e5-95BD-54CBDDF9020C}" };
            // SlicerStyles comes from the Office 2010 Excel namespace aliased at the top, so its
            // x14 prefix is declared on the extension element that contains it.
            stylesheetExtension1.AddNamespaceDeclaration("x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            SlicerStyles slicerStyles1 = new SlicerStyles() { DefaultSlicerStyle = "SlicerStyleLight1" };
            stylesheetExtension1.Append(new OpenXmlElement[] { slicerStyles1 });

            stylesheetExtensionList1.Append(new OpenXmlElement[] { stylesheetExtension1 });

            // Stylesheet children must follow the schema sequence: numFmts, fonts, fills, borders,
            // cellStyleXfs, cellXfs, cellStyles, dxfs, tableStyles, extLst. These Append calls
            // keep that sequence, and reordering them yields a part that is invalid against the
            // schema.
            stylesheet1.Append(GenerateNumberingFormats());
            stylesheet1.Append(GenerateFonts());
            stylesheet1.Append(GenerateFills());
            stylesheet1.Append(GenerateBorders());

            stylesheet1.Append(cellStyleFormats1);
            stylesheet1.Append(cellFormats1);
            stylesheet1.Append(cellStyles1);
            // An empty differential formats list with Count 0, so nothing can be referenced by a
            // differential format index.
            stylesheet1.Append(new OpenXmlElement[] {
                new DifferentialFormats()
                {
                    Count = 0
                }
            });
            // Count 0 means no custom table styles are defined. The two defaults name built-in
            // styles for new tables and pivot tables.
            stylesheet1.Append(new OpenXmlElement[] {
                new TableStyles()
                {
                    Count = 0,
                    DefaultTableStyle = "TableStyleMedium2",
                    DefaultPivotStyle = "PivotStyleLight16"
                }
            });
            // Appended last because extLst closes the schema sequence of the stylesheet.
            stylesheet1.Append(stylesheetExtensionList1);

            // The caller receives an element with no parent, ready to be placed in the workbook's
            // styles part.
            return stylesheet1;
        }
        /// <summary>
        /// BorderId in the cell formats indexes these entries in append order. Count 4 has to be
        /// updated whenever a border is added or removed.
        /// </summary>
        private static Borders GenerateBorders()
        {
            Borders borders = new() { Count = 4U };

            //Index 0: default
            Border b0 = new();
            // Each Border lists its sides in the schema's sequence: left, right, top, bottom,
            // diagonal. A side without a Style draws nothing, so b0 has no visible lines and
            // serves as the default at index 0.
            b0.Append(new OpenXmlElement[] { new LeftBorder() });
            b0.Append(new OpenXmlElement[] { new RightBorder() });
            b0.Append(new OpenXmlElement[] { new TopBorder() });
            b0.Append(new OpenXmlElement[] { new BottomBorder() });
            b0.Append(new OpenXmlElement[] { new DiagonalBorder() });

            //Index 1: grey sides, double black bottom
            Border b1 = new();
            // A styled side carries a Color child whose Rgb is an ARGB hex string. The leading FF
            // is full opacity.
            LeftBorder l1 = new() { Style = BorderStyleValues.Medium };
            l1.Append(new OpenXmlElement[] { new Color() { Rgb = "FFBFBFBF" } });
            b1.Append(new OpenXmlElement[] { l1 });
            RightBorder r1 = new() { Style = BorderStyleValues.Medium };
            r1.Append(new OpenXmlElement[] { new Color() { Rgb = "FFBFBFBF" } });
            b1.Append(new OpenXmlElement[] { r1 });
            // The empty top side is still appended so that the side elements keep their required
            // order.
            b1.Append(new OpenXmlElement[] { new TopBorder() });
            BottomBorder bottom1 = new() { Style = BorderStyleValues.Double };
            bottom1.Append(new OpenXmlElement[] { new Color() { Rgb = "FF000000" } });
            b1.Append(new OpenXmlElement[] { bottom1 });
            b1.Append(new OpenXmlElement[] { new DiagonalBorder() });

            //Index 2: thick black bottom
            Border b2 = new();
            b2.Append(new OpenXmlElement[] { new LeftBorder() });
            b2.Append(new OpenXmlElement[] { new RightBorder() });
            b2.Append(new OpenXmlElement[] { new TopBorder() });
            // Thick is the heaviest single-line style. Only the bottom is drawn, and the other
            // sides stay empty.
            BottomBorder bottom2 = new() { Style = BorderStyleValues.Thick };
            bottom2.Append(new OpenXmlElement[] { new Color() { Rgb = "FF000000" } });
            b2.Append(new OpenXmlElement[] { bottom2 });
            b2.Append(new OpenXmlElement[] { new DiagonalBorder() });

            //Index 3: thick black top
            Border b3 = new();
            b3.Append(new OpenXmlElement[] { new LeftBorder() });
            b3.Append(new OpenXmlElement[] { new RightBorder() });
            // Same pattern as b2, but the thick line is on the top side, and cell formats 16 to 20
            // use it through BorderId 3.
            TopBorder top3 = new() { Style = BorderStyleValues.Thick };
            top3.Append(new OpenXmlElement[] { new Color() { Rgb = "FF000000" } });
            b3.Append(new OpenXmlElement[] { top3 });
            b3.Append(new OpenXmlElement[] { new BottomBorder() });
            b3.Append(new OpenXmlElement[] { new DiagonalBorder() });

            // These appends make b0 to b3 into BorderId 0 to 3. Count 4 stays correct only while
            // exactly these four are added.
            borders.Append(new OpenXmlElement[] { b0 });
            borders.Append(new OpenXmlElement[] { b1 });
            borders.Append(new OpenXmlElement[] { b2 });
            borders.Append(new OpenXmlElement[] { b3 });

            return borders;
        }
        /// <summary>
        /// FillId in the cell formats indexes these five entries. Because the variables start at
        /// f1, FillId n refers to f(n+1).
        /// </summary>
        private static Fills GenerateFills()
        {
            Fills fills = new() { Count = 5U };
            Fill f1 = new();
            // Excel expects fill 0 to be None and fill 1 to be Gray125. These two come first, and
            // the custom solid fills start at FillId 2.
            f1.Append(new OpenXmlElement[] { new PatternFill() { PatternType = PatternValues.None } });
            Fill f2 = new();
            f2.Append(new OpenXmlElement[] { new PatternFill() { PatternType = PatternValues.Gray125 } });
            Fill f3 = new();
            // For a Solid pattern the foreground colour is the one painted. The background is set
            // to the same ARGB value so both attributes agree.
            PatternFill p3 = new() { PatternType = PatternValues.Solid };
            p3.Append(new OpenXmlElement[] { new ForegroundColor() { Rgb = "FFDCE6F1" } });
            p3.Append(new OpenXmlElement[] { new BackgroundColor() { Rgb = "FFDCE6F1" } });
            f3.Append(new OpenXmlElement[] { p3 });
            Fill f4 = new();
            PatternFill p4 = new() { PatternType = PatternValues.Solid };
            p4.Append(new OpenXmlElement[] { new ForegroundColor() { Rgb = "FFD9D9D9" } });
            p4.Append(new OpenXmlElement[] { new BackgroundColor() { Rgb = "FFD9D9D9" } });
            f4.Append(new OpenXmlElement[] { p4 });
            Fill f5 = new();
            PatternFill p5 = new() { PatternType = PatternValues.Solid };
            p5.Append(new OpenXmlElement[] { new ForegroundColor() { Rgb = "FFEAEAC8" } });
            p5.Append(new OpenXmlElement[] { new BackgroundColor() { Rgb = "FFEAEAC8" } });
            f5.Append(new OpenXmlElement[] { p5 });

            // Append order sets FillId 0 to 4. No cell format in GenerateStyleSheet uses FillId 1.
            fills.Append(new OpenXmlElement[] { f1 });
            fills.Append(new OpenXmlElement[] { f2 });
            fills.Append(new OpenXmlElement[] { f3 });
            fills.Append(new OpenXmlElement[] { f4 });
            fills.Append(new OpenXmlElement[] { f5 });

            return fills;
        }
        /// <summary>
        /// Fonts are referenced by FontId: 0 is the regular body font, 1 is bold blue 11pt for
        /// headers, 2 is bold dark-blue 12pt for titles, and 3 is bold black 12pt for totals.
        /// </summary>
        private static Fonts GenerateFonts()
        {
            // Count 4 matches the four fonts appended. KnownFonts is the x14ac attribute that the
            // stylesheet root marks as ignorable.
            Fonts fonts = new() { Count = 4U, KnownFonts = true };
            // The variables f1 to f4 become FontId 0 to 3, one lower than their names, through the
            // append order at the end.
            DocumentFormat.OpenXml.Spreadsheet.Font f1 = new();
            f1.Append(new OpenXmlElement[] { new FontSize() { Val = 11 } });
            f1.Append(new OpenXmlElement[] { new Color() { Rgb = "FF000000" } });
            f1.Append(new OpenXmlElement[] { new FontName() { Val = "Gill Sans MT" } });
            // All four fonts share the same name and family value and differ only in bold, size
            // and colour.
            f1.Append(new OpenXmlElement[] { new FontFamilyNumbering() { Val = 2 } });

            DocumentFormat.OpenXml.Spreadsheet.Font f2 = new();
            // Bold is appended on its own, not wrapped in an array, and the same Append call takes
            // a single element.
            f2.Append(new Bold());
            f2.Append(new OpenXmlElement[] { new FontSize() { Val = 11 } });
            f2.Append(new OpenXmlElement[] { new Color() { Rgb = "FF225492" } });
            f2.Append(new OpenXmlElement[] { new FontName() { Val = "Gill Sans MT" } });
            f2.Append(new OpenXmlElement[] { new FontFamilyNumbering() { Val = 2 } });

            DocumentFormat.OpenXml.Spreadsheet.Font f3 = new();
            f3.Append(new Bold());
            f3.Append(new OpenXmlElement[] { new FontSize() { Val = 12 } });
            f3.Append(new OpenXmlElement[] { new Color() { Rgb = "FF232369" } });
            f3.Append(new OpenXmlElement[] { new FontName() { Val = "Gill Sans MT" } });
            f3.Append(new OpenXmlElement[] { new FontFamilyNumbering() { Val = 2 } });

            DocumentFormat.OpenXml.Spreadsheet.Font f4 = new();
            f4.Append(new Bold());
            f4.Append(new OpenXmlElement[] { new FontSize() { Val = 12 } });
            f4.Append(new OpenXmlElement[] { new Color() { Rgb = "FF000000" } });
            f4.Append(new OpenXmlElement[] { new FontName() { Val = "Gill Sans MT" } });
            f4.Append(new OpenXmlElement[] { new FontFamilyNumbering() { Val = 2 } });

            // Append order alone sets each FontId, so the comments on these lines must move with
            // any reordering.
            fonts.Append(new OpenXmlElement[] { f1 });     //index 0
            fonts.Append(new OpenXmlElement[] { f2 });     //index 1
            fonts.Append(new OpenXmlElement[] { f3 });     //index 2
            fonts.Append(new OpenXmlElement[] { f4 });     //index 3

            return fonts;
        }
        /// <summary>
        /// Holds the only custom number format. Count 1 matches the single entry, and ids from 164
        /// upward are free for custom codes.
        /// </summary>
        private static NumberingFormats GenerateNumberingFormats()
        {
            NumberingFormats numberingFormats = new NumberingFormats(){Count = 1U};
            // The code has four sections for positive, negative, zero and text values. _( and _)
            // pad by the width of a bracket, and "$"* places the dollar sign and repeats a space
            // to fill the cell. So 1234.5 renders as "$ 1,234.50", -1234.5 as "$ (1,234.50)" and 0
            // as "$ -".
            NumberingFormat n0 = new() { NumberFormatId = 167U, FormatCode = "_(\"$\"* #,###,##0.00_);_(\"$\"* \\(#,###,##0.00\\);_(\"$\"* \"-\"??_);_(@_)" };
            
            // Appended once, which keeps Count 1 accurate and leaves id 167 defined for cell
            // formats 4, 5, 10, 11 and 19.
            numberingFormats.Append(new OpenXmlElement[] { n0 });

            return numberingFormats;
        }
    }
}
