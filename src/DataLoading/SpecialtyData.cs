/*
 * Holds the specialty list report's title data and its code and name pairs.
 */
using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the specialty list report
    /// </summary>
    public class SpecialtyData
    {
        public ReportData reportData = new ReportData();
        public List<SpecialtyStruct> SpecialtyList = new List<SpecialtyStruct>();

        /// <summary>
        /// A class, so the list holds references to its entries.
        /// </summary>
        public class SpecialtyStruct
        {
            public string code = "";
            public string specialtyName = "";
        }
    }
}
