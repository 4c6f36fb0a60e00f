/*
 * Shows the equipment of one selected Revit room or space by matching the room to a linked unique
 * room or standard room and merging the Revit elements in it with the stored article occurrences.
 * The constructor queues UpdateSelectedRoom through GaltenixRevitPlugin.EnqueueTask, and the
 * window close command removes it again. UpdateSelectedRoom reads the current selection, tracks
 * whether a family document is active, and calls Init when a different spatial element is picked.
 * Init checks the configurations, resolves the linked room in SetCurrentRoom, loads occurrences
 * and Revit equipment, and hands both to MergeEquipmentList. While a row is being linked,
 * DisableListItems and EnableListItems switch IsInLinkMode, which the bulk commands check before
 * they can run.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.ViewModel;
using Element = Autodesk.Revit.DB.Element;

#endregion

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The explicit ISharedListCommandsProvider members at the end only pass through commands
    /// inherited from the base list.
    /// </summary>
    public class RoomEquipmentListViewModel : EquipmentListViewModel<RoomEquipmentViewModel>,
        IListMethodsProvider, ISharedListCommandsProvider
    {
        /// <summary>
        /// Used by PlannedArticleStorage, which builds a new proxy on every read.
        /// </summary>
        private readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;
        /// <summary>
        /// Holds UpdateSelectedRoom so the delegate queued at construction is the one dequeued by
        /// the window close command.
        /// </summary>
        private readonly Action<UIApplication> updater;
        /// <summary>
        /// True while the active document is a family document; the options and bulk commands are
        /// disabled while it is set.
        /// </summary>
        private bool isInFamilyDocumentMode;
        /// <summary>
        /// Changed only through IsInLinkMode, whose setter also refreshes the command states.
        /// </summary>
        private bool isInLinkMode;
        /// <summary>
        /// Created on first read of OnEscButtonPressed.
        /// </summary>
        private DelegateCommand onEscButtonPressed;
        private ViewModelBase selectedListItem;
        /// <summary>
        /// Stays null until SelectedItemFilter is first read, which then restores it from the
        /// registry.
        /// </summary>
        private ItemFilter selectedItemFilter;

        public RoomEquipmentListViewModel(IRevitCommandData data,
            IAttributeConfigurationPersisted articleAttributeConfiguration,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
            IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
            PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory)
            : base(data,
                articleAttributeConfiguration,
                defaultAttributeConfigurationProvider,
                categoryAttributeConfigurationProvider,
                occurrenceAttributeConfigurationRepository)
        {
            this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
            // if the project is closed then close this window (it becomes invalid)

            {
                updater = UpdateSelectedRoom;
                // The window closes when the plugin raises CloseProject. The handler is kept in a
                // local so the close command can unsubscribe this same instance.
                EventHandler loginHandler = (sender, args) => Close();
                GaltenixRevitPlugin.Plugin.CloseProject += loginHandler;
                // On close, the room updater is dequeued, every task queued with this instance as
                // owner is cancelled, and the project handler is detached.
                WindowCloseCommand = new DelegateCommand(o =>
                {
                    GaltenixRevitPlugin.DequeueTask(updater);
                    GaltenixRevitPlugin.CancelAllTasks(this);
                    GaltenixRevitPlugin.Plugin.CloseProject -= loginHandler;
                });

                // These conditions are checked on each CanExecute query, so the IsInLinkMode
                // setter and UpdateSelectedRoom raise CanExecuteChanged whenever either flag
                // changes.
                ToggleOptionsCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
                UpdateAllGaltenixCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
                UpdateAllModelCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
                SyncAllDataCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);

                // Passes this instance as owner, the same value later given to CancelAllTasks on
                // close.
                GaltenixRevitPlugin.EnqueueTask(updater, this); // the first trigger

                // enqueue this command on the revit thread to access revit api methods
                RefreshCommand = new RevitDelegateCommand(obj =>
                {
                    // Runs once with the UIApplication and looks up the stored element id in the
                    // active document. If that element is gone or is not a SpatialElement, the
                    // list is emptied and the id cleared, so the title falls back to the select
                    // prompt. The command is only enabled while a room id is set and no link
                    // operation is active.
                    GaltenixRevitPlugin.EnqueueOneTimeTask(app =>
                    {
                        SpatialElement currentRoom = null;
                        var newData = new RevitIdelingCommandData(app.ActiveUIDocument.Document);
                        if (CurrentRevitRoomId != null)
                            currentRoom =
                                newData.Document.GetElement(new ElementId(CurrentRevitRoomId ?? default(int)))
                                    as SpatialElement;
                        if (currentRoom != null)
                            Init(newData, currentRoom);
                        else
                        {
                            Equipment.Clear();
                            CurrentRevitRoomId = null;
                            OnPropertyChanged("WindowTitle");
                        }
                    }, this, Language.Language.GetLang("LANG_READING"));
                }, o => CurrentRevitRoomId != null && !IsInLinkMode);
            }
            // SelectedItemFilter searches this set, so it must be assigned before the filter is
            // first read.
            ItemFilters = ItemFilter.All;

            // Refreshes command states once the constructor has finished.
            UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
            UpdateAllModelCommand.RaiseCanExecuteChanged();
            SyncAllDataCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Setting an IEquipmentListItem runs its OnItemSelectedCommand with a null parameter. Any
        /// other value, including null, is only stored and announced.
        /// </summary>
        public ViewModelBase Selected
        {
            get { return selectedListItem; }
            set
            {
                selectedListItem = value;
                OnPropertyChanged("Selected");
                var item = selectedListItem as IEquipmentListItem;
                if (item != null)
                    item.OnItemSelectedCommand.Execute(null);
            }
        }

        /// <summary>
        /// After SetCurrentRoom, at most one of CurrentUniqueRoom and CurrentStandardRoom is
        /// non-null, because the standard room is only looked up when no unique room matched.
        /// </summary>
        public Room CurrentUniqueRoom { get; private set; }
        public StandardRoom CurrentStandardRoom { get; private set; }
        /// <summary>
        /// Integer id of the selected Revit room or space. It is null when nothing is loaded, and
        /// it stays set even when the room has no linked record.
        /// </summary>
        public int? CurrentRevitRoomId { get; private set; }

        public override bool ShowFilterInOptions
        {
            get { return true; }
        }

        /// <summary>
        /// The title is chosen in order: no id gives the select prompt, and an id with no linked
        /// record gives the not-linked message. A unique room with a non-empty GeographicalRoomNo
        /// gives the three-value format. Any other unique room gives number and name. Example: a
        /// unique room whose GeographicalRoomNo is "" uses LANG_ROOM_EQUIPMENT_LIST with Number and
        /// Name.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                if (CurrentRevitRoomId == null)
                    return Language.Language.GetLang("LANG_PLEASE_SELECT_ROOM_OR_SPACE");
                if (CurrentUniqueRoom == null && CurrentStandardRoom == null)
                    return Language.Language.GetLang("LANG_SELECTED_ROOM_OR_SPACE_IS_NOT_LINKED_TO_GALTENIX");
                if (CurrentUniqueRoom != null)
                    if (CurrentUniqueRoom.GeographicalRoomNo.Length > 0)
                        return
                            Language.Language
                                .GetLang("LANG_ROOM_EQUIPMENT_LIST2")
                                .FormatWith(CurrentUniqueRoom.Number, CurrentUniqueRoom.GeographicalRoomNo,
                                    CurrentUniqueRoom.Name);
                    else
                        return
                            Language.Language
                                .GetLang("LANG_ROOM_EQUIPMENT_LIST")
                                .FormatWith(CurrentUniqueRoom.Number, CurrentUniqueRoom.Name);

                // Only reached when CurrentUniqueRoom is null and CurrentStandardRoom is set.
                return
                    Language.Language
                        .GetLang("LANG_ROOM_TEMPLATE_EQUIPMENT_LIST")
                        .FormatWith(CurrentStandardRoom.Number, CurrentStandardRoom.Name);
            }
        }

        /// <summary>
        /// Has an effect only in link mode. It re-enables every row and calls FinishLinkOperation
        /// on each room equipment row.
        /// </summary>
        public DelegateCommand OnEscButtonPressed
        {
            get
            {
                return onEscButtonPressed ??
                       (onEscButtonPressed = new DelegateCommand(o =>
                       {
                           if (IsInLinkMode)
                           {
                               EnableListItems();
                               Equipment.OfType<RoomEquipmentViewModel>().ForEach(g => g.FinishLinkOperation());
                           }
                       }));
            }
        }

        /// <summary>
        /// On first read it picks the filter whose Type text equals the value stored in the
        /// registry, or else the Type 0 entry of ItemFilter.All. The result is assigned through the
        /// setter, so the first read also writes the registry and installs the view filter.
        /// </summary>
        public override ItemFilter SelectedItemFilter
        {
            get
            {
                return selectedItemFilter ??
                       (SelectedItemFilter =
                           ItemFilters.FirstOrDefault(
                               x => string.Equals(x.Type.ToString(),
                                   Registry.ReadString(Registry.Key.RoomEquipmentItemFilter)))
                           ??
                           ItemFilter.All.First(x => x.Type == 0));
            }
            // Saves the choice in the registry and replaces the filter of the default collection
            // view over Equipment, which is the view the list binds to.
            set
            {
                selectedItemFilter = value;
                Registry.WriteString(Registry.Key.RoomEquipmentItemFilter, value.Type.ToString());
                var defaultView = CollectionViewSource.GetDefaultView(Equipment);

                // Main rows are hidden when the selected filter does not show them.
                Func<EquipmentViewModel, bool> excludeMainItem = main => !selectedItemFilter.Show(main);
                // A sub row is hidden when any room equipment row that holds it in InnerItems is
                // hidden by the filter, so expanded children disappear together with their parent.
                Func<OccurrenceRowViewModel, bool> excludeSubItem =
                    sub =>
                        Equipment.OfType<RoomEquipmentViewModel>().Any(
                            main => main.InnerItems.Any(x => sub.Equals(x)) && !selectedItemFilter.Show(main));

                // Entries that are neither EquipmentViewModel nor OccurrenceRowViewModel always
                // pass the filter.
                defaultView.Filter =
                    o => !(o is EquipmentViewModel && excludeMainItem((EquipmentViewModel) o)) &&
                         !(o is OccurrenceRowViewModel && excludeSubItem((OccurrenceRowViewModel) o));

                Notify(() => SelectedItemFilter);
            }
        }

        /// <summary>
        /// The setter raises CanExecuteChanged for the five commands whose conditions read this
        /// flag.
        /// </summary>
        protected bool IsInLinkMode
        {
            get { return isInLinkMode; }
            set
            {
                isInLinkMode = value;
                ToggleOptionsCommand.RaiseCanExecuteChanged();
                UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                UpdateAllModelCommand.RaiseCanExecuteChanged();
                SyncAllDataCommand.RaiseCanExecuteChanged();
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Inserts right after insertAfter, or at the end when insertAfter is not in the list,
        /// shifted by relativePosition. Example: insertAfter at index 3 with relativePosition 1
        /// gives index 5. The sum must stay within the list bounds.
        /// </summary>
        public void AddItemToList(ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition = 0)
        {
            var insertPosition = Equipment.Contains(insertAfter) ? Equipment.IndexOf(insertAfter) + 1 : Equipment.Count;
            Equipment.Insert(insertPosition + relativePosition, item);
        }

        /// <summary>
        /// Removes the row only if it is present, so hiding an already hidden row does nothing.
        /// </summary>
        public void HideInnerItem(OccurrenceRowViewModel item)
        {
            if (Equipment.Contains(item))
                Equipment.Remove(item);
        }

        /// <summary>
        /// Clears both linked rooms, then asks the linked-item lookup for a unique Room matching
        /// the Revit element with the unique room configuration. Only if none is found does it try
        /// a StandardRoom with the standard room configuration. Returns whether either lookup
        /// succeeded.
        /// </summary>
        private bool SetCurrentRoom(SpatialElement room)
        {
            CurrentUniqueRoom = null;
            CurrentStandardRoom = null;
            var revitRoom = new RevitSpatialElement(room);

            CurrentUniqueRoom =
                AttributeDefinitionSyncing.GetLinkedDbItemImpFactory<RevitSpatialElement>
                    .GetImplementation<Room>(
                        UniqueRoomAttributeConfiguration,
                        ProjectBase.CurrentInstance.RoomBuilder)
                    .GetLinkedItem(revitRoom);

            if (CurrentUniqueRoom == null)
            {
                CurrentStandardRoom =
                    AttributeDefinitionSyncing.GetLinkedDbItemImpFactory<RevitSpatialElement>
                        .GetImplementation<StandardRoom>(
                            StandardRoomAttributeConfiguration,
                            ProjectBase.CurrentInstance.StandardRoomBuilder)
                        .GetLinkedItem(revitRoom);
            }
            OnPropertyChanged("WindowTitle");
            return CurrentUniqueRoom != null || CurrentStandardRoom != null;
        }

        /// <summary>
        /// Reloads the whole list for one spatial element; the Revit element is required and a null
        /// argument throws.
        /// </summary>
        public void Init(IRevitCommandData data, SpatialElement room)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (room == null) throw new ArgumentNullException("room");

            // The id and list are cleared first, so an abort on a family document leaves an empty
            // list titled with the select prompt.
            CurrentRevitRoomId = null;
            Equipment.Clear(); // remove the old entries from list

            if (data.Document.IsFamilyDocument)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_ABORT"),
                    Language.Language.GetLang("LANG_THIS_COMMAND_IS_NOT_VALID_IN_A_FAMILY_DOCUMENT"));
                
                return;
            }

            // set attributes and configuration from the current selected element
            CurrentRevitRoomId = room.Id.IntegerValue;
            CurrentUniqueRoom = null;
            CurrentStandardRoom = null;
            OnPropertyChanged("WindowTitle");

            // Chooses the space or room configurations; the shown implementation always returns
            // true.
            if (!SetRoomConfigurations(data, room))
                return;

            // if the configuration was not set up correctly then do nothing
            if (UniqueRoomAttributeConfiguration == null || StandardRoomAttributeConfiguration == null)
            {
                return;
            }
            if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"),
                    Language.Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_ROOMS_DOES_NOT_EXIST_VARIABLE")
                        .FormatWith(UniqueRoomAttributeConfiguration.Name));
                return;
            }
            if (StandardRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INVALID_ROOM_TEMPLATE_CONFIGURATION"),
                    Language.Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_TEMPLATES_DOES_NOT_EXIST")
                        .FormatWith(StandardRoomAttributeConfiguration.Name));
                return;
            }
            if (ArticleAttributeConfiguration == null)
            {
                MessageBox.Show(Language.Language.GetLang("LANG_INVALID_ARTICLE_CONFIGURATION_IS_SELECTED"),
                    Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (InstanceAttributeConfiguration == null)
            {
                MessageBox.Show(Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"),
                    Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                // if the article id attribute is not even defined, reset the parameter to an empty array
                // so that no parameter fill data is created
                ArticleAttributeConfiguration.CreateTypeSharedParameters(null, room.Document);
            }

            // The element has no linked room or room template, so loading stops with an empty
            // list.
            if (!SetCurrentRoom(room))
            {
                ProgressText = string.Empty;
                return;
            }


            // Only GaltenixItem and ExternalElement are used later, as arguments to
            // MergeEquipmentList.
            var payload = new LinkedItemBase<RevitSpatialElement, AbstractRoom>
            {
                GaltenixItem = CurrentUniqueRoom ?? (AbstractRoom) CurrentStandardRoom,
                ExternalElement = new RevitSpatialElement(room),
                State = LinkedItemStates.Unprocessed
            };

            ProgressText = Language.Language.GetLang("LANG_READING");
            // Combines the two hide options as flags. Both true gives HideNotToBeModeled |
            // HideSubFFE, and both false gives None.
            var filter = (HideNotToBeModeled
                ? LoadOccurrencesFilter.HideNotToBeModeled
                : LoadOccurrencesFilter.None)
                         |
                         (HideSubFFE
                             ? LoadOccurrencesFilter.HideSubFFE
                             : LoadOccurrencesFilter.None);

            IEnumerable<RoomArticleOccurrence> dbOccurrences;
            // Only the standard room branch uses this configuration.
            var attributeConfiguration = GetConfigurationToUse(data);
            if (CurrentUniqueRoom != null)
            {
                // For a unique room, loads the builder's default definitions plus every database
                // attribute of every loaded configuration, with AddUnique keeping each definition
                // once.
                var dbAttributes =
                    new List<DbAttributeDefinition>(ProjectBase.CurrentInstance.RoomArticleOccurrenceBuilder.
                        GetDefaultAttributeDefinitions());
                Repository.LoadAttributeConfigurations().ForEach(config =>
                    config.AllGaltenixDbAttributes.ForEach(dbAttribute => dbAttributes.AddUnique(dbAttribute)));

                // this builder can be used on standard rooms too
                dbOccurrences = ProjectBase.CurrentInstance.RoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(
                    CurrentUniqueRoom,
                    filter,
                    dbAttributes);
            }
            else
            {
                // For a standard room, each configured attribute is matched by StringId to the
                // builder's own definitions. Attributes without a match are dropped, and Union
                // adds the defaults without repeating equal entries.
                var builder = ProjectBase.CurrentInstance.StandardRoomArticleOccurrenceBuilder;
                var stdRoomOcrnAttbs = builder.GetAllAttributeDefinitions().ToList();
                var dbAttributes =
                    attributeConfiguration.AllGaltenixDbAttributes
                        .Select(attb => stdRoomOcrnAttbs.FirstOrDefault(stdRoomOcrnAttb => attb.StringId == stdRoomOcrnAttb.StringId))
                        .IgnoreNulls()
                        .Union(builder.GetDefaultAttributeDefinitions())
                        .ToList();

                dbOccurrences = builder.GetRoomArticleOccurrences(
                    CurrentStandardRoom,
                    filter,
                    dbAttributes
                    );
            }
            // reorganize the grid and fill in the missing galtenix items
            var revitEquipment = GetRevitEquipment(room, data);
            // A null result is treated as an unenclosed room, while an empty sequence means the
            // room simply contains no equipment.
            if (revitEquipment == null)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_UNENCLOSED_ROOM_TITLE"),
                    Language.Language.GetLang("LANG_UNENCLOSED_ROOM_INSTRUCTION"));
                ProgressText = string.Empty;
                return;
            }

            // With nothing on either side there is nothing to merge, so the list stays empty.
            if (!revitEquipment.Any() && !dbOccurrences.Any())
            {
                ProgressText = string.Empty;
                return;
            }

            var articles = GetGaltenixArticles(revitEquipment, dbOccurrences);

            MergeEquipmentList(data, revitEquipment, dbOccurrences, articles, payload.GaltenixItem,
                payload.ExternalElement.RevitElement);


            // Command states depend on the list contents, so they are refreshed after the merge.
            UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
            UpdateAllModelCommand.RaiseCanExecuteChanged();
            SyncAllDataCommand.RaiseCanExecuteChanged();
            ProgressText = string.Empty;
            RefreshCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs for each queued trigger. Family document mode changes only on a transition:
        /// entering it clears the list once, and leaving it only re-enables the commands.
        /// </summary>
        public void UpdateSelectedRoom(UIApplication app)
        {
            // can be triggered by a differend document than the window currently is connected to
            if (app.ActiveUIDocument == null)
                return;

            if (!isInFamilyDocumentMode && app.ActiveUIDocument.Document.IsFamilyDocument)
            {
                Equipment.Clear(); // remove the old entries from list
                CurrentRevitRoomId = null;
                OnPropertyChanged("WindowTitle");
                isInFamilyDocumentMode = true;
                SyncAllDataCommand.RaiseCanExecuteChanged();
                UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                UpdateAllModelCommand.RaiseCanExecuteChanged();
                ToggleOptionsCommand.RaiseCanExecuteChanged();
            }
            else if (isInFamilyDocumentMode && !app.ActiveUIDocument.Document.IsFamilyDocument)
            {
                isInFamilyDocumentMode = false;
                SyncAllDataCommand.RaiseCanExecuteChanged();
                UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                UpdateAllModelCommand.RaiseCanExecuteChanged();
                ToggleOptionsCommand.RaiseCanExecuteChanged();
            }

            // check if it is a valid deselect operation (no room has been selected)
            var room = RevitUtils.GetSelectedObjects(app.ActiveUIDocument).OfType<SpatialElement>().FirstOrDefault();
            // With no spatial element selected, the current list is kept. Re-selecting the same
            // room does not reload; only a different element id calls Init.
            if (room != null && room.Id.IntegerValue != CurrentRevitRoomId)
                Init(new RevitIdelingCommandData(app.ActiveUIDocument.Document), room);
        }

        /// <summary>
        /// Revit Space elements use the space configurations, and every other spatial element uses
        /// the room configurations. Both properties are announced before returning.
        /// </summary>
        private bool SetRoomConfigurations(IRevitCommandData data,SpatialElement room)
        {
            if (room is Space)
            {
                UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                StandardRoomAttributeConfiguration =
                GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
            }
            else
            {
                UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                StandardRoomAttributeConfiguration = 
                    GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
            }

            OnPropertyChanged("UniqueRoomAttributeConfiguration");
            OnPropertyChanged("StandardRoomAttributeConfiguration");
            // use those sets
            return true;
        }

        /// <summary>
        /// Clears the selection and materializes the candidates once, because they are enumerated
        /// twice. Linking is enabled on the candidates, every other item is disabled, and link mode
        /// starts.
        /// </summary>
        protected void DisableListItems(IEnumerable<OccurrenceRowMatchedViewModel> toBeDisabledItems)
        {
            Selected = null;
            IEnumerable<OccurrenceRowMatchedViewModel> listOfItems = toBeDisabledItems as IList<OccurrenceRowMatchedViewModel> ??
                                                                     toBeDisabledItems.ToList();

            listOfItems.ForEach(i => i.EnableLinking());

            Equipment.OfType<IEquipmentListItem>().Except(listOfItems).ForEach(i => i.IsEnabled = false);
            IsInLinkMode = true;
        }

        /// <summary>
        /// Re-enables every item and leaves link mode, which also refreshes the gated commands.
        /// </summary>
        protected void EnableListItems()
        {
            Equipment.OfType<IEquipmentListItem>().ForEach(i => i.IsEnabled = true);
            IsInLinkMode = false;
        }

        /// <summary>
        /// Expects a RoomEquipmentViewModel; any other type makes the cast throw. Its inner rows
        /// are separate entries in the flat Equipment list, so an expanded row removes them before
        /// itself.
        /// </summary>
        public override void RemoveItemFromEquipmentList(ViewModelBase item)
        {
            var obj = (RoomEquipmentViewModel) item; // cast to the real type
            if (obj.IsExpanded)
                obj.InnerItems.ForEach(HideInnerItem);
            Equipment.Remove(item);
        }

        /// <summary>
        /// Builds a new proxy on each read from the current article configuration and the
        /// responsibility list stored in the registry.
        /// </summary>
        protected override PlannedArticleStorageProxy PlannedArticleStorage
        {
            get
            {
                var dbAttributes = ArticleAttributeConfiguration.AllGaltenixDbAttributes;
                var responsibleList = Registry.ReadStringArray(RegKeyArticleResponsibility);
                return plannedArticleStorageProxyFactory.Create(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition,
                    dbAttributes, responsibleList);
            }
        }

        /// <summary>
        /// Builds the row factory used by GetMergedEquipmentImpl. Each row is wired so that
        /// starting a link disables the other rows and finishing re-enables them. A row left with
        /// no inner items removes itself, and any update refreshes the context menu.
        /// </summary>
        protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment,
            IEnumerable<RoomArticleOccurrence> occurrences, IEnumerable<IAmPlannedArticleInAddOn> articles,
            AbstractRoom room, SpatialElement revitRoom)
        {
            var modelRoomRead = RoomRead.Preserve(revitRoom);
            var modelProxy = ModelProxy.Create(data, LookForFamiliesInLinkedModels);
            var typeInfoProvider = new TypeInfoProvider(modelProxy, ArticleAttributeConfiguration);

            var impl = new GetMergedEquipmentImpl(()
                => new RoomEquipmentViewModel(this, room, modelRoomRead, typeInfoProvider.GetKeyValue,
                    typeInfoProvider.GetPreviewImage)
                {
                    OnLinkOperationInitialized = DisableListItems,
                    OnLinkOperationCompleted = EnableListItems,
                    OnNoMoreInnerItems = row =>
                    {
                        RemoveItemFromEquipmentList(row);
                    },
                    Updated = row =>
                    {
                        RefreshContextMenu();
                    }
                }, ArticleAttributeConfiguration, RegKeyArticleResponsibility, typeInfoProvider);

            var results = impl.GetMergedEquipment(data, revitEquipment, occurrences, articles);
            // New rows are added without duplicates, sorted by LinkSortStatus and then by
            // GaltenixArticleLable.
            Equipment.AddRangeUnique(results.OfType<RoomEquipmentViewModel>().OrderBy(e => e.LinkSortStatus).ThenBy(e => e.GaltenixArticleLable));

            // hide all elements that are not fulfilled yet
            Equipment.OfType<RoomEquipmentViewModel>().Where(e => e.ModelCountTotal != e.ModelCountCurrentModel)
                .ForEach(e => e.IsToogleButtonEnabled = false);
        }

        DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand
        {
            get { return SelectEquipmentCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand
        {
            get { return OpenEquipmentListInGaltenixCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand
        {
            get { return DeleteFromGaltenixCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand
        {
            get { return AddToGaltenixCommand; }
        }
    }
}
