/*
 * Describes an external attribute that always reports itself as defined. Its identity for equality
 * and hashing is its StringId alone, and it builds a readable example string from an optional list
 * of sample values.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Integration.Concepts.Configurations
{
    public class ExternalAttributeDefinitionCommon : IExternalAttributeDefinition
    {
        public ExternalAttributeDefinitionCommon(string stringId, string label, string groupLabel)
        {
            StringId = stringId;
            Label = label;
            GroupLabel = groupLabel;
        }

        public string GroupLabel { get; protected set; }

        public bool IsDefined
        {
            get { return true; }
        }

        public bool IsReadOnly { get; set; }

        public string Label { get; protected set; }

        public string LabelDescription { get; protected set; }

        /// <summary>
        /// Defaults to the plain Label; derived classes can override it to supply a richer hint.
        /// </summary>
        public virtual string LabelToolTipHint
        {
            get { return Label; }
        }

        public string StringId { get; }

        public string ExampleValue
        {
            get
            {
                // A null or empty list yields an empty string. Otherwise duplicates are removed
                // and the rest passes through IgnoreNulls before joining, so ["a","a","b"] gives
                // "a, b".
                if (ExampleValues != null && ExampleValues.Any())
                {
                    return string.Join(", ", ExampleValues.Distinct().IgnoreNulls());
                }
                return string.Empty;
            }
        }

        public List<string> ExampleValues { get; set; }

        public virtual bool Equals(IExternalAttributeDefinition other)
        {
            // Only StringId is compared, so definitions whose labels or groups differ still count
            // as equal.
            return other != null && StringId == other.StringId;
        }

        public override bool Equals(object obj)
        {
            // Objects that are not an IExternalAttributeDefinition become null here and compare
            // unequal.
            return Equals(obj as IExternalAttributeDefinition);
        }

        public override int GetHashCode()
        {
            // Hashing StringId alone keeps this consistent with Equals.
            return StringId.GetHashCode();
        }

        public override string ToString()
        {
            return GetType().Name + ". StringId: '"+ StringId+ "', GroupLabel '"+ GroupLabel+ "' Label: '"+ Label + "'";
        }
    }
}
