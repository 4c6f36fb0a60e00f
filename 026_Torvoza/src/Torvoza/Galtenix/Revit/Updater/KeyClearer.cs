/*
 * Removes link key values from newly added elements through the matching sync manager. ClearKeys
 * sends each element down one of three paths. Element types and materials use the article
 * configuration, spatial elements use the room, space or area configuration, and other elements
 * that have a type use the occurrence configuration. Each path checks the user's read permission,
 * then wraps the element and calls ClearKeyValue on a sync manager built from that configuration.
 */
using System.Collections.Generic;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Services;
using Languages;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using ElementType = Autodesk.Revit.DB.ElementType;
using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.Wrappers;
using Autodesk.Revit.DB;
using Domain;
using Infrastructure.ORM;
using System.Linq;
using Domain.Services.Rooms;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Language = Languages.Language;
using Torvoza.Galtenix.Revit.RevitServices;
using Autodesk.Revit.UI;
using Extensions = Infrastructure.Extensions.StringExtensions;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class KeyClearer
    {
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;

        public KeyClearer(IUserPermission userPermission, IMessageBoxService messageBoxService)
        {
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
        }

        public void ClearKeys(IEnumerable<ElementId> elements, IRevitCommandData commandData, bool skipRooms)
        {
            foreach (ElementId id in elements)
            {
                Element element = commandData.Document.GetElement(id);
                // Types and materials count only if their category is in the document category
                // cache. If the container has no cache, all of them are skipped.
                if ((element is ElementType || element is Material) && element.Category != null)
                {
                    var cache = Container.Instance?.Get<IDocumentCategoryCache>();

                    if (cache == null || !cache.HasCategoryWithId(element.Category.Id.IntegerValue))
                    {
                        continue;
                    }

                    // Family types pass a conflict check first: the key is cleared only when
                    // another type in the same category already holds the same non-empty key.
                    // Example: a duplicated type with key K is cleared if an existing type also
                    // has K, but a type with a unique or empty key keeps it.
                    if (element is FamilySymbol)
                    {
                        if (!userPermission.EquipmentRights.HasReadPermission())
                        {
                            continue;
                        }

                        // Check if any active types of the family(Currently placed in the model) has the same key value
                        IEnumerable<FamilySymbol> symbols = RevitUtils.GetElementTypes(commandData.Document, new[] { element.Category }).OfType<FamilySymbol>();
                        IExternalAttributeDefinition keyAtt = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData)).ExternalAttributeKeyDefinition;

                        var newKey = commandData.Document.GetElementKeyValueAsString(element, keyAtt);
                        if (string.IsNullOrEmpty(newKey)) continue;

                        // Comparing integer ids stops the new type from matching itself.
                        FamilySymbol firstSymbol = symbols.FirstOrDefault(s => commandData.Document.GetElementKeyValueAsString(s, keyAtt) == newKey && s.Id.IntegerValue != element.Id.IntegerValue);
                        if (firstSymbol == null) continue;  // New key value not found on other family types, so it doesnt conflict with something existing
                    }

                    // Materials and element types other than family types reach this call without
                    // the conflict check.
                    ClearArticleKey(commandData, element);
                }
                else if (element is SpatialElement spatial)
                {
                    if (!skipRooms)
                    {
                        ClearRoomKey(commandData, spatial);    
                    }
                }
                else if (element != null && element.HasElementType())
                {
                    ClearOccurrenceKey(commandData, element);
                }
            }
        }

        private void ClearArticleKey(IRevitCommandData commandData, Element element)
        {
            // The read check is repeated here because materials and non-family types arrive
            // without one.
            if (!userPermission.EquipmentRights.HasReadPermission())
            {
                return;
            }
            var configuration = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData));
            var syncManager = new RevitElementTypeSyncManager(configuration);


            RevitElementType currentElement = new RevitElementType(element);

            syncManager.ClearKeyValue(currentElement);

        }

        private void ClearOccurrenceKey(IRevitCommandData commandData, Element element)
        {
            if (!userPermission.EquipmentRights.HasReadPermission())
            {
                return;
            }
            var configuration = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(new RevitCommandDataWrapper(commandData));

            // The occurrence sync manager takes the current project user and this class's message
            // box service, with null as its first argument.
            var syncManager = new SyncManagerOccurrence(null,
                ProjectBase.CurrentInstance.CurrentUser, messageBoxService, configuration);
            var currentElement = new RevitInstance(element);
            syncManager.ClearKeyValue(currentElement);
        }

        private void ClearRoomKey(IRevitCommandData commandData, SpatialElement revitRoom)
        {
            if (!userPermission.RoomRights.HasReadPermission())
            {
                return;
            }

            IAttributeConfigurationExtended config;
            // The configuration follows the exact spatial type, and any other SpatialElement
            // subclass keeps its key.
            if (revitRoom is Autodesk.Revit.DB.Architecture.Room)
            {
                config = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);
            }
            else if (revitRoom is Autodesk.Revit.DB.Mechanical.Space)
            {
                config = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(commandData);
            }
            else if (revitRoom is Autodesk.Revit.DB.Area)
            {
                config = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(commandData);
            }
            else
            {
                return;
            }

            // AbstractRoom is the item type, so this one sync manager class handles rooms, spaces
            // and areas, each with its own configuration.
            var syncManager = new RevitSpatialElementSyncManager<AbstractRoom>(config);
            var currentRoom = new RevitSpatialElement(revitRoom);

            syncManager.ClearKeyValue(currentRoom);
        }
    }
}
