using System;
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Domain;

namespace Integration.Components
{
	/// <summary>
	/// This class is a Concept to facilitate ModelledInstance Identification.
	/// This identification is based on unique text label from model modeller.
	/// If the concept has to be used directly, then extra attention needs to be provided.
	/// This class must have default constructor.
	/// </summary>
	public class ModelledInstanceExtId : ConceptAs<string>, IExtId
	{
		/// <summary>
		/// Shared empty identifier, built through the implicit string conversion below, so it wraps
		/// an empty string rather than null.
		/// </summary>
		public readonly static ModelledInstanceExtId Empty = (ModelledInstanceExtId)string.Empty;

		/// <summary>
		/// Determines if this instance is empty.
		/// </summary>
		/// <returns>True if this instance is empty, false otherwise</returns>
		bool IExtId.IsEmpty()
		{
			// The explicit interface member routes callers that hold an IExtId to the concept's
			// own emptiness check.
			return base.IsEmpty();
		}

		/// <summary>
		/// Provides access to the underlying value of the concept.
		/// </summary>
		/// <returns>The underlying value type object</returns>
		string IExtId.Value
		{
			// IExtId callers read the raw text label through this without knowing the concept
			// type.
			get { return base.Value; }
		}

		/// <summary>
		/// Implicit conversion - this is key to make this ID work.
		/// </summary>
		/// <param name="value">the underlying value</param>
		/// <returns>the Concept</returns>
		public static implicit operator ModelledInstanceExtId(string value)
        {
            // Lets a plain string be assigned wherever this identifier is expected; the Empty
            // field depends on it.
            return new ModelledInstanceExtId{Value = value};
        }

        /// <summary>
        /// When overriding the equals method we must also override the GetHashCode method
        /// </summary>
        /// <param name="other">The instance we want to compare for equality</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public override bool Equals(object other)
        {
            // Any other type, including a different concept over the same string, never compares
            // equal.
            var item = other as ModelledInstanceExtId;
            // The cast selects the base comparison of underlying values, so two instances with the
            // same label are equal.
            return item != null && this.Equals((ConceptAs<String>) item);
        }

        /// <summary>
        /// GetHashCode method override, because we also overrode the equals method.
        /// </summary>
        /// <returns>A hashcode for this object</returns>
        public override int GetHashCode()
        {
            // Delegates to the base hash so that equal labels give equal hashes, as the Equals
            // override requires.
            return base.GetHashCode();
        }
	}

}
