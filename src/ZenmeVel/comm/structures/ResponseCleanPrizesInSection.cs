/*
 * Reply to clearing the prizes of a section, carrying session and idUser besides status.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseCleanPrizesInSection : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
