/*
 * Login reply: the session and user details, bound by their JSON keys.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    public class ResponseLoginEntity : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "username")]
        public string username;

        [DataMember(Name = "name")]
        public string name;

        /// <summary>
        /// The key here is lowercase iduser, unlike idUser in the other replies.
        /// </summary>
        [DataMember(Name = "iduser")]
        public int iduser = -1;
    }
}
