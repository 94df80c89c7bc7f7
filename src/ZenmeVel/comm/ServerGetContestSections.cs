/*
 * Fetches the sections of one contest from /getContestSections, sending the session and the
 * contest id. It returns the parsed ResponseContestSections or null.
 */
using ZenmeVel.comm.structures;
using ZenmeVel.control;
using System.Collections.Generic;

namespace ZenmeVel.comm
{
    class ServerGetContestSections : ServerConnector
    {
        private string m_ws = "/getContestSections";

        public ResponseContestSections getContestSections(string session, long idContest)
        {
            Dictionary<string, string> cgi_params = new Dictionary<string, string>();
            ResponseContestSections response = null;

            // An empty session skips the request and returns null; a null one passes this
            // comparison.
            if(session!="")
            {
                cgi_params.Add("session", session);
                // Form parameters are strings, so the long id is sent as its decimal text; for
                // example, 42 becomes "42".
                cgi_params.Add("idContest", idContest.ToString());

                response = (ResponseContestSections)jsonPostQueryToServer(m_ws, cgi_params, typeof(ResponseContestSections));
                if (response != null)
                {
                    CLog.info_log("ServerGetContestSections.ResponseAvailableContests - Respuesta: " + response.status.ToString());
                }
                else
                {
                    CLog.info_log("ServerGetContestSections.ResponseAvailableContests - Respuesta: NULL");
                }
            }
            else
            {
                CLog.info_log("ServerGetContestSections.ResponseAvailableContests - No se ha sesion");
            }
            return response;
        }
    }
}
