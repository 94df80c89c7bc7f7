/*
 * Exception with a fixed message asking the user to log in because the session is invalid.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionInvalidSession : Exception
    {
        public ExceptionInvalidSession() : base("Invalid session, please log in.")
        {
        }
    }
}
