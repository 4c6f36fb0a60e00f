using System;
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;
using Integration.Components.Loading;

namespace Integration.Components
{
	public class ModelledRoomExtId : ConceptAs<String>
	{
		/// <summary>
		/// Empty identifier wrapping an empty string through the implicit conversion.
		/// </summary>
		public static readonly ModelledRoomExtId Empty = (ModelledRoomExtId)string.Empty;

		/// <summary>
		/// Implicit conversion - this is key to make this ID work.
		/// </summary>
		/// <param name="value">the underlying value</param>
		/// <returns>the Concept</returns>
        public static implicit operator ModelledRoomExtId(String value)
        {
            // Allows plain strings to be assigned where a room identifier is expected.
            return new ModelledRoomExtId{ Value = value };
        }

        /// <summary>
        /// When overriding the equals method we must also override the GetHashCode method
        /// </summary>
        /// <param name="other">The instance we want to compare for equality</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public override bool Equals(object other)
        {
            // Only another ModelledRoomExtId can be equal; the cast selects the typed Equals
            // overload.
            return other is ModelledRoomExtId && Equals((ModelledRoomExtId)other);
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
