/*
 * Same pattern as the Excel exception, for Word: the constructors only forward the message, the
 * cause or serialization data to GaltenixException.
 */
using System;
using System.Runtime.Serialization;
using SybeTra.Frontend.Infrastructure;

namespace SybeTra.Integration.Office
{
    /// <summary>Raised when word automation fails.</summary>
    [Serializable]
    public class WordWrapperException : GaltenixException
    {
        public WordWrapperException(string message) : base(message) { }
        /// <summary>
        /// Keeps the triggering exception as the inner exception so its stack trace survives.
        /// </summary>
        public WordWrapperException(string message, Exception ex) : base(message, ex) { }
        protected WordWrapperException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
