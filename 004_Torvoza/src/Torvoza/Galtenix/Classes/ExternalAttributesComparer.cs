/*
 * Treats external attribute definitions as equal when their StringId values match, and hashes that
 * same key so hash-based sets and Distinct collapse such duplicates.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class ExternalAttributesComparer : IEqualityComparer<IExternalAttributeDefinition>
    {
        public bool Equals(IExternalAttributeDefinition x, IExternalAttributeDefinition y)
        {
            return x.StringId.Equals(y.StringId);
        }

        public int GetHashCode(IExternalAttributeDefinition obj)
        {
            return obj.StringId.GetHashCode();
        }
    }
}
