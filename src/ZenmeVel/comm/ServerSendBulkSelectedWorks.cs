/*
 * Reports which works of a section are selected. It reads the section's works locally, collects
 * the ids of those with a positive Selected value, and posts them as a JSON array under
 * bulkSelectedWorks to importBulkSelectedWorks with the session and section id.
 */
using System.Collections.Generic;
using System.Web;
using System.Net.Http;

using System.Runtime.Serialization.Json;
using System.Windows.Threading;

using System.Windows;
using ZenmeVel.db;
using ZenmeVel.control;
using ZenmeVel.comm.structures;

using System.Web.Script.Serialization;
using System.Windows.Controls;

namespace ZenmeVel.comm
{
	class ServerSendBulkSelectedWorks : ServerConnector
	{
		string m_ws = "/importBulkSelectedWorks";

        public ResponseSendBulkSelectedWorks sendBulkSelectedWorks(string session, Sections section)
        {
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseSendBulkSelectedWorks res = null;

            List<Works> worksInSection;

            JavaScriptSerializer js = new JavaScriptSerializer();
            List<long> listWorkIds = new List<long>();
            if (session != "")
            {

                parameters.Add("session", session);
                parameters.Add("sectionId", section.SectionId.ToString());

                // Works come unfiltered and sorted by id ascending, so the collected ids are in
                // ascending order too.
                worksInSection = section.getWorksInSection(section.SectionId, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_ID_ASC);

                foreach (Works work in worksInSection)
                {
                    // Any positive Selected value counts as selected.
                    if (work.Selected > 0)
                    {
                        listWorkIds.Add(work.WorkId);
                    }
                }

                // JavaScriptSerializer writes the ids as a JSON array: works 3 and 7 give "[3,7]".
                // With none selected, "[]" is still sent.
                parameters.Add("bulkSelectedWorks", js.Serialize(listWorkIds));

                res = (ResponseSendBulkSelectedWorks)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseSendBulkSelectedWorks));

                if (res != null) {
                    CLog.info_log("ServerSendBulkVotes.sendBulkSelectedWorks - Respuesta: " + res.status.ToString());
                } else {
                    CLog.info_log("ServerSendBulkVotes.sendBulkSelectedWorks - Respuesta: NULL");
                }
            } else {
                CLog.info_log("ServerSendBulkVotes.sendBulkSelectedWorks - No se ha sesion");
            }
			return res;
		}
	}
}
