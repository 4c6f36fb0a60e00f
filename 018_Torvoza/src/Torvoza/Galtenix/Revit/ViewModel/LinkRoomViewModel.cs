/*
 * Drives a dialog that links a selected Revit room, MEP space or area to a database room, room
 * template (StandardRoom) or room level, and can also remove that link. A selection passes through
 * SetCurrentSelectedRevitRoom, which stores the element id, picks the attribute configurations for
 * that kind of element, reads any existing link and then refreshes the list for the active tab.
 * Each list refresh first rebuilds the placed and unplaced key collections from every scheduled
 * room or space. Keys are read with the configuration's external key attribute, and the template
 * list hides keys that are already placed. LinkRoom and UnlinkRoom hand the actual work to a
 * RevitSpatialElementSyncManager and then re-read the link, so CurrentLinkInformation and the
 * unlink command stay current; currentRevitElementId must be set before either is called.
 */
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.UI;
    using Galtenix;
    using Galtenix.Addins.Classes;
    using Galtenix.Addins.Syncing;
    using Galtenix.Classes;
    using Galtenix.Classes.Item;
    using Galtenix.ORM;
    using Galtenix.Revit.Classes;
    using Galtenix.Revit.Classes.AttributeDefinitionSyncing;
    using Galtenix.Revit.RevitServices;
    using Galtenix.Revit.ViewModel.AttributeConfiguration;
    using Galtenix.ViewModel;
    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.Dialogs;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Framework.Configuration;
    using Ninject;
    using static Language.Language;

    /// <summary>
    /// The view model, which is used in "Link Room" dialog
    /// </summary>
    public abstract class LinkRoomViewModel : LinkRoomViewModelBase, ITaskOwner
    {
        /// <summary>
        /// A set of already placed Revit rooms/spaces with template
        /// </summary>
        private HashSet<string> placedRevitStandardRooms;

        /// <summary>
        /// The unplaced Revit rooms/spaces by key, with their element id
        /// </summary>
        private Dictionary<string, int> unplacedRevitRooms;

        /// <summary>
        /// The unplaced Revit rooms/spaces with template by key, with their element id
        /// </summary>
        private Dictionary<string, int> unplacedRevitStandardRooms;

        /// <summary>
        /// The currently selected linked room or null if the selected Revit item is not already linked
        /// </summary>
        protected SpatialDbItem currentLinkedRoom;

        /// <summary>
        /// Current selected Revit room id
        /// </summary>
        protected int? currentRevitElementId;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkRoomViewModel"/> class.
        /// </summary>
        protected LinkRoomViewModel()
        {
            // Clearing the model filter has effects beyond the filter object: the database item
            // list is rebuilt and ModelFilterVisibility is raised so bindings that depend on the
            // filter update.
            this.RemoveExtraFilter = new DelegateCommand(a =>
            {
                this.ModelFilter.RemoveFilter();
                RefreshDbItemList();
                OnPropertyChanged("ModelFilterVisibility");
            });
        }

        /// <summary>
        /// Gets the templates tab visibility.
        /// </summary>
        /// <value>
        /// The templates tab visibility.
        /// </value>
        public override Visibility TemplatesTabVisibility => Visibility.Visible;

        /// <summary>
        /// Gets the function visibility.
        /// </summary>
        /// <value>
        /// The room level tab visibility.
        /// </value>
        public override Visibility FunctionsTabVisibility => Visibility.Visible;

        /// <summary>
        /// Gets the placed Revit standard rooms.
        /// </summary>
        /// <remarks>Only failsafe items</remarks>
        /// <param name="data">The data.</param>
        protected void GetPlacedRevitStandardRooms(IRevitCommandData data)
        {
            // New collections are created on every call, so keys gathered for an earlier element
            // or configuration never carry over; they stay empty if the scan below returns early.
            this.placedRevitStandardRooms = new HashSet<string>();
            this.unplacedRevitStandardRooms = new Dictionary<string, int>();
            this.GetPlacedRevitRooms(data, this.placedRevitStandardRooms, this.unplacedRevitStandardRooms, this.StandardroomAttributeConfiguration);
        }

        /// <summary>
        /// Gets the placed Revit rooms.
        /// </summary>
        /// <remarks>Only failsafe items</remarks>
        /// <param name="data">The data.</param>
        protected void GetPlacedRevitRooms(IRevitCommandData data)
        {
            // Same scan as for templates, but it fills the room-tab collections with the room or
            // space configuration.
            this.PlacedModelRooms = new HashSet<string>();
            this.unplacedRevitRooms = new Dictionary<string, int>();
            this.GetPlacedRevitRooms(data, this.PlacedModelRooms, this.unplacedRevitRooms, this.RoomAttributeConfiguration);
        }

        /// <summary>
        /// Fills placed with the keys of elements that have a location and unplaced with
        /// key-to-element-id pairs for those without one. It returns without adding anything when
        /// no Revit element is selected or the configuration is null.
        /// </summary>
        private void GetPlacedRevitRooms(IRevitCommandData data, HashSet<string> placed, Dictionary<string, int> unplaced, IAttributeConfigurationPersisted config)
        {
            if (!this.currentRevitElementId.HasValue)
            {
                return;
            }

            if (config == null)
            {
                return;
            }

            IEnumerable<SpatialElement> rooms;
            // The kind of the selected element decides what is scanned: a Space scans all
            // scheduled spaces, and anything else, an Area included, scans architectural rooms.
            var revitElement = (SpatialElement)data.Document.GetElement(new ElementId(this.currentRevitElementId.Value));
            if (revitElement is Space)
            {
                rooms = RevitUtils.GetRevitElements<Space>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            }
            else
            {
                rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            }

            if (rooms != null && rooms.Any())
            {
                foreach (var room in rooms)
                {
                    // The key is the value of the configuration's external key attribute on the
                    // element, as a string. It is what gets matched against database item keys.
                    var roomId = RevitUtils.GetElementKeyValueAsString(data.Document, room, config.ExternalAttributeKeyDefinition);

                    // A null Location is treated as an unplaced element, i.e. one that is listed
                    // in the schedule but has no position in the model.
                    if (room.Location == null)
                    {
                        // If several unplaced elements share a key, only the first one's element
                        // id is kept. Example: two unplaced rooms keyed "1.01" with ids 500 and
                        // 600 leave unplaced["1.01"] = 500.
                        if (!unplaced.ContainsKey(roomId))
                        {
                            unplaced.Add(roomId, room.Id.IntegerValue);
                        }
                    }
                    else
                    {
                        if (!placed.Contains(roomId))
                        {
                            //// Ignore all elements which are currently not part of the displayed design option
                            if (room.DesignOption == null || room.DesignOption.Id == DesignOption.GetActiveDesignOptionId(data.Document))
                            {
                                // A key whose only placed element sits in an inactive design
                                // option goes into neither collection, so it still counts as
                                // available.
                                placed.Add(roomId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the Revit item mapping configuration.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        protected void SelectAttributeConfiguration(IRevitCommandData data)
        {
            // The object type and tab together choose which configuration lists the selection
            // dialog offers. Tab 0 means database rooms and any other tab means templates; areas
            // ignore the tab.
            ShowConfigOptions showOptions;
            switch (this.SelectedObjectType)
            {
                case SelectedObjectTypes.None:
                    return;
                case SelectedObjectTypes.Item:
                    showOptions = (SelectedTab == 0) ? ShowConfigOptions.ShowRoomAttributeConfigs : ShowConfigOptions.ShowStandardRoomAttributeConfigs;
                    break;
                case SelectedObjectTypes.Mep:
                    showOptions = (SelectedTab == 0)
                                          ? ShowConfigOptions.ShowSpaceAttributeConfigs
                                          : ShowConfigOptions.ShowStandardSpaceAttributeConfigs;
                    break;
                case SelectedObjectTypes.Area:
                    showOptions = ShowConfigOptions.ShowAreaAttributeConfigs;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The collaborators are resolved from the Ninject container through
            // Configure.Instance, and the current user is passed in as well.
            var aItem = new AttributeConfigurationSelectionViewModel(
                data,
                showOptions,
                Configure.Instance.Container.Get<IAttributeConfigurationGrouper>(),
                Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>(),
                Configure.Instance.Container.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser);
            // After the dialog returns, the choice is read back from the same view model instance
            // that was passed to it.
            DialogServiceBase.CommonDialogService.ShowDialog<Views.AttributeConfigurationSelectionWindow>(this, aItem);

            // The chosen configuration is written back into the slot that matches the first
            // switch. Spaces share RoomAttributeConfiguration and
            // StandardroomAttributeConfiguration with rooms, and areas use
            // RoomLevelAttributeConfiguration. None never gets here because it returned earlier.
            switch (this.SelectedObjectType)
            {
                case SelectedObjectTypes.Item:
                    if (SelectedTab == 0)
                    {
                        this.RoomAttributeConfiguration = aItem.RoomAttributeConfigs.SelectedConfiguration.Configuration;
                    }
                    else
                    {
                        this.StandardroomAttributeConfiguration = aItem.StandardRoomAttributeConfigs.SelectedConfiguration.Configuration;
                    }

                    break;
                case SelectedObjectTypes.Mep:
                    if (SelectedTab == 0)
                    {
                        this.RoomAttributeConfiguration = aItem.SpaceAttributeConfigs.SelectedConfiguration.Configuration;
                    }
                    else
                    {
                        this.StandardroomAttributeConfiguration = aItem.StandardSpaceAttributeConfigs.SelectedConfiguration.Configuration;
                    }

                    break;
                case SelectedObjectTypes.Area:
                    this.RoomLevelAttributeConfiguration = aItem.AreaAttributeConfigs.SelectedConfiguration.Configuration;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The name shown in the dialog is refreshed first. The list is then rebuilt because
            // the placed keys depend on the new configuration's key attribute.
            this.OnPropertyChanged("AttributeConfigurationName");

            this.RefreshCurrentList(data);
        }

        /// <summary>
        /// Determines whether this instance [can unlink room].
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can unlink room]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool UnlinkRoomCanExecute(object obj)
        {
            // Unlinking is possible only while link text is shown, and GetLinkedItemInfo sets that
            // text only when a linked database item was found.
            return !string.IsNullOrEmpty(this.CurrentLinkInformation);
        }

        /// <summary>
        /// Refreshes the current Galtenix item list.
        /// </summary>
        /// <param name="data">The data.</param>
        protected void RefreshCurrentList(IRevitCommandData data)
        {
            // Tab 1 rebuilds the template keys and list, and tab 0 rebuilds the room keys and
            // database item list. Any other tab, such as 2, which is used for areas, refreshes
            // nothing here.
            if (SelectedTab == 1)
            {
                this.GetPlacedRevitStandardRooms(data);
                this.RefreshTemplateList();
            }
            else if (SelectedTab == 0)
            {
                this.GetPlacedRevitRooms(data);
                this.RefreshDbItemList();
            }
        }

        /// <summary>
        /// Unlinks the Galtenix data from the selected Revit world item
        /// </summary>
        /// <param name="data">The data.</param>
        protected void UnlinkRoom(IRevitCommandData data)
        {
            // The configuration is chosen by the runtime type of the linked item. Anything that is
            // neither a Room nor a RoomLevel falls through to the template configuration.
            IAttributeConfigurationPersisted roomAttributeConfig;
            if (this.currentLinkedRoom is Room)
            {
                roomAttributeConfig = this.RoomAttributeConfiguration;
            }
            else if (this.currentLinkedRoom is RoomLevel)
            {
                roomAttributeConfig = this.RoomLevelAttributeConfiguration;
            }
            else
            {
                roomAttributeConfig = this.StandardroomAttributeConfiguration;
            }

            // This reads currentRevitElementId.Value directly, so a Revit element must be selected
            // before UnlinkRoom is called.
            var revitRoom = (SpatialElement)data.Document.GetElement(new ElementId(this.currentRevitElementId.Value));

            var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(roomAttributeConfig);
            var revitSpatialElement = new RevitSpatialElement(revitRoom);
            if (this.SelectedObjectType == SelectedObjectTypes.Area)
            {
                // For areas the database sync is done here rather than inside Unlink. The key is
                // read from the element before Unlink is called.
                var elements = new List<RevitSpatialElement>();
                var idValue = syncManager.GetElementKeyValueAsString(revitSpatialElement, roomAttributeConfig.ExternalAttributeKeyDefinition);
                syncManager.Unlink(this.currentLinkedRoom, revitSpatialElement);
                if (this.UpdateGaltenixData)
                {
                    // Collects the other scheduled areas that carry the same key, leaving out the
                    // one just unlinked. Example: areas A, B and C all keyed "L1"; unlinking A
                    // syncs the room level from B and C only.
                    var allElements = RevitUtils.GetRevitElements<Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var allElement in allElements)
                    {
                        var curElement = new RevitSpatialElement(allElement);
                        var curElementId = syncManager.GetElementKeyValueAsString(curElement, roomAttributeConfig.ExternalAttributeKeyDefinition);
                        if (curElementId == idValue && allElement.Id != revitRoom.Id)
                        {
                            elements.Add(curElement);
                        }
                    }

                    syncManager.SyncItemData(this.currentLinkedRoom, null, elements, true);
                }
            }
            else
            {
                // For rooms and spaces the database update is left to the sync manager and depends
                // on UpdateGaltenixData.
                syncManager.Unlink(this.currentLinkedRoom, revitSpatialElement, this.UpdateGaltenixData);
            }

            // Re-reading the link updates CurrentLinkInformation and the unlink command's enabled
            // state after the change.
            this.GetLinkedItemInfo(data, revitRoom);
        }

        /// <summary>
        /// Links the galtenix data with the selected Revit world item
        /// </summary>
        /// <param name="data">The data.</param>
        protected void LinkRoom(bool newRoom, bool newGaltenixItem, IRevitCommandData data)
        {
            // newRoom and newGaltenixItem are only passed through to the sync manager's Link call.
            IAttributeConfigurationPersisted roomAttributeConfig;

            if (this.SelectedObjectType == SelectedObjectTypes.Area)
            {
                roomAttributeConfig = this.RoomLevelAttributeConfiguration;
                if (roomAttributeConfig == null)
                {
                    TaskDialog.Show(GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"), GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                // For areas the database item is always the room level behind SelectedLevel. It is
                // reloaded by id with every attribute the configuration needs, and it replaces
                // whatever item was selected before.
                this.SelectedGaltenixItem = ProjectBase.CurrentInstance.RoomLevelBuilder.GetItemsByCondition("id", "=", ((RoomLevel)this.SelectedLevel.DataObject).Id, roomAttributeConfig.AllGaltenixDbAttributes).FirstOrDefault();

                if (this.SelectedGaltenixItem == null)
                {
                    TaskDialog.Show(GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"), GetLang("LANG_THE_ROOM_FUNCTION_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }
            }
            else if (this.SelectedGaltenixItem is Room)
            {
                roomAttributeConfig = this.RoomAttributeConfiguration;

                if (roomAttributeConfig == null)
                {
                    TaskDialog.Show(GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"), GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                // The selected room is reloaded by id so that it carries every attribute in the
                // configuration. If the load returns nothing, the room no longer exists in the
                // database and linking stops.
                this.SelectedGaltenixItem = ProjectBase.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", ((Room)this.SelectedGaltenixItem).Id, roomAttributeConfig.AllGaltenixDbAttributes).FirstOrDefault();

                if (this.SelectedGaltenixItem == null)
                {
                    TaskDialog.Show(GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"), GetLang("LANG_THE_ROOM_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }

                // The room keys are rebuilt here so that the unplaced check further down works on
                // the current schedule.
                this.GetPlacedRevitRooms(data);
            }
            else if (this.SelectedGaltenixItem is StandardRoom)
            {
                roomAttributeConfig = this.StandardroomAttributeConfiguration;

                if (roomAttributeConfig == null)
                {
                    TaskDialog.Show(GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"), GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                // Same reload as for rooms, but through the template builder.
                this.SelectedGaltenixItem = ProjectBase.CurrentInstance.StandardRoomBuilder.GetItemsByCondition("id", "=", ((StandardRoom)this.SelectedGaltenixItem).Id, roomAttributeConfig.AllGaltenixDbAttributes).FirstOrDefault();

                if (this.SelectedGaltenixItem == null)
                {
                    TaskDialog.Show(GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"), GetLang("LANG_THE_ROOM_TEMPLATE_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }

                this.GetPlacedRevitStandardRooms(data);
            }
            else
            {
                // A selected item that is none of the handled types leaves nothing to link.
                return;
            }

            // This check comes after the reload, so SelectedGaltenixItem may already have been
            // replaced even when the method returns here.
            if (!this.currentRevitElementId.HasValue)
            {
                return;
            }

            var revitRoom = (SpatialElement)data.Document.GetElement(new ElementId(this.currentRevitElementId.Value));

            if (this.SelectedObjectType != SelectedObjectTypes.Area)
            {
                // The database item's key comes from the Galtenix key attribute and is matched
                // against the Revit external key values collected in the unplaced dictionary for
                // the same item type.
                var id = ((DbParametricItem)this.SelectedGaltenixItem).GetAttribute(roomAttributeConfig.GaltenixAttributeKeyDefinition).StrValue;
                var unplacedRooms = (this.SelectedGaltenixItem is StandardRoom) ? this.unplacedRevitStandardRooms : this.unplacedRevitRooms;
                // An unplaced element with the same key already exists in the schedule. Example:
                // linking database room "1.01" while an unplaced schedule row keyed "1.01" exists
                // shows this choice.
                if (unplacedRooms.ContainsKey(id))
                {
                    var roomType = (revitRoom is Space) ?
                                        GetLang("LANG_SPACE_LOW_CASE") : GetLang("LANG_ROOM_LOW_CASE");
                    var dialog = new TaskDialog(GetLang("LANG_UNPLACED_EXISTS_IN_THE_SCHEDULE").FormatWith(roomType));
                    var element = (SpatialElement)data.Document.GetElement(new ElementId(unplacedRooms[id]));
                    dialog.MainInstruction = string.Format(
                                GetLang("LANG_EXISTS_IN_THE_SCHEDULE_BUT_IT_IS_NOT_PLACED"),
                                element.Name,
                                id,
                                roomType.ToTitleCase());

                    dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, GetLang("LANG_REPLACE_THE_EXISTING_WITH_THE_NEW").FormatWith(roomType));
                    dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, GetLang("LANG_KEEP_THE_EXISTING"), GetLang("LANG_THIS_WILL_RESULT_IN_TWO_WITH_THE_SAME_ID").FormatWith(roomType));
                    dialog.CommonButtons = TaskDialogCommonButtons.Cancel;
                    dialog.DefaultButton = TaskDialogResult.CommandLink1;
                    // CommandLink1 deletes the unplaced element and continues, CommandLink2 keeps
                    // both, and Cancel aborts the link. Any other result also continues, just as
                    // CommandLink2 does.
                    switch (dialog.Show())
                    {
                        case TaskDialogResult.CommandLink2:
                            break;
                        case TaskDialogResult.Cancel:
                            return;
                        case TaskDialogResult.CommandLink1:
                            RevitUtils.DeleteIfExists(data.Document, element.Id);
                            break;
                        default:
                            break;
                    }
                }
            }

            if (this.SelectedObjectType != SelectedObjectTypes.Area)
            {
                if (this.SelectedGaltenixItem is Room)
                {
                    // The model restriction check applies only to Room items, so templates and
                    // areas skip it.
                    var filterInfo = ModelNameAttribute.CheckForModelRestriction(data, this.RoomAttributeConfiguration);
                    if (filterInfo.IsSet)
                    {
                        var modelNameAttribute = new ModelNameAttribute();
                        var modelName = modelNameAttribute.GetValueFrom(data.Document.ProjectInformation).StringValue;
                        var drofusroomModelName = (string)((DbParametricItem)this.SelectedGaltenixItem).GetValue(filterInfo.DbAttributeDefinition);
                        // When the room belongs to a different model and the database is not being
                        // updated, a user with write access may confirm. Confirming turns on
                        // UpdateGaltenixData (and notifies the view) before linking; without write
                        // access the link is refused.
                        if (modelName != drofusroomModelName && !this.UpdateGaltenixData)
                        {
                            if (this.UserHasGaltenixWriteAccess)
                            {
                                if (MessageBox.Show(GetLang("LANG_THE_ROOM_YOU_ARE_LINKING_TO_IS_NOT_IN_MODEL"), GetLang("LANG_LINK_ROOM"), MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                                {
                                    this.UpdateGaltenixData = true;
                                    this.OnPropertyChanged(nameof(UpdateGaltenixData));
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(GetLang("LANG_YOU_ARE_TRYING_TO_LINK_A_ROOM_WHICH_IS_NOT_IN_MODEL"), GetLang("LANG_LINK_ROOM"), MessageBoxButton.OK, MessageBoxImage.Stop);
                                return;
                            }
                        }
                    }
                }
            }

            // This sync manager is built with a second argument of true, while the one in
            // UnlinkRoom is built with the configuration alone.
            var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(roomAttributeConfig, true);
            var revitSpatialElement = new RevitSpatialElement(revitRoom);
            // The configuration's shared parameters are created on the element before Link runs.
            RevitUtilsExtensions.CreateInstanceSharedParameters(roomAttributeConfig, revitRoom, data.Document);

            if (this.SelectedObjectType == SelectedObjectTypes.Area)
            {
                // For areas, Link is called with false for the update flag, and the room level is
                // synced here instead. The element list starts with the newly linked area,
                // followed by every other scheduled area with the same key.
                syncManager.Link(this.SelectedGaltenixItem, revitSpatialElement, false, newRoom, newGaltenixItem);

                if (this.UpdateGaltenixData)
                {
                    var elements = new List<RevitSpatialElement> { revitSpatialElement };
                    var idValue = syncManager.GetElementKeyValueAsString(revitSpatialElement, roomAttributeConfig.ExternalAttributeKeyDefinition);
                    var allElements = RevitUtils.GetRevitElements<Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var allElement in allElements)
                    {
                        var curElement = new RevitSpatialElement(allElement);
                        var curElementId = syncManager.GetElementKeyValueAsString(curElement, roomAttributeConfig.ExternalAttributeKeyDefinition);
                        if (curElementId == idValue && allElement.Id != revitRoom.Id)
                        {
                            elements.Add(curElement);
                        }
                    }

                    syncManager.SyncItemData(this.SelectedGaltenixItem, null, elements, true);
                }
            }
            else
            {
                // Rooms and spaces are linked, and the database is updated only when
                // UpdateGaltenixData is set.
                syncManager.Link(this.SelectedGaltenixItem, revitSpatialElement, this.UpdateGaltenixData, newRoom, newGaltenixItem);
            }

            // Re-reading the link refreshes the link text and the unlink command after the change.
            this.GetLinkedItemInfo(data, revitRoom);
        }

        /// <summary>
        /// Sets the currently selected Revit room.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="revitElement">The Revit element.</param>
        protected void SetCurrentSelectedRevitRoom(IRevitCommandData data, Autodesk.Revit.DB.SpatialElement revitElement)
        {
            // With no new element and nothing selected before, only the prompt texts are set; none
            // of the final notifications are raised.
            if (revitElement == null && !this.currentRevitElementId.HasValue)
            {
                this.DialogTitle = GetLang("LANG_NO_ROOM_SELECTED");
                this.ProgressText = GetLang("LANG_SELECT_A_ROOM_SPACE_OR_AREA_TO_LINK");
                return;
            }

            // Reselecting the same element changes nothing and raises no notifications.
            if (revitElement != null && this.currentRevitElementId.HasValue && revitElement.Id.IntegerValue == this.currentRevitElementId)
            {
                return;
            }

            // The selection was cleared. The state is reset to no element, no link and no object type, and
            // the lists are kept as they are.
            if (revitElement == null)
            {
                // The element id, the link and the object type are reset, but the lists and
                // configurations keep their current contents.
                this.currentRevitElementId = null;
                this.currentLinkedRoom = null;
                this.CurrentLinkInformation = string.Empty;
                this.OnPropertyChanged("CurrentLinkInformation");
                this.UnlinkCommand.RaiseCanExecuteChanged();
                this.DialogTitle = GetLang("LANG_NO_ROOM_SELECTED");
                this.ProgressText = GetLang("LANG_SELECT_A_ROOM_SPACE_OR_AREA_TO_LINK");
                this.SelectedObjectType = SelectedObjectTypes.None;
                return;
            }

            if (!this.currentRevitElementId.HasValue || revitElement.Id.IntegerValue != this.currentRevitElementId)
            {
                // The new id is stored first because the key scans run by the refresh below read
                // it.
                this.currentRevitElementId = revitElement.Id.IntegerValue;

                // The element's room number parameter is used as the displayed name, for areas
                // too.
                this.CurrentModelElementName = revitElement.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString();

                if (revitElement is Autodesk.Revit.DB.Architecture.Room)
                {
                    this.DialogTitle = string.Format(GetLang("LANG_LINK_SELECTED_REVIT_ROOM_TO_ROOM_IN_GALTENIX"), revitElement.Name);
                    // Configurations are chosen per element kind. Selecting an area changes only
                    // the room level configuration, so the room and template configurations keep
                    // their previous values.
                    this.RoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                    this.StandardroomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                    this.SelectedObjectType = SelectedObjectTypes.Item;
                }
                else if (revitElement is Space)
                {
                    this.DialogTitle = string.Format(GetLang("LANG_LINK_SELECTED_REVIT_MEP_SPACE_TO_ROOM_IN_GALTENIX"), revitElement.Name);
                    this.RoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                    this.StandardroomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                    this.SelectedObjectType = SelectedObjectTypes.Mep;
                }
                else if (revitElement is Area)
                {
                    this.DialogTitle = string.Format(GetLang("LANG_LINK_SELECTED_REVIT_AREA_TO_ROOM_FUNCTION_IN_GALTENIX"), revitElement.Name);
                    this.SelectedObjectType = SelectedObjectTypes.Area;
                    this.RoomLevelAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                }

                if (revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Space)
                {
                    // The model restriction filter is derived from the room or space configuration
                    // only; areas leave ModelFilter as it was.
                    this.ModelFilter = ModelNameAttribute.CheckForModelRestriction(data, this.RoomAttributeConfiguration);
                    this.OnPropertyChanged("ModelFilterVisibility");
                    this.OnPropertyChanged("ModelFilter");
                }

                // This must run after the configurations above are set, because the link lookup
                // uses them.
                this.GetLinkedItemInfo(data, revitElement);

                if (revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Space)
                {
                    // When coming from the area tab, the tab is set to 0 instead of refreshing
                    // here. Otherwise the list for the current tab is rebuilt directly. Areas
                    // always switch to tab 2.
                    if (SelectedTab == 2)
                    {
                        SelectedTab = 0;
                    }
                    else
                    {
                        this.RefreshCurrentList(data);
                    }
                }
                else if (revitElement is Area)
                {
                    SelectedTab = 2;
                }
                else
                {
                    this.RefreshCurrentList(data);
                }

                this.ProgressText = string.Empty;
            }

            // These notifications and the link command refresh run only when a new element was
            // taken over.
            this.OnPropertyChanged("DialogTitle");
            this.OnPropertyChanged("InProgress");
            this.OnPropertyChanged("IsInAreaLinkMode");
            this.OnPropertyChanged("IsNotInAreaLinkMode");
            this.OnPropertyChanged("AttributeConfigurationName");
            this.OnPropertyChanged("IsRoomTemplatesTabEnabled");
            this.LinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refreshes the template list of the dialog, to allow updating
        /// </summary>
        protected override void RefreshTemplateList()
        {
            // Without a template configuration the list is left as it is, and only the change
            // notification is raised.
            if (this.StandardroomAttributeConfiguration != null)
            {
                // Add default attributes as well, if they are not part of the configuration
                var attributeList = ProjectBase.CurrentInstance.StandardRoomBuilder.GetDefaultAttributeDefinitions().Union(this.StandardroomAttributeConfiguration.AllGaltenixDbAttributes).ToList();
                // Templates are loaded with the builder's default attributes plus those of the
                // configuration; Union drops attributes that appear in both.
                this.GaltenixTemplates = new ObservableCollection<StandardRoom>(ProjectBase.CurrentInstance.StandardRoomBuilder.GetItems(attributeList));
                // Templates whose key is already placed in Revit are hidden. The placed set must
                // have been built first by GetPlacedRevitStandardRooms; if that returned early,
                // the set is empty and nothing is hidden.
                this.GaltenixTemplates = this.GaltenixTemplates.Where(r => !this.placedRevitStandardRooms.Contains(r.GetAttribute(this.StandardroomAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue)).ToList();
                // The first remaining template is preselected. When none remain, the previous
                // selection is left unchanged.
                if (this.GaltenixTemplates.Count > 0)
                {
                    this.SelectedGaltenixTemplate = this.GaltenixTemplates.First();
                }
            }

            this.OnPropertyChanged("GaltenixTemplates");
        }

        /// <summary>
        /// Finds the database item linked to the element through the configuration's key. Areas
        /// look for a room level, while rooms and spaces look for a Room first and a StandardRoom
        /// only when no Room is linked.
        /// </summary>
        private void GetLinkedItemInfo(IRevitCommandData data, Autodesk.Revit.DB.SpatialElement revitElement)
        {
            var revitRoom = new RevitSpatialElement(revitElement);

            if (revitElement is Area)
            {
                this.currentLinkedRoom = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<RoomLevel>(this.RoomLevelAttributeConfiguration, ProjectBase.CurrentInstance.RoomLevelBuilder).GetLinkedItem(revitRoom);
            }
            else
            {
                this.currentLinkedRoom = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Room>(this.RoomAttributeConfiguration, ProjectBase.CurrentInstance.RoomBuilder).GetLinkedItem(revitRoom);
                if (this.currentLinkedRoom == null)
                {
                    this.currentLinkedRoom = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<StandardRoom>(this.StandardroomAttributeConfiguration, ProjectBase.CurrentInstance.StandardRoomBuilder).GetLinkedItem(revitRoom);
                }
            }

            // The link text is "Number - Name", so number "1.01" and name "Office" give "1.01 -
            // Office". When nothing is linked it is empty, which disables unlinking.
            this.CurrentLinkInformation = this.currentLinkedRoom != null ? "{0} - {1}".FormatWith(this.currentLinkedRoom.Number, this.currentLinkedRoom.Name) : string.Empty;
            this.OnPropertyChanged("CurrentLinkInformation");
            this.UnlinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sets the tast executing.
        /// </summary>
        /// <param name="message">The message.</param>
        public void SetTastExecuting(string message)
        {
            // Part of ITaskOwner: running task messages are shown through ProgressText.
            this.ProgressText = message;
        }

        /// <summary>
        /// Sets the task finished.
        /// </summary>
        public void SetTaskFinished()
        {
            // Clearing ProgressText ends the progress display once the task finishes.
            this.ProgressText = string.Empty;
        }
    }
}
