/*
 * Reply describing a single work under the key work, plus session and user id. Detail fields are
 * bound from the JSON keys named in DataMember, with ids, the other numeric fields and the
 * insertion time read as long.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseWorksInformationDetail
    {
        /// <summary>
        /// idWork starts at -1 and the text fields at "" when the object is built with new.
        /// </summary>
        [DataMember(Name = "idWork")]
        public long idWork=-1;

        [DataMember(Name = "title")]
        public string title = "";

        [DataMember(Name = "url")]
        public string url = "";

        [DataMember(Name = "idAutor")]
        public long idAutor;

        [DataMember(Name = "media")]
        public long media;

        [DataMember(Name = "selected")]
        public long selected;

        [DataMember(Name = "hd")]
        public long hd;

        /// <summary>
        /// Keys additional_field_1 to 3 fill campo_adicional_1 to 3.
        /// </summary>
        [DataMember(Name = "additional_field_1")]
        public string campo_adicional_1 = "";

        [DataMember(Name = "additional_field_2")]
        public string campo_adicional_2 = "";

        [DataMember(Name = "additional_field_3")]
        public string campo_adicional_3 = "";

        [DataMember(Name = "insertionTime")]
        public long insertionTime;
    }

    [DataContract]
    class ResponseWorkInformation : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "work")]
        public ResponseWorksInformationDetail work;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
