/*
 * Exception for a failed vote synchronization; its message ends with the numeric value of the
 * given ResponseStatus, cast to int.
 */
using ZenmeVel.comm.structures;
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionErrorSynchronizingVotes : Exception
    {
        public ExceptionErrorSynchronizingVotes(ResponseStatus error) : base("Error sinchronizig votes, error=" + ((int)error).ToString())
        {
        }
    }
}
