using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using Itenso.Rtf.Interpreter;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using ReportsGenerator;
using System.Security.Policy;
using System.Windows.Forms;

namespace ReportsGenerator.ExcelReports
{
    internal enum BandingStyle : int
    {
        None = 0,
        Row = 1,
        Column = 2
    }

    // Defines a type of cell formatting style of a workbook
    // The index of the value of an item defines the cellFormat in the Excel Workbook
    public enum CellStyleType : uint
    {
        //Define an enum for the standard cellformat style 
        Default = 0x0000,
        LeftAlign = 0x0001,
        LeftAlignShade = 0x0002,
        Header = 0x0003,
        CurrencyLeftAlign = 0x0004,
        CurrencyLeftAlignShaded = 0x0005,
        PercentLeftAlign = 0x0006,
        PercentLeftAlignShaded = 0x0007,
        Centered = 0x0008,
        CenteredShaded = 0x0009,
        CurrencyCentered = 0x000A,
        CurrencyCenteredShaded = 0x000B,
        PercentCentered = 0x000C,
        PercentCenteredShaded = 0x000D,
        ProviderHeaderCell = 0x000E,
        BorderlessHeader = 0x000F,
        TotalsCellLeftAlign = 0x0010,
        TotalsCellRightAlign = 0x0011,
        TotalCellCenterAlign = 0x0012,
        TotalsCurrencyCentered = 0x0013,
        TotalsPercentCentered = 0x0014
    }
}
