/*
 * Defines an InvalidOperationException subtype that carries just a message string.
 */
using System;

namespace Evrevel.Enterprise
{
    public class InvalidModelException : InvalidOperationException
    {
        public InvalidModelException(string message)
            : base(message)
        { }
    }
}
