/*
 * Exception with a fixed message saying the Internet cannot be reached.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionInternetAccess : Exception
    {
        public ExceptionInternetAccess() : base("Can not access to Internet")
        {
        }
    }
}
