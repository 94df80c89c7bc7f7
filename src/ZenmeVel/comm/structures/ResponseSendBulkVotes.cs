/*
 * Reply to sending votes in bulk, with status, an errorMessage text, the session and idUser.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    public class ResponseSendBulkVotes : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "errorMessage")]
        public string errorMessage;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
