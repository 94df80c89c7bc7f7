/*
 * Reply holding a contest's sections as an array of detail entries, plus the session and user id.
 * Each JSON key in DataMember binds to the field below it.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseContestSectionsDetail
    {
        [DataMember(Name = "idSection")]
        public int idSection=-1;

        [DataMember(Name = "sectionName")]
        public string sectionName;

        [DataMember(Name = "description")]
        public string description;

        /// <summary>
        /// Binding follows the Name string, so the field can be renamed but the key must stay
        /// maxImagesPerAutor.
        /// </summary>
        [DataMember(Name = "maxImagesPerAutor")]
        public int maxImagesPerAutor;

        [DataMember(Name = "tipoMedia")]
        public int tipoMedia;
    }

    [DataContract]
    class ResponseContestSections : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "sections")]
        public ResponseContestSectionsDetail[] sections;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
