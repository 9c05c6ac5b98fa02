/*
 * Exception type that carries only a message and adds no members.
 */
using System;

namespace SO_ProjectorApiFacade
{
    public class ApiTimeoutException : Exception
    {
        public ApiTimeoutException(string message) : base(message)
        {
        }
    }
}
