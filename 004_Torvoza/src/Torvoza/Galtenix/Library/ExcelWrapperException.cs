using System;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Represents a exception that occurs in the <see cref="ExcelWrapper"/>.
    /// </summary>
    public class ExcelWrapperException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWrapperException"/> class.
        /// </summary>
        /// <param name="message">Error message</param>
        public ExcelWrapperException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWrapperException"/> class.
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="ex">Inner Exception</param>
        public ExcelWrapperException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
