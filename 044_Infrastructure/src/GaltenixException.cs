/*
 * A serializable exception deriving from ApplicationException; every constructor only forwards its
 * arguments to the matching base constructor and adds no fields.
 */
using System;
using System.Runtime.Serialization;

namespace Infrastructure {
    [Serializable]
    public class GaltenixException : ApplicationException {
        public GaltenixException() {
            
        }

        public GaltenixException(string message) : base(message) {
            
        }

        public GaltenixException(string message, Exception inner) : base(message, inner) {
            
        }

        /// <summary>
        /// Called during deserialization to rebuild the exception from stored data.
        /// </summary>
        protected GaltenixException(SerializationInfo info, StreamingContext context) : base(info, context) {
            
        }
    }
}
