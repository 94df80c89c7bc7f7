/*
 * Updates a section's cutting score on the server by posting the session, section id and score to
 * updateCuttingScore. It returns ResponseUpdateCuttingScore, or null on an empty session or a
 * failed call.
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

using System.Globalization;

namespace ZenmeVel.comm
{
	class ServerSendCuttingScore : ServerConnector
	{
		string m_ws = "/updateCuttingScore";

		public ResponseUpdateCuttingScore sendCuttingScore(string session, long sectionId, double cuttingScore)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseUpdateCuttingScore res = null;

			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("sectionId", sectionId.ToString());
				// The invariant culture keeps a decimal point: 7.5 becomes "7.5", not "7,5" as it
				// would under a culture that uses a comma.
				parameters.Add("cuttingScore", cuttingScore.ToString(System.Globalization.CultureInfo.InvariantCulture));

				res = (ResponseUpdateCuttingScore)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseUpdateCuttingScore));

				if (res != null) {
					CLog.info_log("ServerSendCuttingScore.sendCuttingScore - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerSendCuttingScore.sendCuttingScore - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerSendCuttingScore.sendCuttingScore - No se ha sesion");
			}
			return res;
		}
	}
}
