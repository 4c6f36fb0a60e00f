using System;
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;
using Integration.Components.Loading;

namespace Integration.Components
{
	/// <summary>
	/// This class is a Concept to facilitate PlannedOccurrence Identification.
	/// This identification is based on internal code from Building Model Designer.
	/// If the concept has to be used directly, then extra attention needs to be provided.
	/// This class must have default constructor.
	/// </summary>
	public class PlannedOccurrenceExtId : ConceptAs<String>, IExtId
	{
		/// <summary>
		/// Empty identifier wrapping an empty string through the implicit conversion.
		/// </summary>
		public static readonly PlannedOccurrenceExtId Empty = (PlannedOccurrenceExtId)string.Empty;

		/// <summary>
		/// Determines if this instance is empty.
		/// </summary>
		/// <returns>True if this instance is empty, false otherwise</returns>
		bool IExtId.IsEmpty()
		{
			// Routes callers that hold an IExtId to the concept's emptiness check.
			return base.IsEmpty();
		}

		/// <summary>
		/// Provides access to the underlying value of the concept.
		/// </summary>
		/// <returns>The underlying value type object</returns>
		string IExtId.Value
		{
			// IExtId callers read the raw code string through this.
			get { return base.Value; }
		}

		/// <summary>
		/// Implicit conversion - this is key to make this ID work.
		/// </summary>
		/// <param name="value">the underlying value</param>
		/// <returns>the Concept</returns>
        public static implicit operator PlannedOccurrenceExtId(String value)
        {
            // Allows plain strings to be assigned where an occurrence identifier is expected;
            // Empty depends on it.
            return new PlannedOccurrenceExtId{ Value = value };
        }

        /// <summary>
        /// When overriding the equals method we must also override the GetHashCode method
        /// </summary>
        /// <param name="obj">The instance we want to compare for equality</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Any other type, including another string concept, never compares equal.
            var item = obj as PlannedOccurrenceExtId;
            // The cast selects the base value comparison, so identical codes are equal.
            return item != null && this.Equals((ConceptAs<String>) item);
        }

        /// <summary>
        /// GetHashCode method override, because we also overrode the equals method.
        /// </summary>
        /// <returns>A hashcode for this object</returns>
        public override int GetHashCode()
        {
            // Base hash keeps equal codes hashing alike, matching Equals.
            return base.GetHashCode();
        }
	}

}
