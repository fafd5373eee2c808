using System.Collections.Generic;
using System.Linq;

namespace Mibemex.DataAccess.Provided.Questions
{
    /// <summary>
    /// A visit's other questions by type, and the header names of the question types
    /// </summary>
    public class OtherQuestionSet
    {
        // header text of each question type
        private static readonly Dictionary<OtherQuestionTypes, string> Names = new Dictionary<OtherQuestionTypes, string>
        {
            { OtherQuestionTypes.ConsultRequirementsQuestions, "Consult Requirements Questions" },
            { OtherQuestionTypes.IncidentTo, "Incident to Requirements Questions" },
            { OtherQuestionTypes.TeachingPhysician, "Teaching Physician Questions" },
            { OtherQuestionTypes.SharedSplitQuestions, "Split/Shared Questions" },
            { OtherQuestionTypes.NCD, "NCD Questions" },
            { OtherQuestionTypes.IPPE, "IPPE Questions" },
            { OtherQuestionTypes.LCD, "LCD Questions" },
            { OtherQuestionTypes.OfficeOutpatient, "Office/Outpatient Questions" },
            { OtherQuestionTypes.LoCTypeRequested, "Level of Care Type Requested Questions" },
            { OtherQuestionTypes.ChronicCareManagement, "Chronic Care Management Questions" },
            { OtherQuestionTypes.TransitionalCareManagement, "Transitional Care Management Questions" },
            { OtherQuestionTypes.AdvanceCarePlanning, "Advance Care Planning Questions" },
            { OtherQuestionTypes.CriticalCare, "Critical Care Questions" },
            { OtherQuestionTypes.ProlongedServices, "Prolonged Services Questions" },
            { OtherQuestionTypes.Telehealth, "Telehealth Questions" },
            { OtherQuestionTypes.ObservationCare, "Observation Care Questions" },
            { OtherQuestionTypes.Psychotherapy, "Psychotherapy Questions" },
            { OtherQuestionTypes.MedicalNecessity, "Medical Necessity Questions" },
            { OtherQuestionTypes.Eligibility, "Eligibility Questions" },
            { OtherQuestionTypes.AnnualWellnessVisit, "Annual Wellness Visit Questions" }
        };

        // the question types whose name a report has already placed
        private static readonly HashSet<OtherQuestionTypes> NamesRetrieved = new HashSet<OtherQuestionTypes>();

        // this visit's questions by (int)type
        private readonly Dictionary<int, OtherQuestionData> Questions = new Dictionary<int, OtherQuestionData>();

        // the keys of the questions already written
        private readonly HashSet<int> QuestionsRetrieved = new HashSet<int>();

        /// <summary>
        /// Mark a question type as named, so that it is not among the remaining types
        /// </summary>
        public static void FlagNameRetrieved(OtherQuestionTypes type)
        {
            NamesRetrieved.Add(type);
        }

        /// <summary>
        /// Get the header text of a question type and mark the type as named
        /// </summary>
        public static string GetName(OtherQuestionTypes type)
        {
            FlagNameRetrieved(type);
            return Names[type];
        }

        /// <summary>
        /// The question types not yet named, in ascending order
        /// </summary>
        /// <returns>Key (int)type, Value the type's header text</returns>
        public static IEnumerable<KeyValuePair<int, string>> GetRemainingTypes()
        {
            return Names.Where(n => !NamesRetrieved.Contains(n.Key))
                .OrderBy(n => (int)n.Key)
                .Select(n => new KeyValuePair<int, string>((int)n.Key, n.Value));
        }

        /// <summary>
        /// Add a question to the visit, under its QuestionType
        /// </summary>
        public void Add(OtherQuestionData question)
        {
            Questions[question.QuestionType] = question;
        }

        /// <summary>
        /// The visit's question of a type, null when it has none
        /// </summary>
        public OtherQuestionData GetQuestions(int type)
        {
            Questions.TryGetValue(type, out OtherQuestionData question);
            return question;
        }

        public OtherQuestionData GetQuestions(OtherQuestionTypes type)
        {
            return GetQuestions((int)type);
        }

        /// <summary>
        /// Mark the visit's question of a type as written
        /// </summary>
        public void FlagQuestionRetrieved(int type)
        {
            QuestionsRetrieved.Add(type);
        }

        /// <summary>
        /// The visit's questions not yet marked as written, by (int)type
        /// </summary>
        public Dictionary<int, OtherQuestionData> GetRemainingQuestionDict()
        {
            return Questions.Where(q => !QuestionsRetrieved.Contains(q.Key)).ToDictionary(q => q.Key, q => q.Value);
        }
    }
}
