/*
 * Reacts to rooms, spaces and areas that are no longer placed in the model, and asks the user what
 * should happen to each one. HandleElementChanges keeps only elements whose Location is null. It
 * resolves each one through GetChangedDbItem from ElementUpdater into an UpdatedElement that holds
 * the attribute configuration, the linked database item and a label. It then picks one of three
 * dialogs: linked with write access, linked without write access, or not linked. Depending on the
 * answer, the element is left alone, its synced values are cleared, the item is synced, the room
 * is marked as deleted, or the Revit element is deleted.
 */
using System;
using Languages;
using Torvoza.Galtenix.Classes;
using AttributeConfigurationElementDirection = Integration.Concepts.AttributeConfigurationElementDirection;
using Room = Domain.Room;
using RoomLevel = Domain.RoomLevel;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Updater
{
    using Language = Languages.Language;
    class DeleteElementUpdater : ElementUpdater, IDeleteElementUpdater
    {
        public override void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds)
        {
            foreach (var revitElementId in elementIds)
            {
                Element element = commandData.Document.GetElement(revitElementId);
                var revitElement = (SpatialElement)element;
                // Elements that no longer exist come back as null and are skipped, and a non-null
                // Location means the element is still placed, so only unplaced elements go on.
                if (revitElement == null || revitElement.Location != null)
                {
                    continue;
                }
                // Rooms and spaces both resolve to the Room database type through the room
                // builder, while areas resolve to RoomLevel through the room level builder.
                if (revitElement is Autodesk.Revit.DB.Mechanical.Space || revitElement is Autodesk.Revit.DB.Architecture.Room)
                {
                    HandelDeleteSpatialElement(GetChangedDbItem<Room>(revitElement, ProjectBase.CurrentInstance.RoomBuilder, commandData));
                    continue;
                }
                if (revitElement is Autodesk.Revit.DB.Area)
                {
                    HandelDeleteSpatialElement(GetChangedDbItem<RoomLevel>(revitElement, ProjectBase.CurrentInstance.RoomLevelBuilder, commandData));
                }
            }
        }

        /// <summary>
        /// The dialog depends on two facts: whether a linked item was found, and whether the user
        /// may write it. If there is no attribute configuration for the element type, nothing is
        /// shown and nothing changes.
        /// </summary>
        private void HandelDeleteSpatialElement<TDbITem>(UpdatedElement<TDbITem> updatedElement)
            where TDbITem : class, IParametricItem, IPermissionCheck
        {
            if (updatedElement.Config == null)
            {
                return;
            }

            if (updatedElement.Item != null && HasWriteAccess(updatedElement.Config, updatedElement.Item, updatedElement.CommandData))
            {
                DeleteWithWriteAccess(updatedElement);
            }
            else if (updatedElement.Item != null)
            {
                // Linked item dont have edit access
                DeleteLinkedWithReadAccess(updatedElement);
            }
            else
            {
                DeleteUnlinked(updatedElement);
            }
        }

        /// <summary>
        /// Offers three choices for a linked item the user may not change. CommandLink1 leaves the
        /// element linked, CommandLink2 unlinks it by clearing the synced values on the Revit
        /// element, and CommandLink3 deletes the Revit element.
        /// </summary>
        private void DeleteLinkedWithReadAccess<TDbItem>(UpdatedElement<TDbItem> updatedElement) where TDbItem : class, IParametricItem, IPermissionCheck
        {
            TaskDialog alert = new TaskDialog("galteNix Revit Plugin")
            {
                AllowCancellation = false,

                //Options
                MainInstruction = Language.GetLang("LANG_THE_IS_NOT_PLACED_IN_ANY_VIEW_BUT_LINKED_TO_GALTENIX").FormatWith(updatedElement.Label),
                CommonButtons = TaskDialogCommonButtons.None,
            };

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_TITLE"),
                Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_UNLINK_AND_LEAVE_THE_SCHEDULE_TITLE"),
                Language.GetLang("LANG_UNLINK_AND_LEAVE_THE_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_DELETE_FROM_SCHEDULE_TITLE"),
                Language.GetLang("LANG_DELETE_FROM_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));

            // Cancellation is off and no common buttons are shown, so the user must pick a command
            // link. CommandLink1 has no case and leaves everything as it is.
            switch (alert.Show())
            {
                case TaskDialogResult.CommandLink2:
                    // Unlink only
                    var syncManager = new RevitSpatialElementSyncManager<TDbItem>(updatedElement.Config);
                    syncManager.ClearValues(updatedElement.CurrentElement);
                    break;
                case TaskDialogResult.CommandLink3:
                    // Delete item
                    updatedElement.CommandData.Document.DeleteIfExists(updatedElement.CurrentElement.RevitElement.Id);
                    break;
            }

        }

        /// <summary>
        /// Handles an unplaced element with no linked item. The user can leave it in the schedule
        /// with CommandLink1, which makes no change, or delete it with CommandLink3.
        /// </summary>
        private void DeleteUnlinked<TDbItem>(UpdatedElement<TDbItem> updatedElement) where TDbItem : class, IParametricItem, IPermissionCheck 
        {
            TaskDialog alert = new TaskDialog("galteNix Revit Plugin")
            {
                AllowCancellation = false,
                //Options
                MainInstruction = Language.GetLang("LANG_THE_IS_NOT_PLACED_IN_ANY_VIEW_AND_NOT_LINKED_TO_GALTENIX").FormatWith(updatedElement.Label),
            };

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_LEAVE_IN_SCHEDULE_TITLE"),
                Language.GetLang("LANG_LEAVE_IN_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_DELETE_FROM_SCHEDULE_TITLE"),
                Language.GetLang("LANG_DELETE_FROM_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            alert.CommonButtons = TaskDialogCommonButtons.None;

            var result = alert.Show();
            if (result == TaskDialogResult.CommandLink2)
            {
                var syncManager = new RevitSpatialElementSyncManager<TDbItem>(updatedElement.Config);
                syncManager.ClearValues(updatedElement.CurrentElement);
            }
            else if (result == TaskDialogResult.CommandLink3)
            {
                // Only the Revit element is removed, because no linked database item exists to
                // update.
                updatedElement.CommandData.Document.DeleteIfExists(updatedElement.CurrentElement.RevitElement.Id);
            }
        }

        /// <summary>
        /// Handles a linked item the user may write, with four outcomes. CommandLink1 updates the
        /// item and then deletes the element. CommandLink2 keeps the element linked and syncs its
        /// data. CommandLink3 deletes the element and marks the room as deleted, and is not offered
        /// for areas. CommandLink4 makes no change.
        /// </summary>
        private void DeleteWithWriteAccess<TDbItem>(UpdatedElement<TDbItem> updatedElement) where TDbItem: class, IParametricItem, IPermissionCheck
        {
            // update galtenix and either keep in revit or remove from revit
            TaskDialog alert = new TaskDialog("galteNix Revit Plugin")
            {
                AllowCancellation = false,

                //Options
                MainInstruction = Language.GetLang("LANG_THE_IS_NOT_PLACED_IN_ANY_VIEW_BUT_LINKED_TO_GALTENIX").FormatWith(updatedElement.Label),
            };

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_DELETE_FROM_REVIT_AND_UPDATE_GALTENIX_TITLE"), 
                Language.GetLang("LANG_DELETE_FROM_REVIT_AND_UPDATE_GALTENIX_INSTRUCTION").FormatWith(updatedElement.Label));

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_LEAVE_LINKED_IN_SCHEDULE_AND_UPDATE_GALTENIX_TITLE"), 
                Language.GetLang("LANG_LEAVE_LINKED_IN_SCHEDULE_AND_UPDATE_GALTENIX_INSTRUCTION").FormatWith(updatedElement.Label));

            alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink4, Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_TITLE"),
                Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));


            // dont allow option 3 for areas, because they are placed in many different views
            if (!(updatedElement.CurrentElement.RevitElement is Area))
            { 
                alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_DELETE_FROM_REVIT_AND_MARK_AS_DELETED_IN_GALTENIX_TITLE"), 
                    Language.GetLang("LANG_DELETE_FROM_REVIT_AND_MARK_AS_DELETED_IN_GALTENIX_INSTRUCTION").FormatWith(updatedElement.Label));

                alert.CommonButtons = TaskDialogCommonButtons.None;
            }
            // Collects attributes that flow to Revit and whose import attribute's validator
            // rejects a null value for this item. They are left out of the runtime configuration
            // below, so the sync manager works only with the remaining attributes. Attributes
            // without an import attribute, or flowing the other way, are kept.
            List <IAttributeConfigurationElement> excludedElements = updatedElement.Config.Elements.Where(x =>
            {
                if (x.Direction == AttributeConfigurationElementDirection.ToExternalApplication)
                {
                    if (x.GaltenixImportAttribute != null)
                    {
                        var value = x.GaltenixImportAttribute.Value.Validator.Validate(null, updatedElement.Item);
                        return !value.IsValid;
                    }
                    
                }

                return false;
            }).ToList();

            var includedElements = updatedElement.Config.Elements.Where(x => !excludedElements.Contains(x)).ToList();

            // The reduced configuration keeps the original name. The full configuration is still
            // what creates the shared parameters in the CommandLink2 case.
            var excludedConfig = new RuntimeAttributeConfiguration(updatedElement.Config.Name, includedElements);

            var syncManager = new RevitSpatialElementSyncManager<TDbItem>(excludedConfig);

            switch (alert.Show())
            {
                case TaskDialogResult.CommandLink2:
                    // Update item
                    RevitUtilsExtensions.CreateInstanceSharedParameters(updatedElement.Config, updatedElement.CurrentElement.RevitElement, updatedElement.CommandData.Document);

                    // For an area, GetChangedDbItem already moved every related area, this one
                    // included, into SpatialElements and set SpatialElement to null. IgnoreNulls
                    // drops that null, so the sync uses exactly the related areas.
                    if (updatedElement.CurrentElement.RevitElement is Area)
                    {
                        var spatialElements = (new List<RevitSpatialElement>(updatedElement.SpatialElements) { updatedElement.SpatialElement })
                                                    .IgnoreNulls();
                        syncManager.SyncItemData(updatedElement.Item, null, spatialElements, true, false, false);
                    }
                    else
                    {
                        syncManager.SyncItemData(updatedElement.Item, updatedElement.SpatialElement, true, false, false);
                    }
                    break;
                case TaskDialogResult.CommandLink1:
                    // For an area, the data is synced from the remaining related areas (the list holds
                    // this one too, so it is left out) before this one is deleted, instead of clearing
                    // the item's values.
                    if (updatedElement.CurrentElement.RevitElement is Area)
                    {
                        syncManager.SyncItemData(updatedElement.Item, null, updatedElement.SpatialElements.Where(x => x != updatedElement.CurrentElement), true, false, false);
                    }
                    else
                    {
                        // A room or space has no related elements, so all of the linked item's
                        // values are cleared before the Revit element is deleted.
                        syncManager.ClearAllValues(updatedElement.Item);
                    }
                    
                    updatedElement.CommandData.Document.DeleteIfExists(updatedElement.CurrentElement.RevitElement.Id);
                    break;
                case TaskDialogResult.CommandLink3:
                    // Mark as deleted in galtenix
                    var room = updatedElement.Item as Room;
                    // Synced values are cleared first, then the room is marked deleted with a
                    // localized reason, and only after that is the Revit element removed.
                    syncManager.ClearValues(updatedElement.Item);
                    
                    Container.Instance.Get<RoomDeletionService>().MarkRoomAsDeleted(new [] { room },
                        Language.GetLang("LANG_DELETED_FROM_REVIT"));
                    updatedElement.CommandData.Document.DeleteIfExists(updatedElement.CurrentElement.RevitElement.Id);
                    break;
            }
        }
    }
}
