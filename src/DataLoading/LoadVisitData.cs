using System;
using System.Collections.Generic;
using System.Reflection;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// One audited visit
    /// </summary>
    public class LoadVisitData
    {
        public string patientID = "";
        public string patient = "";
        public DateTime visitDate;
        public string serviceType = "";
        public string ProviderCode = "";
        public string ReviewerCode = "";
        public string DC = "";
        public string incidentTo = "";
        public string teachingPhysicianCode = "";
        public string variance = "";
        public double providerRVU;
        public double userRVU;
        public decimal feeDifference;
        public int points;

        // The services keyed by number; key -1 is the historical entry
        public Dictionary<int, ProcessedServicesData> services = new Dictionary<int, ProcessedServicesData>();
        // Encounter notes (RTF)
        public string notes = "";

        public int diagnosisAccurate;
        public int diagnosisInaccurate;
        public int proceduresAccurate;
        public int proceduresInaccurate;
        // percent members hold 0 - 100
        public double diagnosisAccuratePercent;
        public double diagnosisInaccuratePercent;
        public double proceduresAccuratePercent;
        public double proceduresInaccuratePercent;

        // Report column id (see ReportColumns) -> name of the visit value that fills the column
        public Dictionary<string, string> HeaderVariables = new Dictionary<string, string>();

        /// <summary>
        /// Get a visit value as text
        /// </summary>
        /// <param name="name">Name of the value (a field of this class)</param>
        /// <returns>The value's text, "" when there is no such value</returns>
        public string GetHeaderData(string name)
        {
            FieldInfo field = GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            object value = field == null ? null : field.GetValue(this);
            if (value is DateTime)
                return ((DateTime)value).ToShortDateString();
            return value == null ? "" : value.ToString();
        }

        /// <summary>
        /// A service as billed by the provider and as found by the reviewer
        /// </summary>
        public class ProcessedServicesData
        {
            public ServiceCodes Provider = new ServiceCodes();
            public ServiceCodes Reviewer = new ServiceCodes();

            public string GetProcedureText(bool provider)
            {
                return provider ? Provider.procedureText : Reviewer.procedureText;
            }
        }

        /// <summary>
        /// The procedure, diagnoses and modifiers of one side of a service
        /// </summary>
        public class ServiceCodes
        {
            public string procedureText = "";
            public string[] diagnosisText;
            public List<string> modifiers = new List<string>();
        }
    }
}
