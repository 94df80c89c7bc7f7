/*
 * Reply to clearing the votes of a section, with session, idUser and status.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseCleanVotesInSection : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
