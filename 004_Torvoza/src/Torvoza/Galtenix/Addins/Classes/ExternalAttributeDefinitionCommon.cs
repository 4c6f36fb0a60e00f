using System;
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class ExternalAttributeDefinitionCommon : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        public string StringId { get; protected set; }
        public bool IsDefined { get { return true; } }
        public string Label { get; protected set; }
        public string GroupLabel { get; protected set; }
        public string LabelDescription { get; protected set; }
        public abstract string LabelToolTipHint { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only. In case this is ture it wont get saved to the database.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Hashing and equality both rest on StringId alone, so two definitions with the same
        /// StringId match as keys. StringId must be set before the instance goes into a set or
        /// dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            return StringId.GetHashCode();
        }

        public bool Equals(IExternalAttributeDefinition other)
        {
            return StringId.Equals(other.StringId);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IExternalAttributeDefinition;
            return other != null && Equals(other);
        }

        public override string ToString()
        {
            return string.Format("{0}. StrId: '{1}', GroupLabel '{2}' Label: '{3}'", GetType().Name, StringId, GroupLabel, Label);
        }
    }
}
