using System;
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;
using Integration.Components.Loading;

namespace Integration.Components
{
	public class PlannedRoomExtId : ConceptAs<Int32>
	{
		/// <summary>
		/// Zero marks the empty room identifier.
		/// </summary>
		public static readonly PlannedRoomExtId Empty = 0;

		/// <summary>
		/// Implicit conversion - this is key to make this ID work.
		/// </summary>
		/// <param name="value">the underlying value</param>
		/// <returns>the Concept</returns>
        public static implicit operator PlannedRoomExtId(Int32 value)
        {
            // Allows plain integers to be assigned where a room identifier is expected.
            return new PlannedRoomExtId{ Value = value };
        }

        /// <summary>
        /// When overriding the equals method we must also override the GetHashCode method
        /// </summary>
        /// <param name="obj">The instance we want to compare for equality</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
			// Only another PlannedRoomExtId can be equal; the cast picks the typed overload.
			return obj is PlannedRoomExtId && Equals((PlannedRoomExtId)obj);
        }

        /// <summary>
        /// GetHashCode method override, because we also overrode the equals method.
        /// </summary>
        /// <returns>A hashcode for this object</returns>
        public override int GetHashCode()
        {
            // Base hash keeps equal values hashing alike, matching Equals.
            return base.GetHashCode();
        }
	}

}
