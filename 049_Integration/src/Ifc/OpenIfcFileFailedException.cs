/*
 * A serializable exception type derived from the project's base exception, offering the empty,
 * message-only and message-plus-inner-exception constructors.
 */
using System;
using Infrastructure.Exceptions;

namespace Integration.Ifc
{
    [Serializable]
    public class OpenIfcFileFailedException : GaltenixBaseException
    {
        public OpenIfcFileFailedException()
        { }

        public OpenIfcFileFailedException(string message)
            : base(message)
        { }

        public OpenIfcFileFailedException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
