/*
 * Sends one prize assignment for a work to the server as a POST and returns the parsed JSON reply.
 * The section, work, prize and contest ids go as decimal strings alongside the session. No request
 * is made when the session is empty. Synchronizer calls this once per prized work, after it has
 * cleared the section's prizes on the server.
 */
using ZenmeVel.comm.structures;
using ZenmeVel.control;
using System.Collections.Generic;

namespace ZenmeVel.comm
{
    /// <summary>
    /// Llamada por POST al servidor para asignar un premio a una obra
    /// </summary>
    class ServerAssignPrizeToWork : ServerConnector
    {
        /// <summary>
        /// Relative endpoint path handed to jsonPostQueryToServer together with the form fields.
        /// </summary>
        private string m_ws = "/assignPrizeToWork";
        public ResponseAssignPrizeToWork assignPrizeToWork(string session, long sectionId, long workId, long prizeId, long contestId)
        {

            // Stays null when the session is empty or the connector gives no reply; Synchronizer
            // treats a null result as a connection failure.
            ResponseAssignPrizeToWork resultWrapper = null;

            Dictionary<string, string> postData = new Dictionary<string, string>();

            if (session != "")
            {

                postData.Add("session", session);
                postData.Add("workId", workId.ToString());
                postData.Add("prizeId", prizeId.ToString());
                postData.Add("sectionId", sectionId.ToString());
                postData.Add("contestId", contestId.ToString());

                resultWrapper = (ResponseAssignPrizeToWork)jsonPostQueryToServer(m_ws, postData, typeof(ResponseAssignPrizeToWork), null);

                if (resultWrapper != null)
                {
                    CLog.info_log("ServerAssignPrizeToWork.assignPrizeToWork - Respuesta: " + resultWrapper.status.ToString());
                }
                else
                {
                    CLog.info_log("ServerAssignPrizeToWork.assignPrizeToWork - Respuesta: NULL");
                }
            }
            else
            {
                CLog.info_log("ServerAssignPrizeToWork.assignPrizeToWork - No se ha sesion");
            }

            return resultWrapper;
        }
    }
}
