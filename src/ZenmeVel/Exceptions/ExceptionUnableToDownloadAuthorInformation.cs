/*
 * Exception with a fixed message that author information could not be downloaded.
 */
using System;

namespace ZenmeVel.Exceptions
{
    class ExceptionUnableToDownloadAuthorInformation : Exception
    {
        public ExceptionUnableToDownloadAuthorInformation() : base("Unable to download author information")
        {
        }
    }
}
