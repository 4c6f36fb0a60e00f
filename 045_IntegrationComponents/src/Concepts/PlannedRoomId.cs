using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    /// <summary>
    /// Id of a planned room in the loading caches; a plain string converts to it implicitly.
    /// </summary>
    public class PlannedRoomId : ConceptAs<String>, IEquatable<PlannedRoomId>
    {
        public static readonly PlannedRoomId Empty = string.Empty;

        public static implicit operator PlannedRoomId(String value)
        {
            return new PlannedRoomId { Value = value };
        }

        /// <summary>
        /// Text that is empty or not numeric gives 0 (the database id of no room or system).
        /// </summary>
        public static implicit operator int(PlannedRoomId id)
        {
            int result;
            return int.TryParse(id.Value, out result) ? result : 0;
        }

        public static bool operator ==(PlannedRoomId a, PlannedRoomId b)
        {
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }

        public static bool operator !=(PlannedRoomId a, PlannedRoomId b)
        {
            return !(a == b);
        }

        public bool Equals(PlannedRoomId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is PlannedRoomId && Equals((PlannedRoomId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
