/*
 * Exception type with no message or data beyond the base Exception.
 */
using System;

namespace RalriBex.Vr.Exceptions
{
    public class NotEnoughMemoryException : Exception
    {
        public NotEnoughMemoryException()
            : base()
        {
        }
    }
}
