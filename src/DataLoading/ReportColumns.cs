/*
 * Maps each visit column id to its header text, full or abbreviated, from a fixed table whose rows
 * hold the id, the full text and the short text.
 */
using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// The visit columns a report can show
    /// </summary>
    public static class ReportColumns
    {
        // column id, header text, abbreviated header text
        private static readonly string[,] Columns =
        {
            { "PatientID", "Patient ID", "Pat. ID" },
            { "PatientName", "Patient Name", "Patient" },
            { "VisitDate", "Visit Date", "Visit" },
            { "ServiceType", "Service Type", "Service" },
            { "ProviderCode", "Provider Code", "Prov. Code" },
            { "ReviewerCode", "Reviewer Code", "Rev. Code" },
            { "DC", "DC", "DC" },
            { "IncidentTo", "Incident To", "Inc. To" },
            { "TeachingPhysician", "Teaching Physician", "Teach. Phys." },
            { "Variance", "Variance", "Var." },
            { "ProviderRVU", "Provider RVU", "Prov. RVU" },
            { "ReviewerRVU", "Reviewer RVU", "Rev. RVU" },
            { "Difference", "Difference", "Diff." },
            { "Points", "Points", "Pts." }
        };

        /// <summary>
        /// Header text of each column id
        /// </summary>
        /// <param name="abbreviateNames">Give the short header texts</param>
        public static Dictionary<string, string> GetColumnHeaderText(bool abbreviateNames)
        {
            // A new dictionary is built on each call, so a caller may change it without affecting
            // later calls.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // GetLength(0) counts the table's rows, one per column id, not its individual cells.
            for (int i = 0; i < Columns.GetLength(0); i++)
            {
                // The flag picks table column 2 over 1, so "PatientID" maps to "Pat. ID" when true
                // and "Patient ID" when false; the indexer lets a repeated id overwrite rather
                // than throw.
                headers[Columns[i, 0]] = Columns[i, abbreviateNames ? 2 : 1];
            }
            return headers;
        }
    }
}
