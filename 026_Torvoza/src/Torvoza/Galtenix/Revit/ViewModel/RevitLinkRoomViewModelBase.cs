/*
 * Lets a user link the Revit room, MEP space or area that is currently selected to a Galtenix
 * room, room template or room level, and unlink it again, keeping the on-screen lists in step with
 * the Revit document. SetCurrentSelectedRevitRoom records the selected element, picks the
 * attribute configurations that fit its kind and chooses a tab. RefreshCurrentList rebuilds the
 * key sets of placed and unplaced Revit elements and then reloads the Galtenix list for that tab.
 * LinkRoom and UnlinkRoom reload the chosen Galtenix item, resolve unplaced duplicates and model
 * restrictions, and hand the work to a RevitSpatialElementSyncManager. Afterwards they refresh the
 * link text and report the change through the shared mediator.
 */
using System;
using System.Linq;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using AttributeConfigurationElementDirection = Integration.Concepts.AttributeConfigurationElementDirection;
using AbstractRoom = Domain.AbstractRoom;
using IExternalItem = Integration.Concepts.Model.IExternalItem;
using RoomLevel = Domain.RoomLevel;
using Room = Domain.Room;
using Torvoza.Galtenix.Library;
using Frontend.WPF.Dialogs;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using System.Windows.Controls;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using System.Globalization;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Attribute;
using Languages;
using System.Windows;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Domain.Services;
using Ninject;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.ViewModel;
using System.Collections.ObjectModel;
using AddIns.Frontend.WPF;
using Desktop.Common.AttributeConfiguration;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using DI = Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// Tracks one selected Revit spatial element at a time through CurrentRevitElementId. Most
    /// operations read that field and return early when it is null. ITaskOwner progress messages
    /// are shown through ProgressText.
    /// </summary>
    public abstract class RevitLinkRoomViewModelBase : LinkRoomViewModelBase, ITaskOwner
    {
        /// <summary>
        /// Mediator that receives the results: an Edit.After event after an unlink and a new
        /// ExternalSelection after a link.
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// Key values of placed Revit elements, read with the standard room configuration.
        /// RefreshTemplateList hides any template whose key is in this set.
        /// </summary>
        private HashSet<string> placedRevitStandardRooms;

        /// <summary>
        /// Maps the key of each unplaced Revit element (one with no Location) to its integer
        /// element id, read with the room configuration. LinkRoom uses it to offer replacing that
        /// element.
        /// </summary>
        private Dictionary<string, int> unplacedRevitRooms;

        /// <summary>
        /// Same mapping as unplacedRevitRooms, but keys are read with the standard room
        /// configuration. LinkRoom uses it when linking a room template.
        /// </summary>
        private Dictionary<string, int> unplacedRevitStandardRooms;

        /// <summary>
        /// Galtenix item linked to the current element, as set by GetLinkedItemInfo. UnlinkRoom
        /// treats anything that is neither a Room nor a RoomLevel as a RoomTemplate.
        /// </summary>
        protected DbParametricItem CurrentLinkedRoom;

        /// <summary>
        /// Integer id of the selected Revit element, or null when nothing is selected. It is turned
        /// back into an ElementId whenever the element is fetched from the document.
        /// </summary>
        protected int? CurrentRevitElementId;

        /// <summary>
        /// Both the base class and this class use the current project and its user. The base gets a
        /// SqlExecuter that throws on errors instead of swallowing them.
        /// </summary>
        protected RevitLinkRoomViewModelBase(Mediator scope,
            IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory)
            : base(
                new SqlExecuter(ErrorHandling.Throw),
                ProjectBase.CurrentInstance,
                roomColumnBuilderFactory,
                roomTemplateColumnBuilderFactory,
                ProjectBase.CurrentInstance.CurrentUser)
        {
            this.scope = scope;
            // Command that drops the model name filter. See OnRemoveExtraFilter.
            this.RemoveExtraFilter = new DelegateCommand(a => this.OnRemoveExtraFilter());
        }

        /// <summary>
        /// Both overrides return Visible unconditionally, so the templates and functions tabs stay
        /// shown for every element kind.
        /// </summary>
        public override Visibility TemplatesTabVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public override Visibility FunctionsTabVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Called by the task infrastructure. The message stays in ProgressText until
        /// SetTaskFinished clears it to an empty string.
        /// </summary>
        public void SetTaskExecuting(string message)
        {
            this.ProgressText = message;
        }

        public void SetTaskFinished()
        {
            this.ProgressText = string.Empty;
        }

        /// <summary>
        /// New collections are created on every call, so keys from an earlier selection or
        /// configuration never carry over. If the private overload returns early, the collections
        /// stay empty rather than stale.
        /// </summary>
        protected void GetPlacedRevitStandardRooms(IRevitCommandData data)
        {
            this.placedRevitStandardRooms = new HashSet<string>();
            this.unplacedRevitStandardRooms = new Dictionary<string, int>();

            this.GetPlacedRevitRooms(
                data, 
                this.placedRevitStandardRooms, 
                this.unplacedRevitStandardRooms, 
                this.StandardroomAttributeConfiguration);
        }

        /// <summary>
        /// Fills the base class's PlacedModelRooms set and unplacedRevitRooms with keys read
        /// through RoomAttributeConfiguration. Both are replaced with empty instances first, for
        /// the same reason as the standard room overload.
        /// </summary>
        protected void GetPlacedRevitRooms(IRevitCommandData data)
        {
            this.PlacedModelRooms = new HashSet<string>();
            this.unplacedRevitRooms = new Dictionary<string, int>();

            this.GetPlacedRevitRooms(
                data, 
                this.PlacedModelRooms, 
                this.unplacedRevitRooms, 
                this.RoomAttributeConfiguration);
        }

        /// <summary>
        /// The model filter is removed before the list is reloaded, so the reload is no longer
        /// restricted. The visibility notification then hides the filter banner.
        /// </summary>
        private void OnRemoveExtraFilter()
        {
            this.ModelFilter.RemoveFilter();

            this.RefreshDbItemList();

            this.OnPropertyChanged("ModelFilterVisibility");
        }

        /// <summary>
        /// Collects every scheduled element of the same kind as the selected element and sorts
        /// their keys into the placed set or the unplaced map. Only a selected Space leads to
        /// collecting spaces. Any other selection, an Area included, leads to collecting rooms.
        /// Both collections are filled in place and belong to the caller.
        /// </summary>
        private void GetPlacedRevitRooms(
            IRevitCommandData data, 
            HashSet<string> placed, 
            Dictionary<string, int> unplaced, 
            IAttributeConfiguration config)
        {
            // With no selected element there is nothing to infer the element kind from, so the
            // caller's empty collections are left as they are.
            if (this.CurrentRevitElementId == null)
            {
                return;
            }

            // Without a configuration there is no external key definition to read from the
            // elements.
            if (config == null)
            {
                return;
            }

            IEnumerable<SpatialElement> result;
            // The selected id is looked up again in the current document. Its runtime type decides
            // which element class is collected below.
            var reference =
                (SpatialElement)data.Document.GetElement(new ElementId(this.CurrentRevitElementId.Value));

            if (reference is Autodesk.Revit.DB.Mechanical.Space)
            {
                result = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Mechanical.Space>(
                    RevitObjectFilter.RevitObjectFilterType.AllInSchedule, 
                    data);
            }
            else
            {
                result = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(
                    RevitObjectFilter.RevitObjectFilterType.AllInSchedule, 
                    data);
            }

            if (result == null && !result.Any())
            {
                return;
            }

            // Each element's key comes from the configuration's external key attribute. An element
            // with a null Location counts as unplaced, and only the first id is kept for a key.
            // For example, unplaced rooms with ids 100 and 200 that both have key "R1" give
            // unplaced["R1"] = 100.
            foreach (var instance in result)
            {
                var key = RevitUtils.GetElementKeyValueAsString(
                    data.Document, 
                    instance, 
                    config.ExternalAttributeKeyDefinition);

                if (instance.Location == null)
                {
                    if (!unplaced.ContainsKey(key))
                    {
                        unplaced.Add(key, instance.Id.IntegerValue);
                    }
                }
                else if (!placed.Contains(key))
                {
                    // A placed element counts only when it is in the main model or in the active
                    // design option. A copy of a room that exists only in an inactive option
                    // therefore does not hide its Galtenix counterpart.
                    if (instance.DesignOption == null
                        || instance.DesignOption.Id == DesignOption.GetActiveDesignOptionId(data.Document))
                    {
                        placed.Add(key);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the configuration picker for the selected element kind and tab, then stores the
        /// user's choice in the matching configuration property. When nothing is chosen, the ??
        /// fallbacks below keep the current configuration.
        /// </summary>
        protected void SelectAttributeConfiguration(IRevitCommandData data)
        {
            ShowConfigOptions config;

            switch (this.SelectedObjectType)
            {
                // With no element selected, the method returns before any dialog is shown, and no
                // list is refreshed.
                case SelectedObjectTypes.None:
                    return;

                case SelectedObjectTypes.Room:
                    // Tab 0 is the room list. Any other tab shows the template configurations.
                    // Areas ignore the tab because they only link to room levels.
                    config = this.SelectedTab == 0
                        ? ShowConfigOptions.ShowRoomAttributeConfigs
                        : ShowConfigOptions.ShowRoomTemplateAttributeConfigs;
                    break;
                case SelectedObjectTypes.Space:
                    config = this.SelectedTab == 0
                        ? ShowConfigOptions.ShowSpaceAttributeConfigs
                        : ShowConfigOptions.ShowSpaceTemplateAttributeConfigs;
                    break;
                case SelectedObjectTypes.Area:
                    config = ShowConfigOptions.ShowAreaAttributeConfigs;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("{0} not supported.", this.SelectedObjectType));
            }

            // The picker's collaborators are taken from the global DI container, together with the
            // current project's user and cache.
            var viewModel = new AttributeConfigurationSelectionViewModel(
                data,
                config,
                DI.Container.Instance.Get<IAttributeConfigurationGrouper>(),
                DI.Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                DI.Container.Instance.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                DI.Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);

            // The picker's selections are read only after this call returns. Whatever the user
            // left selected decides which configuration is applied.
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);

            // Rooms and spaces write into the same two properties, RoomAttributeConfiguration and
            // StandardroomAttributeConfiguration. Which Revit kind they describe depends on
            // SelectedObjectType.
            switch (this.SelectedObjectType)
            {
                case SelectedObjectTypes.Room:
                    if (this.SelectedTab == 0)
                    {
                        this.RoomAttributeConfiguration = viewModel.RoomAttributeConfigs.SelectedConfiguration
                            ?.Configuration ?? this.RoomAttributeConfiguration;
                    }
                    else
                    {
                        this.StandardroomAttributeConfiguration = viewModel.StandardRoomAttributeConfigs
                            .SelectedConfiguration?.Configuration ?? this.StandardroomAttributeConfiguration;
                    }

                    break;
                case SelectedObjectTypes.Space:
                    if (this.SelectedTab == 0)
                    {
                        this.RoomAttributeConfiguration = viewModel.SpaceAttributeConfigs.SelectedConfiguration
                            ?.Configuration ?? this.RoomAttributeConfiguration;
                    }
                    else
                    {
                        this.StandardroomAttributeConfiguration =
                            viewModel.StandardSpaceAttributeConfigs.SelectedConfiguration?.Configuration ?? this.StandardroomAttributeConfiguration;
                    }

                    break;
                case SelectedObjectTypes.Area:
                    this.RoomLevelAttributeConfiguration = viewModel.AreaAttributeConfigs.SelectedConfiguration?.Configuration ?? this.RoomLevelAttributeConfiguration;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("{0} not supported.", this.SelectedObjectType));
            }

            // The list is rebuilt afterwards, because placed keys and filtering depend on the key
            // definitions of the configuration that was just chosen.
            this.OnPropertyChanged("AttributeConfigurationName");

            this.RefreshCurrentList(data);
        }

        /// <summary>
        /// GetLinkedItemInfo sets this text to empty when the element has no linked Galtenix item.
        /// The command is therefore enabled only while a link exists.
        /// </summary>
        protected override bool UnlinkRoomCanExecute(object obj)
        {
            return !string.IsNullOrEmpty(this.CurrentLinkInformation);
        }

        /// <summary>
        /// Tab 1 rebuilds the standard room keys before reloading templates, and tab 0 rebuilds the
        /// room keys before reloading rooms. Each list is filtered against sets filled just before
        /// it. Any other tab, such as the area tab 2, is left untouched.
        /// </summary>
        protected void RefreshCurrentList(IRevitCommandData data)
        {
            if (this.SelectedTab == 1)
            {
                this.GetPlacedRevitStandardRooms(data);
                this.RefreshTemplateList();
            }
            else if (this.SelectedTab == 0)
            {
                this.GetPlacedRevitRooms(data);
                this.RefreshDbItemList();
            }
        }

        /// <summary>
        /// Chooses the configuration that matches the runtime type of the linked item: rooms, room
        /// levels, and everything else as templates.
        /// </summary>
        protected void UnlinkRoom(IRevitCommandData data)
        {
            if (this.CurrentLinkedRoom is Room)
            {
                this.Unlink(data, this.RoomAttributeConfiguration, (Room)this.CurrentLinkedRoom);
            }
            else if (this.CurrentLinkedRoom is RoomLevel)
            {
                this.Unlink(data, this.RoomLevelAttributeConfiguration, (RoomLevel)this.CurrentLinkedRoom);
            }
            else
            {
                this.Unlink(data, this.StandardroomAttributeConfiguration, (RoomTemplate)this.CurrentLinkedRoom);
            }
        }

        /// <summary>
        /// For an area, the link is removed without writing to Galtenix. When UpdateGaltenixData is
        /// on, the item's data is then rebuilt from every other scheduled area that has the same
        /// key. Any other element kind is unlinked in a single call that passes UpdateGaltenixData
        /// along. For example, if areas 10 and 11 share key "F1" and area 10 is unlinked, only area
        /// 11 is synced.
        /// </summary>
        private void Unlink<TDbItem>(IRevitCommandData data, IAttributeConfigurationExtended config, TDbItem item)
            where TDbItem : IParametricItem, IPermissionCheck
        {
            // Expects a selected element. UnlinkRoom is only reachable through a command that
            // needs existing link information.
            var revitRoom = (SpatialElement)data.Document.GetElement(new ElementId(this.CurrentRevitElementId.Value));
            var syncManager = new RevitSpatialElementSyncManager<TDbItem>(config);
            var externalItem = new RevitSpatialElement(revitRoom);
            if (this.SelectedObjectType == SelectedObjectTypes.Area)
            {
                var placedRooms = new List<RevitSpatialElement>();

                var key = RevitUtils.GetElementKeyValueAsString(
                    data.Document,
                    revitRoom, 
                    config.ExternalAttributeKeyDefinition);

                syncManager.Unlink(item, externalItem, false);

                if (this.UpdateGaltenixData)
                {
                    var areas = RevitUtils.GetRevitElements<Area>(
                        RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                        data);

                    foreach (var area in areas)
                    {
                        var externalPlacedItem = new RevitSpatialElement(area);
                        var keyPlaced = RevitUtils.GetElementKeyValueAsString(
                            data.Document,
                            area,
                            config.ExternalAttributeKeyDefinition);

                        // The unlinked area itself is excluded so that its values no longer count
                        // toward the Galtenix item.
                        if (keyPlaced == key && area.Id != revitRoom.Id)
                        {
                            placedRooms.Add(externalPlacedItem);
                        }
                    }

                    syncManager.SyncItemData(
                        item,
                        null,
                        placedRooms,
                        updateGaltenix: true,
                        newGaltenixItem: false,
                        newExternalItem: false,
                        resultBuilder: null,
                        // Only what is read from the placed areas is synced: nothing is written
                        // back to them, and no link information is added.
                        elementsToSync: config.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix));
                }
            }
            else
            {
                syncManager.Unlink(item, externalItem, this.UpdateGaltenixData);
            }

            // The link text and CurrentLinkedRoom are refreshed before the event fires, so the
            // unlink command is disabled again.
            this.GetLinkedItemInfo(data, revitRoom);

            var linkedItem = new LinkedItemBase<IExternalItem, IParametricItem>
                                 {
                                     GaltenixItem = item, 
                                     ExternalElement = externalItem
                                 };
            // Other parts of the add-in are told through the mediator that this Galtenix/Revit
            // pair changed.
            this.scope.For<ILinkedItem<IExternalItem, IParametricItem>>().Edit.After.Fire(
                new[]
                    {
                        linkedItem
                    });
        }

        /// <summary>
        /// Reloads the chosen Galtenix item with every attribute its configuration needs. It then
        /// refreshes the unplaced keys, lets the user settle an unplaced duplicate and checks the
        /// model restriction for rooms. Only then does it link through the generic Link. Each
        /// failed check shows a dialog and returns without linking.
        /// </summary>
        protected void LinkRoom(bool newRoom, bool newGaltenixItem, IRevitCommandData data)
        {
            IAttributeConfigurationExtended config = null;
            // Builder factory used only to reload the selected item with the configuration's
            // attributes.
            var dbItemBuilderFactory = new DbItemBuilderFactory(
                new SqlExecuter(ErrorHandling.Throw), 
                this.Project, 
                DbItemMapperFactory.Instance);

            // Areas always use the room level configuration. A missing configuration stops the
            // link with a notice.
            if (this.SelectedObjectType == SelectedObjectTypes.Area)
            {
                config = this.RoomLevelAttributeConfiguration;

                if (config == null)
                {
                    TaskDialog.Show(
                        Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"),
                        Language.GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                    return;
                }

                // The area path always links to the selected room function and ignores
                // SelectedGaltenixItem as it stood. The item is loaded again with every attribute
                // the configuration needs.
                this.SelectedGaltenixItem =
                    (DbParametricItem)
                    dbItemBuilderFactory.Get<RoomLevel>().GetItem(
                        ((RoomLevel)this.SelectedLevel.DataObject).Id,
                        config.AllGaltenixDbAttributes);

                if (this.SelectedGaltenixItem == null)
                {
                    TaskDialog.Show(
                        Language.GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"), 
                        Language.GetLang("LANG_THE_ROOM_FUNCTION_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                    return;
                }
            }
            else
            {
                // The room is reloaded by id, so the GetValue calls below see every configured
                // attribute. A null result means the room is no longer in the database.
                if (this.SelectedGaltenixItem is Room)
                {
                    config = this.RoomAttributeConfiguration;

                    if (config == null)
                    {
                        TaskDialog.Show(
                            Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"), 
                            Language.GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                        return;
                    }

                    this.SelectedGaltenixItem =
                        (DbParametricItem)
                        dbItemBuilderFactory.Get<Room>().GetItem(
                            ((Room)this.SelectedGaltenixItem).Id,
                            config.AllGaltenixDbAttributes);
                    if (this.SelectedGaltenixItem == null)
                    {
                        TaskDialog.Show(
                            Language.GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"), 
                            Language.GetLang("LANG_THE_ROOM_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                        return;
                    }

                    // Refreshed here so that unplacedRevitRooms reflects the document as it is at
                    // link time.
                    this.GetPlacedRevitRooms(data);
                }
                else if (this.SelectedGaltenixItem is RoomTemplate)
                {
                    config = this.StandardroomAttributeConfiguration;

                    if (config == null)
                    {
                        TaskDialog.Show(
                            Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"), 
                            Language.GetLang("LANG_PLEASE_MAKE_SURE_YOU_HAVE_VALID_CONFIGURATION"));
                        return;
                    }

                    this.SelectedGaltenixItem =
                        (DbParametricItem)
                        dbItemBuilderFactory.Get<RoomTemplate>().GetItem(
                            ((RoomTemplate)this.SelectedGaltenixItem).Id,
                            config.AllGaltenixDbAttributes);
                    if (this.SelectedGaltenixItem == null)
                    {
                        TaskDialog.Show(
                            Language.GetLang("LANG_THE_ITEM_ROOM_DOES_NOT_EXIST"), 
                            Language.GetLang("LANG_THE_ROOM_TEMPLATE_SELECTED_DOES_NOT_EXIST_IN_THE_DATABASE"));
                        return;
                    }

                    this.GetPlacedRevitStandardRooms(data);
                }
            }

            // Reached when the selected item is none of the expected types and nothing reloaded
            // it.
            if (this.SelectedGaltenixItem == null)
            {
                throw new ApplicationException("Invalid or no galtenix object");
            }

            // Without a selected Revit element there is nothing to link, so the method returns
            // silently after the reload.
            if (!this.CurrentRevitElementId.HasValue)
            {
                return;
            }

            var revitRoom =
                (SpatialElement)data.Document.GetElement(new ElementId(this.CurrentRevitElementId.Value));

            // The Galtenix item's key is looked up among unplaced Revit elements of the matching
            // kind. For example, a room with key "R1" and unplacedRevitRooms["R1"] = 100 leads to
            // a dialog about element 100.
            if (this.SelectedObjectType != SelectedObjectTypes.Area)
            {
                string key = Convert.ToString(this.SelectedGaltenixItem.GetValue(config.GaltenixAttributeKeyDefinition));
                var unplacedRooms = this.SelectedGaltenixItem is RoomTemplate
                    ? this.unplacedRevitStandardRooms
                    : this.unplacedRevitRooms;
                if (unplacedRooms.ContainsKey(key))
                {
                    string label;

                    // The label names the element kind in the dialog texts. It is taken from the
                    // selected element, not from the unplaced one.
                    if (revitRoom is Autodesk.Revit.DB.Mechanical.Space)
                    {
                        label = Language.GetLang("LANG_SPACE_LOW_CASE");
                    }
                    else
                    {
                        label = Language.GetLang("LANG_ROOM_LOW_CASE");
                    }

                    var message = new TaskDialog(
                        Language.GetLang("LANG_UNPLACED_EXISTS_IN_THE_SCHEDULE").FormatWith(label));

                    var e = data.Document.GetElement(new ElementId(unplacedRooms[key]));
                    var oldRoom = (SpatialElement)e;

                    message.MainInstruction = string.Format(
                        Language.GetLang("LANG_EXISTS_IN_THE_SCHEDULE_BUT_IT_IS_NOT_PLACED"), 
                        oldRoom.Name, 
                        key, 
                        System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(label));

                    message.AddCommandLink(
                        TaskDialogCommandLinkId.CommandLink1, 
                        Language.GetLang("LANG_REPLACE_THE_EXISTING_WITH_THE_NEW").FormatWith(
                            label));
                    message.AddCommandLink(
                        TaskDialogCommandLinkId.CommandLink2,
                        Language.GetLang("LANG_KEEP_THE_EXISTING"),
                        Language.GetLang("LANG_THIS_WILL_RESULT_IN_TWO_WITH_THE_SAME_ID").FormatWith(label));

                    // Cancel aborts the link. The default choice is to replace the unplaced
                    // element.
                    message.CommonButtons = TaskDialogCommonButtons.Cancel;
                    message.DefaultButton = TaskDialogResult.CommandLink1;

                    var result = message.Show();

                    // Keeping the existing element leaves two elements with the same key.
                    // Replacing deletes the unplaced element before linking. Cancel returns, and
                    // any other result also goes on to link.
                    if (result == TaskDialogResult.CommandLink2)
                    {
                        // do nothing, will be linked.
                    }
                    else if (result == TaskDialogResult.Cancel)
                    {
                        return;
                    }
                    else if (result == TaskDialogResult.CommandLink1)
                    {
                        RevitUtils.DeleteIfExists(data.Document, oldRoom.Id);
                    }
                }
            }

            // Applies only to Galtenix rooms. It runs when the room configuration restricts rooms
            // to a model and the item's model name differs from the name stored in the project
            // information.
            if (this.SelectedObjectType != SelectedObjectTypes.Area && this.SelectedGaltenixItem is Room)
            {
                ModelFilterInfo info = ModelNameAttribute.CheckForModelRestriction(data, this.RoomAttributeConfiguration);
                if (info.IsSet)
                {
                    var modelName = new ModelNameAttribute();
                    var revitModelName = modelName.GetValueFrom(data.Document.ProjectInformation).StringValue;
                    var galtenixModelName = (string)this.SelectedGaltenixItem.GetValue(info.DbAttributeDefinition);
                    if (revitModelName != galtenixModelName)
                    {
                        // If UpdateGaltenixData is already on, linking goes ahead without a
                        // prompt. Otherwise, a user with write access can agree, which turns
                        // UpdateGaltenixData on. A user without write access gets an error, and
                        // nothing is linked.
                        if (!this.UpdateGaltenixData)
                        {
                            if (this.UserHasGaltenixWriteAccess)
                            {
                                if (
                                    MessageBox.Show(
                                        Language.GetLang("LANG_THE_ROOM_YOU_ARE_LINKING_TO_IS_NOT_IN_MODEL"), 
                                        Language.GetLang("LANG_LINK_ROOM"), 
                                        MessageBoxButton.OKCancel, 
                                        MessageBoxImage.Information) == MessageBoxResult.OK)
                                {
                                    this.UpdateGaltenixData = true;
                                    this.OnPropertyChanged("UpdateGaltenixData");
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(
                                    Language.GetLang("LANG_YOU_ARE_TRYING_TO_LINK_A_ROOM_WHICH_IS_NOT_IN_MODEL"), 
                                    Language.GetLang("LANG_LINK_ROOM"), 
                                    MessageBoxButton.OK, 
                                    MessageBoxImage.Error);
                                return;
                            }
                        }
                    }
                }
            }

            // Dispatches on runtime type: Room first, then RoomTemplate, then RoomLevel. If none
            // matches, nothing is linked, but the link text is still refreshed below.
            var galtenixRoom = this.SelectedGaltenixItem as Room;
            if (galtenixRoom != null)
            {
                this.Link(data, config, galtenixRoom, revitRoom, newRoom, newGaltenixItem);
            }
            else
            {
                var roomTemplate = this.SelectedGaltenixItem as RoomTemplate;
                if (roomTemplate != null)
                {
                    this.Link(data, config, roomTemplate, revitRoom, newRoom, newGaltenixItem);
                }
                else
                {
                    var galtenixRoomLevel = this.SelectedGaltenixItem as RoomLevel;
                    if (galtenixRoomLevel != null)
                    {
                        this.Link(data, config, galtenixRoomLevel, revitRoom, newRoom, newGaltenixItem);
                    }
                }
            }

            // Refreshes the link text and CurrentLinkedRoom so they reflect the new link.
            this.GetLinkedItemInfo(data, revitRoom);
        }

        /// <summary>
        /// Reloads the item with the configuration's database attributes. OfType keeps only the
        /// DbAttributeDefinition entries. It then creates the configuration's instance shared
        /// parameters on the element, links through the sync manager, and publishes the pair as the
        /// new external selection.
        /// </summary>
        private void Link<TDbItem>(IRevitCommandData data, IAttributeConfiguration config, TDbItem item, SpatialElement revitRoom, bool newRoom, bool newGaltenixItem)
            where TDbItem : DbParametricItem, IPermissionCheck, new()
        {
            var syncManager = new RevitSpatialElementSyncManager<TDbItem>(config);
            var externalItem = new RevitSpatialElement(revitRoom);
            var mapper = new DbItemBuilderFactory(
                new SqlExecuter(ErrorHandling.Throw),
                this.Project,
                DbItemMapperFactory.Instance).Get<TDbItem>();

            mapper.Reload(
                item,
                new ReadOnlyCollection<DbAttributeDefinition>(
                    config.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>().ToList()));

            config.CreateInstanceSharedParameters(revitRoom, data.Document);

            // Areas are linked without writing to Galtenix. When UpdateGaltenixData is on,
            // Galtenix is updated from the linked area plus every other area with the same key.
            // Unlike Unlink, the area being linked is included: linking area 10 while area 11
            // shares key "F1" syncs both.
            if (this.SelectedObjectType == SelectedObjectTypes.Area)
            {
                syncManager.Link(item, externalItem, false, newRoom, newGaltenixItem);

                if (this.UpdateGaltenixData)
                {
                    var placedRooms = new List<RevitSpatialElement> { externalItem };
                    var key = RevitUtils.GetElementKeyValueAsString(
                        data.Document, 
                        revitRoom, 
                        config.ExternalAttributeKeyDefinition);
                    
                    var areas = RevitUtils.GetRevitElements<Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
                    foreach (var area in areas)
                    {
                        var externalPlacedItem = new RevitSpatialElement(area);
                        var keyPlaced = RevitUtils.GetElementKeyValueAsString(
                            data.Document, 
                            area, 
                            config.ExternalAttributeKeyDefinition);

                        if (keyPlaced == key && area.Id != revitRoom.Id)
                        {
                            placedRooms.Add(externalPlacedItem);
                        }
                    }

                    syncManager.SyncItemData(
                        item,
                        null,
                        placedRooms,
                        updateGaltenix: true,
                        newGaltenixItem: false,
                        newExternalItem: false,
                        resultBuilder: null,
                        // Only what is read from the placed areas is synced: nothing is written
                        // back to them, and no link information is added.
                        elementsToSync: config.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix));
                }
            }
            else
            {
                // For rooms and spaces, the sync manager decides from UpdateGaltenixData whether
                // Galtenix values are written during the link.
                syncManager.Link(
                    item, 
                    externalItem, 
                    this.UpdateGaltenixData, 
                    newRoom, 
                    newGaltenixItem);
            }

            var linkedItem = new LinkedItemBase<IExternalItem, IParametricItem>
                                 {
                                     GaltenixItem = item, 
                                     ExternalElement = externalItem
                                 };
            // Publishing the pair as the selection tells mediator listeners which Galtenix item is
            // now linked to the element.
            this.scope.For<ExternalSelection>().Selection.Set(
                new ExternalSelection(linkedItem));
        }

        /// <summary>
        /// Reacts to a change of Revit selection. Re-selecting the same element changes nothing.
        /// Clearing the selection resets all link state. A new element sets the title, the
        /// configurations, the model filter, the link text and the tab that fit its kind.
        /// </summary>
        protected void SetCurrentSelectedRevitRoom(IRevitCommandData data, SpatialElement revitElement)
        {
            // When nothing is and was selected, only the prompt texts are set. The property
            // notifications at the end are skipped.
            if (revitElement == null && this.CurrentRevitElementId == null)
            {
                this.DialogTitle = Language.GetLang("LANG_NO_ROOM_SELECTED");
                this.ProgressText = Language.GetLang("LANG_SELECT_A_ROOM_SPACE_OR_AREA_TO_LINK");
                return;
            }

            // Same element as before: the method returns without reloading configurations or
            // lists.
            if (revitElement != null && this.CurrentRevitElementId != null && revitElement.Id.IntegerValue == this.CurrentRevitElementId)
            {
                return;
            }

            // Deselection clears the id, the object type and the link information. The unlink
            // command is re-evaluated so it becomes disabled.
            if (revitElement == null)
            {
                this.CurrentRevitElementId = null;
                this.DialogTitle = Language.GetLang("LANG_NO_ROOM_SELECTED");
                this.ProgressText = Language.GetLang("LANG_SELECT_A_ROOM_SPACE_OR_AREA_TO_LINK");
                this.SelectedObjectType = SelectedObjectTypes.None;
                this.CurrentLinkInformation = string.Empty;
                this.CurrentLinkedRoom = null;
                this.OnPropertyChanged("CurrentLinkInformation");
                this.UnlinkCommand.RaiseCanExecuteChanged();
            }
            else if (this.CurrentRevitElementId == null || revitElement.Id.IntegerValue != this.CurrentRevitElementId)
            {
                this.CurrentRevitElementId = revitElement.Id.IntegerValue;
                // The element's room number parameter becomes the name that is shown for the model
                // element.
                this.CurrentModelElementName = revitElement.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString();

                // Rooms and spaces each load their own pair of current configurations from the
                // plugin. Areas load only the area configuration.
                if (revitElement is Autodesk.Revit.DB.Architecture.Room)
                {
                    this.DialogTitle = String.Format(
                        Language.GetLang("LANG_LINK_SELECTED_REVIT_ROOM_TO_ROOM_IN_GALTENIX"), revitElement.Name);
                    this.RoomAttributeConfiguration = Plugin.GetCurrentRoomAttributeConfiguration(data);
                    this.StandardroomAttributeConfiguration = Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                    this.SelectedObjectType = SelectedObjectTypes.Room;
                }
                else if (revitElement is Autodesk.Revit.DB.Mechanical.Space)
                {
                    this.DialogTitle = String.Format(
                        Language.GetLang("LANG_LINK_SELECTED_REVIT_MEP_SPACE_TO_ROOM_IN_GALTENIX"), revitElement.Name);
                    this.RoomAttributeConfiguration = Plugin.GetCurrentSpaceAttributeConfiguration(data);
                    this.StandardroomAttributeConfiguration = Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                    this.SelectedObjectType = SelectedObjectTypes.Space;
                }
                else if (revitElement is Area)
                {
                    this.DialogTitle = String.Format(
                        Language.GetLang("LANG_LINK_SELECTED_REVIT_AREA_TO_ROOM_FUNCTION_IN_GALTENIX"), revitElement.Name);
                    this.SelectedObjectType = SelectedObjectTypes.Area;
                    this.RoomLevelAttributeConfiguration = Plugin.GetCurrentAreaAttributeConfiguration(data);
                }

                // Only rooms and spaces get a model filter. For an area, ModelFilter keeps its
                // previous value.
                if (revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Autodesk.Revit.DB.Mechanical.Space)
                {
                    this.ModelFilter = ModelNameAttribute.CheckForModelRestriction(
                        data, 
                        this.RoomAttributeConfiguration);
                    this.OnPropertyChanged("ModelFilterVisibility");
                    this.OnPropertyChanged("ModelFilter");
                }

                this.GetLinkedItemInfo(data, revitElement);

                // Rooms and spaces move from the area tab back to tab 0, and areas always move to
                // tab 2. The list is refreshed here only in the remaining case, where a room or
                // space is selected on tab 0 or 1.
                if ((revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Autodesk.Revit.DB.Mechanical.Space)
                    && this.SelectedTab == 2)
                {
                    this.SelectedTab = 0;
                }
                else if (revitElement is Area)
                {
                    this.SelectedTab = 2;
                }
                else
                {
                    this.RefreshCurrentList(data);
                }

                this.ProgressText = string.Empty;
            }

            // Bound properties that depend on the selection are re-announced. The link command's
            // enabled state is re-evaluated afterwards.
            this.OnPropertyChanged("DialogTitle");
            this.OnPropertyChanged("InProgress");
            this.OnPropertyChanged("IsInAreaLinkMode");
            this.OnPropertyChanged("IsNotInAreaLinkMode");
            this.OnPropertyChanged("AttributeConfigurationName");
            this.OnPropertyChanged("IsRoomTemplatesTabEnabled");

            this.LinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads every room template with the attributes its list columns need plus those the
        /// standard room configuration needs. It then drops templates whose key is already used by
        /// a placed Revit element and preselects the first remaining one. For example, with
        /// templates "T1" and "T2" and placed keys {"T1"}, only T2 is shown, and T2 is selected. It
        /// relies on GetPlacedRevitStandardRooms having run first, as RefreshCurrentList ensures.
        /// </summary>
        protected override void RefreshTemplateList()
        {
            if (this.StandardroomAttributeConfiguration != null)
            {
                var attributeDefinitions =
                    this.RoomTemplateColumnBuilder.GetAttributesForColumnDefinitions(
                        this.TemplateListColumns.ColumnCollection).ToList();
                attributeDefinitions.AddRangeUnique(
                    this.StandardroomAttributeConfiguration.AllGaltenixDbAttributes.ToList());

                var roomTemplateBuilder = new DbItemBuilderFactory(
                    new SqlExecuter(ErrorHandling.Throw),
                    this.Project,
                    DbItemMapperFactory.Instance).Get<RoomTemplate>();

                this.GaltenixTemplates =
                    new ObservableCollection<RoomTemplate>(
                        roomTemplateBuilder.GetItems(attributeDefinitions));

                this.GaltenixTemplates = this.GaltenixTemplates.Where(
                    r =>
                    !this.placedRevitStandardRooms.Contains(
                        Convert.ToString(
                            r.GetValue(this.StandardroomAttributeConfiguration.GaltenixAttributeKeyDefinition))))
                    .ToList();

                if (this.GaltenixTemplates.Count > 0)
                {
                    this.SelectedGaltenixTemplate = this.GaltenixTemplates.First();
                }
            }

            this.OnPropertyChanged("GaltenixTemplates");
        }

        /// <summary>
        /// Looks up the Galtenix item linked to the element and stores it in CurrentLinkedRoom.
        /// Areas resolve to a RoomLevel shown as "Number - Name". Rooms and spaces resolve to an
        /// AbstractRoom shown as "RoomFunctionNumber - Name", for example "3.01 - Office". With no
        /// linked item, the text is empty, which disables the unlink command.
        /// </summary>
        private void GetLinkedItemInfo(IRevitCommandData data, SpatialElement revitElement)
        {
            if (revitElement is Area)
            {
                var item = revitElement.GetLinkedPrisatraItem(data) as RoomLevel;
                this.CurrentLinkInformation = item != null ? string.Format("{0} - {1}", item.Number, item.Name) : string.Empty;
                this.CurrentLinkedRoom = item;
            }
            else
            {
                var item = revitElement.GetLinkedPrisatraItem(data) as AbstractRoom;
                this.CurrentLinkInformation = item != null ? string.Format("{0} - {1}", item.RoomFunctionNumber, item.Name) : string.Empty;
                this.CurrentLinkedRoom = item;
            }

            this.OnPropertyChanged("CurrentLinkInformation");

            this.UnlinkCommand.RaiseCanExecuteChanged();
        }
    }
}
