/*
 * Static helpers for treating Revit element types as system families: classifying them, looking
 * them up by name or predicate, copying types and materials between documents, and moving
 * instances from one type to another. They also reject attribute definitions that identify an
 * element only within one document. Copies resolve type name clashes in favour of the types
 * already in the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.FamilyManagment {

    internal static class SystemFamilyUtils {
        /// <summary>
        /// Any element that is not a FamilySymbol counts as a system family, including elements
        /// that are not types at all.
        /// </summary>
        public static bool IsSystemFamily(Element element) {
            return !(element is FamilySymbol);
        }

        public static ElementType AsSystemFamily(Element element) {
            return element as ElementType;
        }

        /// <summary>
        /// Moves every instance of oldType to newType and returns how many were moved. Both types
        /// must be the same runtime class, such as two WallType objects, or an ArgumentException is
        /// thrown before anything changes.
        /// </summary>
        public static int ReplaceSystemFamilyInstance(Document doc, ElementType oldType, ElementType newType) {
            if (oldType.GetType() != newType.GetType()) {
                throw new ArgumentException("Cannot replace SystemFamilies of different types. oldType: " + GetElementTypeLogInfo(oldType) + ", newType = " + GetElementTypeLogInfo(newType));
            }

            var allInstances = new FilteredElementCollector(doc).WhereElementIsNotElementType();

            // Instances are found by comparing each non-type element's type id with oldType.Id;
            // ChangeTypeId is skipped when none match, and 0 is returned.
            var systemFamilies = allInstances.Where(element => element.GetTypeId() == oldType.Id).Select(type => type.Id).AsList();
            if (systemFamilies.Count > 0) {
                Element.ChangeTypeId(doc, systemFamilies, newType.Id);
            }

            return systemFamilies.Count;
        }

        public static IEnumerable<ElementType> GetAllElementTypes(Document doc) {
            return new FilteredElementCollector(doc).WhereElementIsElementType().OfType<ElementType>();
        }

        /// <summary>
        /// Matches on both type name and family name, since different families can contain types
        /// with the same name.
        /// </summary>
        public static Element GetSystemFamilyTypeByName(Document doc, ElementType type, string name) {
            IEnumerable<ElementType> allElementTypes = new FilteredElementCollector(doc).WhereElementIsElementType().OfType<ElementType>();
            return allElementTypes.FirstOrDefault(t => t.Name == name && t.CompatGetFamilyName() == type.CompatGetFamilyName());
        }

        public static Element GetSystemFamilyTypeByName(Document doc, ElementType type) {
            return GetSystemFamilyTypeByName(doc, type, type.Name);
        }

        public static ElementId CopySystemFamily(Document sourceDoc, ElementType systemFamily, Document targetDoc) {
            var copyOptions = new CopyPasteOptions();
            // On a type name clash, the handler keeps the target document's existing type instead
            // of creating a renamed copy.
            copyOptions.SetDuplicateTypeNamesHandler(new DuplicateTypeNamesHandler());

            return ElementTransformUtils.CopyElements(sourceDoc, new[] { systemFamily.Id }, targetDoc, null, copyOptions).First();
        }

        public static Autodesk.Revit.DB.Material CopyMaterial(Document sourceDoc, Autodesk.Revit.DB.Material material, Document targetDoc) {
            var copyOptions = new CopyPasteOptions();
            copyOptions.SetDuplicateTypeNamesHandler(new DuplicateTypeNamesHandler());

            ElementId copiedMaterialId = ElementTransformUtils.CopyElements(sourceDoc, new[] { material.Id }, targetDoc, null, copyOptions).First();
            // Returns null if the copied element is not a Material.
            return targetDoc.GetElement(copiedMaterialId) as Autodesk.Revit.DB.Material;
        }

        private sealed class DuplicateTypeNamesHandler : IDuplicateTypeNamesHandler {
            public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args) {
                // always use destination types, 
                // so existing instances are updated by the copy
                return DuplicateTypeAction.UseDestinationTypes;
            }
        }

        /// <summary>
        /// Not all RevitElementSyncObjects can be used for Synching System families - there is no serialization of these items
        /// </summary>
        public static bool IsInvalidForSystemFamilyTypeSync(this Integration.Concepts.IExternalAttributeDefinition ead) {
            // The room IFC GUID and global id attributes are rejected because they identify an
            // element only within one document.
            return (ead is Classes.AttributeDefinitionSyncing.Room.ElementIfcGuidAttribute) ||
                (ead is Classes.AttributeDefinitionSyncing.Room.ElementGlobalIdAttribute);
        }

        public static void ThrowIfInvalidSystemFamilySyncType(this Integration.Concepts.IExternalAttributeDefinition ead) {
            if (IsInvalidForSystemFamilyTypeSync(ead)) {
                throw new Frontend.Infrastructure.GaltenixException("Cannot link system families based on '" + ead.Label +
                    "' since it is only unique within a document.");
            }
        }

        private static string GetElementTypeLogInfo(ElementType elementType) {
            string family = elementType.CompatGetFamilyName();
            string name = elementType.Name;
            string type = elementType.GetType().Name;
            return "Name: " + name + ", family: " + family + ", type: " + type;
        }

        public static TElement GetElement<TElement>(Document doc, Predicate<TElement> predicate)
            where TElement : Element
        {
            // Only element types are collected, so a TElement that is not an element type class
            // never matches.
            IEnumerable<TElement> allElementTypes = new FilteredElementCollector(doc).WhereElementIsElementType().OfType<TElement>();
            return allElementTypes.FirstOrDefault(t => predicate(t));
        }
    }
}
