/*
 * Exception that gathers other exceptions in a list so they can be thrown together as one; callers
 * add each with AddException and read them back afterwards.
 */
namespace FlexeraFacade
{
    using System;
    using System.Collections.Generic;

    public class MultipleFlexeraExceptions : Exception
    {
        private List<Exception> m_exceptions = new List<Exception>();

        public MultipleFlexeraExceptions()
        {
        }

        public void AddException(Exception e)
        {
            this.m_exceptions.Add(e);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it alter this exception's
        /// contents.
        /// </summary>
        public List<Exception> GetExceptions() => 
            this.m_exceptions;

        public int NumExceptions()
        {
            int count = this.m_exceptions.Count;
            GC.KeepAlive(this);
            return count;
        }
    }
}
