/*
 * Exception whose message puts a fixed note that sending votes failed before the given text.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionErrorSendingVotes : Exception
    {
        public ExceptionErrorSendingVotes(String message) : base("Error sending votes. Message: " + message)
        {
        }
    }
}
