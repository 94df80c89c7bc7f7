/*
 * Reply carrying one author's record, held in authorInformation under the JSON key author,
 * together with the session and user id.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseGetAuthorDataDetail
    {
        /// <summary>
        /// id starts at -1 when constructed with new; the remaining text fields of the record start
        /// null.
        /// </summary>
        [DataMember(Name = "id")]
        public int id=-1;

        [DataMember(Name = "name")]
        public string name;
        
        [DataMember(Name = "surname")]
        public string surname;
        
        [DataMember(Name = "address")]
        public string address;
        
        [DataMember(Name = "loc")]
        public string loc;
        
        [DataMember(Name = "zipCode")]
        public string zipCode;
        
        [DataMember(Name = "state")]
        public string state;

        [DataMember(Name = "country")]
        public string country;
    }

    [DataContract]
    class ResponseGetAuthorData : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        /// <summary>
        /// The field name differs from the key author, and the Name string is what binding matches.
        /// </summary>
        [DataMember(Name = "author")]
        public ResponseGetAuthorDataDetail authorInformation;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
