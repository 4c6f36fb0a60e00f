/*
 * Zone attribute definitions: known parameters default to the "Zone" group and the ids in
 * ReadOnlyAttribs are forced read-only, and the second constructor builds an undefined
 * placeholder.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ACZoneAttributeDefinition : ACExternalAttributeDefinition
    {
        /// <summary>
        /// These ids are read-only for every zone parameter, whatever the parameter's own ReadOnly
        /// flag says.
        /// </summary>
        private static readonly string[] ReadOnlyAttribs = {
            "ROOM_AREA",
            "ROOM_PERIM",
            "ROOM_HEIGHT",
            "A",
            "B"
        };

        public ACZoneAttributeDefinition(string keyStr, string label, bool isReadOnly) : base(keyStr, label, isReadOnly)
        {
        }

        public ACZoneAttributeDefinition(ExternalParameter param)
            : base(param, "Zone", ReadOnlyAttribs)
        {
        }
    }
}
