/*
 * Exception type that carries only a message, passed straight to Exception.
 */
using System;

namespace PeltaLio
{
    public class ServerException : Exception
    {
        public ServerException(string message)
            : base(message)
        {
        }
    }
}
