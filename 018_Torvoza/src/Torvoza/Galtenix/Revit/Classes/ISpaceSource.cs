/*
 * Supplies the data for a Revit Space: number, location, document and level, then name, upper
 * limit and offsets. It also copies attribute values onto an existing space by one or two
 * attribute definitions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public interface ISpaceSource
    {
        // Used for creating
        string Number { get; }
        Location Location { get; }
        Document Document { get; }
        ElementId LevelId { get; }

        string Name { get; }
        Level UpperLimit { get; }
        double BaseOffset { get; }
        double LimitOffset { get; }

        void CopyPropertyValues(Space spaceToUpdate, IExternalAttributeDefinition externalAttributeDefinition);
        void CopyPropertyValues(Space spaceToUpdate, IExternalAttributeDefinition externalAttributeDefinition1, IExternalAttributeDefinition externalAttributeDefinition2);

        /// <summary>
        /// Reads a key value from the given document by a key attribute definition, returned as an
        /// untyped object.
        /// </summary>
        object GetElementKeyValue(Document document, IExternalAttributeDefinition externalAttributeKeyDefinition);
    }
}
