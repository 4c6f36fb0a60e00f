/*
 * Compares external items by the values they hold for a chosen list of attributes, and optionally
 * by label as well, so hashed collections can match items that carry the same data.
 */
namespace Integration.Concepts
{
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Extensions;

    using Integration.Concepts.Model;

    public sealed class ExternalItemEqualityComparer<TExternalItem> : IEqualityComparer<TExternalItem> where TExternalItem : IReadOnlyExternalItem
    {
        private readonly IList<IExternalAttributeDefinition> relevantAttributes;

        private readonly bool takeLabelIntoAccount;

        public ExternalItemEqualityComparer(IEnumerable<IExternalAttributeDefinition> attributes, bool takeLabelIntoAccount = false)
        {
            // Null definitions are dropped here, so every later GetElementValue call gets a
            // non-null attribute.
            relevantAttributes = attributes.IgnoreNulls().ToList();
            this.takeLabelIntoAccount = takeLabelIntoAccount;
        }

        public IEnumerable<IExternalAttributeDefinition> RelevantAttributes => relevantAttributes;

        public bool Equals(TExternalItem x, TExternalItem y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // With an empty attribute list, All is true, so two non-null items are equal unless
            // labels are compared and differ.
            return
                relevantAttributes.All(a => Equals(x.GetElementValue(a).Value, y.GetElementValue(a).Value)) &&
                (!takeLabelIntoAccount || x.Label.CultureEquals(y.Label));
        }

        public int GetHashCode(TExternalItem obj)
        {
            if (takeLabelIntoAccount)
                return obj.Label.GetHashCode();

            // The constant fits the empty-list rule in Equals, where all non-null items compare
            // equal.
            if (!relevantAttributes.Any())
                return -1;

            // Distinct stops equal values from cancelling each other: two attributes that both
            // hold "A" would XOR to zero without it. A null value hashes as the integer 0.
            return relevantAttributes
                .Select(x => (obj.GetElementValue(x).Value ?? 0).GetHashCode())
                .Distinct()
                .Aggregate((accumulator, iterator) => accumulator ^ iterator);
        }
    }
}
