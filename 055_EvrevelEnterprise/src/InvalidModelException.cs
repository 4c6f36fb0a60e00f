using System;

namespace Evrevel.Enterprise
{
    /// <summary>
    /// Exception thrown if accessing a <see cref="Model" /> that has
    /// been disposed.
    /// </summary>
    public class InvalidModelException : InvalidOperationException
    {
        /// <summary>
        /// Construct related to base methods.
        /// </summary>
        public InvalidModelException(string message) : base(message) { }
    }
}
