/*
 * Exception with a fixed message that the user name or password is wrong.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionLoginIncorrect : Exception
    {
        public ExceptionLoginIncorrect() : base("User or password incorrect")
        {
        }
    }
}
