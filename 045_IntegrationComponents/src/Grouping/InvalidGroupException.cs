/*
 * Thrown when a group is built from instances that don't fit its kind.
 */
using System;

namespace Integration.Components.Grouping
{
    public class InvalidGroupException : Exception
    {
        public InvalidGroupException(string message)
            : base(message)
        {
        }
    }
}
