/*
 * Compares external items by the values of a list of attributes, and optionally by label too.
 * Items are equal when every relevant attribute value matches and, if labels are checked, the
 * labels match as well.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
    public class ExternalItemEqualityComparer<TExternalItem> : IEqualityComparer<TExternalItem> where TExternalItem : Addins.Classes.IReadOnlyExternalItem
    {
        private readonly IList<Addins.Classes.IExternalAttributeDefinition> relevantAttributes;
        private readonly bool takeLabelIntoAccount;

        public ExternalItemEqualityComparer(IEnumerable<Addins.Classes.IExternalAttributeDefinition> attributes,
            bool takeLabelIntoAccount = false)
        {
            // Null attribute definitions are dropped. If none remain, any two non-null items
            // compare equal unless labels are checked.
            this.relevantAttributes = attributes.IgnoreNulls().ToList();
            this.takeLabelIntoAccount = takeLabelIntoAccount;
        }

        public IEnumerable<Addins.Classes.IExternalAttributeDefinition> RelevantAttributes
        {
            get { return this.relevantAttributes; }
        }

        public bool Equals(TExternalItem x, TExternalItem y)
        {
            return ReferenceEquals(x, y) ||
                   (!ReferenceEquals(null, x) && !ReferenceEquals(null, y) &&
                    this.relevantAttributes.All(a => Equals(x.GetElementValue(a), y.GetElementValue(a))) &&
                    (!this.takeLabelIntoAccount || x.Label.Equals(y.Label)));
        }

        public int GetHashCode(TExternalItem obj)
        {
            if (this.takeLabelIntoAccount)
            {
                // With labels checked, the hash uses only the label, which equal items always
                // share.
                return obj.Label.GetHashCode();
            }

            // XORs the distinct hash codes of the attribute values, with null replaced by 0.
            // Distinct stops equal values from cancelling out: two attributes both holding 5 give
            // 5's hash, not 0. With no attributes the hash is -1.
            return this.relevantAttributes.Any() ?
                this.relevantAttributes.Select(x => (obj.GetElementValue(x) ?? 0).GetHashCode())
                .Distinct().Aggregate((accumulator, iterator) => accumulator ^ iterator)
                : -1;
        }
    }
}
