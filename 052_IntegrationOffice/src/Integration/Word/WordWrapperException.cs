/*
 * Exception for failures in the Word wrapper. It takes a message with or without an inner
 * exception and has the protected constructor that serialization needs.
 */
using System;
using System.Runtime.Serialization;
using Frontend.Infrastructure;

namespace Integration.Word
{
    [Serializable]
    public class WordWrapperException : GaltenixException
    {
        public WordWrapperException(string message) : base(message)
        {
        }

        public WordWrapperException(string message, Exception ex) : base(message, ex)
        {
        }

        protected WordWrapperException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
