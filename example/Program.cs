/*
 * Builds a three-entry specialty list in memory and writes it as a workbook to the single path
 * given on the command line. It returns 1 for a wrong argument count and 0 after writing.
 */
using System;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;

namespace Example
{
    /// <summary>
    /// Writes a specialty list workbook to the path given on the command line
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Anything other than exactly one argument prints the usage line and stops before any
            // workbook is built.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example.exe <output.xlsx>");
                return 1;
            }

            SpecialtyData data = new SpecialtyData();
            data.reportData.title = "Specialties";
            // Codes are text, so leading zeros such as "01" are kept.
            data.SpecialtyList.Add(new SpecialtyData.SpecialtyStruct { code = "01", specialtyName = "General Practice" });
            data.SpecialtyList.Add(new SpecialtyData.SpecialtyStruct { code = "08", specialtyName = "Family Practice" });
            data.SpecialtyList.Add(new SpecialtyData.SpecialtyStruct { code = "11", specialtyName = "Internal Medicine" });

            // The same path that receives the workbook is echoed in the message that follows.
            new SpecialtySpreadSheet().CreatePackage(args[0], data);
            Console.WriteLine("Wrote " + data.SpecialtyList.Count + " specialties to " + args[0]);
            return 0;
        }
    }
}
