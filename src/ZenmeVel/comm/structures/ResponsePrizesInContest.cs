/*
 * Reply listing the prizes of a contest under the key prizes, each with id, name, count, type and
 * order, plus session and user id.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponsePrizesInContestDetail
    {
        [DataMember(Name = "prizeId")]
        public int prizeId=-1;

        [DataMember(Name = "name")]
        public string prizeName;

        /// <summary>
        /// Key howmany fills howMany; it, type and order all start at -1 when built with new.
        /// </summary>
        [DataMember(Name = "howmany")]
        public int howMany = -1;

        [DataMember(Name = "type")]
        public int type = -1;

        [DataMember(Name = "order")]
        public int order = -1;
    }

    [DataContract]
    class ResponsePrizesInContest : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "prizes")]
        public ResponsePrizesInContestDetail[] prizes;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
