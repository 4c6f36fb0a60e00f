/*
 * Shows the equipment for the room or space selected in Revit, merging elements placed in the
 * model with planned occurrences read from the database. The constructor puts UpdateSelectedRoom
 * in the plugin's task queue. When it sees a newly selected SpatialElement it calls Init, which
 * resolves the room configurations, finds the linked unique room or room template, loads both
 * sides and fills Equipment through MergeEquipmentList. Two flags gate the shared bulk commands
 * through conditions added in the constructor: link mode, entered while a row is being linked, and
 * family-document mode, tracked from the active document. Whatever changes either flag raises
 * CanExecuteChanged on those commands. WindowCloseCommand removes the queued task and the
 * CloseProject handler.
 */
using Autodesk.Revit.UI;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrence;
using Integration.Concepts.Configurations;
using Desktop.Common.Files;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Attribute = System.Attribute;
using Classification = Domain.Classification;
using ICommand = System.Windows.Input.ICommand;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using ViewModelBase = Frontend.WPF.ViewModel.ViewModelBase;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;
    public class RoomEquipmentListViewModel : EquipmentListViewModel<RoomEquipmentViewModel>, IListMethodsProvider, ISharedListCommandsProvider
    {
        /// <summary>
        /// The one delegate instance that the constructor enqueues and WindowCloseCommand dequeues.
        /// </summary>
        private readonly Action<UIApplication> updater;
        private readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;
        /// <summary>
        /// Builds occurrence storage for a configuration and load filter. Init uses it for the
        /// initial database read, and every row built in MergeEquipmentList receives its own
        /// instance.
        /// </summary>
        private readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider;
        private readonly Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel;
        private readonly IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrenceItemPropertyMapper;
        /// <summary>
        /// Called once for every row created in MergeEquipmentList, so each row gets its own
        /// matcher over the current instance configuration.
        /// </summary>
        private readonly Func<IAttributeConfiguration, ICanGetMergedCondigurationForCategory, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher;

        /// <summary>
        /// Most dependencies go straight to the base list view model. This class keeps only the
        /// ones it uses itself, for building rows and article storage.
        /// </summary>
        public RoomEquipmentListViewModel(
            IRevitCommandData data,
            IAttributeConfigurationExtended articleAttributeConfiguration,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
            IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
            PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider,
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel,
            Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer,
            IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory,
            IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrenceItemPropertyMapper,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
            Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
            IAttributeConfigurationGrouper attributeConfigurationGrouper,
            Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
            IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
            IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
            IInjectionFactory<IDocumentCategoryCache> categoryCache,
            Func<IAttributeConfiguration, ICanGetMergedCondigurationForCategory, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher
            ) :

            base(
                data,
                articleAttributeConfiguration,
                defaultAttributeConfigurationProvider,
                categoryAttributeConfigurationProvider,
                occurrenceAttributeConfigurationRepository,
                getOccurrenceServiceProvider,
                getOccurrenceServiceProviderInModel,
                getOccurrenceSyncer,
                classificationEntryColumnBuilderFactory,
                articleColumnBuilderFactory,
                externalOnlyColumnBuilderFactory,
                configEditorViewModelFactory,
                categorySelectionRegistryPersister,
                attributeConfigurationFactory,
                attributeConfigurationGrouper,
                filePersisterServiceFactory,
                mergedConfigProvider,
                categoryConfigurationGroupFactory,
                categoryCache,
                buildOccurrenceMatcher
                )
        {
            this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.getOccurrenceServiceProviderInModel = getOccurrenceServiceProviderInModel;
            this.aggregateOccurrenceItemPropertyMapper = aggregateOccurrenceItemPropertyMapper;
            this.buildOccurrenceMatcher = buildOccurrenceMatcher;

            // Method-group conversion, stored so the enqueue and dequeue calls below pass the same
            // object.
            updater = UpdateSelectedRoom;
            // Only WindowCloseCommand unsubscribes this handler.
            GaltenixRevitPlugin.Plugin.CloseProject += OnProjectClosed;
            WindowCloseCommand = new DelegateCommand(
                o =>
                {
                    // Stops room tracking and cancels any one-time tasks owned by this instance,
                    // such as a queued refresh, so none of them runs after the window is gone.
                    GaltenixRevitPlugin.DequeueTask(updater);
                    GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                    GaltenixRevitPlugin.Plugin.CloseProject -= OnProjectClosed;
                });

            // These conditions are checked only when CanExecuteChanged is raised. That is why the
            // IsInLinkMode setter and UpdateSelectedRoom raise it whenever either flag changes.
            ToggleOptionsCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
            UpdateAllGaltenixCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
            UpdateAllModelCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
            SyncAllDataCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);

            // From here on, UpdateSelectedRoom runs through the plugin queue with the current
            // UIApplication.
            GaltenixRevitPlugin.EnqueueTask(updater, this);

            // Refresh re-reads the tracked room by its stored id in a one-time task. It is enabled
            // only while a room is tracked and no link operation is in progress.
            RefreshCommand = new RevitDelegateCommand(
                obj =>
                {
                    GaltenixRevitPlugin.EnqueueOneTimeTask(
                        o =>
                        {
                            SpatialElement room = null;
                            // Wraps the document that is active when the task runs, not the one
                            // passed to the constructor.
                            var commandData = new RevitIdlingCommandData(o.ActiveUIDocument.Document);
                            if (CurrentRevitRoomId.HasValue)
                            {
                                // The `as` cast gives null when the element is gone or is not a
                                // SpatialElement, and the else branch below handles that.
                                room = commandData.Document.GetElement(new ElementId(CurrentRevitRoomId.Value)) as SpatialElement;
                            }

                            if (room != null)
                            {
                                // Init clears the list itself and rebuilds it from scratch.
                                Init(commandData, room);
                            }
                            else
                            {
                                // The stored room no longer resolves, so the view falls back to
                                // the "please select" state.
                                Equipment.Clear();
                                CurrentRevitRoomId = null;
                                OnPropertyChanged("WindowTitle");
                            }
                        },
                        this, Language.GetLang("LANG_READING"), false);
                }
                , o => CurrentRevitRoomId.HasValue && !IsInLinkMode
                );

            ItemFilters = ItemFilter.All;

            // Evaluates the conditions added above once the constructor has set everything up.
            UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
            UpdateAllModelCommand.RaiseCanExecuteChanged();
            SyncAllDataCommand.RaiseCanExecuteChanged();
        }

        private ViewModelBase selectedListItem;

        /// <summary>
        /// Setting a row that implements IEquipmentListItem runs its selection command. Null or any
        /// other view model is only stored and announced.
        /// </summary>
        public ViewModelBase Selected
        {
            get
            {
                return selectedListItem;
            }
            set
            {
                selectedListItem = value;
                OnPropertyChanged("Selected");

                var item = selectedListItem as IEquipmentListItem;

                if (item != null)
                {
                    item.OnItemSelectedCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Set by SetCurrentRoom. When a unique room is found, CurrentStandardRoom stays null.
        /// </summary>
        public Room CurrentUniqueRoom { get; private set; }

        public RoomTemplate CurrentStandardRoom { get; private set; }

        /// <summary>
        /// Revit element id of the tracked room or space. Null means nothing is tracked.
        /// UpdateSelectedRoom compares against it so that re-selecting the same element does not
        /// reload.
        /// </summary>
        public int? CurrentRevitRoomId { get; private set; }

        public override bool ShowFilterInOptions
        {
            get { return true; }
        }

        /// <summary>
        /// Picks one of four texts: no room tracked; a room tracked but not linked; a unique room;
        /// a room template. The unique room wins when both are set.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                string title;

                if (!CurrentRevitRoomId.HasValue)
                {
                    title = Language.GetLang("LANG_PLEASE_SELECT_ROOM_OR_SPACE");
                }
                else if (CurrentUniqueRoom == null && CurrentStandardRoom == null)
                {
                    title = Language.GetLang("LANG_SELECTED_ROOM_OR_SPACE_IS_NOT_LINKED_TO_GALTENIX");
                }
                else if (CurrentUniqueRoom != null)
                {
                    var uniqueRoom = CurrentUniqueRoom;
                    var lang = Language.GetLang("LANG_EQUIPMENT_IN_ROOM");
                    // For function number "1.2", number "104" and name "Lab" the title is "<text>:
                    // 1.2 / 104 - Lab". With an empty number it becomes "<text>: 1.2 - Lab ",
                    // ending in a space.
                    title = !string.IsNullOrEmpty(uniqueRoom.Number)
                                               ? "{0}: {1} / {2} - {3}".FormatWith(lang, CurrentUniqueRoom.RoomFunctionNumber, uniqueRoom.Number, uniqueRoom.Name)
                                               : "{0}: {1} - {2} ".FormatWith(lang, CurrentUniqueRoom.RoomFunctionNumber, uniqueRoom.Name);
                }
                else
                {
                    // The language text itself holds the placeholders for the template's function
                    // number and name.
                    title = Language.GetLang("LANG_ROOM_TEMPLATE_EQUIPMENT_LIST").FormatWith(CurrentStandardRoom.RoomFunctionNumber, CurrentStandardRoom.Name);
                }

                return title;
            }
        }

        private DelegateCommand onEscButtonPressed;

        /// <summary>
        /// Created on first access. Escape acts only in link mode: it re-enables every row and asks
        /// each room row to finish its pending link operation.
        /// </summary>
        public DelegateCommand OnEscButtonPressed
        {
            get
            {
                return onEscButtonPressed ?? (onEscButtonPressed = new DelegateCommand(o =>
                {
                    if(IsInLinkMode)
                    {
                        EnableListItems();
                        Equipment.OfType<RoomEquipmentViewModel>().ForEach(g => g.FinishLinkOperation());
                    }
                }));
            }
        }


        public override ItemFilter SelectedItemFilter
        {
            get
            {
                // The first read restores the filter whose Type name matches the value saved in
                // the registry, or falls back to the All-type filter. It assigns through the
                // setter, so the view filter is installed and the value is written back.
                return selectedItemFilter ?? (SelectedItemFilter = ItemFilters.FirstOrDefault(x => string.Equals(x.Type.ToString(), Registry.ReadString(Registry.Key.RoomEquipmentItemFilter))) ?? ItemFilter.All.First(x => x.Type == ItemFilter.Types.All));
            }
            set
            {
                // The field is assigned first because the filter lambdas below read
                // selectedItemFilter each time they run.
                selectedItemFilter = value;
                Registry.WriteString(Registry.Key.RoomEquipmentItemFilter, value.Type.ToString());
                // Filters the default collection view of Equipment, so the list bound to it
                // changes without Equipment being modified.
                var cv = System.Windows.Data.CollectionViewSource.GetDefaultView(Equipment);
                Func<EquipmentViewModel, bool> excludeMainItem = main => !selectedItemFilter.Show(main);
                // A sub row is hidden when some room row lists it in InnerItems and the current
                // filter hides that room row. Each check scans all room rows.
                Func<OccurrenceRowViewModel, bool> excludeSubItem = sub => Equipment.OfType<RoomEquipmentViewModel>().Any(main => main.InnerItems.Any(x => sub.Equals(x)) && !selectedItemFilter.Show(main));
                // Items that are neither main rows nor occurrence rows always pass.
                cv.Filter = o => !(o is EquipmentViewModel && excludeMainItem((EquipmentViewModel) o)) && !(o is OccurrenceRowViewModel && excludeSubItem((OccurrenceRowViewModel) o));
                
                Notify(() => SelectedItemFilter);
            }
        }

        private bool isInLinkMode;

        /// <summary>
        /// The setter raises CanExecuteChanged on every command whose condition reads this flag,
        /// including RefreshCommand.
        /// </summary>
        protected bool IsInLinkMode
        {
            get
            {
                return isInLinkMode;
            }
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
        /// Changed only in UpdateSelectedRoom, and only when the active document's family status
        /// differs from it.
        /// </summary>
        private bool isInFamilyDocumentMode;
        private ItemFilter selectedItemFilter;

        /// <summary>
        /// Inserts right after insertAfter, or at the end when insertAfter is not in the list, then
        /// shifts by relativePosition. Example: insertAfter at index 3 with relativePosition 2
        /// gives index 6. The final index must stay between 0 and Count, or Insert throws.
        /// </summary>
        public void AddItemToList(ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition = 0)
        {
            int insertIndex = Equipment.Contains(insertAfter) ? Equipment.IndexOf(insertAfter) + 1 : Equipment.Count;
            Equipment.Insert(insertIndex + relativePosition, item);
        }

        /// <summary>
        /// Does nothing when the row is not currently shown.
        /// </summary>
        public void HideInnerItem(OccurrenceRowViewModel item)
        {
            if (Equipment.Contains(item))
            {
                Equipment.Remove(item);
            }
        }

        /// <summary>
        /// Looks up the database room linked to the element through the unique room configuration
        /// first. Only when none is found does it try a room template. Returns true when either is
        /// found.
        /// </summary>
        private bool SetCurrentRoom(SpatialElement room)
        {
            CurrentUniqueRoom = null;
            CurrentStandardRoom = null;

            var convertedRoom = new RevitSpatialElement(room);
            CurrentUniqueRoom = new GetLinkedDbItem<RevitSpatialElement, Room>(UniqueRoomAttributeConfiguration, ProjectBase.CurrentInstance.RoomBuilder).GetLinkedItem(convertedRoom);

            if (CurrentUniqueRoom == null)
            {
                // The template mapper is built on every call, over a new SqlExecuter that reports
                // errors to the event log.
                CurrentStandardRoom = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(StandardRoomAttributeConfiguration, new DbItemMapperBuilderFactory(new SqlExecuter(ErrorHandling.EventLog), ProjectBase.CurrentInstance).Get<RoomTemplate>()).GetLinkedItem(convertedRoom);
            }

            OnPropertyChanged("WindowTitle");
            return CurrentUniqueRoom != null || CurrentStandardRoom != null;
        }

        /// <summary>
        /// Resets the list and the tracked id, then checks the document, configurations and links
        /// in order. Every failed check returns early and leaves an empty list.
        /// </summary>
        public void Init(IRevitCommandData data, SpatialElement room)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (room == null) throw new ArgumentNullException("room");

            CurrentRevitRoomId = null;
            Equipment.Clear();

            // The list is cleared before this check, so a family document ends up with an empty
            // list and no tracked room.
            if (data.Document.IsFamilyDocument)
            {
                TaskDialog.Show(Language.GetLang("LANG_ABORT"), Language.GetLang("LANG_THIS_COMMAND_IS_NOT_VALID_IN_A_FAMILY_DOCUMENT"));
                return;
            }

            // The id is stored before the later checks. If one of them stops early, the title
            // still shows the "not linked" text instead of "please select".
            CurrentRevitRoomId = room.Id.IntegerValue;
            CurrentUniqueRoom = null;
            CurrentStandardRoom = null;
            OnPropertyChanged("WindowTitle");

            // Fills in any missing room configurations, choosing the Space variants when the
            // element is a Space.
            if (!SetRoomConfigurations(data, room))
            {
                return;
            }

            // Either configuration can still be null here when the plugin returned none, and then
            // loading stops without a message.
            if (UniqueRoomAttributeConfiguration == null || StandardRoomAttributeConfiguration == null)
            {
                return;
            }

            if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"), Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_ROOMS_DOES_NOT_EXIST_VARIABLE").FormatWith(UniqueRoomAttributeConfiguration.Name));
                return;
            }

            if (StandardRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_TEMPLATE_CONFIGURATION"), Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_TEMPLATES_DOES_NOT_EXIST").FormatWith(StandardRoomAttributeConfiguration.Name));
                return;
            }

            if (ArticleAttributeConfiguration == null)
            {
                MessageBox.Show(Language.GetLang("LANG_INVALID_ARTICLE_CONFIGURATION_IS_SELECTED"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            var instanceConfiguration = InstanceAttributeConfiguration;

            if (instanceConfiguration == null)
            {
                MessageBox.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            var equipmentConfiguration = ArticleAttributeConfiguration;

            if (equipmentConfiguration.ExternalAttributeKeyDefinition == null)
            {
                // Creates the type shared parameters in the room's document when the article
                // configuration has no external key definition.
                equipmentConfiguration.CreateTypeSharedParameters(null, room.Document);
            }

            // SetCurrentRoom has already refreshed the title to the "not linked" text.
            if (!SetCurrentRoom(room))
            {
                ProgressText = string.Empty;
                return;
            }

            var galtenixRoom = CurrentUniqueRoom ?? (AbstractRoom) CurrentStandardRoom;

            var linkedElement = new LinkedItemBase<RevitSpatialElement, AbstractRoom>
            {
                GaltenixItem = galtenixRoom,
                ExternalElement = new RevitSpatialElement(room),
                State = LinkedItemStates.Linked
            };

            // Combines the two hide options into one flag set. Example: HideNotToBeModeled on and
            // HideSubFFE off gives NoneToBeModeled | None, which equals NoneToBeModeled.
            var loadFilter = (HideNotToBeModeled ? LoadOccurrencesFilter.NoneToBeModeled : LoadOccurrencesFilter.None) |
                             (HideSubFFE ? LoadOccurrencesFilter.HideSubFFE : LoadOccurrencesFilter.None);

            ProgressText = Language.GetLang("LANG_READING");

            var configuration = GetConfigurationToUse(data);

            var plannedOccurrenceStorage = getOccurrenceServiceProvider(configuration, loadFilter);

            // ToList makes the query run once, so the emptiness check and the merge below share
            // one result.
            var plannedOccurrences = plannedOccurrenceStorage.FetchFromDb(CurrentUniqueRoom ?? (AbstractRoom) CurrentStandardRoom).ToList();

            var revitEquipment = GetRevitEquipment(room, data);

            // Null here means the room is unenclosed. An empty but non-null result is valid and
            // continues.
            if (revitEquipment == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNENCLOSED_ROOM_TITLE"), Language.GetLang("LANG_UNENCLOSED_ROOM_INSTRUCTION"));
                ProgressText = string.Empty;
                return;
            }

            // Nothing exists in either the model or the database, so there is nothing to merge.
            if (!revitEquipment.Any() && !plannedOccurrences.Any())
            {
                ProgressText = string.Empty;
                return;
            }

            var articles = GetGaltenixArticles(revitEquipment, plannedOccurrences);

            MergeEquipmentList(data, revitEquipment, plannedOccurrences, articles, linkedElement.GaltenixItem, linkedElement.ExternalElement.RevitElement);

            // The row set has changed, so the commands' conditions are checked again.
            UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
            UpdateAllModelCommand.RaiseCanExecuteChanged();
            SyncAllDataCommand.RaiseCanExecuteChanged();

            ProgressText = string.Empty;
            RefreshCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs from the plugin task queue. It updates the family-document flag only when the
        /// document's status has changed, then reloads when a different room or space is selected.
        /// </summary>
        public void UpdateSelectedRoom(UIApplication app)
        {
            if (app.ActiveUIDocument == null)
            {
                return;
            }

            // Entering a family document drops the list and the tracked room, then refreshes the
            // gated commands.
            if (!isInFamilyDocumentMode && app.ActiveUIDocument.Document.IsFamilyDocument)
            {
                Equipment.Clear();
                CurrentRevitRoomId = null;
                OnPropertyChanged("WindowTitle");
                isInFamilyDocumentMode = true;
                SyncAllDataCommand.RaiseCanExecuteChanged();
                UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                UpdateAllModelCommand.RaiseCanExecuteChanged();
                ToggleOptionsCommand.RaiseCanExecuteChanged();
            }
            else if(isInFamilyDocumentMode && !app.ActiveUIDocument.Document.IsFamilyDocument)
            {
                isInFamilyDocumentMode = false;
                SyncAllDataCommand.RaiseCanExecuteChanged();
                UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                UpdateAllModelCommand.RaiseCanExecuteChanged();
                ToggleOptionsCommand.RaiseCanExecuteChanged();
            }

            // Only the first selected SpatialElement counts. When nothing suitable is selected,
            // the current list stays as it is.
            var room = app.ActiveUIDocument.GetSelectedObjects().OfType<SpatialElement>().FirstOrDefault();

            // A null CurrentRevitRoomId never equals the id, so any selected room loads when none
            // is tracked.
            if (room != null && room.Id.IntegerValue != CurrentRevitRoomId)
            {
                Init(new RevitIdlingCommandData(app.ActiveUIDocument.Document), room);
            }
        }

        /// <summary>
        /// Fills only configurations that are still null. Once set, they are kept for later
        /// selections, whatever kind of element is selected next.
        /// </summary>
        private bool SetRoomConfigurations(IRevitCommandData data, SpatialElement room)
        {
            if (UniqueRoomAttributeConfiguration == null)
            {
                UniqueRoomAttributeConfiguration = room is Space ? GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data) : GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                OnPropertyChanged("UniqueRoomAttributeConfiguration");
            }

            if (StandardRoomAttributeConfiguration == null)
            {
                StandardRoomAttributeConfiguration = room is Space ? GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data) : GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                OnPropertyChanged("StandardRoomAttributeConfiguration");
            }

            return true;
        }

        /// <summary>
        /// Clears the selection, lets the candidate rows accept a link, disables every other row
        /// and enters link mode.
        /// </summary>
        protected void DisableListItems(IEnumerable<OccurrenceRowMatchedViewModel> toBeDisabledItems)
        {
            Selected = null;
            // The sequence is materialized once, because it is enumerated both by ForEach and by
            // Except.
            var matches = toBeDisabledItems as IList<OccurrenceRowMatchedViewModel> ?? toBeDisabledItems.ToList();
            matches.ForEach(i => i.EnableLinking());
            Equipment.OfType<IEquipmentListItem>().Except(matches).ForEach(i => i.IsEnabled = false);
            IsInLinkMode = true;
        }

        /// <summary>
        /// Rows call this when a link operation completes, and Escape calls it too. It re-enables
        /// every row and leaves link mode.
        /// </summary>
        protected void EnableListItems()
        {
            Equipment.OfType<IEquipmentListItem>().ForEach(i => i.IsEnabled = true);

            IsInLinkMode = false;
        }

        /// <summary>
        /// Expects a RoomEquipmentViewModel, since the cast throws for anything else. An expanded
        /// row first removes its inner rows from the flat list.
        /// </summary>
        public override void RemoveItemFromEquipmentList(ViewModelBase item)
        {
            var roomEquipmentItem = (RoomEquipmentViewModel)item;

            if (roomEquipmentItem.IsExpanded)
            {
                roomEquipmentItem.InnerItems.ForEach(HideInnerItem);
            }

            Equipment.Remove(item);
        }

        /// <summary>
        /// Each read creates a new storage proxy, using the article responsibilities currently
        /// saved in the registry.
        /// </summary>
        protected override StorageArticle PlannedArticleStorage
        {
            get
            {
                var attributeDefinitions = ArticleAttributeConfiguration.AllGaltenixDbAttributes;
                var responsibilities = Registry.ReadStringArray(RegKeyArticleResponsibility);

                return plannedArticleStorageProxyFactory.Create(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition, attributeDefinitions, responsibilities);
            }
        }

        protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment,
            IEnumerable<IAmPlannedOccurrence> occurrences, IEnumerable<Article> articles,
            AbstractRoom room, SpatialElement revitRoom)
        {
            RoomRead modelRoomRead = RoomRead.Preserve(revitRoom);
            // modelProxy and typeInfoProvider are created once per merge, and every row built by
            // the factory below shares them.
            ModelProxy modelProxy = ModelProxy.Create(data, LookForFamiliesInLinkedModels);

            TypeInfoProvider typeInfoProvider = new TypeInfoProvider(modelProxy, ArticleAttributeConfiguration);

            // MergeEquipment calls this factory to create room rows. Each row gets a new matcher
            // and new storage objects built from the current InstanceAttributeConfiguration.
            var theBuilder = new MergeEquipment(
                 ()=>{
                    ICanMatchOccurrences<RevitInstance> occurrenceMatcher =
                        buildOccurrenceMatcher(InstanceAttributeConfiguration, BuildMergedConfigurationSelector(data));

                    return new RoomEquipmentViewModel(
                        this,
                        room,
                        // Reusing the read data rather than reading from cache every time.
                        modelRoomRead,
                        typeInfoProvider.GetKeyValue,
                        typeInfoProvider.GetPreviewImage,
                        occurrenceMatcher,
                        getOccurrenceServiceProvider(InstanceAttributeConfiguration, LoadOccurrencesFilter),
                        getOccurrenceServiceProviderInModel(InstanceAttributeConfiguration),
                        aggregateOccurrenceItemPropertyMapper,
                        GetFamilyFileManager())
                    {
                        OnLinkOperationInitialized = DisableListItems,
                        OnLinkOperationCompleted = EnableListItems,
                        OnNoMoreInnerItems = row => RemoveItemFromEquipmentList(row),
                        Updated = row => RefreshContextMenu()
                    };
                    
                 },
                ArticleAttributeConfiguration,
                RegKeyArticleResponsibility,
                typeInfoProvider);

            // Pairs model elements with planned occurrences and articles, and returns the
            // resulting row objects.
            var equipment = theBuilder.GetMergedEquipment(data, revitEquipment, occurrences, articles);

            // Only room rows are added, ordered by link status and then by article label.
            // AddRangeUnique receives the full ordered range.
            Equipment.AddRangeUnique(equipment.OfType<RoomEquipmentViewModel>().OrderBy(e => e.LinkSortStatus).ThenBy(e => e.GaltenixArticleLable));
            
            // Rows whose total model count differs from the count in the current model get their
            // toggle button disabled.
            Equipment.OfType<RoomEquipmentViewModel>()
                     .Where(e => e.ModelCountTotal != e.ModelCountCurrentModel)
                     .ForEach(e=> e.IsToogleButtonEnabled = false);
        }

        #region ISharedListCommandsProvider
        /// <summary>
        /// These explicit interface members expose the base class commands to rows that reach the
        /// list through ISharedListCommandsProvider.
        /// </summary>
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
        #endregion

        /// <summary>
        /// Handles the plugin's CloseProject event by calling Close on this view model.
        /// </summary>
        private void OnProjectClosed(object sender, EventArgs args)
        {
            Close();
        }
    }
}
