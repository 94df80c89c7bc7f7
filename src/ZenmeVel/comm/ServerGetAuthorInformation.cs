/*
 * Fetches one author's data by posting the session and author id to the getAuthorInformation
 * service. It returns the parsed ResponseGetAuthorData, or null when the session is empty or the
 * call fails.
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
	class ServerGetAuthorInformation : ServerConnector
	{
		string m_ws = "/getAuthorInformation";

		public ResponseGetAuthorData getAuthorInformation(string session, long authorId)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseGetAuthorData res = null;

			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("authorId", authorId.ToString());

				// jsonPostQueryToServer returns null rather than throwing, so the null branch
				// below covers network and parse errors alike.
				res = (ResponseGetAuthorData)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseGetAuthorData));

				if (res != null) {
					CLog.info_log("ServerGetAuthorInformation.getAuthorInformation - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetAuthorInformation.getAuthorInformation - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetAuthorInformation.getAuthorInformation - No se ha sesion");
			}
			return res;
		}
	}
}
