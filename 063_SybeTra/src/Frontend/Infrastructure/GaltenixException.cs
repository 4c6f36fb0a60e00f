/*
 * Defines an ApplicationException subtype with the three usual constructors: a message, a message
 * with its inner cause, and the serialization constructor that [Serializable] needs to rebuild the
 * exception from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace SybeTra.Frontend.Infrastructure
{
    /// <summary>The application's own exception (Frontend.Infrastructure.GaltenixException) as the proxies raise it.</summary>
    [Serializable]
    public class GaltenixException : ApplicationException
    {
        public GaltenixException(string message) : base(message) { }
        public GaltenixException(string message, Exception inner) : base(message, inner) { }
        protected GaltenixException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
