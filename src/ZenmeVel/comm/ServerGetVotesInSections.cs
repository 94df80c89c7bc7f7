/*
 * Retrieves the votes recorded for one section by posting the session and section id to
 * retrieveVotesInSection. It returns ResponseVotesInSections, or null on an empty session or
 * failure.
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
	class ServerGetVotesInSections : ServerConnector
	{
		string m_ws = "/retrieveVotesInSection";

		public ResponseVotesInSections getVotesInSections(string session, long idSection)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseVotesInSections res = null;

			if (session != "") {
				parameters.Add("session", session);
				// The argument is named idSection but travels under the key sectionId.
				parameters.Add("sectionId", idSection.ToString());

				res = (ResponseVotesInSections)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseVotesInSections));

				if (res != null) {
					CLog.info_log("ServerGetWorksInSections.getVotesInSections - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetWorksInSections.getVotesInSections - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetWorksInSections.getVotesInSections - No se ha sesion");
			}
			return res;
		}
	}
}
