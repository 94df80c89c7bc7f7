/*
 * Reply listing entries under the key works, each linking a work id to a section id and a contest
 * id, plus session and user id.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseWorksInSectionsDetail
    {
        /// <summary>
        /// Only idSection starts at -1; idWork and idContest start at 0.
        /// </summary>
        [DataMember(Name = "idSection")]
        public long idSection=-1;

        [DataMember(Name = "idWork")]
        public long idWork;

        [DataMember(Name = "idContest")]
        public long idContest;
    }

    [DataContract]
    class ResponseWorksInSections : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "works")]
        public ResponseWorksInSectionsDetail[] works;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
