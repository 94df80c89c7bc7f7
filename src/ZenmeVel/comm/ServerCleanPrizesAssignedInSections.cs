/*
 * Asks the server by POST to remove every prize assigned in one section and returns the parsed
 * reply. It returns null when the session is empty or no reply is obtained. Synchronizer runs it
 * as the first step of a prize upload, raising ExceptionUnableToConnect on null and aborting on
 * any status other than STATUS_OK.
 */
using System.Collections.Generic;


using ZenmeVel.comm;
using ZenmeVel.comm.structures;

using ZenmeVel.db;
using ZenmeVel.control;

namespace ZenmeVel.comm
{
    /// <summary>
    /// Llamada por POST al servidor para eliminar los premios asignados en una sección
    /// </summary>
    class ServerCleanPrizesAssignedInSections : ServerConnector
    {
        private string m_ws = "/removePrizesInSection";
        public ResponseCleanPrizesInSection cleanPrizesInSection(string session, long sectionId)
        {

            // A null reply is returned unchanged; only the status of a non-null reply is logged.
            ResponseCleanPrizesInSection resultWrapper = null;

            Dictionary<string, string> postData = new Dictionary<string, string>();

            if (session != "")
            {

                postData.Add("session", session);
                postData.Add("sectionId", sectionId.ToString());

                resultWrapper = (ResponseCleanPrizesInSection)jsonPostQueryToServer(m_ws, postData, typeof(ResponseCleanPrizesInSection), null);

                if (resultWrapper != null)
                {
                    CLog.info_log("ServerCleanPrizesAssignedInSections.cleanPrizesInSection - Respuesta: " + resultWrapper.status.ToString());
                }
                else
                {
                    CLog.info_log("ServerCleanPrizesAssignedInSections.cleanPrizesInSection - Respuesta: NULL");
                }
            }
            else
            {
                CLog.info_log("ServerCleanPrizesAssignedInSections.cleanPrizesInSection - No se ha sesion");
            }

            return resultWrapper;
        }
    }
}
