using ReportsGenerator.DataLoading;

namespace Mibemex.DataAccess.Provided.Questions
{
    /// <summary>
    /// The questions of one type asked of a visit, with their answers
    /// </summary>
    public class OtherQuestionData
    {
        // The question type's key, (int)OtherQuestionTypes
        public int QuestionType;
        public encounterDetailData.QAStruct QuestionData = new encounterDetailData.QAStruct();
        // Print only the questions answered "Yes"
        public bool printOnlyIfYes;
        // Print only the questions with an answer
        public bool printOnlyIfNotBlank;
    }
}
