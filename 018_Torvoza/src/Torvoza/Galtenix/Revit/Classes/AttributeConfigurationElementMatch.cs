/*
 * Pairs a source and a target persisted attribute configuration element and gives each side a
 * display label, taking the external definition's label when there is one and the Galtenix
 * definition's label otherwise. The second class holds a source/target label pair with value
 * equality, so two pairs holding the same strings count as one key in a dictionary or hash set.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class AttributeConfigurationElementMatch
    {

        public AttributeConfigurationElementMatch(
            IAttributeConfigurationElementPersisted sourceElement, IAttributeConfigurationElementPersisted targetElement)
        {
            SourceElement = sourceElement;
            TargetElement = targetElement;
        }

        public IAttributeConfigurationElementPersisted SourceElement { get; private set; }
        public IAttributeConfigurationElementPersisted TargetElement { get; private set; }

        /// <summary>
        /// Uses the external definition label when one exists, and otherwise falls back to the
        /// Galtenix definition, which is assumed to be set.
        /// </summary>
        public string SourceDefinitionLabel
        {
            get
            {
                return SourceElement.ExternalAttributeDefinition != null
                    ? SourceElement.ExternalAttributeDefinition.Label
                    : SourceElement.GaltenixAttributeDefinition.Label;
            }
        }

        /// <summary>
        /// Applies the same fallback as SourceDefinitionLabel to TargetElement; if both definitions
        /// are null, reading Label throws NullReferenceException.
        /// </summary>
        public string TargetDefinitionLabel
        {
            get
            {
                return TargetElement.ExternalAttributeDefinition != null
                    ? TargetElement.ExternalAttributeDefinition.Label
                    : TargetElement.GaltenixAttributeDefinition.Label;
            }
        }
    }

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
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance, even with identical strings.
            if (obj.GetType() != GetType()) return false;
            return Equals((AttributeConfigurationMatchDescription) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null string contributes 0, so ("a", null) hashes to "a".GetHashCode() * 397;
                // unchecked lets the multiplication wrap on overflow instead of throwing.
                return ((Source != null ? Source.GetHashCode() : 0) * 397) ^ (Target != null ? Target.GetHashCode() : 0);
            }
        }

        protected bool Equals(AttributeConfigurationMatchDescription other)
        {
            // The static string.Equals is ordinal and null-aware, so two null Sources count as
            // equal while null and "" do not.
            return string.Equals(Source, other.Source) && string.Equals(Target, other.Target);
        }
    }
}
