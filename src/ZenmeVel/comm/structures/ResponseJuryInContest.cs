/*
 * Reply listing a contest's jury members under the JSON key members, each with an id, a name and
 * an email.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseJuryInContestDetail
    {
        [DataMember(Name = "juryId")]
        public int juryId =-1;

        /// <summary>
        /// Keys name and email fill juryName and juryEmail.
        /// </summary>
        [DataMember(Name = "name")]
        public string juryName;

        [DataMember(Name = "email")]
        public string juryEmail;
    }

    [DataContract]
    class ResponseJuryInContest : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "members")]
        public ResponseJuryInContestDetail[] members;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
