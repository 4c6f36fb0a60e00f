using System;

namespace Integration.Components.Concepts
{
    /// <summary>
    /// Key value of a room, compared without regard to case; the planned and the modelled key of one room compare equal.
    /// </summary>
    public abstract class RoomKey : GenericKey<object>, IEquatable<RoomKey>
    {
        protected const bool CASE_SENSITIVE = false;
        protected RoomKey(object value) : base(value, CASE_SENSITIVE) { }

        public bool Equals(RoomKey other)
        { return base.Equals(other); }

        public override bool Equals(object obj)
        { return obj is RoomKey && Equals((RoomKey) obj); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
