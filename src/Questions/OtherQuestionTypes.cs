namespace Mibemex.DataAccess.Provided.Questions
{
    /// <summary>
    /// The kinds of other questions asked of a visit; the value is the question type's key
    /// </summary>
    public enum OtherQuestionTypes
    {
        ConsultRequirementsQuestions = 1,
        IncidentTo = 2,
        TeachingPhysician = 3,
        SharedSplitQuestions = 4,
        NCD = 5,
        IPPE = 6,
        LCD = 7,
        OfficeOutpatient = 8,
        LoCTypeRequested = 9,
        ChronicCareManagement = 10,
        TransitionalCareManagement = 11,
        AdvanceCarePlanning = 12,
        CriticalCare = 13,
        ProlongedServices = 14,
        Telehealth = 15,
        ObservationCare = 16,
        Psychotherapy = 17,

        // Shown in their own columns of the encounter detail report, never as other questions
        MedicalNecessity = 35,
        Eligibility = 36,
        AnnualWellnessVisit = 37
    }
}
