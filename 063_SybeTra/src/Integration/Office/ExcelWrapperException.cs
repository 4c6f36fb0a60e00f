/*
 * Wraps automation failures in GaltenixException's hierarchy. Each constructor passes its
 * arguments unchanged to the matching base constructor and adds no state of its own.
 */
using System;
using System.Runtime.Serialization;
using SybeTra.Frontend.Infrastructure;

namespace SybeTra.Integration.Office
{
    /// <summary>Raised when excel automation fails.</summary>
    [Serializable]
    public class ExcelWrapperException : GaltenixException
    {
        public ExcelWrapperException(string message) : base(message) { }
        public ExcelWrapperException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// The serialization runtime calls this when rebuilding a serialized instance, so the
        /// Serializable attribute can work.
        /// </summary>
        protected ExcelWrapperException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
