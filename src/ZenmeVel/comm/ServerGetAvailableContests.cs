/*
 * Queries /getContestsInVotingPhase with the session as its only parameter. It returns the parsed
 * ResponseAvailableContests, or null when the session is empty or the helper yields nothing.
 */
using ZenmeVel.comm.structures;
using ZenmeVel.control;
using System.Collections.Generic;

namespace ZenmeVel.comm
{
    class ServerGetAvailableContests : ServerConnector
    {
        private string m_ws = "/getContestsInVotingPhase";

        public ResponseAvailableContests getContestInVotingPhase(string session)
        {
            Dictionary<string, string> cgi_params = new Dictionary<string, string>();
            ResponseAvailableContests response = null;

            // Only the empty string is turned away, and then null is returned without a request. A
            // null session still passes this comparison.
            if (session != "")
            {
                cgi_params.Add("session", session);

                // The inherited helper gets the endpoint path, the parameters and the expected
                // type, and its object result is cast back to the response type.
                response = (ResponseAvailableContests)jsonPostQueryToServer(m_ws, cgi_params, typeof(ResponseAvailableContests));
                if (response != null)
                {
                    CLog.info_log("ServerGetAvailableContests.ResponseAvailableContests - Respuesta: " + response.status.ToString());
                }
                else
                {
                    CLog.info_log("ServerGetAvailableContests.ResponseAvailableContests - Respuesta: NULL");
                }
            }
            else
            {
                CLog.info_log("ServerGetAvailableContests.ResponseAvailableContests - No se ha sesion");
            }
            return response;
        }
    }
}
