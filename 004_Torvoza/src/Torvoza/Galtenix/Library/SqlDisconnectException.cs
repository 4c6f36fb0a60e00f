using System;
using System.Runtime.Serialization;

namespace Torvoza.Galtenix.Library
{
    using Frontend.Infrastructure;

    /// <summary>
    /// The sql disconnect exception.
    /// </summary>
    [Serializable]
    public class SqlDisconnectException : GaltenixException
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDisconnectException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        public SqlDisconnectException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDisconnectException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected SqlDisconnectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
