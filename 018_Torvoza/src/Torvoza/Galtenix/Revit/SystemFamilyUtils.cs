using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Infrastructure;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;

namespace Torvoza.Galtenix.Revit
{
    internal static class SystemFamilyUtils
    {
        public static bool IsSystemFamily(Element element)
        {
            return element is ElementType;
        }

        public static ElementType AsSystemFamily(Element element)
        {
            return element as ElementType;
        }

        /// <summary>
        /// Replace instances of a revit system family (e.g. "System Family: Chilled Water Types")
        /// All system components that are of type oldInstance will be changed to newInstance
        /// </summary>
        /// <param name="doc">Revit current document</param>
        /// <param name="oldType"> the system type that should be replaced, the old type must be of the same type as the new family (PipeFamilySystemType, DuctFamilySystemType, ...)</param>
        /// <param name="newType">the new type of the familiy</param>
        /// <returns>returns the number of non-element types which were changed</returns>
        public static int ReplaceSystemFamilyInstance(Document doc, ElementType oldType, ElementType newType)
        {
            // The runtime types must match exactly; for example, a pipe system type cannot replace
            // a duct system type.
            if(oldType.GetType() != newType.GetType())
                throw new ArgumentException(string.Format("Cannot replace SystemFamilies of different types. oldType: {0}, newType = {1}", GetElementTypeLogInfo(oldType), GetElementTypeLogInfo(newType)));

            // Task: replace system type for any element in the doc with different type

            var allNonElementTypes =
                new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType();

            // This query is deferred. It runs once, when it is materialized on the next step.
            var filteredNonElementTypes =
                allNonElementTypes
                    .Where(element => element.GetTypeId() == oldType.Id)
                    .Select(type => type.Id);

            // The list is materialized so the same ids go to ChangeTypeId and to the returned
            // count; with no matching elements the count is 0.
            var listOfAffectedIds = filteredNonElementTypes.FastToIList();

            // All instances are retyped in one call. This changes the document, so it must run
            // inside an open transaction.
            if (listOfAffectedIds.Count > 0)
                Element.ChangeTypeId(doc, listOfAffectedIds, newType.Id);

            // return number of affected non-element types
            return listOfAffectedIds.Count;
        }

        public static IEnumerable<ElementType> GetAllElementTypes(Document doc)
        {
            return new FilteredElementCollector(doc)
                .WhereElementIsElementType()
                .OfType<ElementType>();
        }

        /// <summary>
        /// Returns a fitting element type from the current document by matching the following properties of from and to
        /// Name of the element, Family of the element (like Pipe Segment, Chilled Water)
        /// </summary>
        /// <param name="doc">current document</param>
        /// <param name="type">call element type with structural information (name, family ...)</param>
        /// <returns>the matching element type or null if no type could be found</returns>
        public static Element GetSystemFamilyTypeByName(Document doc, ElementType type)
        {
            var elementTypes =
                new FilteredElementCollector(doc)
                    .WhereElementIsElementType()
                    .OfType<ElementType>();

            // Both the type name and the family name must match. The first match found is
            // returned; if none matches, the result is null.
            return elementTypes
                    .FirstOrDefault(t => t.Name == type.Name
                                         &&
                                         RevitCompatUtils.CompatGetFamilyName(t) == RevitCompatUtils.CompatGetFamilyName(type));
        }

        /// <summary>
        /// Copies a system family from the current document to the target document.
        /// If the system family already exists in the target document, the type of the target document is used.
        /// 
        /// Documents can be project-project or family-project (not the other way around and not for family-family).
        /// </summary>
        /// <param name="sourceDoc">The document where the system family to be copied is currently in.</param>
        /// <param name="systemFamily">The SystemFamily to be copied.</param>
        /// <param name="targetDoc">The document to copy the system family in to.</param>
        /// <returns>ElementId of the newly copied system family.</returns>
        public static ElementId CopySystemFamily(Document sourceDoc, ElementType systemFamily, Document targetDoc)
        {
            CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
            // When the target already has a type with the same name, the target's existing type is
            // used instead of a renamed copy.
            copyPasteOptions.SetDuplicateTypeNamesHandler(new DuplicateTypeNamesHandler());

            var copiedElements = ElementTransformUtils.CopyElements(sourceDoc,
                                                        new[] { systemFamily.Id },
                                                        targetDoc,
                                                        null,
                                                        copyPasteOptions);

            // First() throws if nothing was copied. With UseDestinationTypes, the returned id can
            // belong to the type that already existed in the target.
            return copiedElements.First();
        }

        private sealed class DuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
        {
            public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
            {
                return DuplicateTypeAction.UseDestinationTypes;
            }
        }

        /// <summary>
        /// IFC GUID and global-id attributes are rejected because they are only unique within a
        /// document, so they cannot match types across documents.
        /// </summary>
        public static void ThrowIfInvalidSystemFamilySyncType(IExternalAttributeDefinition ead)
        {
            if(ead is ElementIfcGuidAttribute || ead is ElementGlobalIdAttribute)
                throw new GaltenixException(string.Format("Cannot link system families based on '{0}' since it is only unique within a document.", ead.Label));
        }

        private static string GetElementTypeLogInfo(ElementType elementType)
        {
            var family = RevitCompatUtils.CompatGetFamilyName(elementType);
            var name = elementType.Name;
            var type = elementType.GetType().Name;

            return string.Format("Name: {0}, family: {1}, type: {2}", name, family, type);
        }
    }
}
