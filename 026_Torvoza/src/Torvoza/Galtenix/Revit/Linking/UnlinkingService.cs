/*
 * Detaches a linked room, area or space from its Galtenix item inside a Revit transaction, then
 * reselects the now-unlinked Revit element. Unlink validates the item and queues a one-time plugin
 * task. In that task it opens a transaction, resolves the attribute configuration through the
 * injected provider, calls the matching per-type helper and commits. Each helper runs a
 * RevitSpatialElementSyncManager for its domain type and then replaces the current external
 * selection through the mediator scope.
 */
using System;
using AddIns.Frontend.WPF;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Linking
{
    using Language = Languages.Language;
    class UnlinkingService : IUnlinkingService
    {
        private readonly Mediator scope;
        private readonly ILinkedItemAttributeConfigurationProvider linkedItemConfigurationProvider;

        public UnlinkingService(Mediator scope, ILinkedItemAttributeConfigurationProvider linkedItemConfigurationProvider)
        {
            this.scope = scope;
            this.linkedItemConfigurationProvider = linkedItemConfigurationProvider;
        }
        
        public void Unlink(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            // Null or unsupported items return quietly before anything is queued. The same three
            // type checks are repeated inside the task to choose the helper.
            if (linkedItem == null || !IsSupportedType(linkedItem))
            {
                return;
            }
            
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var doc = ui.ActiveUIDocument.Document;
                
                var transaction = RevitUtils.InitializeTransaction(doc, Language.GetLang("LANG_UNLINKING_ROOM_FROM_GALTENIX"));

                // The transaction is started before the configuration lookup, so every document
                // change made by the sync manager falls inside it. Any exception thrown below
                // skips the commit.
                transaction.Start();
                
                var configuration = linkedItemConfigurationProvider.GetAttributeConfigurationForItem(linkedItem);
                if (configuration == null)
                {
                    // The message reports the Galtenix item's type name, which is empty when
                    // GaltenixItem is null.
                    throw new InvalidOperationException($"Unable to find configuration for type {linkedItem.GaltenixItem?.GetType().Name}, unable to unlink selection");
                }
                
                if (linkedItem.IsLinkedRoom())
                {
                    UnlinkRoom(linkedItem, configuration);
                }
                else if (linkedItem.IsLinkedArea())
                {
                    UnlinkArea(linkedItem, configuration);
                }
                else if (linkedItem.IsLinkedSpace())
                {
                    UnlinkSpace(linkedItem, configuration);
                }
                else
                {
                    throw new NotSupportedException($"Unlinking {linkedItem.GaltenixItem?.GetType().Name} is not supported");
                }
                
                // Idling command data is built from the same document here only to pass its
                // Document to CommitWithChecks.
                var commandData = new RevitIdlingCommandData(doc);
                RevitUtils.CommitWithChecks(transaction, commandData.Document);
                
            });
        }

        /// <summary>
        /// The item counts as supported when it is a linked room, area or space, in that order of
        /// checks.
        /// </summary>
        private static bool IsSupportedType(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            return linkedItem.IsLinkedRoom() || linkedItem.IsLinkedArea() || linkedItem.IsLinkedSpace();
        }

        private void UnlinkSpace(ILinkedItem<IExternalItem, IParametricItem> linkedSpace,
            IAttributeConfiguration configuration)
        {
            // Spaces are unlinked as Room domain items, the same as rooms. The cast throws if
            // GaltenixItem is of another type.
            var unlinkedSpace = new RevitSpatialElementSyncManager<Room>(configuration);
            unlinkedSpace.Unlink((Room)linkedSpace.GaltenixItem, linkedSpace.ExternalElement, false);
            
            SetSelectionToUnlinkedSpatialElement(linkedSpace.ExternalElement);
        }
        
        private void UnlinkArea(ILinkedItem<IExternalItem, IParametricItem> linkedArea, IAttributeConfiguration configuration)
        {
            // Areas correspond to RoomLevel on the Galtenix side, so the sync manager and the cast
            // use that type.
            var unlinkedSpace = new RevitSpatialElementSyncManager<RoomLevel>(configuration);
            unlinkedSpace.Unlink((RoomLevel)linkedArea.GaltenixItem, linkedArea.ExternalElement, false);
            
            SetSelectionToUnlinkedSpatialElement(linkedArea.ExternalElement);
        }
        
        private void UnlinkRoom(ILinkedItem<IExternalItem, IParametricItem> linkedRoom, IAttributeConfiguration configuration)
        {   
            var unlinkedSpace = new RevitSpatialElementSyncManager<Room>(configuration);
            unlinkedSpace.Unlink((Room)linkedRoom.GaltenixItem, linkedRoom.ExternalElement, false);
            
            SetSelectionToUnlinkedSpatialElement(linkedRoom.ExternalElement);
        }

        private void SetSelectionToUnlinkedSpatialElement(IExternalItem newSelection)
        {
            // A linked item is built from the external element alone. Setting it as the selection
            // replaces the previous linked selection for the panel.
            var newLinkedItem = LinkedItemBase.Create<IExternalItem, IParametricItem>(newSelection);
            
            var newExternalSelectionItem = new AddIns.Frontend.WPF.ExternalSelection(newLinkedItem);
            scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Set(newExternalSelectionItem);
        }
    }
}
