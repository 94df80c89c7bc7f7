/*
 * Lists the works of a section by posting the session, contest id and section id to
 * getSectionWorks. The reply is parsed into ResponseWorksInSections; the result is null on an
 * empty session or failure.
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

namespace ZenmeVel.comm
{
	class ServerGetWorksInSections : ServerConnector
	{
		string m_ws = "/getSectionWorks";

		public ResponseWorksInSections getWorksInSections(string session, long idContest, long idSection)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseWorksInSections res = null;

			// Both ids are sent together; without a session nothing is posted and null is
			// returned.
			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("idContest", idContest.ToString());
				parameters.Add("idSection", idSection.ToString());

				res = (ResponseWorksInSections)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseWorksInSections));

				if (res != null) {
					CLog.info_log("ServerGetWorksInSections.getContestSections - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetWorksInSections.getContestSections - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetWorksInSections.getContestSections - No se ha sesion");
			}
			return res;
		}
	}
}
