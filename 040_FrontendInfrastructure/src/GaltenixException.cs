/*
 * Exception for front-end errors, built on GaltenixBaseException. Some overloads fill the message
 * from arguments before passing it on.
 */
namespace Frontend.Infrastructure {
    using System;
    using System.Runtime.Serialization;

    using global::Infrastructure.Exceptions;

    [Serializable]
    public class GaltenixException : GaltenixBaseException {
        public GaltenixException(string message) : base(message) {
        }

        /// <summary>
        /// The args are merged into the message by the base class's SafeFormat before the base
        /// constructor runs. The inner-exception overload below does the same.
        /// </summary>
        public GaltenixException(string message, params object[] args)
            : base(SafeFormat(message, args)) {
        }

        public GaltenixException(string message, Exception inner)
            : base(message, inner) {
        }

        public GaltenixException(string message, Exception inner, params object[] args)
            : base(SafeFormat(message, args), inner) {
        }


        /// <summary>
        /// Serialization needs this constructor to rebuild the exception when it is deserialized.
        /// </summary>
        protected GaltenixException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
