using System.Collections.Generic;

namespace ReportsGenerator.DataLoading
{
    /// <summary>
    /// The offices of a report with their providers and visits
    /// </summary>
    public class OfficeInformation
    {
        public Dictionary<string, officeData> dictOffices = new Dictionary<string, officeData>();
        public string reviewer = "";

        public class officeData
        {
            public string id = "";
            public string name = "";
            public List<ProviderClassVisits> providerVisitList = new List<ProviderClassVisits>();
        }

        /// <summary>
        /// A provider's visits; each report derives its own totals class from it
        /// </summary>
        public class ProviderClassVisits
        {
            public List<LoadVisitData> visitList = new List<LoadVisitData>();
        }
    }
}
