/*
 * Posts usr and pwd to /loginEntidad and returns the parsed ResponseLoginEntity. It returns null
 * when either credential is empty or no reply was parsed.
 */
using ZenmeVel.control;
using ZenmeVel.comm.structures;
using System.Collections.Generic;

namespace ZenmeVel.comm
{
    class ServerLogin : ServerConnector
    {
        private string m_ws = "/loginEntidad";

        public ResponseLoginEntity login(string username, string password)
        {
            Dictionary<string, string> cgi_params = new Dictionary<string, string>();
            ResponseLoginEntity response = null;

            // Both values must be non-empty; if either is "", nothing is sent. Null values pass
            // this comparison.
            if (username != "" && password != "")
            {
                cgi_params.Add("usr", username);
                cgi_params.Add("pwd", password);

                response = (ResponseLoginEntity)jsonPostQueryToServer(m_ws, cgi_params, typeof(ResponseLoginEntity));
                if (response != null)
                {
                    // Only the status is logged, not the credentials or the returned session.
                    CLog.info_log("ResponseLoginEntity.login - Respuesta: " + response.status.ToString());
                }
                else
                {
                    CLog.info_log("ResponseLoginEntity.login - Respuesta: NULL");
                }
            }
            else
            {
                CLog.info_log("ResponseLoginEntity.login - No se ha facilitado usuario y password");
            }
            return response;
        }
    }
}
