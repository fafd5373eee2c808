using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Documents attached to a visit and their notes
    /// </summary>
    public class AttachedDocumentLoadUtilities
    {
        public class AttachedDocumentStruct
        {
            public List<DocumentNotesStruct> Notes = new List<DocumentNotesStruct>();
        }

        public class DocumentNotesStruct
        {
            public string description = "";
        }
    }
}
