/*
 * Exception with a fixed message reporting a failure to connect to the database.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionErrorConnectingToDB : Exception
    {
        public ExceptionErrorConnectingToDB() : base("Error connecting to database.")
        {
        }
    }
}
