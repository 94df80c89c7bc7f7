/*
 * Requests the prizes of a contest by posting the session and contest id to getContestPrizes,
 * parsing the reply into ResponsePrizesInContest.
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
	class ServerGetContestPrizes : ServerConnector
	{
		string m_ws = "/getContestPrizes";

		public ResponsePrizesInContest getContestPrizes(string session, long idContest)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponsePrizesInContest res = null;

			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("idContest", idContest.ToString());

				// A null result does not say why; only a failed request changes this instance's
				// networkStatus, an empty session leaves it as it was.
				res = (ResponsePrizesInContest)jsonPostQueryToServer(m_ws, parameters, typeof(ResponsePrizesInContest));

				if (res != null) {
					CLog.info_log("ServerGetContestPrizes.getContestPrizes - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerGetContestPrizes.getContestPrizes - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerGetContestPrizes.getContestPrizes - No se ha sesion");
			}
			return res;
		}
	}
}
