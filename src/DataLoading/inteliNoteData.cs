namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the InteliNote report: a patient and a document attached to the visit
    /// </summary>
    public class inteliNoteData
    {
        public string patID = "";
        public string patName = "";
        public AttachedDocumentLoadUtilities.AttachedDocumentStruct attachedDocumentStruct = new AttachedDocumentLoadUtilities.AttachedDocumentStruct();
    }
}
