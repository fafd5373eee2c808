/*
 * Builds the SpreadsheetML stylesheet for the management reports with the Open XML SDK.
 * GenerateStyleSheet defines eight cell formats and one master format. The formats refer by
 * zero-based position to the number formats, fonts, fills and borders that the private helpers
 * build. It then appends every part to the Stylesheet in schema order. A cell picks one of these
 * styles through its style index, which is the position of a CellFormat in CellFormats, so the
 * order of the Append calls in each method decides every id.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Linq;

namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// Builds the stylesheet used by the management Excel reports.
    /// </summary>
    class ManagementStyleSheet
    {
        // Creates a Stylesheet containing style elements used when creating a SpreadsheetDocument. 
        public static Stylesheet GenerateStyleSheet()
        {
            // Marking x14ac as ignorable lets consumers that do not know that namespace skip it;
            // both prefixes must be declared on the root, as the next two lines do, or the
            // Ignorable value cannot be resolved.
            Stylesheet styleSheet1 = new Stylesheet() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "x14ac" } };
            styleSheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            styleSheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");

            // Holds the single master format that every cell format below points to through
            // FormatId = 0, and that the Normal cell style also uses.
            CellStyleFormats cellStyleFormats1 = new CellStyleFormats();
            // Each CellFormat appended here becomes a style index, numbered as in the trailing
            // comments at the Append calls, not by the bracketed labels.
            CellFormats cellFormats = new CellFormats();
            // [0] 'CellFormat' defines the style for Normal text
            CellFormat cellFormatNormal = new CellFormat()
            {
                NumberFormatId = (UInt32Value)0U,
                FontId = (UInt32Value)0U,
                FillId = (UInt32Value)0U,
                BorderId = (UInt32Value)0U
            };
            // [0] 'CellFormat' defines the style for title text (cell-attached one)
            CellFormat cellFormatTitle = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Center, WrapText = true })
            {
                // Appended first, so this is style index 0, the style a cell gets when it carries
                // no style index.
                NumberFormatId = (UInt32Value)0U,
                FontId = (UInt32Value)0U,
                FillId = (UInt32Value)0U,
                BorderId = (UInt32Value)0U,
                FormatId = (UInt32Value)0U,
            };

            // [1] 'CellFormat' defines the style for title text
            CellFormat cellFormat2 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true })
            {
                // Index 1: default font and no fill, left and top aligned with wrapping.
                NumberFormatId = 0U,
                FontId = 0U,
                FillId = 0U,
                BorderId = 0U,
                FormatId = 0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true,
            };


            // [2] 'CellFormat' defines the style for title with background fill
            CellFormat cellFormat3 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true })
            {
                // FillId 3 is the fourth fill from GenerateFills, the solid FFD9D9D9 grey.
                NumberFormatId = 0U,
                FontId = 0U,
                FillId = 3,//background fill
                BorderId = 0U,
                FormatId = 0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true,
            };


            

            // [3] Title color border cell 
            CellFormat cellFormat4 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = true })
            {
                // Index 3 combines font 1 (bold, FF225492), fill 2 (solid FFDCE6F1) and border 1
                // (medium grey sides, double black bottom), centred both ways.
                NumberFormatId = 0U,
                FontId = 1U,
                FillId = 2U,
                BorderId = 1U,
                FormatId = 0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyFill = true,
                ApplyBorder = true,
                ApplyAlignment = true
            };

            // [4] 'CellFormat' defines the style for Table Title Start
            CellFormat cellFormat5 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true })
            {
                // 167 is the custom currency format from GenerateNumberingFormats, since ids from
                // 164 up are free for custom formats; for example 1234567.5 renders as
                // $1,234,567.50.
                NumberFormatId = (UInt32Value)167U,
                FontId = (UInt32Value)0U,
                FillId = (UInt32Value)0U,
                BorderId = (UInt32Value)0U,
                FormatId = (UInt32Value)0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true,
            };
            // [5] 'CellFormat' defines the style for Table Value with cell color fills
            CellFormat cellFormat6 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Left, Vertical = VerticalAlignmentValues.Top, WrapText = true })
            {
                // Index 5 is the currency format of index 4 on the grey fill 3.
                NumberFormatId = 167U,
                FontId = 0U,
                FillId = 3U,
                BorderId = 0U,
                FormatId = 0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true,
            };

            // [6] 'CellFormat' defines the style for Table Value
            CellFormat cellFormat7 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true })
            {
                // Index 6 has no number format or fill, centred horizontally and top aligned.
                NumberFormatId = 0U,
                FontId = 0U,
                FillId = 0U,
                BorderId = 0U,
                FormatId = 0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true,
            };
            // [7] 'CellFormat' defines the style for Table Value with cell color fills
            CellFormat cellFormat8 = new CellFormat(new Alignment() { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Top, WrapText = true })
            {
                // Index 7 is index 6 plus the grey fill 3.
                NumberFormatId = 0U,
                FontId = 0U,
                FillId = 3U,
                BorderId = 0U,
                FormatId = 0U,
                ApplyNumberFormat = true,
                ApplyFont = true,
                ApplyAlignment = true,
            };
            
            // cellFormatNormal goes into the master list, not CellFormats, so it is not itself a
            // cell style index.
            cellStyleFormats1.Append(cellFormatNormal);
            cellFormats.Append(cellFormatTitle);//0
            cellFormats.Append(cellFormat2);//1
            cellFormats.Append(cellFormat3);//2
            cellFormats.Append(cellFormat4);//3
            cellFormats.Append(cellFormat5);//4
            cellFormats.Append(cellFormat6);//5
            cellFormats.Append(cellFormat7);//6
            cellFormats.Append(cellFormat8);//7

            // Count must match the single CellStyle appended below.
            CellStyles cellStyles1 = new CellStyles() { Count = (UInt32Value)1U };

            // BuiltinId 0 marks this as the built-in Normal style, and FormatId 0 binds it to the
            // only master format.
            CellStyle cellStyle1 = new CellStyle() { Name = "Normal", FormatId = (UInt32Value)0U, BuiltinId = (UInt32Value)0U };


            cellStyles1.Append(cellStyle1);

            StylesheetExtensionList styleSheetExtensionList1 = new StylesheetExtensionList();

            // This extension carries the default slicer style; the x14 prefix is declared on the
            // extension itself so its child element resolves.
            StylesheetExtension stylesheetExtension3 = new StylesheetExtension() { Uri = "{EB79DEF2-80B8-43e5-95BD-54CBDDF9020C}" };
            stylesheetExtension3.AddNamespaceDeclaration("x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
     
            DocumentFormat.OpenXml.Office2010.Excel.SlicerStyles slicerStyles2 = new DocumentFormat.OpenXml.Office2010.Excel.SlicerStyles() { DefaultSlicerStyle = "SlicerStyleLight1" };

            stylesheetExtension3.Append(slicerStyles2);
            
            styleSheetExtensionList1.Append(stylesheetExtension3);
            
            // Children are appended in the sequence the stylesheet schema requires: numFmts,
            // fonts, fills, borders, cellStyleXfs, cellXfs, cellStyles, dxfs, tableStyles, extLst.
            // Reordering them yields a file that fails schema validation.
            styleSheet1.Append(GenerateNumberingFormats());
            styleSheet1.Append(GenerateFonts());
            styleSheet1.Append(GenerateFills());
            styleSheet1.Append(GenerateBorders());
            styleSheet1.Append(cellStyleFormats1);
            styleSheet1.Append(cellFormats);
            styleSheet1.Append(cellStyles1);

            // No differential formats are defined, while the table styles element still names
            // defaults for tables and pivot tables.
            styleSheet1.Append(new DifferentialFormats() { Count = (UInt32Value)0U });
            styleSheet1.Append(new TableStyles() { Count = (UInt32Value)0U, DefaultTableStyle = "TableStyleMedium2", DefaultPivotStyle = "PivotStyleLight16" });
            styleSheet1.Append(styleSheetExtensionList1);

            return styleSheet1;
        }

        private static Borders GenerateBorders()
        {
            // Count matches the two Border elements appended at the end; BorderId values in the
            // cell formats are positions in this list.
            Borders borders = new Borders() { Count = (UInt32Value)2U };
            // Border 0 has every side present but without a style, so cells using it show no
            // border; all cell formats except index 3 use it.
            Border element0 = new Border();
            element0.Append(new LeftBorder());
            element0.Append(new RightBorder());
            element0.Append(new TopBorder());
            element0.Append(new BottomBorder());
            element0.Append(new DiagonalBorder());

            // Border 1, used only by style index 3, draws medium grey left and right edges and a
            // double black bottom edge, with no top edge.
            Border element1 = new Border();
            LeftBorder leftBorder1 = new LeftBorder() { Style = BorderStyleValues.Medium };
            // Colours are ARGB hex, with FF as the leading alpha byte.
            Color color1 = new Color() { Rgb = "FFBFBFBF" };

            leftBorder1.Append(color1);

            element1.Append(leftBorder1);

            RightBorder rightBorder1 = new RightBorder() { Style = BorderStyleValues.Medium };
            Color color2 = new Color() { Rgb = "FFBFBFBF" };

            rightBorder1.Append(color2);

            element1.Append(rightBorder1);
            element1.Append(new TopBorder());

            BottomBorder bottomBorder1 = new BottomBorder() { Style = BorderStyleValues.Double };
            Color color3 = new Color() { Rgb = "FF000000" };

            bottomBorder1.Append(color3);

            element1.Append(bottomBorder1);
            element1.Append(new DiagonalBorder());
            
            borders.Append(element0);
            borders.Append(element1);
            return borders;

        }

        private static Fills GenerateFills()
        {
            // Positions 0 and 1 hold the None and Gray125 patterns that Excel expects first, so
            // usable fills start at 2, which is why the cell formats use FillId 2 and 3.
            Fills fills = new Fills() { Count = (UInt32Value)4U };

            // FillId = 0 
            Fill fill = new Fill();
            fill.Append(new PatternFill() { PatternType = PatternValues.None });

            // FillId = 1 
            Fill fill1 = new Fill();
            fill1.Append(new PatternFill() { PatternType = PatternValues.Gray125 });

            // FillId = 2, Title bar 
            Fill fill2 = new Fill();
            // A solid pattern paints with its foreground colour; the background is set to the same
            // value.
            PatternFill patternFill = new PatternFill() { PatternType = PatternValues.Solid };
            ForegroundColor foregroundColor1 = new ForegroundColor() { Rgb = "FFDCE6F1" };
            BackgroundColor backgroundColor1 = new BackgroundColor() { Rgb = "FFDCE6F1" };

            patternFill.Append(foregroundColor1);
            patternFill.Append(backgroundColor1);
            fill2.Append(patternFill);

            // FillId = 3, Table column title
            Fill fill3 = new Fill();
            PatternFill patternFill2 = new PatternFill() { PatternType = PatternValues.Solid };
            ForegroundColor foregroundColor2 = new ForegroundColor() { Rgb = "FFD9D9D9" };
            BackgroundColor backgroundColor2 = new BackgroundColor() { Rgb = "FFD9D9D9" };

            patternFill2.Append(foregroundColor2);
            patternFill2.Append(backgroundColor2);

            fill3.Append(patternFill2);
            fills.Append(fill);
            fills.Append(fill1);
            fills.Append(fill2);
            fills.Append(fill3);
           
            return fills;
        }

        private static Fonts GenerateFonts()
        {
            // Count matches the two fonts appended below; FontId 0 is the default used by all
            // formats except style index 3.
            Fonts fonts = new Fonts() { Count = (UInt32Value)2U, KnownFonts = true };

            // type 0
            Font font = new Font();
            // Font 0: 11 point black Gill Sans MT.
            FontSize fontSize = new FontSize() { Val = 11D };
            Color color = new Color() { Rgb = "FF000000" };
            FontName fontName = new FontName() { Val = "Gill Sans MT" };
            FontFamilyNumbering fontFamilyNumbering = new FontFamilyNumbering() { Val = 2 };

            font.Append(fontSize);
            font.Append(color);
            font.Append(fontName);
            font.Append(fontFamilyNumbering);
            
            // type 1
            Font font2 = new Font();
            // Font 1 matches font 0 except that it is bold and uses colour FF225492; only style
            // index 3 refers to it.
            Bold bold = new Bold();
            FontSize fontSize2 = new FontSize() { Val = 11D };
            Color color2 = new Color() { Rgb = "FF225492" };
            FontName fontName2 = new FontName() { Val = "Gill Sans MT" };
            FontFamilyNumbering fontFamilyNumbering2 = new FontFamilyNumbering() { Val = 2 };

            font2.Append(bold);
            font2.Append(fontSize2);
            font2.Append(color2);
            font2.Append(fontName2);
            font2.Append(fontFamilyNumbering2);

            // Append order fixes FontId: font becomes 0, font2 becomes 1.
            fonts.Append(font);
            fonts.Append(font2);

            return fonts;
        }

        private static NumberingFormats GenerateNumberingFormats()
        {
            // Count matches the one custom format, which is referenced as 167 by style indexes 4
            // and 5.
            NumberingFormats numberingFormats1 = new NumberingFormats() { Count = (UInt32Value)1U };
            // The quoted "$" is printed literally, the # and comma groups add thousands
            // separators, and "0.00" forces at least one integer digit and two decimals, so 0.5
            // shows as $0.50.
            NumberingFormat numberingFormat1 = new NumberingFormat() { NumberFormatId = (UInt32Value)167U, FormatCode = "\"$\"###,###,##0.00" };
            numberingFormats1.Append(numberingFormat1);
            return numberingFormats1;
        }
    }

}
