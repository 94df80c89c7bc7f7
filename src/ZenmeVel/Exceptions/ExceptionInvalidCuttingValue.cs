/*
 * Exception with a fixed message about an invalid cutting value that refers the user to technical
 * staff.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionInvalidCuttingValue : Exception
    {
        public ExceptionInvalidCuttingValue() : base("Invalid cutting value, please contact technical department.")
        {
        }
    }
}
