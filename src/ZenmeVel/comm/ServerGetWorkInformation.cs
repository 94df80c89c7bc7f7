/*
 * Fetches the details of one work by posting the session and work id to getWorkInformation. It
 * returns ResponseWorkInformation, or null on an empty session or failure.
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
	class ServerGetWorkInformation : ServerConnector
	{
		string m_ws = "/getWorkInformation";

		public ResponseWorkInformation getWorkInformation(string session, long idWork)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseWorkInformation res = null;

			if (session != "") {
				parameters.Add("session", session);
				// jsonPostQueryToServer URL-encodes this value along with the session when
				// building the form body.
				parameters.Add("idWork", idWork.ToString());

				res = (ResponseWorkInformation)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseWorkInformation));

				if (res != null) {
					CLog.info_log("ServerGetWorkInformation.getWorkInformation - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetWorkInformation.getWorkInformation - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetWorkInformation.getWorkInformation - No se ha sesion");
			}
			return res;
		}
	}
}
