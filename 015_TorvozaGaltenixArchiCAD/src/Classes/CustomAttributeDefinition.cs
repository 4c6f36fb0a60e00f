/*
 * Base for attribute definitions whose label, group and id come from subclasses. They are
 * read-only and defined unless overridden, and the tooltip repeats the label. Equality and hash
 * code depend only on StringId, with a null id read as empty.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public abstract class CustomAttributeDefinition : ICustomAttributeDefinition
    {
        public abstract string Label { get; }

        public virtual string LabelDescription => null;

        public virtual string LabelToolTipHint => Label;

        public abstract string GroupLabel { get; }

        public virtual bool IsReadOnly => true;

        public virtual bool IsDefined => true;

        public abstract string StringId { get; }

        public override bool Equals(object other) => other is CustomAttributeDefinition && Equals((CustomAttributeDefinition)other);

        /// <summary>
        /// Only another CustomAttributeDefinition can be equal, whatever its StringId.
        /// </summary>
        public virtual bool Equals(IExternalAttributeDefinition other) => other is CustomAttributeDefinition && Equals((CustomAttributeDefinition)other);
        /// <summary>
        /// A null StringId on this side is read as an empty string, so it matches a definition
        /// whose id is "".
        /// </summary>
        public virtual bool Equals(CustomAttributeDefinition other) => (StringId ?? string.Empty).Equals(other.StringId);
        public override int GetHashCode() => (StringId ?? string.Empty).GetHashCode();
    }
}
