/*
 * Holds the encounter detail report's data: report-wide settings and one visitStruct per audited
 * visit. Each visit carries identity, billing, time, history, exam and medical decision data, and
 * the nested classes hold the parts of each decision method. Every string, list and nested object
 * starts as "" or empty rather than null, so a visit with nothing loaded can be read without null
 * checks.
 */
using System;
using System.Collections.Generic;
using Mibemex.DataAccess.Provided.Questions;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// Data of the encounter detail report: one entry per audited visit
    /// </summary>
    public class encounterDetailData
    {
        public ReportData reportData = new ReportData();
        /// <summary>
        /// visitStruct is a class, so entries are shared by reference; an entry taken from this
        /// list and changed is changed in the list.
        /// </summary>
        public List<visitStruct> visits = new List<visitStruct>();

        // Show the medical decision in one column per subcategory, with a block per method used
        public bool SplitDecisionSubcategories;
        /// <summary>
        /// These three flags are plain fields; nothing here sets them from the visits.
        /// </summary>
        public bool HasDecisionAMA;
        public bool HasDecisionMarshfield;
        public bool HasDecisionTB;

        /// <summary>
        /// This report carries its own preferences object rather than deriving from BaseReportData.
        /// </summary>
        public ReportPreferences ReportPreferences = new ReportPreferences();

        /// <summary>
        /// One visit's data as the report shows it; most values are already text, apart from the
        /// numbers, fees and visitDate.
        /// </summary>
        public class visitStruct
        {
            public string patientID = "";
            public string patient = "";
            public string gender = "";
            public string dateOfBirth = "";
            public string auditDate = "";
            /// <summary>
            /// visitDate is a DateTime, unlike the text dates above; if it is never set it stays at
            /// DateTime.MinValue.
            /// </summary>
            public DateTime visitDate;
            public string status = "";
            public string provider = "";
            public string specialty = "";
            public string serviceType = "";
            public string requester = "";
            public string reviewer = "";
            public string payor = "";
            /// <summary>
            /// conversionFactorPercentage below is kept on the 0 - 100 scale, not as a fraction.
            /// </summary>
            public string feeSchedule = "";
            // percent member holds 0 - 100
            public double conversionFactorPercentage;

            // Times as invariant number text ("0" for none)
            public string faceToFace = "";
            public string counseling = "";
            public string prolongedFaceToFace = "";
            public string psychotherapyFaceToFace = "";
            public string clinicalStaff = "";
            public string prolongedClinicalStaff = "";

            public string ProviderCode = "";
            public string ReviewerCode = "";
            public string DC = "";
            /// <summary>
            /// RVUs are doubles while the fees are decimal, so fee arithmetic does not pick up
            /// binary rounding.
            /// </summary>
            public double providerRVU;
            public double userRVU;
            public decimal providerFee;
            public decimal userFee;
            public decimal feeDifference;
            public string variance = "";
            public int points;

            // The services keyed by number; key -1 is the historical entry
            public Dictionary<int, LoadVisitData.ProcessedServicesData> services = new Dictionary<int, LoadVisitData.ProcessedServicesData>();
            /// <summary>
            /// Questions and answers paired by index.
            /// </summary>
            public QAStruct IPPEQA = new QAStruct();

            // 0 Marshfield, 1 IPPE, 2 AWV
            public int historyType;
            /// <summary>
            /// historyLevel is text; historyType is the number that says which kind of history this
            /// is.
            /// </summary>
            public string historyLevel = "";
            // Show only the chief complaint of a Marshfield history
            public bool SkipEmptyHistory;
            /// <summary>
            /// All three history list sets are created for every visit whether or not historyType
            /// uses them.
            /// </summary>
            public PFSHStruct PFSHLists = new PFSHStruct();
            public IPPEListsStruct IPPELists = new IPPEListsStruct();
            public AWVListsStruct AWVLists = new AWVListsStruct();

            public string examType = "";
            public string examLevel = "";
            /// <summary>
            /// Exam items as text, one per entry.
            /// </summary>
            public List<string> examList = new List<string>();

            // 1 Marshfield, 2 Trailblazer, 3 AMA
            public int decisionType;
            /// <summary>
            /// decisionTypeText is kept apart from the decisionType number; nothing here keeps the
            /// two in step.
            /// </summary>
            public string decisionTypeText = "";
            public string decisionLevel = "";
            /// <summary>
            /// All three decision blocks exist on every visit; decisionType says which one applies.
            /// </summary>
            public marshfieldStruct marshfield = new marshfieldStruct();
            public TrailblazerStruct trailblazer = new TrailblazerStruct();
            public AMAReportDecision amaDecision = new AMAReportDecision();

            // Encounter notes (RTF)
            public string notes = "";
            public string consultationRequirementsLevel = "";
            public string medicalNecessity = "";
            /// <summary>
            /// Same question and answer pairing as IPPEQA.
            /// </summary>
            public QAStruct medicalNecessityQA = new QAStruct();
            /// <summary>
            /// A flag kept apart from incidentTo below; an empty incidentTo does not clear it.
            /// </summary>
            public bool hasIncidentToRequirements;
            public string incidentTo = "";
            public string teachingPhysicianCode = "";
            public string resident = "";
            public string SplitSharedCode = "";
            public string additionalProvider = "";
            // This visit's other questions by type
            public OtherQuestionSet otherQuestions = new OtherQuestionSet();
        }

        /// <summary>
        /// Questions and their answers, matched by index
        /// </summary>
        public class QAStruct
        {
            /// <summary>
            /// question[i] goes with answer[i], so both lists must grow together and stay the same
            /// length.
            /// </summary>
            public List<string> question = new List<string>();
            public List<string> answer = new List<string>();
        }

        /// <summary>
        /// Shared by the Trailblazer, Marshfield and AMA blocks, each with its own instance.
        /// </summary>
        public class RiskStruct
        {
            public string riskLevel = "";
            public List<string> presentingProblems = new List<string>();
            public List<string> diagnosticProcedures = new List<string>();
            public List<string> managementOptions = new List<string>();
            public List<string> amaRisks = new List<string>();
        }

        /// <summary>
        /// Each problems entry is an array read by position: 0 problem, 1 plausible diagnoses, 2
        /// new or current drugs. The arrays are not length-checked here.
        /// </summary>
        public class TrailblazerStruct
        {
            // Each problem: problem, plausible diagnoses, new or current drugs
            public List<string[]> problems = new List<string[]>();
            /// <summary>
            /// One bool per management option, each false until set.
            /// </summary>
            public TrailblazerManagementStruct TrailblazerManagement = new TrailblazerManagementStruct();
            public TrailblazerDataStruct amountComplexity = new TrailblazerDataStruct();
            public RiskStruct risks = new RiskStruct();
        }

        /// <summary>
        /// Each option is a yes or no flag; more than one can be true.
        /// </summary>
        public class TrailblazerManagementStruct
        {
            public bool openProcedure;
            public bool physicalTherapy;
            public bool closedTreatment;
            public bool IVFluids;
            public bool complexInsulin;
            public bool conservativeMeasures;
            public bool radiationTherapy;
            public bool jointInjection;
            public bool patientEducation;
            public bool admitHospital;
            public bool discussCaseMaganagement_Options;
            public bool other;
        }

        /// <summary>
        /// Counts of reviewed procedures plus yes or no data flags.
        /// </summary>
        public class TrailblazerDataStruct
        {
            public int labProcedures;
            public int radiologyProcedures;
            public int medicalProcedures;
            public int independentVisualizations;
            public bool discussTestResults;
            public bool discussCaseDataReviewed;
            public bool physiologicMonitoring;
            public bool orderNoSummary;
            public bool orderSummary;
        }

        /// <summary>
        /// Marshfield decision parts. riskLevel here is a separate field from risks.riskLevel.
        /// </summary>
        public class marshfieldStruct
        {
            public MarshfieldManagementStruct MarshfieldManagement = new MarshfieldManagementStruct();
            public MarshfieldDataStruct amountComplexity = new MarshfieldDataStruct();
            public RiskStruct risks = new RiskStruct();
            public string riskLevel = "";
        }

        /// <summary>
        /// level text plus a count of problems per category.
        /// </summary>
        public class MarshfieldManagementStruct
        {
            public string level = "";
            public int self;
            public int establishedImproved;
            public int establishedInadequately;
            public int newProblemNoWorkUp;
            public int newProblemAdditionalWorkUp;
        }

        /// <summary>
        /// Data reviewed as yes or no flags, with the level as text.
        /// </summary>
        public class MarshfieldDataStruct
        {
            public string level = "";
            public bool review80000;
            public bool review70000;
            public bool review90000;
            public bool discussion;
            public bool independent;
            public bool decisionOld;
            public bool reviewOld;
        }

        /// <summary>
        /// AMA decision parts. Like marshfieldStruct, it has a riskLevel of its own beside
        /// risks.riskLevel.
        /// </summary>
        public class AMAReportDecision
        {
            public AMAProblemsStruct problems = new AMAProblemsStruct();
            public AMADataStruct data = new AMADataStruct();
            public RiskStruct risks = new RiskStruct();
            public string riskLevel = "";
        }

        /// <summary>
        /// Problem counts; the level and texts are properties so that only the counts tell
        /// whether problems were recorded
        /// </summary>
        public class AMAProblemsStruct
        {
            /// <summary>
            /// The level and each text start as "" through the property initializers; only the int
            /// counts show whether a problem kind was recorded.
            /// </summary>
            public string strLevel { get; set; } = "";
            public int SelfLimited;
            public string SelfLimitedText { get; set; } = "";
            public int StableChronic;
            public string StableChronicText { get; set; } = "";
            public int AcuteUncomplicated;
            public string AcuteUncomplicatedText { get; set; } = "";
            public int StableAcute;
            public string StableAcuteText { get; set; } = "";
            public int AcuteUncomplicatedHospital;
            public string AcuteUncomplicatedHospitalText { get; set; } = "";
            public int ChronicExacerbated;
            public string ChronicExacerbatedText { get; set; } = "";
            public int UndiagnosedNew;
            public string UndiagnosedNewText { get; set; } = "";
            public int AcuteSystemic;
            public string AcuteSystemicText { get; set; } = "";
            public int AcuteComplicated;
            public string AcuteComplicatedText { get; set; } = "";
            public int ChronicSevere;
            public string ChronicSevereText { get; set; } = "";
            public int AcuteThreat;
            public string AcuteThreatText { get; set; } = "";
            public int MultipleMorbidities;
            public string MultipleMorbiditiesText { get; set; } = "";
        }

        /// <summary>
        /// Reviewed data: counts for notes, tests reviewed and tests ordered, flags for the rest,
        /// and a text for each.
        /// </summary>
        public class AMADataStruct
        {
            // null or 0 when no data was reviewed
            public int? level;
            /// <summary>
            /// strLevel is text held apart from the nullable level.
            /// </summary>
            public string strLevel = "";
            public int NoteReview;
            public string NoteReviewText = "";
            public int TestReview;
            public string TestReviewText = "";
            public int TestOrder;
            public string TestOrderText = "";
            public bool Historian;
            public string HistorianText = "";
            public bool Interpretation;
            public string InterpretationText = "";
            public bool Discussion;
            public string DiscussionText = "";
        }

        /// <summary>
        /// Past, family and social history plus HPI and ROS, each with its level text and item
        /// list.
        /// </summary>
        public class PFSHStruct
        {
            public string chronicDiseaseCount = "";
            /// <summary>
            /// Set independently of chiefComplaint below, which can stay "" whatever this flag
            /// says.
            /// </summary>
            public bool chiefComplaintIsDocumented;
            public string chiefComplaint = "";
            public string HPILevel = "";
            public List<string> HPIList = new List<string>();
            public string ROSLevel = "";
            public List<string> ROSList = new List<string>();
            public string PFSHLevel = "";
            public List<string> PastList = new List<string>();
            public List<string> FamilyList = new List<string>();
            public List<string> SocialList = new List<string>();
        }

        /// <summary>
        /// IPPE history items as text lists, one list per section.
        /// </summary>
        public class IPPEListsStruct
        {
            public List<string> HistoryList = new List<string>();
            public List<string> ReviewPotentialRiskFactorsList = new List<string>();
            public List<string> RequiredScreeningList = new List<string>();
            public List<string> ExamComponenetsRequiredList = new List<string>();
            public List<string> EndOfLifePlanningList = new List<string>();
            public List<string> EducationCounselingAndReferralsList = new List<string>();
        }

        /// <summary>
        /// AWV items as text lists, one list per section.
        /// </summary>
        public class AWVListsStruct
        {
            public List<string> HealthRiskAssessmentList = new List<string>();
            public List<string> EstablishMedicalFamilyHistoryList = new List<string>();
            public List<string> PotentialRiskFacorsList = new List<string>();
            public List<string> FunctionalAbilityLevelSafetyList = new List<string>();
            public List<string> AssessmentList = new List<string>();
            public List<string> ProvidersAndSuppliersList = new List<string>();
            public List<string> CognitiveImpairmentList = new List<string>();
            public List<string> CounselBeneficiaryList = new List<string>();
            public List<string> RiskFactorsAndConditionsList = new List<string>();
            public List<string> PersonalizedHealthAdviceList = new List<string>();
        }
    }
}
