/*
 * Exception for a failed prize synchronization; its message ends with the numeric value of the
 * given ResponseStatus, cast to int.
 */
using ZenmeVel.comm.structures;
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionErrorSynchronizingPrizes : Exception
    {
        public ExceptionErrorSynchronizingPrizes(ResponseStatus error) : base("Error sinchronizig prizes, error=" + ((int)error).ToString())
        {
        }
    }
}
