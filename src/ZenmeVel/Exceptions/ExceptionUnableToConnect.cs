/*
 * Exception with a fixed message that the server cannot be reached.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionUnableToConnect : Exception
    {
        public ExceptionUnableToConnect() : base("Can not connect to server.")
        {
        }
    }
}
