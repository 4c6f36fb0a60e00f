/*
 * Compares the equipment planned in galteNix with the objects placed in ArchiCAD zones, one row
 * per item and room, and lets the user push counts in either direction. Run checks the three
 * attribute configurations and loads galteNix rooms, filtered by an optional wildcard text. It
 * then loads ArchiCAD zones in the chosen zone mode and matches the two sets. For each linked room
 * it merges the planned occurrences with the modelled objects into EquipmentViewModel rows, and
 * attaches a matching favorite to each row. Commands can add, delete or update occurrences in
 * galteNix, or place missing objects from favorites inside transactions that run on the next model
 * context entry; both paths reload through Run. In "Selected zones" mode the list follows the
 * model selection through an ExternalSelection handler.
 */
namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    using Language = Languages.Language;
    using AddIns;
    using AddIns.Frontend.WPF;
    using AddIns.MergeEquipment;
    using Desktop.Common;
    using Desktop.Common.AttributeConfiguration;
    using Desktop.Common.Classification;
    using Desktop.Common.Lists.Saver;
    using Desktop.Common.Registry;
    using Domain;
    using Domain.Services;
    using Frontend.Controls.WPF.ContextMenu;
    using Frontend.Controls.WPF.GridListView;
    using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Frontend.Controls.WPF.Lists;
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Commands;
    using Frontend.Infrastructure.DI;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.Services;
    using Frontend.WPF.ViewModel;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Syntax;
    using Integration.Concepts;
    using Integration.Concepts.AggregateOccurrences;
    using Integration.Concepts.Configurations;
    using Integration.Concepts.Model;
    using Integration.Concepts.Syncing;
    using Integration.Desktop;
    using Languages;
    using Torvoza.Galtenix.AddOns.ArchiCAD;
    using Torvoza.Galtenix.Addins.Repositories;
    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.ArchiCAD.Classes;
    using Torvoza.Galtenix.ArchiCAD.Native;
    using Torvoza.Galtenix.ArchiCAD.Native.Methods;
    using Torvoza.Galtenix.ArchiCAD.Repositories;
    using Torvoza.Galtenix.Classes;
    using ArticleLevel = Domain.ArticleLevel;
    using DbFilter = Infrastructure.ORM.DbFilter;
    using Article = Domain.Article;
    using Room = Domain.Room;
    using Torvoza.Galtenix.ORM;
    using Torvoza.Galtenix.View;
    using Torvoza.Galtenix.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using Container = Frontend.Infrastructure.DI.Container;
    using GaltenixException = Infrastructure.GaltenixException;
    using AttributeConfigurationEditWindow = Torvoza.Galtenix.View.AttributeConfigurationEditWindow;
    using AttributeConfigurationEditViewModel = Torvoza.Galtenix.ViewModel.AttributeConfigurationEditViewModel;

    /// <summary>
    /// The rows live in the inherited Equipment collection, which Run clears and rebuilds. Most
    /// commands end by calling Run, RefreshCommand or Refresh on a row, so the state shown always
    /// comes from a new query rather than from local edits.
    /// </summary>
    public class ModelEquipmentListViewModel : EquipmentListViewModel
    {
        /// <summary>
        /// Handed to NewArticleViewModel when AddToGaltenix has to create an item for a row that
        /// has no article yet.
        /// </summary>
        private        readonly    Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>>               classificationEntrycolumnBuilderFactory;
        /// <summary>
        /// Resolves the "fake_article" and "fake_room" column ids to Article and Room properties,
        /// so that only columns actually shown add database attributes. It is also given to every
        /// EquipmentViewModel.
        /// </summary>
        private        readonly    IItemPropertyMapper<FakeAggregateOccurrence>                         fakeAggregateOccurrenceItemPropertyMapper;
        /// <summary>
        /// Gives access to the ExternalSelection changed event, which the SelectedModelObjectFilter
        /// setter subscribes to and unsubscribes from.
        /// </summary>
        private        readonly    Mediator                                                             scope;
        /// <summary>
        /// The only route to ArchiCAD zones and objects in this class: Run reads zones,
        /// GetObjectsInRoom reads objects, and SelectAllEquipment selects objects in the model.
        /// </summary>
        private        readonly    ACCallbackHandler                                                    callbackHandler;
        private        readonly    PlannedArticleStorageProxyFactory                                    plannedArticleStorageProxyFactory;
        /// <summary>
        /// Also passed to the base class. Every caller invokes it again with the current
        /// InstanceAttributeConfiguration and LoadOccurrencesFilter, so a storage never outlives a
        /// configuration change made in the editor.
        /// </summary>
        private        readonly    Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageOccurrence>         getOccurrenceServiceProvider;
        /// <summary>
        /// The three managers below feed the configuration editors opened for instances, articles
        /// and rooms.
        /// </summary>
        private        readonly    AcExternalInstanceAttributeManager                                   instanceAttributeManager;
        private        readonly    AcExternalArticleAttributeManager                                    articleAttributeManager;
        private        readonly    AcExternalRoomAttributeManager                                       roomAttributeManager;
        /// <summary>
        /// Built once in the constructor. SelectedRoomAttribute is restored from this set, and
        /// FilterAttributes exposes it behind a blank entry.
        /// </summary>
        private        readonly    IEnumerable<IAttributeDescriptor>                                    filterAttributes;
        /// <summary>
        /// Places one object from a favorite inside a zone and returns false when it can't. Both
        /// placement commands stop placing for a row at the first false.
        /// </summary>
        private        readonly    ICanCreateInstanceFromFavorite                                       createInstanceMethod;
        private        readonly    ICanGetFavorites                                                     getFavoritesMethod;
        private        readonly    ICanExecuteInTransaction                                             transactionProvider;
        private        readonly    ICanGenerateThumbnailForFavorite                                     thumbnailGenerator;
        private        readonly    IMessageBoxService                                                   messageBoxService;
        private        readonly    Lazy<IAttributeConfigurationEditViewModelFactory>                    configEditorViewModelFactory;
        /// <summary>
        /// Matches articles to ArchiCAD favorites by the configured key. Run uses the links to set
        /// each row's Favorite, which placement in the model needs.
        /// </summary>
        private        readonly    ACSyncManager<ACFavoriteItem, Article>                               itemToFavoriteMatcher;
        /// <summary>
        /// Placement work is handed to ExecuteOnNextContextEntry instead of being run inline.
        /// </summary>
        private        readonly    IArchiCADContextProxy                                                modelContext;
        private        readonly    IItemPropertyMapperFactory                                           itemPropertyMapperFactory;
        private        readonly    IListExporter                                                        listExporter;
        /// <summary>
        /// Backing field for Selected. Assign through the property so the context menu is
        /// refreshed.
        /// </summary>
        private        EquipmentViewModel                                                               selected;
                          /// <summary>
                          /// Has no access modifier, so it is private. Run reads it directly to
                          /// choose which zones to fetch.
                          /// </summary>
                          ACZoneFilter selectedModelObjectFilter;
        /// <summary>
        /// The command fields below are created on first access by their properties and then
        /// reused.
        /// </summary>
        private        ACDelegateCommand                                                                selectInstanceAttributeConfigurationCommand;
        private        ACDelegateCommand                                                                updateGaltenixCommand;
        private        ACDelegateCommand                                                                updateAllModelCommand;
        private        ACDelegateCommand                                                                updateModelAutomaticallyCommand;
        private        ACDelegateCommand                                                                updateModelManuallyCommand;
        /// <summary>
        /// Zones returned by the last Run. OnExternalSelectionChanged compares a new selection
        /// against them to decide whether a reload is needed.
        /// </summary>
        private        List<AcZoneItem>                                                                 lastShownRooms;

        /// <summary>
        /// The order of steps matters: configurations, Columns, the filter values and
        /// RefreshCommand must all exist before SelectedModelObjectFilter is assigned. That setter
        /// executes RefreshCommand, and so Run, which validates the configurations, reads attribute
        /// columns from Columns, and builds its room filter from SelectedRoomAttribute and
        /// GaltenixFilter.
        /// </summary>
        public ModelEquipmentListViewModel(Mediator scope, AcExternalRoomAttributeManager roomAttributeManager, IAttributeConfigurationExtended roomConfig, AcExternalArticleAttributeManager articleAttributeManager, IAttributeConfigurationExtended objectConfig, AcExternalInstanceAttributeManager instanceAttributeManager, IAttributeConfigurationExtended instanceConfig, ACCallbackHandler callbackHandler, PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> occurrenceColumnBuilderFactory, IItemPropertyMapper<FakeAggregateOccurrence> fakeAggregateOccurrenceItemPropertyMapper, Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageOccurrence> getOccurrenceServiceProvider, ICanGetFavorites getFavoritesMethod, ACSyncManager<ACFavoriteItem, Article> itemToFavoriteMatcher, ICanCreateInstanceFromFavorite createInstanceMethod, ICanExecuteInTransaction transactionProvider, ICanGenerateThumbnailForFavorite thumbnailGenerator, IMessageBoxService messageBoxService, Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, IArchiCADContextProxy modelContext, IItemPropertyMapperFactory itemPropertyMapperFactory, IListExporter listExporter) : base(getOccurrenceServiceProvider)
        {
            this.scope = scope;
            this.callbackHandler = callbackHandler;
            this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.getFavoritesMethod = getFavoritesMethod;
            this.itemToFavoriteMatcher = itemToFavoriteMatcher;
            this.createInstanceMethod = createInstanceMethod;
            this.transactionProvider = transactionProvider;
            this.thumbnailGenerator = thumbnailGenerator;
            this.messageBoxService = messageBoxService;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.modelContext = modelContext;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.listExporter = listExporter;

            // ModelFilter is get-only, so this is its only assignment.
            this.ModelFilter = new LinkRoomViewModelBase.ModelFilterInfo();

            this.articleAttributeManager = articleAttributeManager;
            this.ArticleAttributeConfiguration = objectConfig;
            this.roomAttributeManager = roomAttributeManager;
            this.UniqueRoomAttributeConfiguration = roomConfig;
            this.instanceAttributeManager = instanceAttributeManager;
            this.InstanceAttributeConfiguration = instanceConfig;

            // The default view is the same object CollectionViewSource returns everywhere, so
            // sorting set here also applies to views bound to Equipment. Rows sort by
            // LinkSortStatus first and by item label second. AddToGaltenix refreshes this same
            // view after linking a new item.
            ICollectionView collectionview = CollectionViewSource.GetDefaultView(this.Equipment);
            collectionview.SortDescriptions.Add(new SortDescription(nameof(EquipmentViewModel.LinkSortStatus), ListSortDirection.Ascending));
            collectionview.SortDescriptions.Add(new SortDescription(nameof(EquipmentViewModel.GaltenixArticleLable), ListSortDirection.Ascending));

            this.classificationEntrycolumnBuilderFactory = classificationEntryColumnBuilderFactory;

            this.fakeAggregateOccurrenceItemPropertyMapper = fakeAggregateOccurrenceItemPropertyMapper;
            // Default columns cover the zone, the object and the three counts. Difference is bound
            // to DiffGrossModeledCount: with 4 planned and 3 designed, its help text formula gives
            // 3 - 4 = -1.
            IColumnBuilder<FakeAggregateOccurrence> occurrenceColumnBuilder = occurrenceColumnBuilderFactory.Create();
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.ModelRoomNumber), "Model Room Number") { GroupName = "ArchiCAD Zone" });
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.ModelRoomName), "Model Room Name") { GroupName = "ArchiCAD Zone" });
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.ObjectName), "Object name") { GroupName = "ArchiCAD Object" });
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.GaltenixOccurrencesComments), "Comments") { GroupName = "Occurrence", HelpText = "List of comments on the ocurrences in galteNix." });
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.GrossCount), "Planned", ListViewColumnDataFormat.Number, 60) { GroupName = "Occurrence" });
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.ModelCountTotal), "Designed", ListViewColumnDataFormat.Number, 60) { GroupName = "Occurrence" });
            occurrenceColumnBuilder.SetDefaultColumn(new GridListColumnDefinition(nameof(EquipmentViewModel.DiffGrossModeledCount), "Difference", ListViewColumnDataFormat.Number, 80) { GroupName = "Occurrence", HelpText = "Difference between plan and design: ModelCountTotal - GrossCount" });

            // Each IArticleObjectAttributeDefinition registered in the container becomes an
            // optional column, 40 wide. It is bound through EquipmentViewModel.GetAttributeValue
            // with the definition as its argument and identified by the definition's StringId.
            Container.Instance.GetAll<IArticleObjectAttributeDefinition>().Select(attb => new GridListColumnDefinition(nameof(EquipmentViewModel.GetAttributeValue), attb, attb.Label, ListViewColumnDataFormat.String, 40, ListViewColumnIncludeOption.TechnicalPropertyName, attb.StringId) { GroupName = "ArchiCAD Object" }).ForEach(column => occurrenceColumnBuilder.AddExtraColumn(column));

            // Must come before any Run: both Run and PlannedArticleStorage read the attribute
            // columns from this manager.
            Columns = occurrenceColumnBuilder.CreateColumnManager("EquipmentReport");

            // Starts sorted by model room number.
            CurrentSortColumn = Columns.GetByBindingPath(nameof(EquipmentViewModel.ModelRoomNumber));
            this.filterAttributes = GetRoomFilterTextAttributes.BuildSearcheableAttributes();

            // Restores the room filter attribute by comparing StringIds with the registry value.
            // When nothing matches it stays null, and Run then builds no database filter, because
            // the DbAttributeDefinition pattern test fails.
            this.SelectedRoomAttribute = filterAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(Registry.Key.GaltenixRoomFilterField));
            // A null or empty value here also disables the database room filter in Run.
            this.GaltenixFilter          = Registry.ReadString(Registry.Key.GaltenixRoomFilter);

            this.ItemFilters = ItemFilter.All;
            // Restores the item filter by the text of its Type. When the registry holds no match,
            // the first filter in ItemFilters is used.
            this.SelectedItemFilter = ItemFilters.FirstOrDefault(f => f.Type.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentItemFilter)) ?? ItemFilters[0];
            this.ModelFilters = ACZoneFilter.All;
            this.SelectedItems = new ObservableCollection<EquipmentViewModel>();

            // The context menu depends on the multi-selection, so every add or remove re-evaluates
            // ContextMenuItems.
            SelectedItems.CollectionChanged += (sender, args) => OnPropertyChanged(nameof(ContextMenuItems));

            // Clears the rows before Run rebuilds them. Run clears Equipment again itself.
            this.RefreshCommand = new ACDelegateCommand(p => { this.Equipment.Clear(); this.Run(); });
            // Starts in "Selected zones" mode. The setter subscribes to model selection changes
            // and immediately loads the list. ACZoneFilter.All contains the Selected option, so
            // this lookup finds an entry.
            this.SelectedModelObjectFilter = ModelFilters.FirstOrDefault(f => f.Index == GetZoneOption.Selected);
            this.AddToGaltenixCommand = new ACDelegateCommand(AddToGaltenix);
            this.DeleteFromGaltenixCommand = new ACDelegateCommand(DeleteFromGaltenix);
            this.ToggleOptionsCommand = new ACDelegateCommand(o => this.ToggleOptions(true));
            this.ToggleOptionsCommandCancel = new ACDelegateCommand(o => this.ToggleOptions(false));
            this.SelectEquipmentCommand = new ACDelegateCommand(SelectEquipment);
            this.OpenEquipmentListInGaltenixCommand = new ACDelegateCommand(OpenEquipmentListInGaltenix);
            // Both commands act on the whole multi-selection, not only on Selected.
            UpdateGaltenixSelectedItemsCommand = new ACDelegateCommand(o => UpdateAllGaltenix(SelectedItems));
            ShowSelectedItemsInModelCommand = new ACDelegateCommand(o => SelectAllEquipment(SelectedItems));

            this.SelectUniqueRoomAttributeConfigurationCommand = new ACDelegateCommand(SelectRoomAttributeConfiguration);
            this.SelectArticleAttributeConfigurationCommand = new ACDelegateCommand(SelectObjectAttributeConfiguration);
            this.RevitVisibility = Visibility.Collapsed;
            this.lastShownRooms = new List<AcZoneItem>();
        }

        /// <summary>
        /// Holds the three zone modes from ACZoneFilter.All, taken once in the constructor.
        /// </summary>
        public ObservableCollection<ACZoneFilter> ModelFilters { get; }

        public override bool ShouldShowCloseButton { get { return false; } }
        public ACDelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }
        public ACDelegateCommand ShowSelectedItemsInModelCommand { get; set; }

        /// <summary>
        /// Acts on every row and can execute only while at least one row CanPlaceInModel. Run and
        /// UpdateAllGaltenix raise CanExecuteChanged after the rows change, because this predicate
        /// doesn't notice changes on its own.
        /// </summary>
        public ACDelegateCommand UpdateAllModelCommand
        {
            get
            {
                return updateAllModelCommand ?? (updateAllModelCommand = new ACDelegateCommand(o => UpdateAllModel(this.Equipment.OfType<EquipmentViewModel>()), p => this.Equipment.OfType<EquipmentViewModel>().Any(vm => vm.CanPlaceInModel)));
            }
        }
        public override string UpdateAllModelCommandLabel { get { return "Update ARCHICAD"; } }
        public ListSettingsDbPersister ListSaver { get; set; }
        public string FilterLabel { get { return "ArchiCAD filter: "; } }

        /// <summary>
        /// Text matched against SelectedRoomAttribute in Run. A '*' works as a wildcard; without
        /// one the text matches anywhere in the value.
        /// </summary>
        public string GaltenixFilter { get; set; }

        public IColumnManager Columns { get; set; }
        public ObservableCollection<EquipmentViewModel> SelectedItems { get; set; }
        public IGridListViewColumnDefinition CurrentSortColumn { get; set; }
        public string WindowTitle { get { return Language.GetLang("LANG_PLANNED_VS_DESIGNED_EQUIPMENT"); } }

        public IAttributeDescriptor SelectedRoomAttribute { get; set; }

        /// <summary>
        /// Builds a new composite on every get. The empty string comes before the searchable
        /// attributes, so a blank choice appears first in the list.
        /// </summary>
        public CompositeCollection FilterAttributes
        {
            get
            {
                return new CompositeCollection
                       {
                               string.Empty, new CollectionContainer { Collection = this.filterAttributes }
                       };
            }
        }

        /// <summary>
        /// An iterator, so the items are computed again each time the binding reads the property
        /// after a ContextMenuItems change notification. With two or more selected rows it offers
        /// aggregate actions. Otherwise it repeats the single Selected row's own menu, or yields
        /// nothing when no row is selected.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Exactly one row in SelectedItems does not count as a multi-selection, so that
                // case falls through to the Selected row's menu.
                if(SelectedItems.Count > 1)
                {
                    // "Show in model" is offered when at least one selected row has a model
                    // object.
                    if(SelectedItems.Any(vm => vm.HasModelObject))
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_MODEL"), ShowSelectedItemsInModelCommand);
                    }

                    // Both placement entries appear together when any selected row can be placed.
                    // Each command skips the rows that can't.
                    if(SelectedItems.Any(vm => vm.CanPlaceInModel))
                    {
                        yield return new ContextMenuItemViewModel("Place in Model", UpdateModelAutomaticallyCommand);
                        yield return new ContextMenuItemViewModel("Place in Model Manually", UpdateModelManuallyCommand);
                    }

                    // A single "update galteNix" entry covers adding, updating, deleting and
                    // creating. UpdateAllGaltenix then decides per row which of these applies.
                    if(SelectedItems.Any(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix || vm.CanCreateNewInGaltenix))
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"), UpdateGaltenixSelectedItemsCommand);
                    }
                }
                else if(selected != null)
                {
                    foreach(var contextMenuItem in Selected.ContextMenuItems)
                    {
                        yield return contextMenuItem;
                    }
                }
            }
        }

        /// <summary>
        /// The setter doesn't compare old and new values, so every assignment raises the context
        /// menu change, including an assignment of the same row.
        /// </summary>
        public EquipmentViewModel Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
                OnPropertyChanged(nameof(ContextMenuItems));
            }
        }

        public Torvoza.Galtenix.ViewModel.LinkRoomViewModelBase.ModelFilterInfo ModelFilter { get; }

        /// <summary>
        /// Switching modes also changes how the list is kept up to date. Only "Selected zones"
        /// follows the model selection and loads right away. The other modes empty the list, and it
        /// stays empty until RefreshCommand runs.
        /// </summary>
        public ACZoneFilter SelectedModelObjectFilter
        {
            get
            {
                return this.selectedModelObjectFilter;
            }
            set
            {
                this.selectedModelObjectFilter = value;
                // Null is handled the same way as a non-Selected mode.
                if(this.selectedModelObjectFilter == null || this.selectedModelObjectFilter.Index != GetZoneOption.Selected)
                {
                    this.scope.For<ExternalSelection>().Selection.Changed.After.RemoveHandler(OnExternalSelectionChanged);
                    this.Equipment.Clear();
                }
                else
                {
                    // The handler is attached before the reload so that later selection changes
                    // are caught.
                    this.scope.For<ExternalSelection>().Selection.Changed.After += OnExternalSelectionChanged;
                    RefreshCommand.Execute(null);
                }

                OnPropertyChanged(nameof(SelectedModelObjectFilter));
            }
        }

        public bool IsUpdateModelEnabled { get { return true; } }
        public bool IsSyncDataEnabled { get { return false; } }

        /// <summary>
        /// Opens the editor for the occurrence-to-object configuration. The editor lists all valid
        /// configurations from the write builder of the current project.
        /// </summary>
        public override DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            get
            {
                return selectInstanceAttributeConfigurationCommand ?? (selectInstanceAttributeConfigurationCommand = new ACDelegateCommand(o =>
                {
                    var factory = OccurrenceConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);
                    var configs = factory.AllValidConfigurations(this.instanceAttributeManager).OfType<AttributeConfiguration>();

                    // Checks for selected objects, not zones. The query uses the current instance
                    // configuration's external key id, or an empty string when there is no
                    // configuration or key. The warning text is passed only when nothing is
                    // selected.
                    bool zonesAreSelected = Container.Instance.Get<ICanGetObjects>().GetObjects(GetObjectsOption.Selected, this.InstanceAttributeConfiguration?.ExternalAttributeKeyDefinition?.StringId ?? string.Empty).Any();
                    AttributeConfigurationEditViewModel viewModel = this.configEditorViewModelFactory.Value.Create(configs, string.Empty, factory, this.instanceAttributeManager, factory.GaltenixAttributeManager, "Item Occurrence <-> Object configuration", false, Language.GetLang("LANG_ARCHICAD_PARAMETER"), null, null, null, zonesAreSelected ? null : Language.GetLang("LANG_WARNING_OBJECT_PROPERTIES_NOT_SHOWN"));

                    DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);

                    // No dialog result is checked here. Whatever configuration the editor holds
                    // when it closes becomes the current one, and the cast fails if that
                    // configuration doesn't implement IAttributeConfigurationExtended.
                    this.InstanceAttributeConfiguration = (IAttributeConfigurationExtended)viewModel.SelectedAttributeConfiguration.Configuration;
                    this.OnPropertyChanged(nameof(this.InstanceAttributeConfiguration));
                }));
            }
        }

        /// <summary>
        /// Automatic placement for the multi-selection, through the same UpdateAllModel path as
        /// "Update ARCHICAD".
        /// </summary>
        public ACDelegateCommand UpdateModelAutomaticallyCommand
        {
            get
            {
                return updateModelAutomaticallyCommand ?? (updateModelAutomaticallyCommand = new ACDelegateCommand(o => UpdateAllModel(SelectedItems)));
            }
        }

        /// <summary>
        /// Manual placement asks the user to click a point for each missing object. Each object is
        /// placed in its own transaction, whose label and prompt name the item and the running
        /// count. Close is called right after the work is handed to ExecuteOnNextContextEntry.
        /// </summary>
        public ACDelegateCommand UpdateModelManuallyCommand
        {
            get
            {
                return updateModelManuallyCommand ?? (updateModelManuallyCommand = new ACDelegateCommand(o =>
                {
                    this.modelContext.ExecuteOnNextContextEntry(() =>
                    {
                        bool success = true;

                        // Iterates over a copy, so changes to SelectedItems during placement don't
                        // affect the loop.
                        foreach(var vm in SelectedItems.ToList())
                        {
                            if(!vm.CanPlaceInModel)
                            {
                                continue;
                            }

                            // For example, with 5 planned and 3 designed the user gets two
                            // prompts, "occurrence 1/2" and "occurrence 2/2". A zero or negative
                            // difference places nothing.
                            int missingCount = (int)(vm.GrossCount - vm.ModelCountTotal);

                            for(int idx = 0; idx < missingCount; idx++)
                            {
                                bool placed = transactionProvider.ExecuteInTransaction($"Place missing object ({vm.Article.NumberAndName})", () =>
                                                                                                                                           {
                                                                                                                                               string msg;
                                                                                                                                               return createInstanceMethod.CreateInstanceFromFavorite(vm.Favorite.Name, vm.ZoneItem.Id, $"Click a point inside the room to place {vm.Article.NumberAndName} occurrence {idx + 1}/{missingCount}", out msg);
                                                                                                                                           });

                                success &= placed;
                                // A failed placement ends the prompts for this row only. The
                                // remaining selected rows are still processed.
                                if(!placed)
                                {
                                    break;
                                }
                            }
                        }

                        // Reloads the whole list so the designed counts include the objects just
                        // placed.
                        this.Run();
                    });
                    Close();
                }));
            }
        }

        /// <summary>
        /// Works on one row and sets its planned quantity to the designed count, for example
        /// changing 4 planned to 3 when the model holds 3. The row keeps only the occurrences that
        /// could not be updated, and then the whole list is reloaded anyway.
        /// </summary>
        public override DelegateCommand UpdateGaltenixCommand
        {
            get
            {
                return updateGaltenixCommand ?? (updateGaltenixCommand = new ACDelegateCommand(param =>
                {
                    var vm = (EquipmentViewModel)param;
                    var storage = this.getOccurrenceServiceProvider(this.InstanceAttributeConfiguration, this.LoadOccurrencesFilter);
                    var quantity = (int)vm.ModelCountTotal;
                    // Returns false on failure and reports the occurrences left unchanged in its
                    // out argument.
                    var updated = storage.TryUpdateQuantity(vm.Occurrences.Occurrences, quantity, out IEnumerable<IAmPlannedOccurrence> occurrencesNotUpdated);
                    vm.Occurrences.SetOccurrences(occurrencesNotUpdated);

                    if(!updated)
                    {
                        MessageBox.Show("Unable to update galteNix with quantity. Please check the equipment list manually", "Item Update");
                    }

                    this.RefreshCommand.Execute(null);
                }));
            }
        }

        /// <summary>
        /// The responsibility setting is stored under a key with the "archicad-addon-" prefix.
        /// PlannedArticleStorage and Run both read it from here.
        /// </summary>
        protected override Registry.IKey RegKeyArticleResponsibility
        {
            get
            {
                return Registry.Key.ArticleResponsibility.WithPrefix("archicad-addon-");
            }
        }

        /// <summary>
        /// Creates a new storage on every get. The attributes it loads are those behind the
        /// "fake_article" columns currently in Columns, mapped through the Article relation, plus
        /// all galteNix database attributes of the article configuration. Union drops duplicates.
        /// </summary>
        protected override StorageArticle PlannedArticleStorage
        {
            get
            {
                var attributes = Enumerable.Union(Columns.ColumnCollection.OfType<AttributeGridListViewColumnDefinition>()
                                                   .Select(col => col.AttributeDefinition)
                                                   .Where(d => d.StringId.StartsWith("fake_article", StringComparison.InvariantCultureIgnoreCase))
                                                   .Select(ad => fakeAggregateOccurrenceItemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(ad.StringId, o => o.Article)),
                                       this.ArticleAttributeConfiguration.AllGaltenixDbAttributes);

                // The items are restricted to the responsibilities saved in the registry under
                // RegKeyArticleResponsibility.
                var responsibilityFilter = Registry.ReadStringArray(RegKeyArticleResponsibility);

                var storage = this.plannedArticleStorageProxyFactory.Create(this.ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition, attributes, responsibilityFilter);

                return storage;
            }
        }

        public override void RemoveItemFromEquipmentList(ViewModelBase item)
        {
            this.Equipment.Remove(item);
        }

        /// <summary>
        /// Makes the binding read ContextMenuItems again. Each row's Updated callback calls this.
        /// </summary>
        public override void RefreshContextMenu()
        {
            OnPropertyChanged(nameof(ContextMenuItems));
        }

        /// <summary>
        /// Works in two stages. A row without an article first gets a new galteNix item from the
        /// NewArticle dialog, and its model objects are linked to it. After that, any row with an
        /// article gets an occurrence with the designed count. If the dialog is cancelled, the
        /// article stays null and only the row refresh runs.
        /// </summary>
        public override void AddToGaltenix(
                object param)
        {
            // A null argument, or anything that isn't an EquipmentViewModel, is ignored.
            var vm = param as EquipmentViewModel;

            if(vm == null)
            {
                return;
            }

            if(vm.Article == null)
            {
                var newArticle = new NewArticleViewModel(new DbItemMapperBuilder<ArticleLevel>(), new DefaultClassificationTreeWidgetBoldManager(), classificationEntrycolumnBuilderFactory, this.itemPropertyMapperFactory, this.listExporter, false);
                DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, newArticle);
                if(newArticle.DialogResult)
                {
                    // Creates the item with the chosen level, responsibility and two
                    // classifications. The callback then runs with the new article and returns an
                    // error result when linking fails. The last argument joins the distinct
                    // instance labels, so "A", "B", "A" gives "A, B". DefaultIfEmpty keeps
                    // Aggregate from throwing on a row with no instances, which yields "".
                    var newArticleResult = this.PlannedArticleStorage.NewArticle(newArticle.SelectedLevel.Id, newArticle.SelectedResponsibility, new[] { newArticle.SelectedItemNumberGivingClassification, newArticle.SelectedSystemNumberGivingClassification }, article =>
                                                                                                                                                                                                                          {
                                                                                                                                                                                                                              if(!this.transactionProvider.ExecuteInTransaction("Add Item to galteNix", () =>
                                                                                                                                                                                                                                                                                                      {
                                                                                                                                                                                                                                                                                                          var syncManager = new ACSyncManager<ACObjectItem, Article>(this.ArticleAttributeConfiguration);
                                                                                                                                                                                                                                                                                                          // All stops at the first instance whose key can't be
                                                                                                                                                                                                                                                                                                          // written. Item data is synced only after every key
                                                                                                                                                                                                                                                                                                          // was written.
                                                                                                                                                                                                                                                                                                          var success = vm.Instances.All(item => syncManager.WriteKeyData(article, item, null, null));
                                                                                                                                                                                                                                                                                                          if(success)
                                                                                                                                                                                                                                                                                                          {
                                                                                                                                                                                                                                                                                                              syncManager.SyncItemData(article, null, vm.Instances, true, true, false, null, null);

                                                                                                                                                                                                                                                                                                              return success;
                                                                                                                                                                                                                                                                                                          }
                                                                                                                                                                                                                                                                                                          else
                                                                                                                                                                                                                                                                                                          {
                                                                                                                                                                                                                                                                                                              MessageBox.Show("Unable to link objects placed in the model to the Item. Please check Item <-> Object configuration.", "Add Item to galteNix", MessageBoxButton.OK, MessageBoxImage.Hand);

                                                                                                                                                                                                                                                                                                              return success;
                                                                                                                                                                                                                                                                                                          }
                                                                                                                                                                                                                                                                                                      }))
                                                                                                                                                                                                                              {
                                                                                                                                                                                                                                  return Result<Article>.Error(Language.GetLang("LANG_FAILED_TO_SYNC_ITEM"));
                                                                                                                                                                                                                              }

                                                                                                                                                                                                                              return Result.OK(article);
                                                                                                                                                                                                                          }, () => vm.Instances.Select(i => i.Label).Distinct().DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));

                    // The exception carries the error from the result, so the failed-sync message
                    // above ends up in its text.
                    if(!newArticleResult.HasValue)
                    {
                        throw new Frontend.Infrastructure.GaltenixException("{0}. {1}\n", Language.GetLang("LANG_FAILED_TO_CREATE_NEW_ITEM"), newArticleResult.Exception);
                    }
                    // Once the row is linked, its sort status changes, so the view is refreshed to
                    // re-sort the list.
                    vm.SetGaltenixInfo(newArticleResult.Value);

                    CollectionViewSource.GetDefaultView(this.Equipment).Refresh();
                }
            }

            // Built after the item stage, so a newly created article is also covered.
            var occurrences = getOccurrenceServiceProvider(this.InstanceAttributeConfiguration, this.LoadOccurrencesFilter);
            // The count is truncated to int. The message names the item number and name so the
            // user can add the occurrence by hand.
            if(vm.Article != null && !vm.Occurrences.AddOccurrence((int)vm.ModelCountTotal, occurrences))
            {
                MessageBox.Show($"Unable to add equipment to a room in galteNix. Please do it manually for the Item (Item Number = {vm.Article.Number}, Name = \"{vm.Article.Name}\").", "Add Item to galteNix", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            vm.Refresh();
        }

        /// <summary>
        /// Shows the single Selected row's objects in the model.
        /// </summary>
        public override void SelectEquipment(
                object obj)
        {
            SelectAllEquipment(new[] { this.Selected });
        }

        /// <summary>
        /// Collects the instance ids of every given row, but the zone passed along is that of the
        /// Selected row, also when several rows are given. The window closes afterwards.
        /// </summary>
        public void SelectAllEquipment(
                IEnumerable<EquipmentViewModel> equipment)
        {
            IList<string> instanceIds = new List<string>();
            foreach(EquipmentViewModel e in equipment)
            {
                foreach(ACObjectItem instance in e.Instances)
                {
                    instanceIds.Add(instance.Id);
                }
            }
            this.callbackHandler.SelectObjectsInModel(instanceIds, this.Selected.ZoneItem.Id);

            Close();
        }

        /// <summary>
        /// Asks once, showing the counts of rows to add, update and delete, and then runs three
        /// passes in that order. Each pass filters allVms again after the previous one has
        /// finished, so it sees the Can* flags as Refresh left them. Only failures in the update
        /// pass lead to the final warning.
        /// </summary>
        protected override void UpdateAllGaltenix(
            IEnumerable<Torvoza.Galtenix.ViewModel.EquipmentViewModel> equipment)
        {
            if(equipment == null)
            {
                return;
            }

            IStorageOccurrence storage = this.getOccurrenceServiceProvider(this.InstanceAttributeConfiguration, this.LoadOccurrencesFilter);
            // An array is used as it is. Anything else is enumerated once, so the counts and all
            // passes see the same rows.
            var allVms = (equipment as EquipmentViewModel[]) ?? equipment.ToArray();

            // For example, two addable, one updatable and no deletable rows fill the placeholders
            // with 2, 1 and 0.
            var questionMessage = string.Format(Language.GetLang("LANG_THIS_WILL_ADD_X_UPDATE_X_AND_DELETE_X_OCCURRENCES_IN_GALTENIX")
                                                        , allVms.Count(vm => vm.CanAddToGaltenix)
                                                        , allVms.Count(vm => vm.CanUpdateGaltenix)
                                                        , allVms.Count(vm => vm.CanDeleteFromGaltenix));

            // Only Cancel aborts. Any other result goes ahead with all three passes.
            if(this.messageBoxService.Show(questionMessage, Language.GetLang("LANG_UPDATE_GALTENIX_EXCLAMATION"), MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
            {
                return;
            }

            var vms = allVms.Where(vm => vm.CanAddToGaltenix).ToArray();
            vms.ForEach((vm, idx) =>
                        {
                            // The progress index starts at 0, so the first of three rows shows as
                            // 0 of 3.
                            this.ProgressText = Language.GetLang("LANG_STEP_1_3_UPDATING").FormatWith(idx, vms.Count());

                            vm.Occurrences.AddOccurrence((int)vm.ModelCountTotal, storage);
                            vm.Refresh();
                        });

            vms = allVms.Where(vm => vm.CanDeleteFromGaltenix).ToArray();
            vms.ForEach((vm, idx) =>
                        {
                            this.ProgressText = Language.GetLang("LANG_STEP_2_3_UPDATING").FormatWith(idx, vms.Count());

                            // Occurrences that could not be deleted are passed back through the
                            // out argument and checked before use.
                            storage.TryDeleteAll(vm.Occurrences.Occurrences, out IEnumerable<IAmPlannedOccurrence> occurrencesNotDeleted);
                            occurrencesNotDeleted = ArgumentCheckExtensions.EnumeratedAndVerified(occurrencesNotDeleted, "remaining");
                            // A row that keeps some occurrences stays in the list with just those.
                            // A row whose occurrences were all deleted is removed.
                            if(occurrencesNotDeleted.Any())
                            {
                                vm.Occurrences.SetOccurrences(occurrencesNotDeleted);
                                vm.Refresh();
                            }
                            else
                            {
                                RemoveItemFromEquipmentList(vm);
                            }
                        });

            var success = true;
            vms = allVms.Where(vm => vm.CanUpdateGaltenix).ToArray();
            vms.ForEach((vm, idx) =>
                        {
                            this.ProgressText = Language.GetLang("LANG_STEP_3_3_UPDATING").FormatWith(idx, vms.Count());

                            // Any false result from an update turns success false for the message
                            // at the end.
                            success &= vm.Occurrences.UpdateOccurrence((int)vm.ModelCountTotal, storage);
                            vm.Refresh();
                        });

            // Rows may have been removed or may have changed flags, so both command states are
            // evaluated again before the progress text is cleared.
            this.UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
            this.UpdateAllModelCommand.RaiseCanExecuteChanged();
            this.ProgressText = string.Empty;

            if(!success)
            {
                MessageBox.Show(Language.GetLang("LANG_COULD_NOT_UPDATE_SOME_OF_THE_OCCURRENCES_IN_GALTENIX"), Language.GetLang("LANG_ITEM_UPDATE"));
            }
        }

        /// <summary>
        /// Automatic counterpart of manual placement. There is no prompt text, and each row uses
        /// one transaction for all its missing objects, which ends at the first object that can't
        /// be created. Rows that can't be placed are skipped, and Run reloads the list afterwards.
        /// Close is called after the work is handed to ExecuteOnNextContextEntry.
        /// </summary>
        protected void UpdateAllModel(IEnumerable<EquipmentViewModel> equipment)
        {
            this.modelContext.ExecuteOnNextContextEntry(() =>
                                                               {
                                                                   bool success = true;

                                                                   foreach(var vm in equipment)
                                                                   {
                                                                       if(vm.CanPlaceInModel)
                                                                       {
                                                                           success &= transactionProvider.ExecuteInTransaction($"Place missing objects ({vm.Article.NumberAndName})", () =>
                                                                               {
                                                                                   // The difference is truncated to int. With 5 planned
                                                                                   // and 5 designed the loop doesn't run and the
                                                                                   // transaction returns true.
                                                                                   int missingCount = (int)(vm.GrossCount - vm.ModelCountTotal);
                                                                                   for(int idx = 0; idx < missingCount; idx++)
                                                                                   {
                                                                                       if(!createInstanceMethod.CreateInstanceFromFavorite(vm.Favorite.Name, vm.ZoneItem.Id, string.Empty, out string msg))
                                                                                       {
                                                                                           return false;
                                                                                       }
                                                                                   }
                                                                                   return true;
                                                                               });
                                                                       }
                                                                   }

                                                                   this.Run();
                                                               });
            Close();
        }

        /// <summary>
        /// Only reacts when the first entry of the new selection is a zone. It reloads when the
        /// number of entries differs from the zones last shown, or when that first zone wasn't
        /// among them. Selecting A and B again after A and B were shown keeps the list. Selecting
        /// only A after that reloads it, because the counts differ.
        /// </summary>
        private void OnExternalSelectionChanged(IList<ExternalSelection> newSelection)
        {
            var selection = newSelection.FirstOrDefault();
            if(selection == null)
            {
                return;
            }

            if(selection.IsZoneSelection())
            {
                if(newSelection.Count != this.lastShownRooms.Count || !this.lastShownRooms.Any(zone => zone.Id.TechnicalEquals(selection.Item.ExternalElement.Id)))
                {
                    this.RefreshCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Rebuilds every row from scratch. It validates the configurations, reads galteNix rooms
        /// and ArchiCAD zones, and links them through the room configuration. Then, for each linked
        /// room, it merges planned occurrences with the modelled objects and adds the resulting
        /// rows with their favorites attached.
        /// </summary>
        private void Run()
        {
            // Each configuration is checked before anything is queried, so an invalid
            // configuration stops the run before the list is cleared.
            ConfigurationValidator.ThrowIfConfigNotValid(this.InstanceAttributeConfiguration);
            ConfigurationValidator.ThrowIfConfigNotValid(this.ArticleAttributeConfiguration);
            ConfigurationValidator.ThrowIfConfigNotValid(this.UniqueRoomAttributeConfiguration);

            // Loads only the room attributes that the "fake_room" columns need, mapped through the
            // Room relation. The room builder's default attributes are added to these.
            var requiredAttributes = this.Columns.ColumnCollection.OfType<AttributeGridListViewColumnDefinition>()
                                                 .Select(col => col.AttributeDefinition)
                                                 .Where(d => d.StringId.StartsWith("fake_room", StringComparison.InvariantCultureIgnoreCase))
                                                 .Select(ad => fakeAggregateOccurrenceItemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(ad.StringId, o => o.Room))
                                                 .AsList();
            requiredAttributes.AddRangeUnique(ProjectBase.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions());

            // The key attribute is needed so the rooms can be matched to zones below. AddUnique
            // keeps it from being listed twice.
            requiredAttributes.AddUnique(this.UniqueRoomAttributeConfiguration.GaltenixAttributeKeyDefinition);

            IList<Room> rooms;

            this.ProgressText = "Getting rooms from galteNix...";
            DbFilter dbFilter = null;
            // The filter applies only when the chosen attribute is a database attribute and the
            // filter text is not empty. Otherwise every room is loaded.
            if(this.SelectedRoomAttribute?.Attribute is DbAttributeDefinition filterDbAttribute && !string.IsNullOrEmpty(this.GaltenixFilter))
            {
                string wildcardStringPair;
                // With '*' the text becomes a pattern of its own: "A*1" becomes "A%1". Without '*'
                // it is wrapped for a substring match: "Lab" becomes "%Lab%". Backslashes are
                // doubled so they match literally. A '%' or '_' typed by the user is passed
                // through and also acts as a pattern character.
                if(this.GaltenixFilter.Contains("*", StringComparison.OrdinalIgnoreCase))
                {
                    wildcardStringPair = this.GaltenixFilter.Trim().Replace("*", "%").Replace("\\", "\\\\");
                }
                else
                {
                    wildcardStringPair = "%" + this.GaltenixFilter.Trim().Replace("\\", "\\\\") + "%";
                }
                // ILIKE matches the pattern without regard to case.
                dbFilter = new DbFilter(new DbFilterAttribute(filterDbAttribute, "ILIKE", wildcardStringPair));
            }
            rooms = ProjectBase.CurrentInstance.RoomBuilder.GetItems(requiredAttributes, dbFilter);

            this.ProgressText = "Getting rooms from ArchiCAD";
            // Which zones are fetched depends on the selected mode, and they carry values for the
            // room configuration's external key.
            var zones = this.callbackHandler.GetZones(this.selectedModelObjectFilter.Index, this.UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition);
            // Remembered for OnExternalSelectionChanged.
            this.lastShownRooms = zones.AsList();
            // Only rooms present on both sides become rows. Rooms found only in galteNix, or zones
            // found only in the model, don't appear.
            var roomMatchResult = new ACSyncManager<AcZoneItem, Room>(this.UniqueRoomAttributeConfiguration).Match(rooms, zones);
            var linkedRooms = roomMatchResult.Linked;

            // One repository object serves both interfaces. Items and instances stored while
            // merging are resolved through it again in CreateEquipmentViewModels, and the equality
            // comparer uses it too.
            var modelRepo = new ModelledItemsRepository();
            IRepository<ACObjectItem, ModelledItem> modelledItemRepo = modelRepo;
            IRepository<ACObjectItem, ModelledInstance> modelledInstanceRepo = modelRepo;

            var modelledItemsEqualityComparer = new ModelledItemEqualityComparer(modelRepo);
            // A missing key value on an article becomes "", so merging always has a string to
            // compare.
            GetDbKeyValue getDbKeyValue = article => article.GetValue(this.ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition)?.ToString() ?? string.Empty;
            var mergeMethod = new MergeEquipment(modelledItemsEqualityComparer, getDbKeyValue, new ArticleChildsService(new ArticleMapper()));

            var responsibilityFilter = Registry.ReadStringArray(RegKeyArticleResponsibility);

            this.Equipment.Clear();
            // One occurrence storage is shared by all rooms of this run.
            var occurrenceStorage = this.getOccurrenceServiceProvider(this.InstanceAttributeConfiguration, this.LoadOccurrencesFilter);
            linkedRooms.ForEach((room, idx) =>
                          {
                              this.ProgressText = $"Getting equipment, room {idx}/{linkedRooms.Count}";

                              var dRoom = room.GaltenixItem;

                              var plannedOccurrences = occurrenceStorage.FetchFromDb(dRoom).ToList();
                              var objectsInRoom = this.GetObjectsInRoom(room);
                              if(objectsInRoom == null)
                              {
                                  return;
                              }

                              // A room with neither model objects nor planned occurrences adds no
                              // row.
                              if(!objectsInRoom.Any() && !plannedOccurrences.Any())
                              {
                                  return;
                              }

                              // Articles are gathered from the objects' key values and the planned
                              // occurrences. Each object group is matched by key through its first
                              // instance only.
                              var articles = this.GetGaltenixArticles(objectsInRoom.Select(e => e.KeyValue), plannedOccurrences).ToList();
                              var articlesMatchedByKey = new Matcher<ACObjectItem, Article>(this.ArticleAttributeConfiguration).Match(articles, objectsInRoom.Select(i => i.Instances.First()), false);
                              // Linked pairs carry the stored model item. Articles found only in
                              // galteNix are passed on without a model item.
                              var storeModelledItemsByGaltenixRecords = Tuple.Create(articlesMatchedByKey.Linked.Select(x => Tuple.Create(x.GaltenixItem, modelledItemRepo.Store(x.ExternalElement))),
                                                                                   articlesMatchedByKey.AllOnlyGaltenix.Select(a => a));

                              // Every object group, linked or not, is stored once as an item with
                              // its key value, and once more per instance.
                              var storeModelledItemsWithoutGaltenixRecords = objectsInRoom.Select(x => Tuple.Create(Tuple.Create(modelledItemRepo.Store(x.Instances.First()), x.KeyValue), x.Instances.Select(y => modelledInstanceRepo.Store(y))));

                              // The fifth argument is always an empty lookup.
                              var mergedEquipmentResults = mergeMethod.GetMergedEquipment(plannedOccurrences, articles, storeModelledItemsByGaltenixRecords, storeModelledItemsWithoutGaltenixRecords, Enumerable.Empty<ACElementInfo>().ToLookup(x => x.KeyParamValue, x => modelledItemRepo.Store(new ACObjectItem(x))), responsibilityFilter);

                              var equipmentViewModels = this.CreateEquipmentViewModels(mergedEquipmentResults, room, modelledInstanceRepo).ToList();

                              // Favorites are read and matched inside the room loop, so this runs
                              // once per linked room.
                              var favorites = this.getFavoritesMethod.GetFavorites().Select(x => new ACFavoriteItem(x, this.thumbnailGenerator));
                              var matchedFavoritesResult = this.itemToFavoriteMatcher.Match(articles, favorites);

                              foreach(var equipmentViewModel in equipmentViewModels)
                              {
                                  // Rows whose article has no linked favorite keep whatever
                                  // Favorite they had.
                                  var favoriteLinkResult = matchedFavoritesResult.Linked.FirstOrDefault(x => x.GaltenixItem.Id == equipmentViewModel.Article?.Id);
                                  if(null != favoriteLinkResult)
                                  {
                                      equipmentViewModel.Favorite = favoriteLinkResult.ExternalElement;
                                  }
                              }

                              // AddRangeUnique skips rows the collection already considers equal.
                              this.Equipment.AddRangeUnique(equipmentViewModels);
                          });

            this.UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
            this.UpdateAllModelCommand.RaiseCanExecuteChanged();
            this.ProgressText = string.Empty;
        }

        /// <summary>
        /// Makes one row per merge result. Stored instances are resolved back to model instances
        /// through the same repository, and the article and occurrences are attached only when the
        /// merge found an article. Each row's Updated callback refreshes this list's context menu.
        /// </summary>
        private IEnumerable<EquipmentViewModel> CreateEquipmentViewModels(IEnumerable<MergeEquipmentResult> mergedEquipmentResults, LinkedItemBase<AcZoneItem, Room> linkedRoom, IRepository<ACObjectItem, ModelledInstance> modelledInstanceRepo)
        {
            var equipmentViewModels = new List<EquipmentViewModel>();
            foreach(MergeEquipmentResult mergedEquipmentResult in mergedEquipmentResults)
            {
                var vm = new EquipmentViewModel(this, linkedRoom.GaltenixItem, this.fakeAggregateOccurrenceItemPropertyMapper, linkedRoom.ExternalElement) { Updated = x => this.RefreshContextMenu() };

                if(mergedEquipmentResult.Instances.Any())
                {
                    vm.AddAcInfo(mergedEquipmentResult.Instances.Select(instanceRead => modelledInstanceRepo.Resolve(instanceRead)));
                }

                if(mergedEquipmentResult.Article != null)
                {
                    vm.SetGaltenixInfo(mergedEquipmentResult.Article, mergedEquipmentResult.Occurrences);
                }

                equipmentViewModels.Add(vm);
            }

            return equipmentViewModels;
        }

        /// <summary>
        /// Reads the objects in the zone together with their value for the article configuration's
        /// key parameter, and turns each group into one row. The new collection is returned even
        /// when it is empty.
        /// </summary>
        private ICollection<EquipmentViewModel> GetObjectsInRoom(LinkedItemBase<AcZoneItem, Room> room)
        {
            var equippedRoom = new Collection<EquipmentViewModel>();

            List<ACElementInfo> objects = this.callbackHandler.GetObjectsInRoom(room.ExternalElement, this.ArticleAttributeConfiguration.ExternalAttributeKeyDefinition.StringId).ToList();

            // Objects without a key value are grouped by name, and keyed objects are grouped by
            // key value. A whitespace-only key counts as missing, so such objects are grouped by
            // name only.
            foreach(var group in objects.Where(e => !e.IsKeyParamDefined || string.IsNullOrWhiteSpace(e.KeyParamValue)).GroupBy(e => e.Name))
            {
                // The group's first object is the row's representative item, and every member
                // becomes one of its instances.
                var equipmentViewModel = new EquipmentViewModel(this, room.GaltenixItem, room.ExternalElement, group.Select(oi => new ACObjectItem(oi)), this.fakeAggregateOccurrenceItemPropertyMapper, new ACObjectItem(group.First()))
                {
                    Updated = x => this.RefreshContextMenu()
                };
                equippedRoom.Add(equipmentViewModel);
            }

            // For example, three objects with key K1 and one with key K2 give two rows, with three
            // and one instances.
            foreach(var group in objects.Where(oi => oi.IsKeyParamDefined && !string.IsNullOrWhiteSpace(oi.KeyParamValue)).GroupBy(oi => oi.KeyParamValue))
            {
                var equipmentViewModel = new EquipmentViewModel(this, room.GaltenixItem, room.ExternalElement, group.Select(oi => new ACObjectItem(oi)), this.fakeAggregateOccurrenceItemPropertyMapper, new ACObjectItem(group.First()))
                {
                    Updated = x => this.RefreshContextMenu()
                };
                equippedRoom.Add(equipmentViewModel);
            }

            return equippedRoom;
        }

        /// <summary>
        /// Opens the editor for the room-to-zone configuration. Here the warning depends on whether
        /// zones are selected in the model.
        /// </summary>
        private void SelectRoomAttributeConfiguration(object obj)
        {
            var factory = RoomAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);
            var configs = factory.AllValidConfigurations(this.roomAttributeManager).OfType<AttributeConfiguration>();

            bool zonesAreSelected = Container.Instance.Get<ICanGetSelectedZones>().GetSelectedZones().Any();
            AttributeConfigurationEditViewModel viewModel = this.configEditorViewModelFactory.Value.Create(configs, string.Empty, factory, this.roomAttributeManager, factory.GaltenixAttributeManager, "Room <-> Zone configuration", false, Language.GetLang("LANG_ARCHICAD_PARAMETER"), null, null, null, zonesAreSelected ? null : Language.GetLang("LANG_WARNING_ZONE_PROPERTIES_NOT_SHOWN"));

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);

            // As with the other editors, no dialog result is checked. The configuration held on
            // close replaces the current one and is used by the next Run.
            this.UniqueRoomAttributeConfiguration = (IAttributeConfigurationExtended)viewModel.SelectedAttributeConfiguration.Configuration;
            this.OnPropertyChanged(nameof(this.UniqueRoomAttributeConfiguration));
        }

        /// <summary>
        /// Opens the editor for the item-to-object configuration. Its own attribute definition
        /// manager goes both to the builder and to the editor, where the other editors pass the
        /// builder's galteNix manager instead.
        /// </summary>
        private void SelectObjectAttributeConfiguration(object obj)
        {
            var attributeDefinitionManager = new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator());
            var factory = ObjectAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance, attributeDefinitionManager);
            var configs = factory.AllValidConfigurations(this.articleAttributeManager).OfType<AttributeConfiguration>();

            // Despite its name, the flag checks selected objects, queried with the article
            // configuration's key id, or "" when there is none.
            bool zonesAreSelected = Container.Instance.Get<ICanGetObjects>().GetObjects(GetObjectsOption.Selected, this.ArticleAttributeConfiguration?.ExternalAttributeKeyDefinition?.StringId ?? string.Empty).Any();
            AttributeConfigurationEditViewModel viewModel = this.configEditorViewModelFactory.Value.Create(configs, string.Empty, factory, this.articleAttributeManager, attributeDefinitionManager, "Item <-> Object configuration", false, Language.GetLang("LANG_ARCHICAD_PARAMETER"), null, null, null, zonesAreSelected ? null : Language.GetLang("LANG_WARNING_OBJECT_PROPERTIES_NOT_SHOWN"));

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);

            this.ArticleAttributeConfiguration = (IAttributeConfigurationExtended)viewModel.SelectedAttributeConfiguration.Configuration;
            this.OnPropertyChanged(nameof(this.ArticleAttributeConfiguration));
        }

        /// <summary>
        /// Pairs a GetZoneOption with the label shown for it. Index holds the option, and any
        /// option besides the three listed leaves Label null.
        /// </summary>
        public class ACZoneFilter
        {
            public ACZoneFilter(
                    GetZoneOption type)
            {
                this.Index = type;

                switch(type)
                {
                    case GetZoneOption.AllInProject:
                        this.Label = "All zones in the model";
                        break;
                    case GetZoneOption.CurrentFloor:
                        this.Label = "Zones on current floor";
                        break;
                    case GetZoneOption.Selected:
                        this.Label = "Selected zones";
                        break;
                }
            }

            /// <summary>
            /// Each access builds three new instances in a fixed order. That is why the constructor
            /// looks up the starting mode in the stored ModelFilters rather than in a fresh All.
            /// </summary>
            public static ObservableCollection<ACZoneFilter> All
            {
                get
                {
                    return new ObservableCollection<ACZoneFilter>
                           {
                                   new ACZoneFilter(GetZoneOption.AllInProject),
                                   new ACZoneFilter(GetZoneOption.CurrentFloor),
                                   new ACZoneFilter(GetZoneOption.Selected)
                           };
                }
            }

            public GetZoneOption Index { get; }

            public string Label { get; }
        }
    }
}
