/*
 * Exception thrown when occurrences fit none of the room group variants.
 */
using System;

namespace Integration.Components.Grouping
{
    public class RoomGroupUnknownException : Exception
    {
        public RoomGroupUnknownException(string message) : base(message) { }
    }
}
