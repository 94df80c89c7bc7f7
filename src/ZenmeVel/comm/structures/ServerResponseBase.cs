/*
 * Status field inherited by each reply type, initialised to STATUS_KO (-1); STATUS_OK is 0.
 */
using System.Runtime.Serialization;

namespace ZenmeVel.comm.structures
{
    public enum ResponseStatus
    {
        STATUS_OK=0,
        STATUS_KO=-1
    }

    [DataContract]
    public class ServerResponseBase
    {
        [DataMember (Name="status")]
        public ResponseStatus status = ResponseStatus.STATUS_KO;
    }
}
