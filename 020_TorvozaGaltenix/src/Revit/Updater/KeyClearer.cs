/*
 * Removes the galteNix link key from newly added Revit elements, picking the configuration by
 * element kind. Element types and materials use the article configuration, and rooms, spaces and
 * areas use their own spatial configuration. Other elements that have a type use the occurrence
 * configuration. ClearKeys makes the decision per element, and each Clear method first checks the
 * matching read permission of the user passed in.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Domain;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Linq;
using Infrastructure.DI;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class KeyClearer
    {
        private readonly IUserPermission userPermission;

        public KeyClearer(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }

        /// <summary>
        /// skipRooms suppresses only the spatial branch; types, materials and instances are handled
        /// regardless.
        /// </summary>
        public void ClearKeys(IEnumerable<ElementId> elements, IRevitCommandData commandData, bool skipRooms)
        {
            foreach (var elementId in elements)
            {
                var element = commandData.Document.GetElement(elementId);
                switch (element)
                {
                    case ElementType _:
                    case Material _:
                        // An element type or material is skipped entirely if its category is not
                        // in the document category cache or no cache is available. One with no
                        // category at all falls through to the second switch.
                        if (element.Category != null)
                        {
                            var c = Container.Instance?.Get<RevitServices.IDocumentCategoryCache>();
                            if (c == null || !c.HasCategoryWithId(element.Category.Id.IntegerValue))
                                continue;

                            // A family symbol keeps its key unless another symbol in the same
                            // category already carries the same non-empty key. Example: a symbol
                            // with key 123 gets its key cleared when another symbol also has 123;
                            // if 123 is unique, it is kept.
                            if (element is FamilySymbol)
                            {
                                if (!userPermission.EquipmentRights.HasReadPermission())
                                    continue;

                                var eTypes = RevitUtils.GetElementTypes(commandData.Document, new[] {element.Category}).OfType<FamilySymbol>();
                                var config = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData));
                                var keyAtt = config.ExternalAttributeKeyDefinition;
                                var newKey = RevitUtils.GetElementKeyValueAsString(commandData.Document, element, keyAtt);
                                if (string.IsNullOrEmpty(newKey))
                                    continue;

                                var elementType = eTypes.FirstOrDefault(s =>
                                    RevitUtils.GetElementKeyValueAsString(commandData.Document, s, keyAtt) == newKey &&
                                    s.Id.IntegerValue != element.Id.IntegerValue);
                                if (elementType == null)
                                    continue;
                            }

                            // Materials and types other than family symbols reach this without the
                            // duplicate check. continue skips the second switch, so the element is
                            // not also treated as an instance.
                            ClearArticleKey(commandData, element);
                            continue;
                        }
                        break;
                }

                switch (element)
                {
                    case SpatialElement revitRoom:
                        if (!skipRooms)
                            ClearRoomKey(commandData, revitRoom);
                        break;
                    default:
                        // Elements without an element type get no occurrence key clearing.
                        if (element.HasElementType())
                            ClearOccurrenceKey(commandData, element);
                        break;
                }
            }
        }

        private void ClearArticleKey(IRevitCommandData commandData, Element element)
        {
            if (!userPermission.EquipmentRights.HasReadPermission())
                return;

            var config = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData));
            var syncManager = new RevitElementTypeSyncManager(config);
            syncManager.ClearKeyValue(new RevitElementType(element));
        }

        private void ClearOccurrenceKey(IRevitCommandData commandData, Element element)
        {
            if (!userPermission.EquipmentRights.HasReadPermission())
                return;

            var config = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(new RevitCommandDataWrapper(commandData));
            var syncManager = new SyncManagerOccurrence(null, 
                ProjectBase.CurrentInstance.CurrentUser, 
                config);
            syncManager.ClearKeyValue(new RevitInstance(element));
        }

        private void ClearRoomKey(IRevitCommandData commandData, SpatialElement revitRoom)
        {
            if (!userPermission.RoomRights.HasReadPermission())
                return;

            IAttributeConfigurationExtended config;
            switch (revitRoom)
            {
                case Autodesk.Revit.DB.Architecture.Room _:
                    config = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);
                    break;
                case Autodesk.Revit.DB.Mechanical.Space _:
                    config = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(commandData);
                    break;
                case Area _:
                    config = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(commandData);
                    break;
                // Any other kind of spatial element has no configuration here, so its key is left
                // untouched.
                default:
                    return;
            }

            // AbstractRoom serves as the item type for rooms, spaces and areas alike; only the
            // configuration differs.
            var syncManager = new RevitSpatialElementSyncManager<AbstractRoom>(config);
            syncManager.ClearKeyValue(new RevitSpatialElement(revitRoom));
        }
    }
}
