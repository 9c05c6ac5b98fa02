/*
 * Keeps only a wrapped exception's message; a null cause gives empty text.
 */
using System;

namespace SO_CardControl
{
    public class SerialComException : Exception
    {
        public SerialComException(Exception e) : base(e == null ? "" : e.Message)
        {
        }
    }
}
