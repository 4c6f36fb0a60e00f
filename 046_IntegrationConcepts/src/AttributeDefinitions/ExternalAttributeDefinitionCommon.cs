/*
 * Describes an external attribute by a string id, a label and a group label, and treats it as
 * always defined. Two attribute definitions are equal when their StringId values match, whatever
 * the concrete class of the other one, and the hash code comes from StringId, so both agree in
 * hash-based collections.
 */
using System;

namespace Integration.Concepts.AttributeDefinitions
{
    public class ExternalAttributeDefinitionCommon : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        public ExternalAttributeDefinitionCommon(string stringId, string label, string groupLabel)
        {
            this.StringId = stringId;
            this.Label = label;
            this.GroupLabel = groupLabel;
        }

        public string GroupLabel { get; protected set; }

        /// <summary>
        /// Constant true, so every instance of this class counts as defined.
        /// </summary>
        public bool IsDefined
        {
            get
            {
                return true;
            }
        }

        public bool IsReadOnly { get; set; }

        public string Label { get; protected set; }

        public string LabelDescription { get; protected set; }

        /// <summary>
        /// Falls back to Label; derived classes may override it to give a separate hint.
        /// </summary>
        public virtual string LabelToolTipHint
        {
            get { return this.Label; }
        }

        public string StringId { get; protected set; }

        public bool Equals(IExternalAttributeDefinition other)
        {
            // Throws if either StringId is null or other is null.
            return this.StringId.Equals(other.StringId);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IExternalAttributeDefinition;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Uses the same StringId as Equals; a null StringId throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return this.StringId.GetHashCode();
        }

        public override string ToString()
        {
            return $"{this.GetType().Name}. StrId: '{this.StringId}', GroupLabel '{this.GroupLabel}' Label: '{this.Label}'";
        }
    }
}
