/*
 * Reply giving a section's cutting score as a double, so a value like 7.5 keeps its fraction, with
 * session and idUser.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseSectionCuttingScore : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "cuttingScore")]
        public double cuttingScore;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
