/*
 * Asks the server to clear the stored votes of one section by posting the session and section id
 * to the cleanVotesInSection service through ServerConnector's form-POST helper. It returns the
 * parsed reply, or null.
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
	class ServerCleanVotesInSections : ServerConnector
	{
		string m_ws = "/cleanVotesInSection";

		public ResponseCleanVotesInSection cleanVotesInSections(string session, long sectionId)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseCleanVotesInSection res = null;

			// An empty session skips the request entirely, so the caller gets null just as it
			// would on a network or parse failure.
			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("sectionId", sectionId.ToString());

				res = (ResponseCleanVotesInSection)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseCleanVotesInSection));

				if (res != null) {
					CLog.info_log("ServerCleanVotesInSections.cleanVotesInSections - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerCleanVotesInSections.cleanVotesInSections - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerCleanVotesInSections.cleanVotesInSections - No se ha sesion");
			}
			return res;
		}
	}
}
