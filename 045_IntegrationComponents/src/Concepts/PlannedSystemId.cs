using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    /// <summary>
    /// Id of a planned system in the loading caches; a plain string converts to it implicitly.
    /// </summary>
    public class PlannedSystemId : ConceptAs<String>, IEquatable<PlannedSystemId>
    {
        public static readonly PlannedSystemId Empty = string.Empty;

        public static implicit operator PlannedSystemId(String value)
        {
            return new PlannedSystemId { Value = value };
        }

        /// <summary>
        /// Text that is empty or not numeric gives 0 (the database id of no room or system).
        /// </summary>
        public static implicit operator int(PlannedSystemId id)
        {
            int result;
            return int.TryParse(id.Value, out result) ? result : 0;
        }

        public static bool operator ==(PlannedSystemId a, PlannedSystemId b)
        {
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }

        public static bool operator !=(PlannedSystemId a, PlannedSystemId b)
        {
            return !(a == b);
        }

        public bool Equals(PlannedSystemId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is PlannedSystemId && Equals((PlannedSystemId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
