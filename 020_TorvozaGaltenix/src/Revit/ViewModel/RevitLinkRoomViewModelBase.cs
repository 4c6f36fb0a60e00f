/*
 * Links a selected Revit room, MEP space or area to a Galtenix database item (room, room template
 * or room level) and unlinks it again. Selecting an element through SetCurrentSelectedRevitRoom
 * stores its id in CurrentRevitElementId, loads the matching attribute configurations, sets
 * SelectedObjectType and the tab, and reads the existing link. RefreshCurrentList collects the key
 * values of placed Revit elements so the database lists can hide items already placed, and keeps
 * unplaced elements by key with their element id. LinkRoom reloads the chosen database item,
 * resolves unplaced duplicates and a model-name restriction, then hands off to a sync manager,
 * while UnlinkRoom reverses a link. Both paths refresh the link information and publish the result
 * through the shared Mediator.
 */
namespace Torvoza.Galtenix.Revit.ViewModel {
    using Language = Languages.Language;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.UI;

    using Frontend.Infrastructure.Commands;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Dialogs;

    using Integration.Concepts;
    using Integration.Concepts.Model;
    using Integration.Desktop;

    using Domain;
    using Domain.Services;

    using Infrastructure;
    using Infrastructure.DI;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    using Language;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Library;

    using Revit.Classes;
    using Revit.Classes.AttributeDefinitionSyncing;
    using Revit.RevitServices;

    using ViewModel.AttributeConfiguration;

    /// <summary>
    /// Abstract Revit-side link view model; its ITaskOwner members route task status messages into
    /// ProgressText, and its protected methods take the IRevitCommandData of the running command so
    /// every Revit lookup uses that document.
    /// </summary>
    public abstract class RevitLinkRoomViewModelBase : Torvoza.Galtenix.ViewModel.LinkRoomViewModelBase, ITaskOwner {

        /// <summary>
        /// Shared mediator: Unlink fires an edit-after event on it, and Link sets the external
        /// selection on it.
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// Key values of placed Revit elements, read with the standard-room configuration. Assigned
        /// only by GetPlacedRevitStandardRooms, and RefreshTemplateList drops any template whose
        /// key is in this set.
        /// </summary>
        private HashSet<string> placedRevitStandardRooms;

        /// <summary>
        /// Maps a key value to the element id of the first unplaced Revit room or space with that
        /// key, read with the room configuration. LinkRoom uses it to offer replacing an unplaced
        /// duplicate.
        /// </summary>
        private Dictionary<string, int> unplacedRevitRooms;

        /// <summary>
        /// Same mapping as unplacedRevitRooms, but read with the standard-room configuration and
        /// used when linking a room template.
        /// </summary>
        private Dictionary<string, int> unplacedRevitStandardRooms;

        /// <summary>
        /// Database item the current Revit element is already linked to, set by GetLinkedItemInfo
        /// and null when there is no link. UnlinkRoom picks its configuration from the runtime type
        /// of this item.
        /// </summary>
        protected DbParametricItem CurrentLinkedRoom;

        /// <summary>
        /// Integer id of the selected Revit element, or null when nothing is selected. Placed-room
        /// scans, linking and unlinking all fetch the element from the document by this id.
        /// </summary>
        protected int? CurrentRevitElementId;

        /// <summary>
        /// Passes a new SqlExecuter, the current project and its current user to the base view
        /// model, and builds the command that clears the extra model filter.
        /// </summary>
        protected RevitLinkRoomViewModelBase(
            Mediator scope,
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Room>>
                roomColumnBuilderFactory,
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<RoomTemplate>>
                roomTemplateColumnBuilderFactory)
            : base(
                new SqlExecuter(),
                ProjectBase.CurrentInstance,
                roomColumnBuilderFactory,
                roomTemplateColumnBuilderFactory,
                ProjectBase.CurrentInstance.CurrentUser) {
            this.scope = scope;

            this.RemoveExtraFilter = new DelegateCommand(a => this.OnRemoveExtraFilter());
        }

        public override System.Windows.Visibility TemplatesTabVisibility => System.Windows.Visibility.Visible;

        public override System.Windows.Visibility FunctionsTabVisibility => System.Windows.Visibility.Visible;

        /// <summary>
        /// Called by running tasks to show their status. SetTaskFinished clears the same text
        /// again.
        /// </summary>
        public void SetTaskExecuting(string message) {
            this.ProgressText = message;
        }

