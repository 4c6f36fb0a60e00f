/*
 * Drives a dialog that links one selected Revit room, MEP space or area to a galteNix item.
 * SetCurrentSelectedRevitRoom stores the element's integer id, loads the attribute configurations
 * for its type, finds the item it is already linked to and picks a tab. LinkRoom and UnlinkRoom
 * reload the element from the document by that id and pass it to a RevitSpatialElementSyncManager
 * built from the configuration that matches the item type. Both then call GetLinkedItemInfo, so
 * currentLinkedRoom and CurrentLinkInformation show the new state. Before a room or template list
 * is shown, the schedule is scanned by key into placed sets and unplaced maps: RefreshTemplateList
 * uses these to hide templates already placed, and LinkRoom uses them to find an unplaced
 * duplicate.
 */
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.Views;
    using Torvoza.Galtenix.ViewModel;
    using Torvoza.MVVM;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Architecture = Autodesk.Revit.DB.Architecture;
    using Mechanical = Autodesk.Revit.DB.Mechanical;

    /// <summary>
    /// Base view model for linking a selected Revit room, space or area to a galteNix room, room
    /// template or room function. It tracks the single selected element by integer id and the
    /// galteNix item it is currently linked to.
    /// </summary>
    public abstract class LinkRoomViewModel : LinkRoomViewModelBase, ITaskOwner
    {
        /// <summary>
        /// Keys of placed elements, read with the template configuration's external key. Filled by
        /// GetPlacedRevitStandardRooms and null until it first runs; RefreshTemplateList reads it.
        /// </summary>
        private HashSet<string> placedRevitStandardRooms;
        /// <summary>
        /// Maps a key, read with the room configuration, to the integer id of the first unplaced
        /// element found with that key. Later unplaced elements with the same key are ignored.
        /// </summary>
        private Dictionary<string, int> unplacedRevitRooms;
        /// <summary>
        /// Same as unplacedRevitRooms, but filled with keys read through the template
        /// configuration.
        /// </summary>
        private Dictionary<string, int> unplacedRevitStandardRooms;
        /// <summary>
        /// The galteNix item the selected element is linked to, set by GetLinkedItemInfo: a
        /// RoomLevel, Room or StandardRoom, or null when there is no link or no selection.
        /// UnlinkRoom picks its configuration from this object's runtime type.
        /// </summary>
        protected SpatialDbItem currentLinkedRoom;
        /// <summary>
        /// Integer id of the selected Revit element, or null when nothing is selected. The methods
        /// below either return early on null or read .Value directly.
        /// </summary>
        protected int? currentRevitElementId;

        protected LinkRoomViewModel()
        {
            // Clears the model filter, reloads the room list without it, and tells the view the
            // filter's visibility may have changed.
            RemoveExtraFilter = new DelegateCommand(a =>
            {
                ModelFilter.RemoveFilter();
                RefreshDbItemList();
                OnPropertyChanged("ModelFilterVisibility");
            });
        }

        /// <summary>
        /// Both tabs are always shown for this view model, whatever element is selected.
        /// </summary>
        public override Visibility TemplatesTabVisibility
        {
            get { return Visibility.Visible; }
        }

        public override Visibility FunctionsTabVisibility
        {
            get { return Visibility.Visible; }
        }

        /// <summary>
        /// Creates new collections on every call, so keys from an earlier selection or
        /// configuration never carry over. The template configuration supplies the key.
        /// </summary>
        protected void GetPlacedRevitStandardRooms(IRevitCommandData data)
        {
            placedRevitStandardRooms = new HashSet<string>();
            unplacedRevitStandardRooms = new Dictionary<string, int>();

            GetPlacedRevitRooms(data, placedRevitStandardRooms, unplacedRevitStandardRooms, StandardroomAttributeConfiguration);
        }

        /// <summary>
        /// Same as the template variant, but fills the base class's PlacedModelRooms and keys
        /// elements by the room configuration.
        /// </summary>
        protected void GetPlacedRevitRooms(IRevitCommandData data)
        {
            PlacedModelRooms = new HashSet<string>();
            unplacedRevitRooms = new Dictionary<string, int>();

            GetPlacedRevitRooms(data, PlacedModelRooms, unplacedRevitRooms, RoomAttributeConfiguration);
        }

        /// <summary>
        /// Fills the given set and map in place. It returns and leaves them empty when no element
        /// is selected or the configuration is null.
        /// </summary>
        private void GetPlacedRevitRooms(IRevitCommandData data, HashSet<string> placed, Dictionary<string, int> unplaced, AttributeConfiguration config)
        {
            if (currentRevitElementId == null)
                return;
            if (config == null)
                return;
            // The selected element's type decides what is scanned: spaces when it is a space, and
            // rooms for anything else, including an area.
            SpatialElement spc = (SpatialElement)data.Document.GetElement(new ElementId(currentRevitElementId.Value));

            IEnumerable<SpatialElement> enumerable;
            if (spc is Mechanical.Space)
            {
                enumerable = RevitUtils.GetRevitElements<Mechanical.Space>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data, null);
            }
            else
            {
                enumerable = RevitUtils.GetRevitElements<Architecture.Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data, null);
            }

            string keyValue;

            if (enumerable != null || enumerable.Any())
            {
                foreach (SpatialElement s in enumerable)
                {
                    keyValue = RevitUtils.GetElementKeyValueAsString(data.Document, s, config.ExternalAttributeKeyDefinition);
                    // A null Location marks an element that is in the schedule but not placed.
                    // Only the first id per key is kept: for unplaced rooms with ids 10 and 12
                    // that both have key "A1", enumerated in that order, the map holds A1 -> 10.
                    if (s.Location == null)
                    {
                        if (!unplaced.ContainsKey(keyValue))
                        {
                            unplaced.Add(keyValue, s.Id.IntegerValue);
                        }
                    }
                    else
                    {
                        // The key is already known as placed, so the design-option test is
                        // skipped.
                        if (placed.Contains(keyValue))
                            continue;

                        // A placed element counts only if it is in the main model or in the active
                        // design option. A key found only in an inactive option stays unmarked, so
                        // its template is not hidden.
                        if (s.DesignOption == null || s.DesignOption.Id == DesignOption.GetActiveDesignOptionId(data.Document))
                        {
                            placed.Add(keyValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user choose another configuration for the current object type and tab. Tab 0
        /// uses room or space configurations; any other tab uses the template ones; areas only
        /// offer area configurations. With nothing selected it returns without showing a dialog.
        /// </summary>
        protected void SelectAttributeConfiguration(IRevitCommandData data)
        {
            AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();

            switch (SelectedObjectType)
            {
                case SelectedObjectTypes.None:
                    return;
                case SelectedObjectTypes.Room:
                    if (SelectedTab == 0)
                        options.ShowRoomAttributeConfigs = true;
                    else
                        options.ShowStandardRoomAttributeConfigs = true;
                    break;
                case SelectedObjectTypes.Space:
                    if (SelectedTab == 0)
                        options.ShowSpaceAttributeConfigs = true;
                    else
                        options.ShowStandardSpaceAttributeConfigs = true;
                    break;
                case SelectedObjectTypes.Area:
                    options.ShowAreaAttributeConfigs = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The selection model takes the options so that the window lists only the matching
            // configuration groups.
            var vm = new AttributeConfigurationSelectionViewModel(data, options);

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);

            // After the dialog closes, the chosen entry is read from the same group that was
            // enabled above. Rooms and spaces share the room and template configuration fields; an
            // area writes the RoomLevel configuration.
            switch (SelectedObjectType)
            {
                case SelectedObjectTypes.Room:
                    if (SelectedTab == 0)
                        RoomAttributeConfiguration = vm.RoomAttributeConfigs.SelectedConfiguration.Configuration;
                    else
                        StandardroomAttributeConfiguration = vm.StandardRoomAttributeConfigs.SelectedConfiguration.Configuration;
                    break;
                case SelectedObjectTypes.Space:
                    if (SelectedTab == 0)
                        RoomAttributeConfiguration = vm.SpaceAttributeConfigs.SelectedConfiguration.Configuration;
                    else
                        StandardroomAttributeConfiguration = vm.StandardSpaceAttributeConfigs.SelectedConfiguration.Configuration;
                    break;
                case SelectedObjectTypes.Area:
                    RoomLevelAttributeConfiguration = vm.AreaAttributeConfigs.SelectedConfiguration.Configuration;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The view refreshes the configuration name, and the current list is rebuilt so that
            // it uses the new key definitions.
            OnPropertyChanged("AttributeConfigurationName");
            RefreshCurrentList(data);
        }

        /// <summary>
        /// Unlink is enabled only while there is link text, and GetLinkedItemInfo sets that text
        /// only when a linked item was found.
        /// </summary>
        protected override bool UnlinkRoomCanExecute(object obj)
        {
            return !String.IsNullOrEmpty(CurrentLinkInformation);
        }

        /// <summary>
        /// Tab 1 rebuilds the placed-template set and then the template list. Tab 0 rebuilds the
        /// placed-room set and the room list. Any other tab, such as the area tab, does nothing
        /// here.
        /// </summary>
        protected void RefreshCurrentList(IRevitCommandData data)
        {

            if (SelectedTab == 1)
            {
                GetPlacedRevitStandardRooms(data);
                RefreshTemplateList();
            }
            else if (SelectedTab == 0)
            {
                GetPlacedRevitRooms(data);
                RefreshDbItemList();
            }
        }

        /// <summary>
        /// Picks the configuration from currentLinkedRoom's runtime type: Room uses the room
        /// configuration, RoomLevel the area configuration, and anything else, including null, the
        /// template configuration. An element must be selected, because the id's Value is read
        /// without a check.
        /// </summary>
        protected void UnlinkRoom(IRevitCommandData data)
        {
            AttributeConfiguration config;

            if (currentLinkedRoom is Room)
            {
                config = RoomAttributeConfiguration;
            }
            else if (currentLinkedRoom is RoomLevel)
            {
                config = RoomLevelAttributeConfiguration;
            }
            else
            {
                config = StandardroomAttributeConfiguration;
            }

            SpatialElement element = (SpatialElement)data.Document.GetElement(new ElementId(currentRevitElementId.Value));
            RevitSpatialElementSyncManager<SpatialDbItem> syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(config);
            RevitSpatialElement revitElement = new RevitSpatialElement(element, data);

            // For an area, the write to galteNix is not done by Unlink itself. The area's key is
            // read before unlinking. Every other area sharing that key is then gathered, and the
            // item data is synced from that remaining group.
            if (SelectedObjectType == SelectedObjectTypes.Area)
            {
                List<RevitSpatialElement> otherAreasInGroup = new List<RevitSpatialElement>();
                var id = syncManager.GetElementKeyValueAsString(revitElement, config.ExternalAttributeKeyDefinition);
                // false keeps Unlink itself from writing to galteNix. For an area, the group sync
                // below does that write.
                syncManager.Unlink(currentLinkedRoom, revitElement, false);

                if (UpdateGaltenixData)
                {
                    var allAreas = RevitUtils.GetRevitElements<Area>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var area in allAreas)
                    {
                        var similarRevitElement = new RevitSpatialElement(area, data);
                        var similarId = syncManager.GetElementKeyValueAsString(similarRevitElement, config.ExternalAttributeKeyDefinition);
                        // The unlinked area is left out by id. For example, if areas 5, 7 and 9
                        // share key "L2" and 7 is unlinked, the item is synced from 5 and 9. If no
                        // other area shares the key, the list is empty.
                        if (similarId == id && area.Id != element.Id)
                        {
                            otherAreasInGroup.Add(similarRevitElement);
                        }
                    }
                    syncManager.SyncItemData(currentLinkedRoom, null, otherAreasInGroup, true);
                }
            }
            else
            {
                // For rooms and spaces, Unlink writes to galteNix itself when Update galteNix is
                // on.
                syncManager.Unlink(currentLinkedRoom, revitElement, UpdateGaltenixData);
            }
            // Reads the link state back from the element so that the displayed info and Unlink's
            // enabled state match the result.
            GetLinkedItemInfo(data, element);
        }

        /// <summary>
        /// Resolves the configuration and reloads the chosen item, checks for an unplaced
        /// duplicate, checks the model name, then links. Each failed step shows a message and
        /// returns before anything is linked. newRoom and newGaltenixItem are only passed on to
        /// Link.
        /// </summary>
        protected void LinkRoom(bool newRoom, bool newGaltenixItem, IRevitCommandData data)
        {
            AttributeConfiguration config;
            if (SelectedObjectType == SelectedObjectTypes.Area)
            {
                config = RoomLevelAttributeConfiguration;
                if (config == null)
                {
                    TaskDialog.Show("No valid configuration exists.", "Please make sure you have at least one valid configuration.");
                    return;
                }
                // An area takes its item from the selected level's RoomLevel id rather than from
                // SelectedGaltenixItem. That replaces any previous selection.
                SelectedGaltenixItem = CSProject.CurrentInstance.RoomLevelBuilder.GetItemsByCondition("id", "=", ((RoomLevel)SelectedLevel.DataObject).Id, config.AllGaltenixAttributes).FirstOrDefault();
                // The level's RoomLevel id may no longer be in the database, and then nothing is
                // linked.
                if (SelectedGaltenixItem == null)
                {
                    TaskDialog.Show("The item does not exist", "Ups... the room function you've just selected does not exist in the database. Please try another one.");
                    return;
                }
            }
            else if (SelectedGaltenixItem is Room)
            {
                config = RoomAttributeConfiguration;
                if (config == null)
                {
                    TaskDialog.Show("No valid configuration exists.", "Please make sure you have at least one valid configuration.");
                    return;
                }
                // Reloads the item by id with every galteNix attribute the configuration uses,
                // replacing the list object. If that id is gone, linking stops.
                SelectedGaltenixItem = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", ((Room)SelectedGaltenixItem).Id, config.AllGaltenixAttributes).FirstOrDefault();
                if (SelectedGaltenixItem == null)
                {
                    TaskDialog.Show("The item does not exist", "Ups... the room you've just selected does not exist in the database. Please try another one.");
                    return;
                }
                // This refreshes unplacedRevitRooms for the duplicate check below. Template links
                // fill the template map instead, and the check below reads the map that matches
                // the linked item.
                GetPlacedRevitRooms(data);
            }
            else if (SelectedGaltenixItem is StandardRoom)
            {
                config = StandardroomAttributeConfiguration;
                if (config == null)
                {
                    TaskDialog.Show("No valid configuration exists.", "Please make sure you have at least one valid configuration.");
                    return;
                }
                // Same reload as for rooms, through the template builder. The template map is then
                // rebuilt for the duplicate check.
                SelectedGaltenixItem = CSProject.CurrentInstance.StandardRoomBuilder.GetItemsByCondition("id", "=", ((StandardRoom)SelectedGaltenixItem).Id, config.AllGaltenixAttributes).FirstOrDefault();
                if (SelectedGaltenixItem == null)
                {
                    TaskDialog.Show("The item does not exist", "Ups... the room template you've just selected does not exist in the database. Please try another one.");
                    return;
                }
                GetPlacedRevitStandardRooms(data);
            }
            else
            {
                // Any other item type, including no selection, ends without linking.
                return;
            }

            // This is checked only after the item lookup, so a missing Revit selection still shows
            // any lookup message first.
            if (currentRevitElementId == null)
                return;

            SpatialElement element = (SpatialElement)data.Document.GetElement(new ElementId(currentRevitElementId.Value));

            if (SelectedObjectType != SelectedObjectTypes.Area)
            {
                // The galteNix key of the chosen item is compared with the keys of unplaced Revit
                // elements. A match means the schedule already holds an unplaced element for this
                // item.
                var galteNixNumber = SelectedGaltenixItem.GetAttribute(config.GaltenixAttributeKeyDefinition).StrValue;
                // The unplaced map is the one filled for this configuration
                var unplacedMap = SelectedGaltenixItem is StandardRoom ? unplacedRevitStandardRooms : unplacedRevitRooms;
                if (unplacedMap.ContainsKey(galteNixNumber))
                {
                    // Example: if the item's galteNix number is "R-101" and the map holds R-101 ->
                    // 4711, the dialog names element 4711. Replace deletes it before linking, Keep
                    // continues and leaves two elements with that id, and Cancel returns. Any
                    // other result continues like Keep.
                    string type = element is Mechanical.Space ? "space" : "room";
                    TaskDialog confirmReplaceDialog = new TaskDialog("Unplaced {0} exists in the schedule".FormatWith(type));
                    var revitElementToReplace = (SpatialElement)data.Document.GetElement(new ElementId(unplacedMap[galteNixNumber]));
                    // Placeholder 0 is the existing element's name, 1 is the galteNix number and 2
                    // is the title-cased element type.
                    confirmReplaceDialog.MainInstruction = "{2} '{0}' (id {1}) exists in the schedule, but is not placed.".FormatWith(revitElementToReplace.Name, galteNixNumber, type.ToTitleCase());
                    confirmReplaceDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Replace the existing {0} with the new".FormatWith(type));
                    confirmReplaceDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Keep the existing {0}"
                        , "This will result in two {0}s with the same id.".FormatWith(type));
                    confirmReplaceDialog.CommonButtons = TaskDialogCommonButtons.Cancel;
                    confirmReplaceDialog.DefaultButton = TaskDialogResult.CommandLink1;
                    var result = confirmReplaceDialog.Show();
                    switch (result)
                    {
                        case TaskDialogResult.CommandLink1:
                            RevitUtils.DeleteIfExists(data.Document, revitElementToReplace.Id);
                            break;
                        case TaskDialogResult.CommandLink2:
                            break;
                        case TaskDialogResult.Cancel:
                            return;
                        default:
                            break;
                    }
                }
            }

            if (SelectedObjectType != SelectedObjectTypes.Area && SelectedGaltenixItem is Room)
            {
                // This check only applies to room items. If the project's model name differs from
                // the room's value, linking is allowed only when the model name will be written
                // back. That write needs Update galteNix on and write access.
                ModelFilterInfo filterInfo = ModelNameAttribute.CheckForModelRestriction(data, RoomAttributeConfiguration);
                // When the filter info is not set, no model-name check is made.
                if (filterInfo.IsSet)
                {
                    ModelNameAttribute modelName = new ModelNameAttribute();
                    var revitModelName = modelName.GetValueFrom(data.Document.ProjectInformation);
                    var galtenixModelName = SelectedGaltenixItem.GetValue(filterInfo.DbAttributeDefinition);
                    // object.Equals also compares correctly when either value is null. If Update
                    // galteNix is already on, the write-back happens anyway, so no prompt is
                    // needed.
                    if (!object.Equals(revitModelName, galtenixModelName) && !UpdateGaltenixData)
                    {
                        if (UserHasGaltenixWriteAccess)
                        {
                            if (System.Windows.MessageBox.Show("The room you are linking to is not in your model. To continue linking the 'Update galteNix' will be enabled to ensure that the model name is written back to galteNix", "Link room", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                            {
                                // Turning the flag on here makes Link below write to galteNix, and
                                // the view is told that the checkbox changed.
                                UpdateGaltenixData = true;
                                OnPropertyChanged("UpdateGaltenixData");
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("You are trying to link a room wich is not in you model and you have no access to write the model name back to galteNix.", "Link room", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                }

            }

            RevitSpatialElementSyncManager<SpatialDbItem> syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(config, true);
            RevitSpatialElement revitElement = new RevitSpatialElement(element, data);
            // Instance shared parameters for the configuration are created on the element before
            // the link is written.
            RevitUtilsExtensions.CreateInstanceSharedParameters(config, element, data.Document);
            if (SelectedObjectType == SelectedObjectTypes.Area)
            {
                // Areas are linked without a galteNix write. The group sync below starts with the
                // linked area and adds every other area with the same key. For example, linking
                // area 7 with key "L2", where 5 and 9 share that key, gives [7, 5, 9].
                syncManager.Link(SelectedGaltenixItem, revitElement, false, newRoom, newGaltenixItem);
                if (UpdateGaltenixData)
                {
                    List<RevitSpatialElement> otherAreasInGroup = new List<RevitSpatialElement>() { revitElement };

                    var id = syncManager.GetElementKeyValueAsString(revitElement, config.ExternalAttributeKeyDefinition);

                    var allAreas = RevitUtils.GetRevitElements<Area>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var area in allAreas)
                    {
                        var similarRevitElement = new RevitSpatialElement(area, data);
                        var similarId = syncManager.GetElementKeyValueAsString(similarRevitElement, config.ExternalAttributeKeyDefinition);
                        if (similarId == id && area.Id != element.Id)
                        {
                            otherAreasInGroup.Add(similarRevitElement);
                        }
                    }
                    syncManager.SyncItemData(SelectedGaltenixItem, null, otherAreasInGroup, true);
                }
            }
            else
            {
                // For rooms and spaces, Link writes to galteNix itself when Update galteNix is on.
                syncManager.Link(SelectedGaltenixItem, revitElement, UpdateGaltenixData, newRoom, newGaltenixItem);
            }

            GetLinkedItemInfo(data, element);
        }


        /// <summary>
        /// Handles four cases. Nothing was selected and nothing is selected: only the prompt texts
        /// are set. The same element is selected again: it returns at once, with no notifications.
        /// The selection is cleared: all link state is reset. A new element is selected: its
        /// configurations, link and tab are loaded.
        /// </summary>
        protected void SetCurrentSelectedRevitRoom(IRevitCommandData data, SpatialElement revitElement)
        {
            if (revitElement == null && currentRevitElementId == null)
            {
                DialogTitle = "No room selected";
                ProgressText = "Select a room, space or area to link";
                return;
            }
            else if (revitElement != null && currentRevitElementId != null
                && revitElement.Id.IntegerValue == currentRevitElementId)
            {
                return;
            }
            else if (revitElement == null)
            {
                currentRevitElementId = null;
                currentLinkedRoom = null;
                CurrentLinkInformation = string.Empty;
                OnPropertyChanged("CurrentLinkInformation");
                UnlinkCommand.RaiseCanExecuteChanged();
                DialogTitle = "No room selected";
                ProgressText = "Select a room, space or area to link";
                SelectedObjectType = SelectedObjectTypes.None;
            }
            else
            {
                if (currentRevitElementId == null || revitElement.Id.IntegerValue != currentRevitElementId)
                {
                    currentRevitElementId = revitElement.Id.IntegerValue;
                    CurrentModelElementName = revitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();

                    if (revitElement is Architecture.Room)
                    {
                        DialogTitle = "Link selected Revit room '{0}' to room or template in galteNix".FormatWith(revitElement.Name);
                        // Rooms and spaces each load their own room and template configurations.
                        // An area loads only the RoomLevel configuration and leaves the room and
                        // template ones as they were.
                        RoomAttributeConfiguration = Plugin.GetCurrentRoomAttributeConfiguration(data);
                        StandardroomAttributeConfiguration = Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                        SelectedObjectType = SelectedObjectTypes.Room;
                    }
                    else if (revitElement is Mechanical.Space)
                    {
                        DialogTitle = "Link selected Revit MEP space '{0}' to room or template in galteNix".FormatWith(revitElement.Name);
                        RoomAttributeConfiguration = Plugin.GetCurrentSpaceAttributeConfiguration(data);
                        StandardroomAttributeConfiguration = Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                        SelectedObjectType = SelectedObjectTypes.Space;
                    }
                    else if (revitElement is Area)
                    {
                        DialogTitle = "Link selected Revit Area '{0}' to room function in galteNix".FormatWith(revitElement.Name);
                        SelectedObjectType = SelectedObjectTypes.Area;
                        RoomLevelAttributeConfiguration = Plugin.GetCurrentAreaAttributeConfiguration(data);
                    }

                    // The model-name filter applies only to rooms and spaces and is based on the
                    // room configuration.
                    if (revitElement is Architecture.Room || revitElement is Mechanical.Space)
                    {
                        ModelFilter = ModelNameAttribute.CheckForModelRestriction(data, RoomAttributeConfiguration);
                        OnPropertyChanged("ModelFilterVisibility");
                        OnPropertyChanged("ModelFilter");
                    }

                    // Looked up before the tab is chosen, so the link info is ready when the list
                    // appears.
                    GetLinkedItemInfo(data, revitElement);

                    // A room or space shown on the area tab moves to tab 0, and an area always
                    // moves to tab 2. Only when the tab is not changed here is the current list
                    // reloaded directly.
                    if ((revitElement is Architecture.Room || revitElement is Mechanical.Space) && SelectedTab == 2)
                        SelectedTab = 0;
                    else if (revitElement is Area)
                        SelectedTab = 2;
                    else
                        RefreshCurrentList(data);


                    ProgressText = string.Empty;
                }
            }

            // Raised after every change of state, covering the empty, cleared and new-element
            // cases. The same-element case returned earlier and raises none.
            OnPropertyChanged("DialogTitle");
            OnPropertyChanged("InProgress");
            OnPropertyChanged("IsInAreaLinkMode");
            OnPropertyChanged("IsNotInAreaLinkMode");
            OnPropertyChanged("AttributeConfigurationName");
            OnPropertyChanged("IsRoomTemplatesTabEnabled");
            LinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With no template configuration, only the change notification is raised and the list
        /// stays as it was. Otherwise all templates are loaded with default attributes, templates
        /// already placed are removed, and the first remaining one is selected.
        /// </summary>
        protected override void RefreshTemplateList()
        {
            if (StandardroomAttributeConfiguration != null)
            {

                GaltenixTemplates = new System.Collections.ObjectModel.ObservableCollection<StandardRoom>
                                                    (CSProject.CurrentInstance.StandardRoomBuilder.GetItems(CSProject.CurrentInstance.StandardRoomBuilder.GetDefaultAttributeDefinitions()));

                // Templates already placed in the model are hidden. Their key is taken from the
                // configuration's galteNix key attribute. This needs placedRevitStandardRooms to be
                // filled first.
                GaltenixTemplates = GaltenixTemplates.Where(r =>
                            { return !placedRevitStandardRooms.Contains(r.GetAttribute(StandardroomAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue); }).ToList();

                // When every template is filtered out, the selected template is left unchanged.
                if (GaltenixTemplates.Count > 0)
                {
                    SelectedGaltenixTemplate = GaltenixTemplates.First();
                }
            }
            OnPropertyChanged("GaltenixTemplates");
        }

        /// <summary>
        /// An area is looked up as a RoomLevel with the area configuration. Any other element tries
        /// a Room link first and a StandardRoom link only if none is found, so a room link wins
        /// over a template link. For example, number "1.01" and name "Office" give "1.01 - Office";
        /// with no link the text is empty, which disables Unlink.
        /// </summary>
        private void GetLinkedItemInfo(IRevitCommandData data, SpatialElement revitElement)
        {
            RevitSpatialElement element = new RevitSpatialElement(revitElement, data);

            if (revitElement is Area)
            {
                currentLinkedRoom = new RevitSpatialElementSyncManager<SpatialDbItem>(RoomLevelAttributeConfiguration).GetLinkedItem<RoomLevel>(element, CSProject.CurrentInstance.RoomLevelBuilder);
            }
            else
            {
                currentLinkedRoom = new RevitSpatialElementSyncManager<SpatialDbItem>(RoomAttributeConfiguration).GetLinkedItem<Room>(element, CSProject.CurrentInstance.RoomBuilder);

                if (currentLinkedRoom == null)
                {
                    currentLinkedRoom = new RevitSpatialElementSyncManager<SpatialDbItem>(StandardroomAttributeConfiguration).GetLinkedItem<StandardRoom>(element, CSProject.CurrentInstance.StandardRoomBuilder);
                }
            }
            CurrentLinkInformation = currentLinkedRoom != null ? "{0} - {1}".FormatWith(currentLinkedRoom.Number, currentLinkedRoom.Name) : string.Empty;
            OnPropertyChanged("CurrentLinkInformation");
            UnlinkCommand.RaiseCanExecuteChanged();
        }


        #region ITaskOwner

        /// <summary>
        /// Shows the running task's message as progress text until SetTaskFinished clears it.
        /// </summary>
        public void SetTastExecuting(string message)
        {
            ProgressText = message;
        }

        public void SetTaskFinished()
        {
            ProgressText = string.Empty;
        }
        #endregion
    }
}
