/*
 * Revit calls Execute on this updater after changes it is registered for. When a current project
 * exists, added elements are handled before modified ones, and any exception goes to
 * CommandErrorHandling instead of escaping into Revit. New rooms and spaces have their key value
 * cleared unless the static PluginIsCreatingRooms flag is set, and while change tracking runs a
 * link dialog appears whose cancellation deletes the element. Modified spatial elements that lost
 * their location prompt a task dialog to delete, keep and sync, or unlink them. Both paths read
 * plugin-wide state: the current project, its user rights and the attribute configurations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Updater which handles changes made to spaces/areas/areas in the Revit datamodel
    /// </summary>
    public class LinkRoomUpdater : IUpdater
    {
        #region Properties
        /// <summary>
        /// Static, so one flag is shared by every updater instance; while true, new rooms and
        /// spaces keep their key value, but the link dialog still appears when tracking is on.
        /// </summary>
        public static bool PluginIsCreatingRooms { get; set; }
        #endregion

        private readonly UpdaterId updaterId;
        /// <summary>
        /// Used by both the constructor and CreateUpdaterId, so an id built without an instance
        /// equals the one GetUpdaterId returns for the same add-in id.
        /// </summary>
        public const string GUID_STRING = "7AD0D508-6485-4aca-83C2-5D876E57AFDD";

        public LinkRoomUpdater(AddInId id)
        {
            this.updaterId = new UpdaterId(id, new Guid(GUID_STRING));           
        }

        /// <summary>
        /// Handles changes to spaces/areas/rooms which are created while this method is running
        /// </summary>
        /// <param name="updaterData"></param>
        public void Execute(UpdaterData updaterData)
        {
            try
            {
                // Without a current project nothing is handled; the modified-element handler reads
                // its user rights and item builders.
                if (ProjectBase.CurrentInstance == null) return;
                HandleAddedElements(updaterData);
                HandleDeletedElements(updaterData);                
            }
            catch (Exception ex)
            {
                // An exception stops the rest of this change set and is handed to the shared error
                // handler rather than rethrown; one raised in the added-element step also skips
                // the modified-element step.
                CommandErrorHandling.HandleException(ex, false);
            }            
        }
        
        public string GetAdditionalInformation()
        {
            return "Updater that tracks changes for rooms/spaces/areas to galteNix";
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.Views;
        }

        public UpdaterId GetUpdaterId()
        {
            return this.updaterId;
        }

        public string GetUpdaterName()
        {
            return "Room updater";
        }

        #region Static methods
        /// <summary>
        /// Builds the same id as the constructor without an instance, for code that must refer to
        /// this updater by id.
        /// </summary>
        public static UpdaterId CreateUpdaterId(AddInId id)
        {
            return new UpdaterId(id, new Guid(GUID_STRING));
        }
        #endregion 

        #region Private methods
        /// <summary>
        /// Handles spaces/areas/rooms added/placed in the model
        /// </summary>
        /// <param name="updaterData"></param>
        private void HandleAddedElements(UpdaterData updaterData)
        {
            // One command data object wraps the update and serves every added id in the loop.
            var updateCmdData = new RevitUpdateCommandData(updaterData);
            foreach (var id in updaterData.GetAddedElementIds())
            {
                // The direct cast assumes each added id is a spatial element; any other element
                // raises InvalidCastException, which Execute catches, skipping the remaining ids
                // and the modified-element step.
                var revitSpatialElement = (SpatialElement) updateCmdData.Document.GetElement(id);
                var attributeConfiguration = default(IAttributeConfigurationPersisted);
                // Only rooms and spaces get a configuration here; for areas it stays null, so no
                // key is cleared for them, though the link dialog below can still run.
                if (revitSpatialElement is Autodesk.Revit.DB.Architecture.Room)
                {
                    attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(updateCmdData);
                } else if (revitSpatialElement is Autodesk.Revit.DB.Mechanical.Space)
                {
                    attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(updateCmdData);
                }

                // The key value is cleared only when a configuration was found and the plugin is
                // not itself creating rooms.
                if (attributeConfiguration != null && !PluginIsCreatingRooms)
                {                    
                    var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration, false);
                    syncManager.ClearKeyValue(new RevitSpatialElement(revitSpatialElement));
                }

                if (GaltenixRevitPlugin.Plugin.TrackChangesRunning)
                {
                    LinkRoomViewModel linkRoomViewModel;
                    try
                    {
                        linkRoomViewModel = new LinkNewRoomViewModel(updateCmdData, revitSpatialElement);
                    }
                    catch (ModelNameNotSetException)
                    {
                        // When the view model cannot be built because the model name is unset, the
                        // user is told, the new element is deleted and the method returns, so
                        // later added ids in this change set are not processed; Execute still runs
                        // the modified-element handler.
                        MessageBox.Show(@"The configuration you are using requires a model name to be set. Please set this in the Options dialog", @"Model name is requires",
                           MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        RevitUtils.DeleteIfExists(updateCmdData.Document, id);
                        return;                        
                    }

                    var linkRoomWindow = new LinkRoomWindow();
                    // A false result from the modal link dialog deletes the just-added element, so
                    // with tracking on a new element survives only if the dialog is confirmed.
                    if (!DialogHelper.ShowModalDialog(linkRoomWindow, linkRoomViewModel))
                    {
                        RevitUtils.DeleteIfExists(updateCmdData.Document, id);
                    }
                }
            }            
        }

        /// <summary>
        ///  Handles spaces/areas/rooms removed from the model
        /// </summary>
        /// <param name="updaterData"></param>
        private void HandleDeletedElements(UpdaterData updaterData)
        {
            var updateCmdData = new RevitUpdateCommandData(updaterData);

            // Unplacing a spatial element leaves it in the model, so it arrives as a modified id
            // rather than a deleted one; elements whose Location is still set are skipped.
            foreach (var id in updaterData.GetModifiedElementIds())
            {
                var revitRoom = (SpatialElement)updateCmdData.Document.GetElement(id);
                if (revitRoom == null || revitRoom.Location != null) continue;

                var revitSpatialElement = new RevitSpatialElement(revitRoom);
                // Filled only in the area branch; rooms and spaces never read it.
                var relatedRevitElement = default(List<RevitSpatialElement>);

                // Room rights other than read-only select the first dialog, which offers the options
                // that update galteNix; read-only users get the schedule-only dialog.
                var viewerRight = (ProjectBase.CurrentInstance.CurrentUser.RoomRights != ProjectTypeRightValue.READONLY);

                // With change tracking off, unplaced elements are left alone and no dialog is
                // shown.
                if (GaltenixRevitPlugin.Plugin.TrackChangesRunning)
                {
                    IAttributeConfigurationPersisted attributeConfiguration;
                    RevitSpatialElementSyncManager<SpatialDbItem> revitSpatialElementSyncManager;
                    SpatialDbItem linkedItem;
                    string itemText;

                    // Each branch picks the configuration and item lookup for its element type; a
                    // missing configuration or an unsupported type returns from the whole method,
                    // so later modified ids in the change set are not examined.
                    if (revitRoom is Autodesk.Revit.DB.Architecture.Room)
                    {
                        attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(updateCmdData);
                        if (attributeConfiguration == null)
                        {
                            return;
                        }

                        revitSpatialElementSyncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration, false);
                        linkedItem = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Torvoza.Galtenix.Classes.Item.Room>(attributeConfiguration, ProjectBase.CurrentInstance.RoomBuilder).GetLinkedItem(revitSpatialElement);
                        itemText = "room";
                    }
                    else if (revitRoom is Autodesk.Revit.DB.Mechanical.Space)
                    {
                        attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(updateCmdData);
                        if (attributeConfiguration == null)
                        {
                            return;
                        }

                        revitSpatialElementSyncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration, false);
                        // Spaces use the same Room lookup and RoomBuilder as rooms.
                        linkedItem = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Torvoza.Galtenix.Classes.Item.Room>(attributeConfiguration, ProjectBase.CurrentInstance.RoomBuilder).GetLinkedItem(revitSpatialElement);
                        itemText = "space";
                    }
                    else if (revitRoom is Autodesk.Revit.DB.Area)
                    {
                        attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(updateCmdData);
                        if (attributeConfiguration == null)
                        {
                            return;
                        }

                        revitSpatialElementSyncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(attributeConfiguration, false);
                        // Areas resolve through the RoomLevel implementation and RoomLevelBuilder
                        // instead.
                        linkedItem = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<RoomLevel>(attributeConfiguration, ProjectBase.CurrentInstance.RoomLevelBuilder).GetLinkedItem(revitSpatialElement);
                        itemText = "area";
                        // Several areas can share one key; they are collected so the shared galteNix
                        // item can be synced from the areas that remain.
                        relatedRevitElement = new List<RevitSpatialElement>();

                        // Search for other areas sharing the key of this area
                        var linkKey = revitSpatialElementSyncManager.GetElementKeyValueAsString(revitSpatialElement, attributeConfiguration.ExternalAttributeKeyDefinition);
                        // Every area in the schedule filter is compared by key string, and the
                        // unplaced area itself is excluded by Id. Example: areas A1, A2 and A3
                        // share key K and A1 is unplaced, so the list becomes [A2, A3]. Because
                        // this is plain string equality, a null key matches every other area whose
                        // key is also null.
                        var areas = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, updateCmdData, null);
                        foreach (var area in areas)
                        {
                            var areaElement = new RevitSpatialElement(area);
                            var keyToSearch = revitSpatialElementSyncManager.GetElementKeyValueAsString(areaElement, attributeConfiguration.ExternalAttributeKeyDefinition);

                            if (keyToSearch == linkKey && area.Id != revitRoom.Id)
                                relatedRevitElement.Add(areaElement);
                        }
                    }
                    else
                    {
                        return;
                    }
                    
                    // Both conditions are needed: an unlinked element goes to the schedule-only
                    // dialog even for users with full room rights.
                    if (viewerRight && linkedItem != null)
                    {
                        var taskDialog = new TaskDialog("galteNix Revit Plugin");
                        // With cancellation off, the result is expected to be a command link; any
                        // other result falls through every branch and changes nothing.
                        taskDialog.AllowCancellation = false;
                        taskDialog.MainInstruction = @"The {0} is not placed in any view but linked to galteNix:".FormatWith(itemText);
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Delete from Revit and update galteNix (Recommended)",
                            "This will delete the {0} from the schedule and update galteNix, clearing all attributes from Revit".FormatWith(itemText));
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Leave linked in schedule and update galteNix",
                            "This will leave the {0} in the schedule and update galteNix with the latest values. This could be useful if you want to move the room to a different location and want to preserve the data on the revit element.".FormatWith(itemText));
                        // The permanent-delete option is offered only for rooms and spaces, whose
                        // linked item comes from the Room implementation that the CommandLink3
                        // branch casts to.
                        if (!(revitRoom is Autodesk.Revit.DB.Area))
                        {
                            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Delete from Revit and mark as deleted in galteNix",
                                "This will delete the {0} from the schedule and mark the room as deleted\n from the room program in galteNix. All data about this room like RDS and equipment will be deleted. ONLY USE THIS OPTION IF YOU WANT TO PERMANENTLY DELETE THE ROOM FROM REVIT AND GALTENIX - THIS ACTION CANNOT BE UNDONE".FormatWith(itemText));
                            taskDialog.CommonButtons = TaskDialogCommonButtons.None;
                        }

                        var result = taskDialog.Show();

                        // Keeping the element re-creates its shared parameters before syncing, so
                        // the values sent to galteNix can be read from it.
                        if (result == TaskDialogResult.CommandLink2)
                        {                            
                            RevitUtilsExtensions.CreateInstanceSharedParameters(attributeConfiguration, revitRoom, updateCmdData.Document);

                            // Handle if revitRoom is an area sharing its key with other areas
                            if (revitRoom is Autodesk.Revit.DB.Area)
                            {
                               // The unplaced area is synced together with its related areas: with
                               // A1 unplaced and A2, A3 sharing its key, the list is [A2, A3, A1],
                               // passed with null for the single element.
                               var combindedList = new List<RevitSpatialElement>(relatedRevitElement);
                                combindedList.Add(revitSpatialElement);
                                revitSpatialElementSyncManager.SyncItemData(linkedItem, null, combindedList, true, false, false);
                            }
                            else
                                revitSpatialElementSyncManager.SyncItemData(linkedItem, revitSpatialElement, true, false, false);
                        } 
                        else if (result == TaskDialogResult.CommandLink1)
                        {
                            // Deleting first and then, for areas, syncing from relatedRevitElement
                            // alone rebuilds the shared item from the areas that remain, e.g. [A2,
                            // A3]; the list is empty when no other area shares the key. Rooms and
                            // spaces instead get ClearAllValues on their linked item.
                            RevitUtils.DeleteIfExists(updateCmdData.Document, id);

                            // Handle if revitRoom is an area sharing its key with other areas
                            if (revitRoom is Autodesk.Revit.DB.Area)
                            {                                
                                revitSpatialElementSyncManager.SyncItemData(linkedItem, null, relatedRevitElement, true, false, false);
                            }
                            else
                                revitSpatialElementSyncManager.ClearAllValues(linkedItem);

                        } 
                        else if (result == TaskDialogResult.CommandLink3)
                        {
                            // Marks the room itself as expired in galteNix, which the dialog text
                            // warns cannot be undone.
                            RevitUtils.DeleteIfExists(updateCmdData.Document, id);
                            // The linked item's values are cleared before it is marked expired
                            // with the reason text; the cast relies on this option being limited
                            // to items from the Room implementation.
                            revitSpatialElementSyncManager.ClearValues(linkedItem);                            
                            ((Torvoza.Galtenix.Classes.Item.Room)linkedItem).MarkAsExpired("Deleted from Revit");
                        }
                    }
                    else
                    {
                        // Reached for read-only room rights or an unlinked element; no choice in
                        // this dialog calls SyncItemData.
                        var taskDialog = new TaskDialog("galteNix Revit Plugin");
                        taskDialog.AllowCancellation = false;

                        // Linked elements get leave and unlink choices, unlinked ones only leave;
                        // both get the delete link added below.
                        if (linkedItem != null)
                        {
                            taskDialog.MainInstruction = @"The {0} is not placed in any view but linked to galteNix:".FormatWith(itemText);
                            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Leave linked in schedule",
                                "This will leave the {0} in the schedule which is linked to galteNix".FormatWith(itemText));
                            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Unlink and leave in schedule",
                                "This unlink the {0} but it will still be in the schedule".FormatWith(itemText));
                        }
                        else
                        {                            
                            taskDialog.MainInstruction = "The {0} is not placed in any view and not linked to galteNix:".FormatWith(itemText);
                            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Leave in schedule",
                                "This will leave the {0} in the schedule.".FormatWith(itemText));
                        }

                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Delete from schedule",
                            "Delete the {0} from the schedule".FormatWith(itemText));
                        taskDialog.CommonButtons = TaskDialogCommonButtons.None;

                        var result = taskDialog.Show();

                        // CommandLink1 needs no branch, since leaving the element in the schedule
                        // means doing nothing; CommandLink2 exists only when the element is
                        // linked.
                        if (result == TaskDialogResult.CommandLink2)
                        {
                            // Clears the key on the Revit element only; the galteNix item is left
                            // untouched.
                            revitSpatialElementSyncManager.ClearValues(revitSpatialElement);
                        }
                        else if (result == TaskDialogResult.CommandLink3)
                        {
                            // Deletes only the Revit element; no linked item is cleared or expired
                            // in this dialog.
                            RevitUtils.DeleteIfExists(updateCmdData.Document, id);
                        }
                    }
                }
            }           
        }
        #endregion
    }
}
