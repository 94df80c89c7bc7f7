/*
 * Stores one jury member's vote on the server. It posts the contest, section, work and member ids
 * with the vote to storeVotes, together with the work's Selected value read from its local record.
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
	class ServerSendVotes : ServerConnector
	{
		string m_ws = "/storeVotes";

		public ResponseSendVotes sendVote(string session, Votes vts)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();

			ResponseSendVotes res = null;

			if (session != "") {
				parameters.Add("session", session);
				parameters.Add("contestId", vts.ContestId.ToString());
				parameters.Add("sectionId", vts.SectionId.ToString());
				parameters.Add("workId", vts.WorkId.ToString());
				parameters.Add("memberId", vts.JuryMemberId.ToString());
				// The invariant culture keeps a decimal point regardless of regional settings, so
				// 8.5 is sent as "8.5".
				parameters.Add("vote", vts.Vote.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Attach Select field to the server vote
                Works work = new Works();
                // Loads the local work on every send so its current Selected value goes out with
                // the vote.
                work.get(vts.WorkId);
                parameters.Add("selected", work.Selected.ToString());

				res = (ResponseSendVotes)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseSendVotes));

				if (res != null) {
					CLog.info_log("ServerSendVotes.sendVote - Respuesta: " + res.status.ToString());
				} else {
					CLog.info_log("ServerSendVotes.sendVote - Respuesta: NULL");
				}
			} else {
				CLog.info_log("ServerSendVotes.sendVote - No se ha sesion");
			}
			return res;
		}
	}
}
