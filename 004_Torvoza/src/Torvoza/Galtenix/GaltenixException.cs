/*
 * Application exception for Galtenix errors, such as missing FF&E priorities, with the standard
 * constructors; the protected one lets serialization rebuild it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Torvoza.Galtenix
{
    [Serializable]
    public class GaltenixException : ApplicationException
    {
        public GaltenixException()
        {
        }

        public GaltenixException(string message)
            : base(message)
        {
        }

        public GaltenixException(string message, Exception inner)
            : base(message, inner)
        {
        }
        protected GaltenixException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
