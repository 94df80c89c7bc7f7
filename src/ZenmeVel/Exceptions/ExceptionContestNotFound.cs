/*
 * Exception with a fixed message saying the contest was not found in the database.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionContestNotFound : Exception
    {
        public ExceptionContestNotFound() : base("Contest not found in database")
        {
        }
    }
}
