/*
 * Reply listing contests. Each entry's fields are bound from the JSON keys given in the DataMember
 * names, and the outer object adds the session, the user id and the inherited status.
 */
using System.Runtime.Serialization;


namespace ZenmeVel.comm.structures
{
    [DataContract]
    class ResponseAvailableContestDetail
    {
        /// <summary>
        /// Bound from the JSON key idConcurso; nombre below likewise fills name.
        /// </summary>
        [DataMember(Name = "idConcurso")]
        public int idContest=-1;

        [DataMember(Name = "nombre")]
        public string name;

        [DataMember(Name = "esHD")]
        public int esHD;

        [DataMember(Name = "votingCollections")]
        public int votingCollections;

        /// <summary>
        /// The three extra titles and voting_scheme start as "" rather than null when the object is
        /// built with new.
        /// </summary>
        [DataMember(Name = "titulo_campo_adicional_1")]
        public string titulo_campo_adicional_1 = "";

        [DataMember(Name = "titulo_campo_adicional_2")]
        public string titulo_campo_adicional_2 = "";

        [DataMember(Name = "titulo_campo_adicional_3")]
        public string titulo_campo_adicional_3 = "";

        [DataMember(Name = "voting_scheme")]
        public string voting_scheme = "";
    }

    [DataContract]
    class ResponseAvailableContests : ServerResponseBase
    {
        [DataMember(Name = "session")]
        public string session;

        [DataMember(Name = "contests")]
        public ResponseAvailableContestDetail[] contests;

        [DataMember(Name = "idUser")]
        public int idUser = -1;
    }
}