        public void SetTaskFinished() {
            this.ProgressText = string.Empty;
        }

        /// <summary>
        /// Both collections are rebuilt from scratch on each call, so keys collected for an earlier
        /// selection or configuration never linger.
        /// </summary>
        protected void GetPlacedRevitStandardRooms(IRevitCommandData data) {
            this.placedRevitStandardRooms = new HashSet<string>();
            this.unplacedRevitStandardRooms = new Dictionary<string, int>();
            this.GetPlacedRevitRooms(data, this.placedRevitStandardRooms, this.unplacedRevitStandardRooms,
                this.StandardroomAttributeConfiguration);
        }

        /// <summary>
        /// Fills the base PlacedModelRooms set used to filter the room list, together with the
        /// room-side unplaced map.
        /// </summary>
        protected void GetPlacedRevitRooms(IRevitCommandData data) {
            this.PlacedModelRooms = new HashSet<string>();
            this.unplacedRevitRooms = new Dictionary<string, int>();
            this.GetPlacedRevitRooms(data, this.PlacedModelRooms, this.unplacedRevitRooms,
                this.RoomAttributeConfiguration);
        }

        /// <summary>
        /// Clearing the model restriction and reloading lets rooms hidden by that filter appear
        /// again; the visibility notification lets the view hide the filter indicator.
        /// </summary>
        private void OnRemoveExtraFilter() {
            this.ModelFilter.RemoveFilter();
            this.RefreshDbItemList();
            this.OnPropertyChanged("ModelFilterVisibility");
        }

