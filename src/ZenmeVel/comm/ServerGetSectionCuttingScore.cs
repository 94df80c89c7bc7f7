/*
 * Reads a section's cutting score by posting the session and section id to getCuttingScore. It
 * returns the parsed ResponseSectionCuttingScore, or null on an empty session or a failed call.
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
	class ServerGetSectionCuttingScore : ServerConnector
	{
		string m_ws = "/getCuttingScore";

		public ResponseSectionCuttingScore getCuttingScore(string session, long sectionId)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseSectionCuttingScore res = null;

			if (session != "") {
				parameters.Add("session", session);
                // The id is formatted with the invariant culture, so the text does not depend on
                // the machine's regional settings.
                parameters.Add("sectionId", sectionId.ToString(System.Globalization.CultureInfo.InvariantCulture));

				res = (ResponseSectionCuttingScore)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseSectionCuttingScore));

				if (res != null) {
					CLog.info_log("ServerGetSectionCuttingScore.getCuttingScore - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetSectionCuttingScore.getCuttingScore - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetSectionCuttingScore.getCuttingScore - No se ha sesion");
			}
			return res;
		}
	}
}
