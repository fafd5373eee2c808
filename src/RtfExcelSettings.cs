/*
 * Holds options for RtfExcelConverter: a prefix and a namespace string, stored as given, and
 * whether hidden text is converted. In the converter shown, only IsShowHiddenText is read, and it
 * defaults to false.
 */
namespace ReportsGenerator.ExcelReports
{
    /// <summary>
    /// Settings for the RtfExcelConverter class
    /// </summary>
    internal class RtfExcelSettings
    {
        public RtfExcelSettings()
            : this(null, null)
        {
        } // RtfExcelSettings

        public RtfExcelSettings(string ns)
            : this(null, ns)
        {
        } // RtfExcelSettings

        public RtfExcelSettings(string prefix, string ns)
        {
            this.Prefix = prefix;
            this.Ns = ns;
        } // RtfExcelSettings

        public string Prefix { get; set; }

        public string Ns { get; set; }

        public bool IsShowHiddenText { get; set; }
    } // RtfExcelSettings
} // ReportsGenerator.ExcelReports
