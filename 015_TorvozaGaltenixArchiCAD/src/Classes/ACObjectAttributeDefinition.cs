/*
 * Object attribute definitions: known parameters default to the "Object" group and have no extra
 * read-only ids, and the second constructor builds an undefined placeholder.
 */
using System.Linq;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ACObjectAttributeDefinition : ACExternalAttributeDefinition
    {
        public ACObjectAttributeDefinition(ExternalParameter param)
            : base(param, "Object", Enumerable.Empty<string>())
        {
        }

        public ACObjectAttributeDefinition(string keyStr, string label, bool isReadOnly) : base(keyStr, label, isReadOnly)
        {
        }
    }
}
