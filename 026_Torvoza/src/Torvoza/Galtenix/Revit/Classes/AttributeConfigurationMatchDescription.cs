/*
 * Holds a source and target string pair and compares by value. Two descriptions are equal when
 * both strings match ordinally, so they can act as dictionary keys or be deduplicated in sets.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public class AttributeConfigurationMatchDescription
    {
        public AttributeConfigurationMatchDescription(string source, string target)
        {
            Source = source;
            Target = target;
        }

        public string Source { get; private set; }

        public string Target { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type check rather than `is` means a derived instance never equals a base
            // one, which keeps equality symmetric.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return this.Equals((AttributeConfigurationMatchDescription)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null strings hash as 0. The source hash is multiplied by 397 and XORed with the
                // target hash, so swapping source and target usually changes the result.
                // `unchecked` lets the multiplication wrap instead of throwing.
                return ((this.Source != null ? this.Source.GetHashCode() : 0) * 397) ^ (this.Target != null ? this.Target.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// When reached from Equals(object), `other` is already known to be non-null and of the
        /// same type.
        /// </summary>
        protected bool Equals(AttributeConfigurationMatchDescription other)
        {
            return string.Equals(this.Source, other.Source) && string.Equals(this.Target, other.Target);
        }
    }
}
