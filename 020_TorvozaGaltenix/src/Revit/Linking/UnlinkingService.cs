/*
 * Removes the link between a Galtenix room, area or space and its Revit element, then points the
 * shared selection at the element that is now unlinked. Unlink drops null and unsupported items up
 * front and queues the real work as a one-time task on the Revit plugin queue, where it runs later
 * against the active document. Inside that task a transaction is started and the attribute
 * configuration for the item is looked up. One of three type-specific helpers then runs the sync
 * manager's unlink, and the transaction is committed with checks. Each helper ends by replacing
 * the selection held in the mediator scope.
 */
using System;
using AddIns.Frontend.WPF;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Linking
{
    internal class UnlinkingService : IUnlinkingService
    {
        /// <summary>
        /// Mediator whose ExternalSelection channel is overwritten after every unlink done by the
        /// helpers below.
        /// </summary>
        private readonly Mediator scope;
        private readonly ILinkedItemAttributeConfigurationProvider linkedItemConfigurationProvider;

        public UnlinkingService(Mediator scope, ILinkedItemAttributeConfigurationProvider linkedItemConfigurationProvider)
        {
            this.scope = scope;
            this.linkedItemConfigurationProvider = linkedItemConfigurationProvider;
        }

        public void Unlink(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            // Filtering here, before anything is queued, means an unsupported item never opens a
            // transaction; the same three type tests run again inside the task to pick the helper.
            if (linkedItem == null || !IsSupportedType(linkedItem))
            {
                return;
            }
           
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var revitDocument = ui.ActiveUIDocument.Document;

                var t = RevitUtils.InitializeTransaction(revitDocument, Language.Language.GetLang("LANG_UNLINKING_ROOM_FROM_GALTENIX"));
                t.Start();

                // The configuration is looked up inside the task, after the transaction has
                // started; a null result ends the task with an exception that names the Galtenix
                // item type.
                var configuration = linkedItemConfigurationProvider.GetAttributeConfigurationForItem(linkedItem);
                if (configuration == null)
                {
                    throw new InvalidOperationException("Unable to find configuration for type " + linkedItem.GaltenixItem?.GetType().Name + ", unable to unlink selection");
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

                // The command data wraps the same document, so the commit checks run on the
                // document the transaction was opened on.
                var ci = new RevitIdlingCommandData(revitDocument);
                RevitUtils.CommitWithChecks(t, ci.Document);
            });
        }

        private static bool IsSupportedType(ILinkedItem<IExternalItem, IParametricItem> linkedItem)
        {
            return linkedItem.IsLinkedRoom() || linkedItem.IsLinkedArea() || linkedItem.IsLinkedSpace();
        }

        private void UnlinkSpace(ILinkedItem<IExternalItem, IParametricItem> linkedSpace, IAttributeConfiguration configuration)
        {
            var editor = new RevitSpatialElementSyncManager<Room>(configuration);
            editor.Unlink((Room)linkedSpace.GaltenixItem, linkedSpace.ExternalElement);
            SetSelectionToUnlinkedSpatialElement(linkedSpace.ExternalElement);
            return;
        }

        private void UnlinkArea(ILinkedItem<IExternalItem, IParametricItem> linkedArea, IAttributeConfiguration configuration)
        {
            // Areas map to the RoomLevel item type, so the sync manager is built for RoomLevel and
            // the Galtenix item is cast to it; the cast throws if the item is of another type.
            var editor = new RevitSpatialElementSyncManager<RoomLevel>(configuration);
            editor.Unlink((RoomLevel)linkedArea.GaltenixItem, linkedArea.ExternalElement);
            SetSelectionToUnlinkedSpatialElement(linkedArea.ExternalElement);
            return;
        }

        private void UnlinkRoom(ILinkedItem<IExternalItem, IParametricItem> linkedRoom, IAttributeConfiguration configuration)
        {
            var editor = new RevitSpatialElementSyncManager<Room>(configuration);
            editor.Unlink((Room)linkedRoom.GaltenixItem, linkedRoom.ExternalElement);
            SetSelectionToUnlinkedSpatialElement(linkedRoom.ExternalElement);
            return;
        }

        /// <summary>
        /// Builds a linked item from the Revit element alone, with no Galtenix side, and sets it as
        /// the selection, so the panel then sees the element as unlinked.
        /// </summary>
        private void SetSelectionToUnlinkedSpatialElement(IExternalItem newSelection)
        {
            var newLinkedItem = LinkedItemBase.Create<IExternalItem, IParametricItem>(newSelection);
            var newSelectedItem = new ExternalSelection(newLinkedItem);
            scope.For<ExternalSelection>().Selection.Set(newSelectedItem);
        }
    }
}
