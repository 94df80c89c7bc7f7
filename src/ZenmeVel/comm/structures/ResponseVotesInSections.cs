/*
 * Reply listing votes under the key votes, each tying a jury member id and a work id to a double
 * score.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseVotesInSectionsDetail
    {
        /// <summary>
        /// JSON keys idjuradovotante, voto and idobra fill juryMemberId, vote and workId.
        /// </summary>
        [DataMember(Name = "idjuradovotante")]
        public long juryMemberId;

        [DataMember(Name = "voto")]
        public double vote;

        [DataMember(Name = "idobra")]
        public long workId=-1;
    }

    [DataContract]
    class ResponseVotesInSections : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "votes")]
        public ResponseVotesInSectionsDetail[] votes;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
