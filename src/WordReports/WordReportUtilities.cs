namespace ReportsGenerator.WordReports
{
    /// <summary>
    /// Text helpers shared by the report writers
    /// </summary>
    public static class WordReportUtilities
    {
        /// <summary>
        /// Cut a text to a maximum length (Excel refuses a file with a cell over 32767 characters)
        /// </summary>
        /// <param name="text">Text to cut</param>
        /// <param name="maxLength">Maximum number of characters</param>
        /// <returns>The text, or its first maxLength characters when it is longer</returns>
        public static string truncateText(string text, int maxLength)
        {
            if (text == null || text.Length <= maxLength)
                return text;
            return text.Substring(0, maxLength);
        }

        /// <summary>
        /// Number of diagnosis lines needed to print both sides of a service
        /// </summary>
        /// <param name="provider">Provider's diagnoses (may be null)</param>
        /// <param name="reviewer">Reviewer's diagnoses (may be null)</param>
        /// <returns>The longer of the two lengths, a null list counting as 0</returns>
        public static int GetDiagnosisLength(string[] provider, string[] reviewer)
        {
            int providerLength = provider == null ? 0 : provider.Length;
            int reviewerLength = reviewer == null ? 0 : reviewer.Length;
            return providerLength > reviewerLength ? providerLength : reviewerLength;
        }
    }
}
