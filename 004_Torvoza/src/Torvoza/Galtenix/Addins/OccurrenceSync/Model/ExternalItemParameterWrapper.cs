/*
 * Pairs an attribute definition with the value read from an external item when the wrapper is
 * created, and renders it as label = "value" text. Note code uses its length to size table columns
 * and its padded form to fill them.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class ExternalItemParameterWrapper : IEquatable<ExternalItemParameterWrapper>
    {
        private readonly object value;
        private readonly IExternalAttributeDefinition attributeDefinition;

        public ExternalItemParameterWrapper(IReadOnlyExternalItem externalItem, IExternalAttributeDefinition attribute)
        {
            // The value is read only once, here, so later changes on the item are not reflected in
            // the wrapper.
            value = externalItem.GetElementValue(attribute);
            attributeDefinition = attribute;
        }

        public object Value
        {
            get { return value; }
        }

        public IExternalAttributeDefinition AttributeDefinition
        {
            get { return attributeDefinition; }
        }

        public int FullLength
        {
            // The width equals the full rendered text, label and quotes included.
            get { return ToString().Length; }
        }

        public string AsPaddedString(int templateSize, bool toRight = false)
        {
            string value = ToString();
            // By default spaces go on the left, right-aligning the text; toRight adds them on the
            // right instead. Text longer than templateSize is returned whole, not cut.
            return toRight ? value.PadRight(templateSize) : value.PadLeft(templateSize);
        }

        public bool Equals(ExternalItemParameterWrapper other)
        {
            // Two wrappers are equal only when both the attribute and the captured value match; two
            // null captured values are treated as matching.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return attributeDefinition.Equals(other.attributeDefinition) && Equals(value, other.value);
        }

        public override string ToString()
        {
            // A null value formats as empty quotes, e.g. Color = "".
            return string.Format("{0} = \"{1}\"", attributeDefinition.Label, value);
        }
    }
}
