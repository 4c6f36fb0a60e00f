/*
 * A source for creating or updating a Revit space. It supplies number, name, location, level,
 * upper limit and offsets from its document. It also copies attribute values onto a space, taking
 * either one or two attribute definitions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public interface ISpaceSource
    {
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
        /// Reads the value of the key attribute for this source in the given document.
        /// </summary>
        object GetElementKeyValue(Document document, IExternalAttributeDefinition externalAttributeKeyDefinition);
    }
}
