/*
 * Requests the jury of a contest by posting the session and contest id to getContestJury, parsing
 * the reply into ResponseJuryInContest.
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
	class ServerGetContestJury : ServerConnector
	{
		string m_ws = "/getContestJury";

		public ResponseJuryInContest getContestJury(string session, long idContest)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseJuryInContest res = null;

			// With an empty session no request is made and null is returned, the same value
			// callers see after a failed call.
			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("idContest", idContest.ToString());

				res = (ResponseJuryInContest)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseJuryInContest));

				if (res != null) {
					CLog.info_log("ServerGetContestJury.getContestJury - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetContestJury.getContestJury - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetContestJury.getContestJury - No se ha sesion");
			}
			return res;
		}
	}
}