        /// <summary>
        /// Returns early, leaving the collections empty, when no element is selected or the
        /// configuration is null. The kind of the current element decides whether Spaces or Rooms
        /// are scanned. Each element's key is read through config.ExternalAttributeKeyDefinition.
        /// For example, rooms with key 101 as an unplaced id 500 and a placed room in the main
        /// model give unplaced {101: 500} and placed {101}.
        /// </summary>
        private void GetPlacedRevitRooms(IRevitCommandData data, HashSet<string> placed, Dictionary<string, int> unplaced,
            IAttributeConfiguration config) {
            if (this.CurrentRevitElementId.HasValue == false) {
                return;
            }

            if (config == null) {
                return;
            }

            IEnumerable<SpatialElement> elements;
            var spatialElement =
                (SpatialElement)data.Document.GetElement(new ElementId(this.CurrentRevitElementId.Value));

            // A selected Space scans all Spaces in the schedule; any other selection scans
            // architectural Rooms.
            if (spatialElement is Space) {
                elements = RevitUtils.GetRevitElements<Space>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            } else {
                elements = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            }

            if (elements != null || elements.Any()) {
                foreach (var revitRoom in elements) {
                    var value = RevitUtils.GetElementKeyValueAsString(
                        data.Document,
                        revitRoom,
                        config.ExternalAttributeKeyDefinition);

                    // An element with no Location exists only in the schedule and counts as
                    // unplaced.
                    if (revitRoom.Location == null) {
                        // Only the first unplaced element per key is kept; later elements with the
                        // same key are ignored.
                        if (unplaced.ContainsKey(value) == false) {
                            unplaced.Add(value, revitRoom.Id.IntegerValue);
                        }
                    }
                    else if (placed.Contains(value) == false) {
                        // Elements in a design option count only when that option is the active
                        // one, so inactive options do not hide database items.
                        if (revitRoom.DesignOption == null
                            || revitRoom.DesignOption.Id == DesignOption.GetActiveDesignOptionId(data.Document)) {

                            placed.Add(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the object type and tab to the configuration lists the selection dialog shows,
        /// opens the dialog modally, then stores the chosen configuration back. Tab 0 means rooms
        /// or spaces, any other tab standard rooms, and areas have a single list. After the dialog
        /// the placed-room data and the current list are refreshed, because keys depend on the
        /// configuration.
        /// </summary>
        protected void SelectAttributeConfiguration(IRevitCommandData data) {
            ShowConfigOptions showConfig;
            switch (this.SelectedObjectType) {
                // No selected Revit element means there is nothing to configure, so no dialog
                // opens.
                case SelectedObjectTypes.None:
                    return;

                case SelectedObjectTypes.Room:
                    showConfig = this.SelectedTab == 0
                                     ? ShowConfigOptions.ShowRoomAttributeConfigs
                                     : ShowConfigOptions.ShowStandardRoomAttributeConfigs;
                    break;

                case SelectedObjectTypes.Space:
                    showConfig = this.SelectedTab == 0
                                     ? ShowConfigOptions.ShowSpaceAttributeConfigs
                                     : ShowConfigOptions.ShowStandardSpaceAttributeConfigs;
                    break;

                case SelectedObjectTypes.RoomLevel:
                    showConfig = ShowConfigOptions.ShowAreaAttributeConfigs;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("{0} not supported.", this.SelectedObjectType));
            }

            var vm = new AttributeConfigurationSelectionViewModel(
                data,
                showConfig,
                Container.Instance.Get<IAttributeConfigurationGrouper>(),
                Container.Instance.Get<Addins.Syncing.ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<Integration.Concepts.Configurations.IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);
            // ShowDialog blocks until the window closes, so the selections read below are final.
            DialogServiceBase.CommonDialogService.ShowDialog<Views.AttributeConfigurationSelectionWindow>(this, vm);

            switch (this.SelectedObjectType) {
                case SelectedObjectTypes.Room:
                    if (this.SelectedTab == 0) {
                        // When the dialog has no selected configuration, the null check keeps the
                        // current configuration in place.
                        this.RoomAttributeConfiguration =
                        (IAttributeConfigurationExtended)vm.RoomAttributeConfigs.SelectedConfiguration?.Configuration ?? this.RoomAttributeConfiguration;
                    }
                    else {
                        this.StandardroomAttributeConfiguration =
                        (IAttributeConfigurationExtended)vm.StandardRoomAttributeConfigs.SelectedConfiguration?.Configuration ?? this.StandardroomAttributeConfiguration;
                    }

                    break;

                case SelectedObjectTypes.Space:
                    if (this.SelectedTab == 0) {
                        // Spaces share the RoomAttributeConfiguration and
                        // StandardroomAttributeConfiguration fields with rooms; only the list they
                        // are chosen from differs.
                        this.RoomAttributeConfiguration =
                        (IAttributeConfigurationExtended)vm.SpaceAttributeConfigs.SelectedConfiguration?.Configuration ?? this.RoomAttributeConfiguration;
                    }
                    else {
                        this.StandardroomAttributeConfiguration =
                        (IAttributeConfigurationExtended)vm.StandardSpaceAttributeConfigs.SelectedConfiguration?.Configuration ?? this.StandardroomAttributeConfiguration;
                    }

                    break;

                case SelectedObjectTypes.RoomLevel:
                    this.RoomLevelAttributeConfiguration =
                    (IAttributeConfigurationExtended)vm.AreaAttributeConfigs.SelectedConfiguration?.Configuration ?? this.RoomLevelAttributeConfiguration;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("{0} not supported.", this.SelectedObjectType));
            }

            this.OnPropertyChanged("AttributeConfigurationName");

            // Rebuilds the placed and unplaced keys with the new configuration before the list
            // shown is reloaded.
            this.RefreshCurrentList(data);
        }

        /// <summary>
        /// Unlinking is offered only while GetLinkedItemInfo has found a linked item and written
        /// its text.
        /// </summary>
        protected override bool UnlinkRoomCanExecute(object obj) {
            return string.IsNullOrEmpty(this.CurrentLinkInformation) == false;
        }

        /// <summary>
        /// Tab 1 shows templates and tab 0 rooms; any other tab, such as 2 for areas, is left
        /// unchanged here. The placed keys are rebuilt before each list reload, because the reload
        /// filters by them.
        /// </summary>
        protected void RefreshCurrentList(IRevitCommandData data) {
            if (this.SelectedTab == 1) {
                this.GetPlacedRevitStandardRooms(data);
                this.RefreshTemplateList();
            }
            else if (this.SelectedTab == 0) {
                this.GetPlacedRevitRooms(data);
                this.RefreshDbItemList();
            }
        }

        /// <summary>
        /// Rooms and room levels use their own configurations, and any other linked item is treated
        /// as a RoomTemplate with the standard-room configuration.
        /// </summary>
        protected void UnlinkRoom(IRevitCommandData data) {
            if (this.CurrentLinkedRoom is Room) {
                this.Unlink(data, this.RoomAttributeConfiguration, (Room)this.CurrentLinkedRoom);
            }
            else if (this.CurrentLinkedRoom is RoomLevel) {
                this.Unlink(data, this.RoomLevelAttributeConfiguration, (RoomLevel)this.CurrentLinkedRoom);
            }
            else {
                this.Unlink(data, this.StandardroomAttributeConfiguration, (RoomTemplate)this.CurrentLinkedRoom);
            }
        }

        /// <summary>
        /// Unlinks the item from the current Revit element through a sync manager built for that
        /// item type, then refreshes the link information and fires an edit-after event for the
        /// pair.
        /// </summary>
        private void Unlink<TDbItem>(IRevitCommandData data, IAttributeConfigurationExtended config, TDbItem item)
            where TDbItem : IParametricItem, IPermissionCheck {
            var revitRoom = (SpatialElement)data.Document.GetElement(new ElementId(this.CurrentRevitElementId.Value));
            var syncData = new RevitSpatialElementSyncManager<TDbItem>(config);
            var roomElement = new RevitSpatialElement(revitRoom);

            // Areas are unlinked without a data update. When UpdateGaltenixData is on, the item is
            // then synced from the other areas with the same key. For example, with areas 10, 11
            // and 12 all keyed L1, unlinking area 10 syncs the item from 11 and 12.
            if (this.SelectedObjectType == SelectedObjectTypes.RoomLevel) {
                var elements = new List<RevitSpatialElement>();
                var key = RevitUtils.GetElementKeyValueAsString(
                    data.Document,
                    revitRoom,
                    config.ExternalAttributeKeyDefinition);

                syncData.Unlink(item, roomElement, false);

                if (this.UpdateGaltenixData) {
                    var revitAreas = RevitUtils.GetRevitElements<Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var revitArea in revitAreas) {
                        var roomEl = new RevitSpatialElement(revitArea);
                        var keyValue = RevitUtils.GetElementKeyValueAsString(
                            data.Document,
                            revitArea,
                            config.ExternalAttributeKeyDefinition);

                        // The unlinked area itself is excluded so the item's data comes only from
                        // the areas still linked by key.
                        if (keyValue == key && revitArea.Id != revitRoom.Id) {
                            elements.Add(roomEl);
                        }
                    }

                    syncData.SyncItemData(item, null, elements, true, false, false, null, null);
                }
            }
            else {
                // Rooms and spaces pass UpdateGaltenixData straight to the sync manager.
                syncData.Unlink(item, roomElement, this.UpdateGaltenixData);
            }

            // Re-reads the link for the element so CurrentLinkInformation, CurrentLinkedRoom and
            // the unlink command reflect the unlinked state.
            this.GetLinkedItemInfo(data, revitRoom);

            var eventArgs =
                new LinkedItemBase<IExternalItem, IParametricItem> { GaltenixItem = item, ExternalElement = roomElement };
            this.scope.For<ILinkedItem<IExternalItem, IParametricItem>>().Edit.After.Fire(new[] { eventArgs });
        }

        /// <summary>
        /// Picks the configuration from the object type or the selected item, reloads the item from
        /// the database with that configuration's attributes, and stops with a message when either
        /// is missing. Rooms and templates then get a duplicate check against unplaced schedule
        /// elements, and rooms a model-name check, before the typed Link call. newRoom and
        /// newGaltenixItem pass through unchanged to the sync manager.
        /// </summary>
        protected void LinkRoom(bool newRoom, bool newGaltenixItem, IRevitCommandData data) {
            IAttributeConfigurationExtended config = null;
            var mapper = new DbItemMapperBuilderFactory(new SqlExecuter(), this.Project);

            // In area mode the item comes from SelectedLevel rather than SelectedGaltenixItem.
            if (this.SelectedObjectType == SelectedObjectTypes.RoomLevel) {
                config = this.RoomLevelAttributeConfiguration;

                if (config == null) {
                    TaskDialog.Show(
                        Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"),
                        Language.GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                // For areas the item comes from SelectedLevel, not SelectedGaltenixItem. The
                // reloaded item then replaces SelectedGaltenixItem.
                this.SelectedGaltenixItem =
                    (DbParametricItem)
                    mapper.Get<RoomLevel>().GetItem(((RoomLevel)this.SelectedLevel.DataObject).Id, config.AllGaltenixDbAttributes);

                if (this.SelectedGaltenixItem == null) {
                    TaskDialog.Show(
                        Language.GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"),
                        Language.GetLang("LANG_THE_ROOM_FUNCTION_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }
            }
            else if (this.SelectedGaltenixItem is Room) {
                config = this.RoomAttributeConfiguration;

                if (config == null) {
                    TaskDialog.Show(
                        Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"),
                        Language.GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                this.SelectedGaltenixItem =
                    (DbParametricItem)
                    mapper.Get<Room>().GetItem(((Room)this.SelectedGaltenixItem).Id, config.AllGaltenixDbAttributes);

                if (this.SelectedGaltenixItem == null) {
                    TaskDialog.Show(
                        Language.GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"),
                        Language.GetLang("LANG_THE_ROOM_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }

                // Rebuilds the unplaced map with the current configuration, so the duplicate check
                // below sees the schedule as it is now.
                this.GetPlacedRevitRooms(data);
            }
            else if (this.SelectedGaltenixItem is RoomTemplate) {
                config = this.StandardroomAttributeConfiguration;

                if (config == null) {
                    TaskDialog.Show(
                        Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"),
                        Language.GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                this.SelectedGaltenixItem =
                    (DbParametricItem)
                    mapper.Get<RoomTemplate>().GetItem(((RoomTemplate)this.SelectedGaltenixItem).Id, config.AllGaltenixDbAttributes);

                if (this.SelectedGaltenixItem == null) {
                    TaskDialog.Show(
                        Language.GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"),
                        Language.GetLang("LANG_THE_ROOM_TEMPLATE_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }

                // Rebuilds the standard-room unplaced map, so the duplicate check below sees the
                // schedule as it is now.
                this.GetPlacedRevitStandardRooms(data);
            }

            // Reached with null only when no item was selected outside area mode, since then none
            // of the branches above ran.
            if (this.SelectedGaltenixItem == null) {
                throw new ApplicationException("Invalid or no galtenix object");
            }

            if (this.CurrentRevitElementId.HasValue == false) {
                return;
            }

            var revitElement =
                (SpatialElement)data.Document.GetElement(new ElementId(this.CurrentRevitElementId.Value));

            // The database item's key, converted to a string, is looked up among unplaced Revit
            // elements of the same kind. For example, room 101 with an unplaced schedule room
            // keyed 101 (id 500) raises the dialog, which names element 500 as the duplicate.
            if (this.SelectedObjectType != SelectedObjectTypes.RoomLevel) {
                var number = Convert.ToString(
                    this.SelectedGaltenixItem
                    .GetValue(config.GaltenixAttributeKeyDefinition));
                // Templates are checked against the standard-room map, and rooms or spaces against
                // the room map.
                var unplacedRooms = this.SelectedGaltenixItem is RoomTemplate
                    ? this.unplacedRevitStandardRooms
                    : this.unplacedRevitRooms;
                if (unplacedRooms.ContainsKey(number)) {
                    // Fills the dialog text with the word for space or room, depending on the
                    // selected element.
                    var firstPartMessage = revitElement is Space
                                               ? Language.GetLang("LANG_SPACE_LOW_CASE")
                                               : Language.GetLang("LANG_ROOM_LOW_CASE");
                    var td =
                        new TaskDialog(
                            Language.GetLang("LANG_UNPLACED_EXISTS_IN_THE_SCHEDULE").FormatWith(firstPartMessage));
                    var unplaced =
                        (SpatialElement)data.Document.GetElement(new ElementId(unplacedRooms[number]));

                    td.MainInstruction =
                        string.Format(
                            Language.GetLang("LANG_EXISTS_IN_THE_SCHEDULE_BUT_IT_IS_NOT_PLACED"),
                            unplaced.Name,
                            number,
                            System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(firstPartMessage));
                    td.AddCommandLink(
                        TaskDialogCommandLinkId.CommandLink1,
                        Language.GetLang("LANG_REPLACE_THE_EXISTING_WITH_THE_NEW").FormatWith(firstPartMessage));
                    td.AddCommandLink(
                        TaskDialogCommandLinkId.CommandLink2,
                        Language.GetLang("LANG_KEEP_THE_EXISTING"),
                        Language.GetLang("LANG_THIS_WILL_RESULT_IN_TWO_WITH_THE_SAME_ID").FormatWith(firstPartMessage));
                    td.CommonButtons = TaskDialogCommonButtons.Cancel;
                    td.DefaultButton = TaskDialogResult.CommandLink1;
                    // The first link deletes the unplaced element and linking goes on; the second
                    // keeps both elements and goes on; Cancel stops. Any other result also lets
                    // linking go on.
                    switch (td.Show()) {
                        case TaskDialogResult.CommandLink1:
                            RevitUtils.DeleteIfExists(data.Document, unplaced.Id);
                            break;
                        case TaskDialogResult.CommandLink2:
                            break;
                        case TaskDialogResult.Cancel:
                            return;
                    }
                }
            }

            // The model restriction applies only to rooms, not to templates or areas. A mismatch
            // is allowed when UpdateGaltenixData is already on.
            if (this.SelectedObjectType != SelectedObjectTypes.RoomLevel && this.SelectedGaltenixItem is Room) {
                // Only rooms are checked, and the restriction is read from the room configuration.
                var info = ModelNameAttribute.CheckForModelRestriction(data, this.RoomAttributeConfiguration);
                if (info.IsSet) {
                    var modelCheck = new ModelNameAttribute();
                    // The model name comes from the document's project information and is compared
                    // with the value the database item holds for the restricted attribute.
                    var currentModelName = modelCheck.GetValueFrom(data.Document.ProjectInformation).StringValue;
                    var selectedModelName = (string)this.SelectedGaltenixItem.GetValue(info.DbAttributeDefinition);

                    if (currentModelName != selectedModelName && this.UpdateGaltenixData == false) {
                        // A user with write access may confirm. That turns UpdateGaltenixData on,
                        // and the setting stays on after this call. Without write access the link
                        // is refused.
                        if (this.UserHasGaltenixWriteAccess) {
                            if (System.Windows.MessageBox.Show(
                                Language.GetLang("LANG_THE_ROOM_YOU_ARE_LINKING_TO_IS_NOT_IN_MODEL"),
                                Language.GetLang("LANG_LINK_ROOM"), System.Windows.MessageBoxButton.OKCancel,
                                    System.Windows.MessageBoxImage.Asterisk) == System.Windows.MessageBoxResult.OK) {
                                this.UpdateGaltenixData = true;
                                this.OnPropertyChanged("UpdateGaltenixData");
                            } else {
                                return;
                            }
                        }
                        else {
                            System.Windows.MessageBox.Show(
                                Language.GetLang("LANG_YOU_ARE_TRYING_TO_LINK_A_ROOM_WHICH_IS_NOT_IN_MODEL"),
                                Language.GetLang("LANG_LINK_ROOM"), System.Windows.MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Hand);
                            return;
                        }
                    }
                }
            }

            // Calls the typed Link for the item's runtime type; when none matches, nothing is
            // linked but the link information is still refreshed.
            var room = this.SelectedGaltenixItem as Room;
            if (room != null) {
                this.Link(data, config, room, revitElement, newRoom, newGaltenixItem);
            }
            else {
                var template = this.SelectedGaltenixItem as RoomTemplate;
                if (template != null) {
                    this.Link(data, config, template, revitElement, newRoom, newGaltenixItem);
                }
                else {
                    var level = this.SelectedGaltenixItem as RoomLevel;
                    if (level != null) {
                        this.Link(data, config, level, revitElement, newRoom, newGaltenixItem);
                    }
                }
            }

            this.GetLinkedItemInfo(data, revitElement);
        }

        /// <summary>
        /// Builds a sync manager for the item type, reloads the item with only the
        /// DbAttributeDefinition attributes of the configuration, and creates the configuration's
        /// instance shared parameters on the element before syncing. The result is published as the
        /// current external selection through the mediator.
        /// </summary>
        private void Link<TDbItem>(IRevitCommandData data, IAttributeConfiguration config, TDbItem item,
            SpatialElement revitRoom, bool newRoom, bool newGaltenixItem)
            where TDbItem : DbParametricItem, IPermissionCheck, new() {
            var syncData = new RevitSpatialElementSyncManager<TDbItem>(config, true);
            var roomEl = new RevitSpatialElement(revitRoom);

            DbItemMapperBuilderFactory factory = new DbItemMapperBuilderFactory(new SqlExecuter(), this.Project);

            factory.Get<TDbItem>().Reload(
                item,
                config.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>().ToList().AsReadOnly());

            config.CreateInstanceSharedParameters(revitRoom, data.Document);

            // Areas are linked without a data update. When UpdateGaltenixData is on, the item is
            // then synced from this area plus every other area with the same key. For example,
            // linking area 10 keyed L1 with areas 11 and 12 also keyed L1 syncs from [10, 11, 12],
            // with the linked area first.
            if (this.SelectedObjectType == SelectedObjectTypes.RoomLevel) {
                syncData.Link(item, roomEl, false, newRoom, newGaltenixItem);

                if (this.UpdateGaltenixData) {
                    var elements = new List<RevitSpatialElement> { roomEl };

                    var key = RevitUtils.GetElementKeyValueAsString(
                           data.Document,
                           revitRoom,
                           config.ExternalAttributeKeyDefinition);

                    var revitAreas = RevitUtils.GetRevitElements<Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var revitArea in revitAreas) {
                        var areaEl = new RevitSpatialElement(revitArea);
                        var keyValue = RevitUtils.GetElementKeyValueAsString(
                            data.Document,
                            revitArea,
                            config.ExternalAttributeKeyDefinition);

                        // The id check keeps the linked area from being added twice, since it
                        // already heads the list.
                        if (keyValue == key && revitArea.Id != revitRoom.Id) {
                            elements.Add(areaEl);
                        }
                    }

                    syncData.SyncItemData(item, null, elements, true, false, false, null, null);
                }
            }
            else {
                // Rooms, spaces and templates pass UpdateGaltenixData straight to the sync
                // manager.
                syncData.Link(item, roomEl, this.UpdateGaltenixData, newRoom, newGaltenixItem);
            }

            var eventArgs =
                new LinkedItemBase<IExternalItem, IParametricItem> {
                    GaltenixItem = item,
                    ExternalElement = roomEl
                };

            this.scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Set(
                new AddIns.Frontend.WPF.ExternalSelection(eventArgs));
        }

        /// <summary>
        /// Handles three cases: with no element now or before, it only shows the prompt; the same
        /// element as the current one returns early with no notifications; otherwise the state is
        /// cleared or rebuilt for the new element. Selecting a new element reloads its
        /// configurations from the plugin, replacing any chosen through
        /// SelectAttributeConfiguration.
        /// </summary>
        protected void SetCurrentSelectedRevitRoom(IRevitCommandData data, SpatialElement revitElement) {
            if (revitElement == null && this.CurrentRevitElementId.HasValue == false) {
                this.DialogTitle = Language.GetLang("LANG_NO_ROOM_SELECTED");
                this.ProgressText = Language.GetLang("LANG_SELECT_A_ROOM_SPACE_OR_AREA_TO_LINK");
                return;
            }
            else if (revitElement != null && this.CurrentRevitElementId.HasValue
                     && revitElement.Id.IntegerValue == this.CurrentRevitElementId.Value) {
                return;
            }
            else {
                // A cleared selection resets the id, object type and link information, and
                // re-evaluates the unlink command.
                if (revitElement == null) {
                    this.CurrentRevitElementId = null;
                    this.DialogTitle = Language.GetLang("LANG_NO_ROOM_SELECTED");
                    this.ProgressText = Language.GetLang("LANG_SELECT_A_ROOM_SPACE_OR_AREA_TO_LINK");
                    this.SelectedObjectType = SelectedObjectTypes.None;
                    this.CurrentLinkInformation = string.Empty;
                    this.CurrentLinkedRoom = null;
                    this.OnPropertyChanged("CurrentLinkInformation");
                    this.UnlinkCommand.RaiseCanExecuteChanged();
                }
                else {
                    if (this.CurrentRevitElementId.HasValue == false
                        || revitElement.Id.IntegerValue != this.CurrentRevitElementId.Value) {
                        this.CurrentRevitElementId = revitElement.Id.IntegerValue;
                    }

                    this.CurrentModelElementName = revitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();

                    if (revitElement is Autodesk.Revit.DB.Architecture.Room) {
                        this.DialogTitle = string.Format(
                            Language.GetLang("LANG_LINK_SELECTED_REVIT_ROOM_TO_ROOM_IN_GALTENIX"),
                            revitElement.Name);
                        this.RoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(
                            data);
                        this.StandardroomAttributeConfiguration =
                            GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                        this.SelectedObjectType = SelectedObjectTypes.Room;
                    }
                    else if (revitElement is Space) {
                        this.DialogTitle =
                            string.Format(
                                Language.GetLang("LANG_LINK_SELECTED_REVIT_MEP_SPACE_TO_ROOM_IN_GALTENIX"),
                                revitElement.Name);
                        this.RoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(
                            data);
                        this.StandardroomAttributeConfiguration =
                            GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                        this.SelectedObjectType = SelectedObjectTypes.Space;
                    }
                    else if (revitElement is Area) {
                        this.DialogTitle =
                            string.Format(
                                Language.GetLang("LANG_LINK_SELECTED_REVIT_AREA_TO_ROOM_FUNCTION_IN_GALTENIX"),
                                revitElement.Name);
                        // Areas set only the room-level configuration; the room and standard-room
                        // configurations keep their earlier values.
                        this.SelectedObjectType = SelectedObjectTypes.RoomLevel;
                        this.RoomLevelAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                    }

                    // The model filter is read from the room configuration for rooms and spaces
                    // only; areas keep the earlier filter.
                    if (revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Space) {
                        this.ModelFilter = ModelNameAttribute.CheckForModelRestriction(data, this.RoomAttributeConfiguration);
                        this.OnPropertyChanged("ModelFilterVisibility");
                        this.OnPropertyChanged("ModelFilter");
                    }

                    this.GetLinkedItemInfo(data, revitElement);

                    // A room or space shown on the area tab moves to tab 0, and an area moves to
                    // tab 2; in these two cases the list is not refreshed here, only the tab
                    // changes.
                    if ((revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Space) && this.SelectedTab == 2) {
                        this.SelectedTab = 0;
                    }
                    else if (revitElement is Area) {
                        this.SelectedTab = 2;
                    }
                    else {
                        this.RefreshCurrentList(data);
                    }

                    this.ProgressText = string.Empty;
                }
            }

            // Raised for every case except the early return for an unchanged selection.
            this.OnPropertyChanged("DialogTitle");
            this.OnPropertyChanged("InProgress");
            this.OnPropertyChanged("IsInAreaLinkMode");
            this.OnPropertyChanged("IsNotInAreaLinkMode");
            this.OnPropertyChanged("AttributeConfigurationName");
            this.OnPropertyChanged("IsRoomTemplatesTabEnabled");
            this.LinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads templates with the union of the column attributes and the configuration
        /// attributes, drops those whose key is in placedRevitStandardRooms, and selects the first.
        /// For example, keys A, B and C with placed {B} leave A and C, with A selected. With no
        /// configuration only the change notification is raised.
        /// </summary>
        protected override void RefreshTemplateList() {
            if (this.StandardroomAttributeConfiguration != null) {
                var attributes = this.RoomTemplateColumnBuilder
                    .GetAttributesForColumnDefinitions(this.TemplateListColumns.ColumnCollection).ToList();
                // Adding without duplicates means attributes already needed by the columns are
                // requested only once.
                attributes.AddRangeUnique(this.StandardroomAttributeConfiguration.AllGaltenixDbAttributes.ToList());

                DbItemMapperBuilderFactory factory = new DbItemMapperBuilderFactory(new SqlExecuter(), this.Project);
                this.GaltenixTemplates = new System.Collections.ObjectModel.ObservableCollection<RoomTemplate>(factory.Get<RoomTemplate>().GetItems(attributes)); 
                this.GaltenixTemplates = this.GaltenixTemplates.Where(
                    r => !this.placedRevitStandardRooms.Contains(
                        Convert.ToString(
                            r.GetValue(this.StandardroomAttributeConfiguration.GaltenixAttributeKeyDefinition)))).ToList();
                if (this.GaltenixTemplates.Count > 0) {
                    this.SelectedGaltenixTemplate = this.GaltenixTemplates.First();
                }
            }

            this.OnPropertyChanged("GaltenixTemplates");
        }

        /// <summary>
        /// Areas resolve to a RoomLevel and other elements to an AbstractRoom. The text joins
        /// number and name, such as 2 - Office for number 2 and name Office, and is empty when no
        /// item is linked, which disables the unlink command.
        /// </summary>
        private void GetLinkedItemInfo(IRevitCommandData data, SpatialElement revitElement) {
            if (revitElement is Area) {
                var level = RevitUtilsExtensions.GetLinkedPrisatraItem(revitElement, data) as RoomLevel;
                this.CurrentLinkInformation = level != null
                                                  ? string.Format("{0} - {1}", level.Number, level.Name)
                                                  : String.Empty;
                this.CurrentLinkedRoom = level;
            }
            else {
                var room = RevitUtilsExtensions.GetLinkedPrisatraItem(revitElement, data) as AbstractRoom;
                this.CurrentLinkInformation = room != null
                                                  ? string.Format("{0} - {1}", room.RoomFunctionNumber, room.Name)
                                                  : String.Empty;
                this.CurrentLinkedRoom = room;
            }

            this.OnPropertyChanged("CurrentLinkInformation");
            this.UnlinkCommand.RaiseCanExecuteChanged();
        }
    }
}
