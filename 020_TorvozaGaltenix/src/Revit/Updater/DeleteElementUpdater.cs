/*
 * Handles rooms, spaces and areas that have lost their placement (no Location) by asking the user,
 * through Revit task dialogs, what to do with them and their linked galteNix data.
 * HandleElementChanges builds an UpdatedElement for each unplaced element through the base class's
 * GetChangedDbItem. HandelDeleteSpatialElement then picks one of three dialogs, depending on
 * whether a linked item exists and whether the user may write to it. Depending on the choice, the
 * code clears synced values, syncs item data back, marks the item deleted or deletes the Revit
 * element. Choosing a "leave" option changes nothing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Ninject;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Domain.Services.Rooms;
using Infrastructure.DI;
using Infrastructure.ORM;
using Integration.Concepts;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.Updater
{
    using Language = Torvoza.Galtenix.Language.Language;

    class DeleteElementUpdater : ElementUpdater, IDeleteElementUpdater
    {
        /// <summary>
        /// Handles rooms, spaces and areas that are no longer placed in any view.
        /// </summary>
        public override void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds)
        {
            foreach (var elementId in elementIds)
            {
                // A null element is skipped. An element with no Location is not placed in any
                // view, and that is the only case handled here; placed elements pass through
                // untouched.
                var spatialElement = (SpatialElement)commandData.Document.GetElement(elementId);
                if (spatialElement != null && spatialElement.Location == null)
                {
                    switch (spatialElement)
                    {
                        case Autodesk.Revit.DB.Mechanical.Space _:
                        case Autodesk.Revit.DB.Architecture.Room _:
                            // Rooms and spaces are resolved through RoomBuilder and areas through
                            // RoomLevelBuilder; any other spatial element type matches no case and
                            // is ignored.
                            HandelDeleteSpatialElement(GetChangedDbItem(spatialElement, ProjectBase.CurrentInstance.RoomBuilder, commandData));
                            continue;
                        case Area _:
                            HandelDeleteSpatialElement(GetChangedDbItem(spatialElement, ProjectBase.CurrentInstance.RoomLevelBuilder, commandData));
                            break;
                    }
                }
            }
        }

        private void HandelDeleteSpatialElement<TDbITem>(UpdatedElement<TDbITem> updatedElement)
            where TDbITem : class, IParametricItem, IPermissionCheck
        {
            // No attribute configuration for this element type means no sync is set up, so no
            // dialog is shown.
            if (updatedElement.Config == null)
                return;

            // There are three outcomes: a linked item the user may write to, a linked item without
            // write access (insufficient rights or another model segment), and no linked item at
            // all.
            if (updatedElement.Item != null && HasWriteAccess(updatedElement.Config, updatedElement.Item, updatedElement.CommandData))
            {
                DeleteWithWriteAccess(updatedElement);
            }
            else if (updatedElement.Item != null)
            {
                DeleteLinkedWithReadAccess(updatedElement);
            }
            else
            {
                DeleteUnlinked(updatedElement);
            }
        }

        /// <summary>
        /// Without write access the galteNix item is left alone. The user can only keep the
        /// element, drop its synced values in Revit, or delete it from the Revit document.
        /// </summary>
        private void DeleteLinkedWithReadAccess<TDbItem>(UpdatedElement<TDbItem> updatedElement) where TDbItem : class, IParametricItem, IPermissionCheck
        {
            var td = new TaskDialog("galteNix Revit Plugin")
            {
                AllowCancellation = false,
                MainInstruction =
                    Language.GetLang("LANG_THE_IS_NOT_PLACED_IN_ANY_VIEW_BUT_LINKED_TO_GALTENIX").FormatWith(updatedElement.Label),
                CommonButtons = TaskDialogCommonButtons.None,
            };
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_TITLE"),
                Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_UNLINK_AND_LEAVE_THE_SCHEDULE_TITLE"),
                Language.GetLang("LANG_UNLINK_AND_LEAVE_THE_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_DELETE_FROM_SCHEDULE_TITLE"),
                Language.GetLang("LANG_DELETE_FROM_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            // CommandLink1 (leave linked) falls to the default branch, so the element and its
            // values stay as they are.
            switch (td.Show())
            {
                case TaskDialogResult.CommandLink2:
                    // Clears the synced values on the Revit element; the element itself stays in
                    // the document.
                    new RevitSpatialElementSyncManager<TDbItem>(updatedElement.Config)
                        .ClearValues(updatedElement.SpatialElement);
                    break;
                case TaskDialogResult.CommandLink3:
                    RevitUtils.DeleteIfExists(updatedElement.CommandData.Document,
                        updatedElement.SpatialElement.RevitElement.Id);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// With no linked item there is nothing to update on the galteNix side, so the choice is
        /// only between keeping the element and deleting it from the document.
        /// </summary>
        private void DeleteUnlinked<TDbItem>(UpdatedElement<TDbItem> updatedElement) where TDbItem : class, IParametricItem, IPermissionCheck
        {
            var td = new TaskDialog("galteNix Revit Plugin")
            {
                AllowCancellation = false,
                MainInstruction =
                    Language.GetLang("LANG_THE_IS_NOT_PLACED_IN_ANY_VIEW_AND_NOT_LINKED_TO_GALTENIX").FormatWith(updatedElement.Label)
            };
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_LEAVE_IN_SCHEDULE_TITLE"),
                Language.GetLang("LANG_LEAVE_IN_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_DELETE_FROM_SCHEDULE_TITLE"),
                Language.GetLang("LANG_DELETE_FROM_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            td.CommonButtons = TaskDialogCommonButtons.None;
            // Only CommandLink1 and CommandLink3 are added, so this CommandLink2 branch is never
            // reached; CommandLink3 deletes the element.
            var result = td.Show();
            if (result == TaskDialogResult.CommandLink2)
                new RevitSpatialElementSyncManager<TDbItem>(updatedElement.Config)
                    .ClearValues(updatedElement.SpatialElement);
            else if (result == TaskDialogResult.CommandLink3)
                RevitUtils.DeleteIfExists(updatedElement.CommandData.Document,
                    updatedElement.SpatialElement.RevitElement.Id);
        }

        /// <summary>
        /// Offers the most options because the user may change the galteNix item: delete in Revit
        /// while updating or marking the item deleted, keep the element and refresh it from the
        /// item, or leave it as is. The mark-as-deleted option is added only for elements that are
        /// not areas.
        /// </summary>
        private void DeleteWithWriteAccess<TDbItem>(UpdatedElement<TDbItem> updatedElement)
            where TDbItem : class, IParametricItem, IPermissionCheck
        {
            var td = new TaskDialog("galteNix Revit Plugin")
            {
                AllowCancellation = false,
                MainInstruction =
                    Language.GetLang("LANG_THE_IS_NOT_PLACED_IN_ANY_VIEW_BUT_LINKED_TO_GALTENIX").FormatWith(updatedElement.Label)
            };
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_DELETE_FROM_REVIT_AND_UPDATE_GALTENIX_TITLE"),
                Language.GetLang("LANG_DELETE_FROM_REVIT_AND_UPDATE_GALTENIX_INSTRUCTION").FormatWith(updatedElement.Label));
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_LEAVE_LINKED_IN_SCHEDULE_AND_UPDATE_GALTENIX_TITLE"),
                Language.GetLang("LANG_LEAVE_LINKED_IN_SCHEDULE_AND_UPDATE_GALTENIX_INSTRUCTION").FormatWith(updatedElement.Label));
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink4, Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_TITLE"),
                Language.GetLang("LANG_LEAVE_LINKED_SCHEDULE_INSTRUCTION").FormatWith(updatedElement.Label));
            if (!(updatedElement.SpatialElement.RevitElement is Area))
            {
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_DELETE_FROM_REVIT_AND_MARK_AS_DELETED_IN_GALTENIX_TITLE"),
                    Language.GetLang("LANG_DELETE_FROM_REVIT_AND_MARK_AS_DELETED_IN_GALTENIX_INSTRUCTION").FormatWith(updatedElement.Label));
                td.CommonButtons = TaskDialogCommonButtons.None;
            }

            // Import elements whose galteNix attribute validator rejects this item are collected
            // so the sync below leaves them out. Example: with elements E1 (export), E2 (import,
            // valid) and E3 (import, invalid), only E3 is excluded and the runtime configuration
            // keeps E1 and E2.
            var excludedElements = updatedElement.Config.Elements.Where(x =>
            {
                if (x.Direction == AttributeConfigurationElementDirection.IMPORT_FROM_GALTENIX) {
                    if (x.GaltenixImportAttribute != null)
                        return !x.GaltenixImportAttribute.Value.Validator.Validate(null, updatedElement.Item).IsValid;
                }
                return false;
            }).ToList();

            var config = new Integration.Concepts.Configurations.RuntimeAttributeConfiguration(
                updatedElement.Config.Name,
                updatedElement.Config.Elements.Where(x => !excludedElements.Contains(x)).ToList()
            );

            // Built from the filtered configuration before the dialog is shown, so every branch
            // below works without the excluded elements.
            var syncManager = new RevitSpatialElementSyncManager<TDbItem>(config);

            var res = td.Show();
            switch (res)
            {
                case TaskDialogResult.CommandLink2:
                    // Creates the configuration's instance shared parameters on the element first,
                    // so the sync below has parameters to write into.
                    updatedElement.Config.CreateInstanceSharedParameters(
                        updatedElement.SpatialElement.RevitElement,
                        updatedElement.CommandData.Document
                    );

                    if (updatedElement.SpatialElement.RevitElement is Area)
                    {
                        // For an area, the item's data is written to every other area sharing its
                        // key plus this one. The list is a copy, so updatedElement.SpatialElements
                        // itself is not extended.
                        var spatialElements = new List<RevitSpatialElement>(updatedElement.SpatialElements) { updatedElement.SpatialElement };
                        syncManager.SyncItemData(updatedElement.Item, null, spatialElements, true);
                    }
                    else
                    {
                        syncManager.SyncItemData(updatedElement.Item, updatedElement.SpatialElement, true);
                    }
                    break;
                case TaskDialogResult.CommandLink1:
                    // SpatialElements excludes the area being deleted, so the item is synced to
                    // the remaining areas with the same key; for rooms and spaces the item's
                    // values are cleared instead. The Revit element is deleted afterwards in both
                    // cases.
                    if (updatedElement.SpatialElement.RevitElement is Area)
                        syncManager.SyncItemData(updatedElement.Item, null,
                            updatedElement.SpatialElements, true);
                    else
                        syncManager.ClearAllValues(updatedElement.Item);
                    RevitUtils.DeleteIfExists(updatedElement.CommandData.Document, updatedElement.SpatialElement.RevitElement.Id);
                    break;
                case TaskDialogResult.CommandLink3:
                    // Values are cleared and the item is marked deleted with a localized reason
                    // before the Revit element is removed from the document.
                    var roomItem = updatedElement.Item as Room;
                    syncManager.ClearValues(updatedElement.Item);
                    IRoomDeletionService deletionSvc = new RoomDeletionService(new SqlExecuter());
                    deletionSvc.MarkRoomAsDeleted(new [] { roomItem }, Language.GetLang("LANG_DELETED_FROM_REVIT"));
                    RevitUtils.DeleteIfExists(updatedElement.CommandData.Document, updatedElement.SpatialElement.RevitElement.Id);
                    break;
            }
        }
    }
}
