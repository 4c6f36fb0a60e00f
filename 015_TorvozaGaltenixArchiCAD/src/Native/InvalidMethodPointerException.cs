/*
 * Defines an ApplicationException type that carries a message and, optionally, the exception that
 * caused it; both go unchanged to the base constructor.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD.Native
{
    public class InvalidMethodPointerException : ApplicationException
    {
        public InvalidMethodPointerException(string msg)
            : base(msg)
        {
        }

        public InvalidMethodPointerException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }
}
