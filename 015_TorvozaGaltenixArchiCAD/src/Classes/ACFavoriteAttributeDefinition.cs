/*
 * Favorite attribute definitions: known parameters default to the "Favorite" group and have no
 * extra read-only ids, and the second constructor builds an undefined placeholder.
 */
using System.Linq;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ACFavoriteAttributeDefinition : ACExternalAttributeDefinition
    {
        public ACFavoriteAttributeDefinition(ExternalParameter param)
            : base(param, "Favorite", Enumerable.Empty<string>())
        {
        }

        public ACFavoriteAttributeDefinition(string keyStr, string label, bool isReadOnly) : base(keyStr, label, isReadOnly)
        {
        }
    }
}
