/*
 * Exception raised when occurrence links fit none of the occurrence group types.
 */
using System;

namespace Integration.Components.Grouping
{
    public class OccurrenceGroupUnknownException : Exception
    {
        public OccurrenceGroupUnknownException(string message) : base(message)
        {
        }
    }
}
