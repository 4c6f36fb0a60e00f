/*
 * Drives the Revit synchronize dialog. The user picks a sync type (Revit rooms, spaces or areas
 * against galteNix rooms, room templates or functions), a Revit object scope and an optional
 * galteNix text filter, and the dialog previews how many elements link before it runs the
 * synchronization. Option flags are restored from the Registry in the constructor. SaveOptions
 * writes them back when the sync type changes, on cancel and after a successful sync. Every change
 * to the sync type, scope, attribute configuration or text filter goes through
 * TriggerFiltersChanged, which reloads both sides and rebuilds syncResult with
 * RevitSpatialElementSyncManager.SyncMatch. The nested SyncType subclasses supply per-type
 * loading, configuration lookup and element creation, and SyncConfig carries the chosen options
 * into SpatialElementSyncronizer.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Text;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// <see cref="View.SyncWindow"/>
    /// </summary>
    public class SyncViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Revit command context. Its Document is used for the active view, the design option
        /// lookup, the phase lookup and transactions, and it is passed to every SyncType call.
        /// </summary>
        private readonly IRevitCommandData data;
        /// <summary>
        /// Current Revit selection. It decides whether the Selection only filter is offered, and it
        /// is handed to GetRevitObjects for that scope.
        /// </summary>
        private readonly Selection selection;
        /// <summary>
        /// Captured once from CSProject.CurrentInstance. Only its CurrentUser is read here, for the
        /// write access check.
        /// </summary>
        private readonly CSProject project;

        /// <summary>
        /// Revit elements loaded by the last DoRefreshFilterResult. Null until the first refresh
        /// runs; reused by the diff pass in ExecuteSynchronize and by the result window.
        /// </summary>
        private IEnumerable<SpatialElement> revitobjects;
        /// <summary>
        /// Match result of the last refresh, or of the diff pass after a sync. It starts as an
        /// empty result so the count properties can be read before any refresh.
        /// </summary>
        private SyncMatchResultBase<RevitSpatialElement, SpatialDbItem> syncResult;

        /// <summary>
        /// Search attributes of the selected sync type, shown after an empty entry in
        /// FilterAttributes.
        /// </summary>
        private List<DbAttributeDefinition> attributes;
        private AttributeConfiguration selectedAttributeConfiguration;
        private RevitObjectFilter selectedRevitObjectFilter;
        /// <summary>
        /// galteNix attribute the text filter applies to. When it is null, no text filter is built
        /// even if GaltenixFilter has text.
        /// </summary>
        private DbAttributeDefinition selectedRoomAttribute;

        private bool add;
        /// <summary>
        /// Add value stashed while a level or selection scope forces Add off. It is restored when
        /// the schedule or placed scope is chosen again.
        /// </summary>
        private bool tmpAddRoom;
        private bool delete;
        /// <summary>
        /// Delete value, stashed and restored the same way as tmpAddRoom.
        /// </summary>
        private bool tmpDelRoom;
        /// <summary>
        /// True while stashed Add/Delete values exist, so that SaveOptions stores the stashed
        /// values rather than the forced false ones.
        /// </summary>
        private bool tmpPropertiesSet;

        private bool update;
        /// <summary>
        /// Dirty flag for the preview. It starts true so the first refresh after initialization
        /// actually loads data, and it is cleared after each refresh.
        /// </summary>
        private bool filtersChanged = true;
        /// <summary>
        /// Set just before the pre-sync refresh so that galteNix items are loaded with every
        /// attribute of the configuration. DoRefreshFilterResult resets it, so previews load only
        /// the key attributes.
        /// </summary>
        private bool useAllGaltenixAttributesFromConfig;
        /// <summary>
        /// False while the constructor or a sync type switch is still wiring properties. While it
        /// is false, DoRefreshFilterResult does nothing and EnableDisableOptions does not restore
        /// stashed values.
        /// </summary>
        private bool initialized;
        private SyncType selectedSyncType;
        /// <summary>
        /// Database filter built by the last refresh from the text filter and the model
        /// restriction. It is reused by the diff pass and by the result window.
        /// </summary>
        private DbFilter galtenixRoomFilter;

        /// <summary>
        /// Read directly by CanAdd, so a stored true blocks Add even while the gated ClearGaltenix
        /// getter reports false.
        /// </summary>
        private bool clearGaltenix;
        /// <summary>
        /// Backing flag and one of the four conditions checked by the CanClearGaltenix getter.
        /// </summary>
        private bool canClearGaltenix;

        private bool clearRevit;
        private bool canClearRevit;

        /// <summary>
        /// Combined with write access in CanUploadPictures. It follows Update and is cleared for
        /// area sync.
        /// </summary>
        private bool canUploadPictures;
        private bool uploadPictures;

        private bool onlyPrimaryDesignOption;

        #endregion

        #region Constructors
        /// <summary>
        /// Construction order matters. Stored flags are applied first, while no sync type or scope
        /// is selected. Then the filter list and the selected scope are set up, then the sync
        /// types. SelectedSyncType comes last, and its setter runs the first preview refresh.
        /// </summary>
        public SyncViewModel(IRevitCommandData data, Selection selection)
        {
            this.data = data;
            this.selection = selection;
            project = CSProject.CurrentInstance;

            // Label of the last chosen scope, as stored in the Registry.
            string filterLabel = Registry.ReadString(Registry.Key.RevitRoomFilter);
            // These setters run before any scope or sync type is selected, so CanAdd sees a null
            // filter and treats it as allowed. The later setters reapply the rules once the scope
            // and type exist.
            Add = Registry.ReadBoolean(Registry.Key.AddRoom);
            Delete = Registry.ReadBoolean(Registry.Key.DeleteRoom);
            ClearGaltenix = Registry.ReadBoolean(Registry.Key.ClearGaltenix);
            ClearRevit = Registry.ReadBoolean(Registry.Key.ClearRevit);

            Update = Registry.ReadBoolean(Registry.Key.UpdateRoom);
            UploadPictures = Registry.ReadBoolean(Registry.Key.UploadPictures);
            DeletePictures = Registry.ReadBoolean(Registry.Key.DeletePictures);
            GenerateKeyPlanView = Registry.ReadBoolean(Registry.Key.GenerateKeyPlanView);
            GenerateDetailCeilingPlanView = Registry.ReadBoolean(Registry.Key.GenerateDetailCeilingPlanView);
            DoNotDeleteViews = Registry.ReadBoolean(Registry.Key.DoNotDeleteImageViews);

            // Without room write rights (RoomRights other than 1), update and the picture options
            // are forced off regardless of the stored values.
            if (!UserHasWriteAccess)
            {
                Update = false;
                UploadPictures = false;
                DeletePictures = false;
            }

            // Command targets are private methods of this class. Synchronize gets a can-execute
            // check so it is disabled while a run is active.
            CancelSynchronizeCommand = new DelegateCommand(CancelSynchronize);
            RefreshFilterResultCommand = new DelegateCommand(DoRefreshFilterResult);
            ShowFilterResultWindowCommand = new DelegateCommand(DoShowFilterResultWindow);
            RefreshGaltenixFilterCommand = new DelegateCommand(o => TriggerFiltersChanged());
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronize, CanExecuteSynchronize);
            SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration());
            // Schedule and placed scopes are always offered. The level scope is offered only when
            // the active view has a generating level, and the selection scope only when something
            // is selected.
            RevitFilters = new ObservableCollection<RevitObjectFilter>();

            RevitObjectFilter defaultFilter = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllInSchedule);
            RevitFilters.Add(defaultFilter);

            RevitFilters.Add(new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllPlaced));

            // Stays null when the active view has no level, so a stored level choice falls back to
            // the schedule scope.
            RevitObjectFilter levelFilter = null;
            if (this.data.Document.ActiveView != null && this.data.Document.ActiveView.GenLevel != null)
            {
                levelFilter = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel);
                RevitFilters.Add(levelFilter);
            }

            // A live selection takes priority over the stored scope choice.
            if (IsAnyObjectsSelected())
            {
                RevitObjectFilter selectionFilter = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllSelected);

                RevitFilters.Add(selectionFilter);
                SelectedRevitObjectFilter = selectionFilter;
            }
            else if (!string.IsNullOrEmpty(filterLabel))
            {
                // The stored label is compared with the enum member name. Any other non-empty
                // value selects the schedule scope.
                if (levelFilter != null && filterLabel.Equals(RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel.ToString()))
                {
                    SelectedRevitObjectFilter = levelFilter;
                }
                else
                {
                    SelectedRevitObjectFilter = defaultFilter;
                }
            }
            else
            {
                SelectedRevitObjectFilter = defaultFilter;
            }

            // Empty result, so the count properties return zero until the first refresh.
            syncResult = new SyncMatchResultBase<RevitSpatialElement, SpatialDbItem>();

            // Room and template sync against Revit rooms are always listed.
            SyncTypes = new List<SyncType>
            {
                new RoomToRoomSync(),
                new TemplateToRoomSync()
            };

            // Space-based sync types are added only when the plugin runs as the Revit or MEP
            // product type.
            if(GaltenixRevitPlugin.ProductType == Autodesk.Revit.ApplicationServices.ProductType.Revit ||
               GaltenixRevitPlugin.ProductType == Autodesk.Revit.ApplicationServices.ProductType.MEP)
            {
                SyncTypes.Add(new RoomToSpaceSync());
                SyncTypes.Add(new TemplateToSpaceSync());
            }

            // Area sync is listed for every product type.
            SyncTypes.Add(new RoomLevelSyncType());

            // Any DesignOption element in the document enables the primary-option checkbox.
            // Without one, OnlyPrimaryDesignOption stays false and the stored value is ignored.
            var designOptionCollector = new FilteredElementCollector(data.Document)
                .OfClass(typeof(DesignOption))
                .Cast<object>()
                .ToList();

            if (designOptionCollector.Any())
            {
                ModelHasDesignOptions = true;
                OnlyPrimaryDesignOption =
                    Registry.ReadBoolean(Registry.Key.OnlyPrimaryDesignOption);
            }

            // Sync types without a current attribute configuration are dropped, so the list may
            // end up empty. In that case no sync type is selected and no preview is loaded.
            SyncTypes = SyncTypes.Where(s => s.GetAttributeConfiguration(data) != null).ToList();

            if (SyncTypes.Any())
            {
                // Reselects the type whose class name SaveOptions stored, otherwise the first
                // remaining type. Example: a stored "TemplateToRoomSync" selects that type if it
                // survived the configuration check above; if it did not, RoomToRoomSync or the
                // next surviving type is used.
                SelectedSyncType = SyncTypes.FirstOrDefault(t => t.SyncTypeLabel == Registry.ReadString(Registry.Key.GaltenixItemType)) ?? SyncTypes[0];
            }

            // Executing this command marks the dialog cancelled. Closing is blocked while a sync
            // runs unless cancellation was already requested.
            WindowCloseCommand = new DelegateCommand(o => IsCanceled = true, o => !IsRunning || IsCanceled);
            // SelectedSyncType already sets this flag when a type is chosen. This line covers the
            // case where no sync type survived the check above.
            initialized = true;
        }
        #endregion

        #region Properties

        public DelegateCommand WindowCloseCommand { get; set; }

        public DelegateCommand CancelSynchronizeCommand { get; private set; }

        public string Title => "Synchronize";

        /// <summary>
        /// Gets or sets a value indicating whether galteNix rooms should be added to Revit Model.
        /// </summary>
        /// <value><c>true</c> if this instance should be added; otherwise, <c>false</c>.</value>
        public bool Add
        {
            // Add reads true only when the stored choice is set and CanAdd allows it. Example: add
            // stored as true with the Current level only scope selected reads false, so SyncConfig
            // receives false.
            get { return CanAdd && add; }
            set
            {
                // The field is written before the check below, which reads the gated getter.
                add = value;

                // Outside area sync, adding and clearing galteNix values exclude each other.
                // Turning Add on clears the ClearGaltenix choice and its enabling flag.
                if (Add && !(SelectedSyncType is RoomLevelSyncType))
                {
                    clearGaltenix = false;
                    CanClearGaltenix = false;
                }
                else
                {
                    // Only the backing flag is set here. CanClearGaltenix still also requires
                    // Update, write access and Add being off.
                    CanClearGaltenix = true;
                }

                OnPropertyChanged("Add");
                OnPropertyChanged("ClearGaltenix");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Revit Rooms not connected to galteNix rooms should be deleted.
        /// </summary>
        /// <value><c>true</c> if this instance should be delete; otherwise, <c>false</c>.</value>
        public bool Delete
        {
            get { return delete; }
            set
            {
                delete = value;

                // Mirrors Add: outside area sync, deleting unlinked Revit elements and clearing
                // Revit values exclude each other.
                if (value && !(SelectedSyncType is RoomLevelSyncType))
                {
                    clearRevit = false;
                    CanClearRevit = false;
                }
                else
                {
                    CanClearRevit = true;
                }

                OnPropertyChanged("Delete");
                OnPropertyChanged("ClearRevit");
            }
        }

        public bool DeletePictures { get; set; }

        public bool DoNotDeleteViews { get; set; }

        public IList<SyncType> SyncTypes { get; set; }

        public string GaltenixFilter { get; set; }

        /// <summary>
        /// The count properties read the current syncResult. DoRefreshFilterResult raises their
        /// change notifications after each rebuild.
        /// </summary>
        public int UnLinkedRevitDuplicateObjectsCount => syncResult.DuplicateExternalApplication.Count;

        public int UnLinkedGaltenixDuplicateObjectsCount => syncResult.DuplicateGaltenix.Count;

        public int LinkedCount => syncResult.LinkedCount;

        public int UnLinkedRevitUniqueObjectsCount => syncResult.OnlyExternalApplication.Count;

        public int UnLinkedGaltenixUniqueObjectsCount => syncResult.OnlyGaltenix.Count;

        /// <summary>
        /// Gets a value indicating whether image upload warning should be shown.
        /// </summary>
        /// <value>
        /// <c>true</c> if [show add image warning]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAddImageWarning => UploadPictures &&
            ((RevitObjectFilter.RevitObjectFilterType)SelectedRevitObjectFilter.Index != RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel &&
            (RevitObjectFilter.RevitObjectFilterType)SelectedRevitObjectFilter.Index != RevitObjectFilter.RevitObjectFilterType.AllSelected);

        public bool GenerateDetailCeilingPlanView { get; set; }

        public bool GenerateKeyPlanView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether image upload is possible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can upload pictures; otherwise, <c>false</c>.
        /// </value>
        public bool CanUploadPictures => UserHasWriteAccess && canUploadPictures;

        public bool IsCanceled { get; private set; }

        public bool IsRunning { get; private set; }

        public bool CanDelete { get; private set; }

        /// <summary>
        /// Adding requires the schedule scope (or no scope yet), a sync type other than area sync,
        /// and no clearing of galteNix values. It reads the raw clearGaltenix field, not the gated
        /// getter.
        /// </summary>
        public bool CanAdd => !clearGaltenix && !(selectedSyncType is RoomLevelSyncType) &&
            (selectedRevitObjectFilter == null || (RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index ==
            RevitObjectFilter.RevitObjectFilterType.AllInSchedule);

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>
        /// The progress.
        /// </value>
        public int Progress { get; private set; }

        /// <summary>
        /// Set by SetProgressText. ReportProgress updates Progress the same way.
        /// </summary>
        public string ProgressText { get; private set; }

        /// <summary>
        /// Used from xaml view, in order to refresh the search results.
        /// </summary>
        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }

        public DelegateCommand RefreshFilterResultCommand { get; private set; }

        /// <summary>
        /// Scopes offered in the dialog. The constructor builds this list depending on the active
        /// view and the selection.
        /// </summary>
        public ObservableCollection<RevitObjectFilter> RevitFilters { get; private set; }

        /// <summary>
        /// Rebuilt on every read. An empty string comes first so the filter field can be left
        /// unset, followed by the current sync type's search attributes.
        /// </summary>
        public CompositeCollection FilterAttributes
        {
            get
            {
                CompositeCollection c = new CompositeCollection
                {
                    string.Empty,
                    new CollectionContainer
                    {
                        Collection = attributes
                    }
                };
                return c;
            }
        }

        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        /// <summary>
        /// Collapsed when the selected configuration produced no model filter.
        /// </summary>
        public Visibility ModelFilterVisibility => ModelFilter?.ExtraFilterVisibility ?? Visibility.Collapsed;

        public LinkRoomViewModelBase.ModelFilterInfo ModelFilter { get; set; }

        /// <summary>
        /// Setting a configuration re-evaluates the model name restriction and refreshes the
        /// preview.
        /// </summary>
        public AttributeConfiguration SelectedAttributeConfiguration
        {
            get { return selectedAttributeConfiguration; }
            set
            {
                selectedAttributeConfiguration = value;
                try
                {
                    // ModelFilter is derived from the configuration and the document. Its
                    // ModelFilter part is combined into every galteNix query in
                    // DoRefreshFilterResult.
                    ModelFilter = ModelNameAttribute.CheckForModelRestriction(data, SelectedAttributeConfiguration);
                }
                catch (ModelNameAttribute.ModelNameNotSetException)
                {
                    // When the configuration needs a model name that is not set, the user is told,
                    // the window closes and the exception is rethrown to whoever assigned the
                    // configuration. That includes the constructor, through SelectedSyncType.
                    MessageBox.Show("The configuration you are using requires a model name to be set. Please set this in the Options dialog",
                        "Model name is required", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Close();
                    throw;
                }

                OnPropertyChanged("ModelFilterVisibility");
                OnPropertyChanged("ModelFilter");

                // Marks the filters dirty and refreshes. During a sync type switch, initialized is
                // false, so this refresh is skipped and the setter refreshes once at its end.
                TriggerFiltersChanged();
            }
        }

        public SyncType SelectedSyncType
        {
            get { return selectedSyncType; }
            set
            {
                // Reassigning the same type does nothing: options are not saved and nothing is
                // reloaded.
                if (selectedSyncType == value)
                {
                    return;
                }

                // Options of the outgoing type are saved first, because each type keeps its filter
                // text and field under its own Registry keys.
                if (selectedSyncType != null)
                {
                    SaveOptions();
                }

                // A type without a current configuration is rejected silently, and the previous
                // type stays selected.
                var selectedConfig = value.GetAttributeConfiguration(data);
                if (selectedConfig == null)
                {
                    return;
                }

                selectedSyncType = value;
                // Creates the type's attribute manager on first use. Selecting the same type again
                // reuses it.
                selectedSyncType.Initialize(data);

                // initialized is turned off so that the property changes below do not each reload
                // data, and so that EnableDisableOptions does not restore stashed Add/Delete
                // values.
                initialized = false;
                EnableDisableOptions();

                // Runs the model name check, which may close the window and rethrow.
                SelectedAttributeConfiguration = selectedConfig;
                OnPropertyChanged("SelectedAttributeConfiguration");

                attributes = selectedSyncType.SearchAttributes;
                OnPropertyChanged("FilterAttributes");

                // Restores the filter attribute by matching its StringId against the value stored
                // under the type's field key. The result is null when no attribute matches.
                selectedRoomAttribute = attributes.FirstOrDefault(
                        filter => filter.StringId == Registry.ReadString(selectedSyncType.RegistryFilterFieldKey)
                );

                // Filter text is restored from the type's own key. Types that share keys (room and
                // space sync, or both template types) share the stored text.
                GaltenixFilter = Registry.ReadString(selectedSyncType.RegistryFilterValueKey);

                OnPropertyChanged("SelectedRoomAttribute");
                OnPropertyChanged("GaltenixFilter");

                initialized = true;
                // A single reload with the restored type, configuration, attribute and text.
                DoRefreshFilterResult(null);
            }
        }

        /// <summary>
        /// Gets or sets the selected filter.
        /// </summary>
        /// <value>The selected filter.</value>
        public RevitObjectFilter SelectedRevitObjectFilter
        {
            get { return selectedRevitObjectFilter; }
            set
            {
                // Each scope change reloads the preview and reapplies the Add, Delete and Clear
                // rules for the new scope.
                selectedRevitObjectFilter = value;
                TriggerFiltersChanged();
                EnableDisableOptions();
                OnPropertyChanged("ShowAddImageWarning");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Closing the window through its frame counts as cancellation. Unlike the Cancel command,
        /// options are not saved on this path.
        /// </summary>
        protected override void HandleWindowClosing()
        {
            IsCanceled = true;
        }

        /// <summary>
        /// Enables the disable options.
        /// </summary>
        private void EnableDisableOptions()
        {
            // Area sync turns off every add, delete, clear and picture option. Under the schedule
            // or placed scope (index 0 is AllInSchedule), stashed choices are restored and what
            // may be enabled is recomputed. Under the level and selection scopes, Add and Delete
            // are stashed and forced off.
            if (selectedSyncType is RoomLevelSyncType)
            {
                Add = false;
                Delete = false;
                ClearGaltenix = false;
                ClearRevit = false;
                CanDelete = false;
                UploadPictures = false;
                canUploadPictures = false;
                CanClearGaltenix = false;
                CanClearRevit = false;
            }
            else if ((int)(RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index == 0 || (RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index
                == RevitObjectFilter.RevitObjectFilterType.AllPlaced)
            {
                // Restore last settings
                if (initialized)
                {
                    // Example: tick Add under All in schedule, then switch to Selection only,
                    // which stashes true and sets Add to false. Switching back to All in schedule
                    // sets Add to true again.
                    Add = tmpAddRoom;
                    Delete = tmpDelRoom;
                    // The stash is cleared after restoring, so SaveOptions stores the live values
                    // again.
                    tmpPropertiesSet = false;
                    tmpAddRoom = false;
                    tmpDelRoom = false;
                }

                // Picture upload is offered only while Update is on.
                canUploadPictures = Update;

                // Deleting and clearing Revit values exclude each other. Clearing galteNix values
                // additionally needs Update on and Add off.
                CanDelete = !ClearRevit;
                CanClearGaltenix = !Add && Update;
                CanClearRevit = !Delete;
            }
            else
            {
                // SaveOptions uses these stash fields, so the user's choices persist even though
                // the dialog shows them as off.
                tmpPropertiesSet = true;
                tmpAddRoom = Add;
                Add = false;
                tmpDelRoom = Delete;
                Delete = false;
                // The clear choices are reset but not stashed, so they stay off when the scope
                // changes back.
                ClearGaltenix = false;
                ClearRevit = false;
                CanDelete = false;
                CanClearRevit = true;
                CanClearGaltenix = false;
            }

            // Raised together because these properties are computed from each other and from the
            // scope.
            OnPropertyChanged("Add");
            OnPropertyChanged("Delete");
            OnPropertyChanged("CanDelete");
            OnPropertyChanged("CanAdd");
            OnPropertyChanged("UploadPictures");
            OnPropertyChanged("CanUploadPictures");
            OnPropertyChanged("CanClearGaltenix");
            OnPropertyChanged("CanClearRevit");
            OnPropertyChanged("SelectedSyncType");
        }

        /// <summary>
        /// Gets or sets the galtenix attribute used for filters.
        /// </summary>
        /// <value>The galtenix attribute used for filters.</value>
        public DbAttributeDefinition SelectedRoomAttribute
        {
            get { return selectedRoomAttribute; }
            set
            {
                // A new filter attribute reloads the preview.
                selectedRoomAttribute = value;
                TriggerFiltersChanged();
            }
        }

        /// <summary>
        /// Gets the show filter result window command.
        /// </summary>
        /// <value>The show filter result window command.</value>
        public DelegateCommand ShowFilterResultWindowCommand { get; private set; }

        /// <summary>
        /// Gets the synchronize command.
        /// </summary>
        /// <value>The synchronize command.</value>
        public DelegateCommand SynchronizeCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether existing rooms should be updated.
        /// </summary>
        /// <value><c>true</c> if update; otherwise, <c>false</c>.</value>
        public bool Update
        {
            get { return update; }
            set
            {
                // The field is written first so that later reads of Update, such as in
                // CanClearGaltenix, see the new value.
                update = value;
                if (value && !(SelectedSyncType is RoomLevelSyncType))
                {
                    // Update enables picture upload. Clearing galteNix values is unlocked only for
                    // the schedule or placed scope.
                    canUploadPictures = Update;

                    if (selectedRevitObjectFilter != null &&
                        (
                            (int)(RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index == 0
                            || (RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index ==
                            RevitObjectFilter.RevitObjectFilterType.AllPlaced
                        ))
                    {
                        canClearGaltenix = true;
                    }
                }
                else
                {
                    // Turning Update off (or area sync) also turns off picture upload and the
                    // galteNix clear choice, both in their raw fields.
                    UploadPictures = false;
                    canUploadPictures = false;
                    canClearGaltenix = false;
                    clearGaltenix = false;
                }

                OnPropertyChanged("UploadPictures");
                OnPropertyChanged("CanUploadPictures");
                OnPropertyChanged("CanClearGaltenix");
                OnPropertyChanged("CanAdd");
                OnPropertyChanged("ClearGaltenix");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to upload image
        /// </summary>
        /// <value>
        ///   <c>true</c> if [upload pictures]; otherwise, <c>false</c>.
        /// </value>
        public bool UploadPictures
        {
            get { return uploadPictures; }
            set
            {
                // ShowAddImageWarning depends on this value. It is true when uploading with the
                // schedule or placed scope, and false with the level or selection scope.
                uploadPictures = value;
                OnPropertyChanged("UploadPictures");
                OnPropertyChanged("ShowAddImageWarning");
            }
        }

        /// <summary>
        /// Gets if user has write access right
        /// </summary>
        public bool UserHasWriteAccess => project.CurrentUser.RoomRights == 1;

        /// <summary>
        /// Gets or sets a value indicating whether [clear galtenix values].
        /// </summary>
        /// <value><c>true</c> if [clear galtenix values]; otherwise, <c>false</c>.</value>
        public bool ClearGaltenix
        {
            // The getter is gated by CanClearGaltenix, so a stored true reads false when clearing
            // is not allowed. ExecuteSynchronize passes the raw field instead.
            get { return CanClearGaltenix && clearGaltenix; }
            set
            {
                // Writing false here is what makes Add possible again, since CanAdd reads this
                // field.
                clearGaltenix = value;
                OnPropertyChanged("ClearGaltenix");
                OnPropertyChanged("CanAdd");
                OnPropertyChanged("Add");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ClearGaltenix can be set
        /// </summary>
        /// <value><c>true</c> if [clear galtenix values]; otherwise, <c>false</c>.</value>
        public bool CanClearGaltenix
        {
            get
            {
                // All four conditions must hold: Add not chosen, room write access, Update on and
                // the backing flag set. Example: Update on, Add off, schedule scope and write
                // access give true; ticking Add turns it false.
                return !add && UserHasWriteAccess && Update && canClearGaltenix;
            }

            set
            {
                canClearGaltenix = value;
                OnPropertyChanged("CanClearGaltenix");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [clear Revit values].
        /// </summary>
        /// <value><c>true</c> if [clear Revit values]; otherwise, <c>false</c>.</value>
        public bool ClearRevit
        {
            get { return clearRevit; }
            set
            {
                clearRevit = value;
                if (value && !(SelectedSyncType is RoomLevelSyncType))
                {
                    // Clearing Revit values turns Delete off through its field, without running
                    // the Delete setter.
                    delete = false;
                    CanDelete = false;
                }
                else
                {
                    // When Revit values are not being cleared (or for area sync), Delete is
                    // offered only for the schedule or placed scope.
                    CanDelete = selectedRevitObjectFilter != null && (
                            (int)(RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index == 0 ||
                            (RevitObjectFilter.RevitObjectFilterType)selectedRevitObjectFilter.Index ==
                            RevitObjectFilter.RevitObjectFilterType.AllPlaced);
                }

                OnPropertyChanged("ClearRevit");
                OnPropertyChanged("CanDelete");
                OnPropertyChanged("Delete");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CanClearRevit can be set
        /// </summary>
        /// <value><c>true</c> if [clear Revit values]; otherwise, <c>false</c>.</value>
        public bool CanClearRevit
        {
            get
            {
                return canClearRevit;
            }

            set
            {
                canClearRevit = value;
                OnPropertyChanged("CanClearRevit");
            }
        }

        /// <summary>
        /// Set in the constructor when the document contains any design option.
        /// </summary>
        public bool ModelHasDesignOptions { get; private set; }

        public bool OnlyPrimaryDesignOption
        {
            get { return onlyPrimaryDesignOption; }
            set
            {
                // Changing the design option scope reloads the Revit side of the preview.
                onlyPrimaryDesignOption = value;
                TriggerFiltersChanged();
            }
        }

        /// <summary>
        /// Blocks a second run while one is active.
        /// </summary>
        public bool CanExecuteSynchronize(object param)
        {
            if (IsRunning)
            {
                return false;
            }

            return true;
        }

        public void ExecuteSynchronize(object param)
        {
            // IsRunning is raised and DoEvents pumps the UI, so the disabled button and the
            // progress area show before the long synchronous work starts.
            IsRunning = true;
            SynchronizeCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("IsRunning");
            WpfUtil.DoEvents();

            ExecuteSynchronize();
            // The window closes once the run returns, including early returns at a confirmation
            // dialog or a check.
            Close();
        }

        /// <summary>
        /// SyncConfig carries this view model, so these progress methods can be reached from the
        /// sync code. DoEvents lets the bound progress display repaint during the blocking run.
        /// </summary>
        public void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        public void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged("ProgressText");
            WpfUtil.DoEvents();
        }
        #endregion

        #region Methods



        /// <summary>
        /// Cancel saves the current options, unlike closing the window from its frame.
        /// </summary>
        private void CancelSynchronize(object param)
        {
            if (selectedSyncType != null)
            {
                SaveOptions();
            }

            IsCanceled = true;
            Close();
        }

        /// <summary>
        /// Executes the synchronization.
        /// </summary>
        private void ExecuteSynchronize()
        {
            // Snapshot of the dialog options at the moment Synchronize is clicked. The attribute
            // configuration and the phase are added further down.
            SyncConfig config = new SyncConfig(this)
            {
                AddGaltenixRoomToSchedule = Add,
                ContinueIfManyRooms = true,
                DeletePictures = DeletePictures,
                GenerateKeyPlanView = GenerateKeyPlanView,
                GenerateDetailCeilingPlanView = GenerateDetailCeilingPlanView,
                DoNotDeleteViews = DoNotDeleteViews,
                RemoveUnlinkedRevitRooms = Delete,
                UpdateRoom = Update,
                UploadPictures = UploadPictures,
                ClearGaltenixValues = clearGaltenix,
                ClearRevitValues = clearRevit
            };

            // Nothing can be matched without a configuration.
            if (SelectedAttributeConfiguration == null)
            {
                TaskDialog.Show(
                    "galteNix Revit Plugin",
                    "You need to create a configuration in order to synchronize elements",
                    TaskDialogCommonButtons.Ok);
                return;
            }

            // The confirmation counts come from the current preview result. It is reloaded with
            // all attributes only further down.
            if (config.ClearGaltenixValues && syncResult.OnlyGaltenix.Any())
            {
                var builder = new StringBuilder();
                var keyAttributeDefinition = SelectedAttributeConfiguration.KeyAttributeDefinition;
                // The key attribute is listed as cleared only when its Revit side is read-only and
                // its galteNix side is writable.
                if (keyAttributeDefinition.ExternalAttributeDefinition != null &&
                    keyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly &&
                    !keyAttributeDefinition.GaltenixAttributeDefinition.IsReadOnly)
                {
                    builder.AppendLine(keyAttributeDefinition.GaltenixAttributeLabel);
                }

                // Every Revit-to-galteNix element except model name ones is listed. Cancelling the
                // dialog aborts the run before anything is written.
                var query = from e in SelectedAttributeConfiguration.Elements
                            where e.Direction == AttributeConfigurationElementDirection.RevitToGaltenix
                            where !(e.ExternalAttributeDefinition is ModelNameAttribute)
                            select e;

                foreach (var attributeConfigurationElement in query)
                {
                    builder.AppendLine(attributeConfigurationElement.GaltenixAttributeLabel);
                }

                // No dialog is shown when nothing would be listed.
                if (builder.Length > 0)
                {
                    TaskDialog dialog = new TaskDialog("galteNix Revit Plugin")
                    {
                        MainInstruction = "This will empty/clear the following values for {0} rooms in galteNix:".FormatWith(syncResult.OnlyGaltenix.Count),
                        MainContent = builder.ToString(),
                        CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
                    };

                    if (dialog.Show() != TaskDialogResult.Ok)
                    {
                        return;
                    }
                }
            }


            // Same confirmation for Revit values, counted over elements found only in Revit.
            if (config.ClearRevitValues && syncResult.OnlyExternalApplication.Any())
            {
                var builder = new StringBuilder();
                var keyAttributeDefinition = SelectedAttributeConfiguration.KeyAttributeDefinition;
                // Here the key is listed when its Revit side is writable.
                if (keyAttributeDefinition.ExternalAttributeDefinition != null &&
                    !keyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly)
                {
                    builder.AppendLine(keyAttributeDefinition.ExternalAttributeLabel);
                }

                // Every galteNix-to-Revit element is listed, model name ones included.
                var query = from e in SelectedAttributeConfiguration.Elements
                            where e.Direction == AttributeConfigurationElementDirection.GaltenixToRevit
                            select e;

                foreach (var attributeConfigurationElement in query)
                {
                    builder.AppendLine(attributeConfigurationElement.ExternalAttributeLabel);
                }

                if (builder.Length > 0)
                {
                    TaskDialog dialog = new TaskDialog("galteNix Revit Plugin")
                    {
                        MainInstruction = "This will empty/clear the following values for {0} rooms in Revit:".FormatWith(syncResult.OnlyExternalApplication.Count),
                        MainContent = builder.ToString(),
                        CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
                    };

                    if (dialog.Show() != TaskDialogResult.Ok)
                    {
                        return;
                    }
                }
            }

            // OK we are good to go!

            config.AttributeConfiguration = SelectedAttributeConfiguration;

            SetProgressText("Fetching data from galteNix database");

            // The run stops with an exception while initialized is false.
            if (!initialized)
            {
                throw new ApplicationException("Not all rooms are loaded yet. Unable to synchronize. The issue will be reported. Please refer to GALTENIX-26649.");
            }

            // Makes the forced refresh below load galteNix items with all configured attributes.
            // DoRefreshFilterResult resets the flag afterwards.
            useAllGaltenixAttributesFromConfig = true;

            // Forces a reload even if no filter changed, so syncResult holds full attribute data
            // before the sync.
            TriggerFiltersChanged();
            // More than 1000 linked or galteNix-only items asks for confirmation, and anything but
            // Yes aborts. Example: 1200 linked items asks; 900 linked plus 300 galteNix-only does
            // not, since each count is checked on its own.
            if (syncResult.LinkedCount > 1000 || syncResult.OnlyGaltenix.Count > 1000)
            {
                TaskDialog dialog = new TaskDialog("galteNix Revit Plugin")
                {
                    MainContent = "There are over 1000 elements matching your room filter (or a lack of one). Are you sure you want to continue? This may take a long time.",
                    CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No
                };

                if (dialog.Show() != TaskDialogResult.Yes)
                {
                    config.ContinueIfManyRooms = false;
                    return;
                }
            }

            // The sync needs a phase from the document. Without one, the run stops with a message.
            config.CurrentPhase = RevitUtils.GetCurrentPhase(data.Document);
            if (config.CurrentPhase == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", "Synchronizing failed. You must do the synchronization from a level.");
                return;
            }

            // Options are saved only when the synchronizer reports success. The diff pass below
            // runs either way.
            if (SpatialElementSyncronizer.SyncGaltenixAndRevit(config, selectedSyncType, data, syncResult))
            {
                SaveOptions();
            }

            // Sync sqf and diff_designed_programmed - this has to be done after all syncs has been executed
            if (!selectedAttributeConfiguration.Elements.Any(a => a.GaltenixAttributeDefinition.StringId.Contains("diff_designed_programmed") &&
                a.Direction == AttributeConfigurationElementDirection.GaltenixToRevit))
            {
                return;
            }

            // The diff pass runs only when the configuration writes a diff_designed_programmed
            // value to Revit and also reads actual_sqm from Revit. If either is missing, the
            // method returns here.
            if (!selectedAttributeConfiguration.Elements.Any(a => a.GaltenixAttributeDefinition.StringId == "actual_sqm" &&
                a.Direction == AttributeConfigurationElementDirection.RevitToGaltenix))
            {
                return;
            }

            // galteNix items are reloaded after the main sync, with all attributes and the filter
            // from the last refresh.
            var rooms = selectedSyncType
                .GetdPrisatraObjects(true, selectedAttributeConfiguration, galtenixRoomFilter);

            // Only elements whose galteNix id contains diff_designed_programmed are synced in this
            // pass.
            var syncElements = selectedAttributeConfiguration.Elements.Where(a => a.GaltenixAttributeDefinition.StringId.Contains("diff_designed_programmed"))
                .ToArray();

            var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(selectedAttributeConfiguration);
            // Replaces syncResult, matching against the Revit elements loaded by the last refresh.
            syncResult = syncManager.SyncMatch(rooms, revitobjects, data);

            // All updates of this pass run in one transaction. If the transaction does not start,
            // nothing is written.
            var transaction = RevitUtils.InitializeTransaction(data.Document);

            if (transaction.Start("SynchronizeCommand with galteNix") != TransactionStatus.Started)
            {
                return;
            }

            foreach (var match in syncResult.Linked)
            {
                // Pictures are left untouched in this pass.
                syncManager.SyncItemData(match.GaltenixItem, match.ExternalElement, updateExternalPictures: false, syncElementAttributes: syncElements);
            }

            // Committed once, after all linked matches are processed.
            RevitUtils.CommitWithChecks(transaction, data.Document);
        }

        /// <summary>
        /// Selects the attribute configuration.
        /// </summary>
        private void SelectAttributeConfiguration()
        {
            // The options decide which configuration kinds the dialog lists, which differs per
            // sync type.
            AttributeConfigurationSelectionViewModel.Options options = selectedSyncType.AttributeSelectionOptions;

            AttributeConfigurationSelectionViewModel viewModel = new AttributeConfigurationSelectionViewModel(data, options)
            {
                SaveSettings = false
            };

            // Modal. The choice is read back after the dialog returns.
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);
            // Assigning the choice runs the model name check and reloads the preview.
            SelectedAttributeConfiguration = viewModel.GetOneSelectedConfig();
            OnPropertyChanged("SelectedAttributeConfiguration");
        }

        /// <summary>
        /// Refreshes the lazy results.
        /// </summary>
        /// <param name="param">The param.</param>
        private void DoRefreshFilterResult(object param)
        {
            // Skipped during setup, when nothing changed, or without a configuration. initialized
            // and filtersChanged must both be true.
            if (!initialized || !filtersChanged || selectedAttributeConfiguration == null)
            {
                return;
            }

            // Reset so that empty text or a missing attribute leaves only the model restriction.
            galtenixRoomFilter = null;

            if (selectedRoomAttribute != null && !string.IsNullOrEmpty(GaltenixFilter))
            {
                // ILIKE matches case-insensitively against a pattern in which % stands for any run
                // of characters.
                DbFilterAttribute denominationFilter = new DbFilterAttribute(selectedRoomAttribute)
                {
                    Operator = "ILIKE"
                };

                // A star is the user's wildcard; without one, the text may match anywhere.
                // Example: " B1* " becomes "B1%" and "lab" becomes "%lab%". In both cases
                // backslashes are doubled.
                if (GaltenixFilter.Contains("*"))
                {
                    denominationFilter.Value = GaltenixFilter.Trim().Replace("*", "%").Replace("\\", "\\\\");
                }
                else
                {
                    denominationFilter.Value = "%" + GaltenixFilter.Trim().Replace("\\", "\\\\") + "%";
                }

                galtenixRoomFilter = new DbFilter(denominationFilter);
            }

            // The text filter, which may still be null, is combined with the model restriction.
            galtenixRoomFilter = DbFilter.And(galtenixRoomFilter, ModelFilter.ModelFilter);

            // The Revit side is loaded for the selected scope and design option setting.
            revitobjects = selectedSyncType.GetRevitObjects((RevitObjectFilter.RevitObjectFilterType)SelectedRevitObjectFilter.Index, data, selection, OnlyPrimaryDesignOption);
            // Previews request only the key attributes, unless the flag was set for the pre-sync
            // refresh.
            var rooms = selectedSyncType.GetdPrisatraObjects(useAllGaltenixAttributesFromConfig, selectedAttributeConfiguration, galtenixRoomFilter);

            var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(selectedAttributeConfiguration);
            // The last argument is true only for area sync.
            syncResult = syncManager.SyncMatch(rooms, revitobjects, data, selectedSyncType is RoomLevelSyncType);

            // Both flags are reset, so further calls do nothing until a setter marks the filters
            // dirty again.
            useAllGaltenixAttributesFromConfig = false;
            filtersChanged = false;

            OnPropertyChanged("LinkedCount");
            OnPropertyChanged("UnLinkedRevitUniqueObjectsCount");
            OnPropertyChanged("UnLinkedRevitDuplicateObjectsCount");
            OnPropertyChanged("UnLinkedGaltenixUniqueObjectsCount");
            OnPropertyChanged("UnLinkedGaltenixDuplicateObjectsCount");
        }

        /// <summary>
        /// Shows the results.
        /// </summary>
        /// <param name="param">The param.</param>
        private void DoShowFilterResultWindow(object param)
        {
            // An empty list is shown when no refresh has loaded Revit elements yet.
            var externalElements = new List<RevitSpatialElement>();

            if (revitobjects != null)
            {
                externalElements = revitobjects.Select(elem => new RevitSpatialElement(elem, data)).ToList();
            }

            // The sync type builds its own result view model from its builder, galteNix attribute
            // ids and Revit parameters.
            ViewModelBase viewModel = selectedSyncType.GetSyncFilterResultViewModel(selectedAttributeConfiguration, externalElements, galtenixRoomFilter);
            DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, viewModel);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Number of elements in the current selection.
        /// </summary>
        private bool IsAnyObjectsSelected() => selection.Elements.Size > 0;

        private void SaveOptions()
        {
            // The scope's display label is what gets stored.
            if (selectedRevitObjectFilter != null)
            {
                Registry.WriteString(Registry.Key.RevitRoomFilter, selectedRevitObjectFilter.Label);
            }

            Registry.WriteString(selectedSyncType.RegistryFilterValueKey, GaltenixFilter);

            Registry.WriteString(
                selectedSyncType.RegistryFilterFieldKey,
                selectedRoomAttribute != null ? selectedRoomAttribute.StringId : string.Empty
            );

            // While a level or selection scope has forced Add and Delete off, the stashed values
            // are stored instead, so the dialog reopens with the user's own choices.
            bool addTemp = Add;
            bool delTemp = Delete;
            if (tmpPropertiesSet)
            {
                addTemp = tmpAddRoom;
                delTemp = tmpDelRoom;
            }

            Registry.WriteBoolean(Registry.Key.AddRoom, addTemp);
            Registry.WriteBoolean(Registry.Key.DeleteRoom, delTemp);
            Registry.WriteBoolean(Registry.Key.UpdateRoom, Update);
            Registry.WriteBoolean(Registry.Key.UploadPictures, UploadPictures);
            Registry.WriteBoolean(Registry.Key.DeletePictures, DeletePictures);
            Registry.WriteBoolean(Registry.Key.GenerateKeyPlanView, GenerateKeyPlanView);
            Registry.WriteBoolean(Registry.Key.GenerateDetailCeilingPlanView, GenerateDetailCeilingPlanView);
            Registry.WriteBoolean(Registry.Key.DoNotDeleteImageViews, DoNotDeleteViews);
            // Stores the gated value, so a clear choice that is not currently allowed is saved as
            // false.
            Registry.WriteBoolean(Registry.Key.ClearGaltenix, ClearGaltenix);
            Registry.WriteBoolean(Registry.Key.ClearRevit, ClearRevit);
            // Class name of the type, matched in the constructor to reselect it.
            Registry.WriteString(Registry.Key.GaltenixItemType, selectedSyncType.SyncTypeLabel);
            Registry.WriteBoolean(Registry.Key.OnlyPrimaryDesignOption, OnlyPrimaryDesignOption);
        }

        /// <summary>
        /// Every filter-affecting setter ends here, and the reload runs immediately.
        /// </summary>
        private void TriggerFiltersChanged()
        {
            filtersChanged = true;

            DoRefreshFilterResult(null);
        }
        #endregion

        #region Subclasses
        /// <summary>
        /// Strategy for one pairing of a Revit element kind with a galteNix item kind. It decides
        /// which elements and items to load, which configuration applies, how Revit elements are
        /// created and which result view model is shown.
        /// </summary>
        public abstract class SyncType
        {
            /// <summary>
            /// Guards Initialize so the attribute manager is created once per instance.
            /// </summary>
            protected bool isInitialized;
            /// <summary>
            /// Created by Initialize. CreateSharedParameters and GetSyncFilterResultViewModel use
            /// it, so Initialize must run first.
            /// </summary>
            protected IExternalAttributeManager externalAttributeManager;

            public abstract List<DbAttributeDefinition> SearchAttributes { get; }
            public abstract AttributeConfigurationSelectionViewModel.Options AttributeSelectionOptions { get; }
            public abstract IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption);
            /// <summary>
            /// With allAttributes true, every galteNix attribute of the configuration is requested
            /// on top of the fixed ids.
            /// </summary>
            public abstract IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, AttributeConfiguration selectedAttributeConfiguration, DbFilter filter);
            public abstract AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data);
            public abstract void Initialize(IRevitCommandData data);
            public abstract void CreateSharedParameters(AttributeConfiguration config, Document doc);
            public abstract SpatialElement NewElement(Document doc, Phase phase);

            /// <summary>
            /// Registry keys for the filter field and the filter text. Several types share the same
            /// pair.
            /// </summary>
            public Registry.Key RegistryFilterFieldKey { get; protected set; }
            public Registry.Key RegistryFilterValueKey { get; protected set; }

            public string GaltenixObjectLabel { get; protected set; }
            public string RevitObjectLabel { get; protected set; }

            /// <summary>
            /// Example: RoomToSpaceSync shows "Spaces &lt;-&gt; Room".
            /// </summary>
            public string SyncLabel => "{0} <-> {1}".FormatWith(RevitObjectLabel, GaltenixObjectLabel);

            /// <summary>
            /// Runtime class name, stored in the Registry and compared in the constructor.
            /// </summary>
            public string SyncTypeLabel => GetType().Name;

            internal abstract ViewModelBase GetSyncFilterResultViewModel(AttributeConfiguration currentConfig,
                IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter);
        }

        /// <summary>
        /// Revit rooms against galteNix rooms.
        /// </summary>
        internal class RoomToRoomSync : SyncType
        {

            public RoomToRoomSync()
            {
                GaltenixObjectLabel = "Room";
                RevitObjectLabel = "Room";
                RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
            }

            public override void Initialize(IRevitCommandData data)
            {
                // Later calls keep the manager created by the first call.
                if (isInitialized)
                {
                    return;
                }

                // Room attribute manager. Its Category is used when creating shared parameters.
                externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
                isInitialized = true;
            }

            public override List<DbAttributeDefinition> SearchAttributes => CSProject.CurrentInstance.RoomBuilder
                .GetSearchAttributeDefinitions();
            public override AttributeConfigurationSelectionViewModel.Options AttributeSelectionOptions => new AttributeConfigurationSelectionViewModel.Options { ShowRoomAttributeConfigs = true };


            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, AttributeConfiguration selectedAttributeConfiguration, DbFilter filter)
            {
                // Requests id, full_name and room_func_no through GetDbAttributesWithKey. With
                // allAttributes, the configuration's AllGaltenixAttributes are added via
                // AddRangeUnique.
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id", "full_name", "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixAttributes);
                }

                return CSProject.CurrentInstance.RoomBuilder.GetItems(attributes, filter);
            }

            /// <summary>
            /// The scope is forwarded to RevitUtils, which resolves which rooms belong to it.
            /// </summary>
            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data,
                Selection selection, bool onlyPrimaryDesignOption)
            {
                var rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return rooms;
                }

                // Keeps elements that are outside any design option or that belong to a primary
                // option.
                return rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }


            /// <summary>
            /// Casts the manager created by Initialize.
            /// </summary>
            public override void CreateSharedParameters(AttributeConfiguration config, Document doc)
            {
                config.CreateInstanceSharedParameters(((RevitExternalRoomAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// Creates a room in the given phase with no placement.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewRoom(phase);
            }

            /// <summary>
            /// Looks up the plugin's current room configuration. A null result removes this type
            /// from the dialog.
            /// </summary>
            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            }

            /// <summary>
            /// Uses Room items from the room builder, with the galteNix ids id, room_func_no,
            /// arcitect_no and full_name and the Revit room number and name parameters.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(AttributeConfiguration currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                var syncManager = new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.Room>(currentConfig);
                return new RevitSyncFilterResultViewModel<Torvoza.Galtenix.Classes.Item.Room, RevitSpatialElement>(
                    syncManager,
                    revitSpatialElements,
                    CSProject.CurrentInstance.RoomBuilder,
                    new List<string>
                        {
                            "id",
                            "room_func_no",
                            "arcitect_no",
                            "full_name"
                        },
                    new List<string>
                        {
                            "BuiltInParameter.ROOM_NUMBER",
                            "BuiltInParameter.ROOM_NAME"
                        },
                    externalAttributeManager,
                    "RoomToRoom",
                    filter);
            }
        }

        /// <summary>
        /// Revit spaces against galteNix rooms. The galteNix side matches RoomToRoomSync; the Revit
        /// side uses the space attribute manager and NewSpace.
        /// </summary>
        internal class RoomToSpaceSync : SyncType
        {
            public RoomToSpaceSync()
            {
                GaltenixObjectLabel = "Room";
                RevitObjectLabel = "Spaces";
                RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
            }

            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized)
                {
                    return;
                }

                externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
                isInitialized = true;
            }

            public override List<DbAttributeDefinition> SearchAttributes => CSProject.CurrentInstance.RoomBuilder
                .GetSearchAttributeDefinitions();
            public override AttributeConfigurationSelectionViewModel.Options AttributeSelectionOptions => new AttributeConfigurationSelectionViewModel.Options { ShowSpaceAttributeConfigs = true };

            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, AttributeConfiguration selectedAttributeConfiguration, DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id", "full_name", "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixAttributes);
                }

                return CSProject.CurrentInstance.RoomBuilder.GetItems(attributes, filter);
            }

            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var spaces = RevitUtils.GetRevitElements<Space>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return spaces;
                }

                return spaces.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            public override void CreateSharedParameters(AttributeConfiguration config, Document doc)
            {
                config.CreateInstanceSharedParameters(((RevitExternalSpaceAttributeManager)externalAttributeManager).Category, doc);
            }

            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewSpace(phase);
            }

            internal override ViewModelBase GetSyncFilterResultViewModel(AttributeConfiguration currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                var syncManager = new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.Room>(currentConfig);
                return new RevitSyncFilterResultViewModel<Torvoza.Galtenix.Classes.Item.Room, RevitSpatialElement>(
                    syncManager,
                    revitSpatialElements,
                    CSProject.CurrentInstance.RoomBuilder,
                    new List<string>
                        {
                            "id",
                            "room_func_no",
                            "arcitect_no",
                            "full_name"
                        },
                    new List<string>
                        {
                            "BuiltInParameter.ROOM_NUMBER",
                            "BuiltInParameter.ROOM_NAME"
                        },
                    externalAttributeManager,
                    "RoomToSpace",
                    filter);
            }

            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            }
        }

        /// <summary>
        /// Revit rooms against galteNix room templates, loaded through StandardRoomBuilder.
        /// </summary>
        internal class TemplateToRoomSync : SyncType
        {
            public TemplateToRoomSync()
            {
                GaltenixObjectLabel = "Room Templates";
                RevitObjectLabel = "Room";
                RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
            }

            public override AttributeConfigurationSelectionViewModel.Options AttributeSelectionOptions => new AttributeConfigurationSelectionViewModel.Options { ShowStandardRoomAttributeConfigs = true };

            public override List<DbAttributeDefinition> SearchAttributes => CSProject.CurrentInstance.StandardRoomBuilder
                .GetSearchAttributeDefinitions();

            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data,
                Selection selection, bool onlyPrimaryDesignOption)
            {
                var rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return rooms;
                }

                return rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, AttributeConfiguration selectedAttributeConfiguration, DbFilter filter)
            {
                // Templates request name where rooms request full_name.
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id", "name", "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixAttributes);
                }

                return CSProject.CurrentInstance.StandardRoomBuilder.GetItems(attributes, filter);
            }

            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized)
                {
                    return;
                }

                externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
                isInitialized = true;
            }

            public override void CreateSharedParameters(AttributeConfiguration config, Document doc)
            {
                config.CreateInstanceSharedParameters(((RevitExternalRoomAttributeManager)externalAttributeManager).Category, doc);
            }

            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewRoom(phase);
            }

            internal override ViewModelBase GetSyncFilterResultViewModel(AttributeConfiguration currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                var syncManager = new RevitSpatialElementSyncManager<StandardRoom>(currentConfig);
                return new RevitSyncFilterResultViewModel<StandardRoom, RevitSpatialElement>(
                    syncManager,
                    revitSpatialElements,
                    CSProject.CurrentInstance.StandardRoomBuilder,
                    new List<string>
                        {
                            "id",
                            "room_func_no",
                            "name"
                        },
                    new List<string>
                        {
                            "BuiltInParameter.ROOM_NUMBER",
                            "BuiltInParameter.ROOM_NAME"
                        },
                    externalAttributeManager,
                    "TemplateToRoom",
                    filter);
            }

            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
            }
        }

        /// <summary>
        /// Revit spaces against galteNix room templates, using the space attribute manager and the
        /// template builder.
        /// </summary>
        internal class TemplateToSpaceSync : SyncType
        {
            public TemplateToSpaceSync()
            {
                GaltenixObjectLabel = "Room Templates";
                RevitObjectLabel = "Spaces";
                RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
            }

            public override AttributeConfigurationSelectionViewModel.Options AttributeSelectionOptions => new AttributeConfigurationSelectionViewModel.Options { ShowStandardSpaceAttributeConfigs = true };

            public override List<DbAttributeDefinition> SearchAttributes => CSProject.CurrentInstance.StandardRoomBuilder
                .GetSearchAttributeDefinitions();


            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var spaces = RevitUtils.GetRevitElements<Space>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return spaces;
                }

                return spaces.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, AttributeConfiguration selectedAttributeConfiguration, DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id", "name", "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixAttributes);
                }

                return CSProject.CurrentInstance.StandardRoomBuilder.GetItems(attributes, filter);
            }

            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized)
                {
                    return;
                }

                externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
                isInitialized = true;
            }

            public override void CreateSharedParameters(AttributeConfiguration config, Document doc)
            {
                config.CreateInstanceSharedParameters(((RevitExternalSpaceAttributeManager)externalAttributeManager).Category, doc);
            }

            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewSpace(phase);
            }

            internal override ViewModelBase GetSyncFilterResultViewModel(AttributeConfiguration currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                var syncManager = new RevitSpatialElementSyncManager<StandardRoom>(currentConfig);
                return new RevitSyncFilterResultViewModel<StandardRoom, RevitSpatialElement>(
                    syncManager,
                    revitSpatialElements,
                    CSProject.CurrentInstance.StandardRoomBuilder,
                    new List<string>
                        {
                            "id",
                            "room_func_no",
                            "name"
                        },
                    new List<string>
                        {
                            "BuiltInParameter.ROOM_NUMBER",
                            "BuiltInParameter.ROOM_NAME"
                        },
                    externalAttributeManager,
                    "TemplateToSpace",
                    filter);
            }

            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
            }
        }

        /// <summary>
        /// Revit areas against galteNix functions (RoomLevel items). Adding is never offered for
        /// this type because CanAdd excludes it, and NewElement throws.
        /// </summary>
        internal class RoomLevelSyncType : SyncType
        {
            public RoomLevelSyncType()
            {
                GaltenixObjectLabel = "Functions";
                RevitObjectLabel = "Areas";
                RegistryFilterValueKey = Registry.Key.GaltenixRoomLevelFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomLevelFilterField;
            }

            public override AttributeConfigurationSelectionViewModel.Options AttributeSelectionOptions => new AttributeConfigurationSelectionViewModel.Options { ShowAreaAttributeConfigs = true };

            public override List<DbAttributeDefinition> SearchAttributes => CSProject.CurrentInstance.RoomLevelBuilder
                .GetSearchAttributeDefinitions();

            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var roomlevels = RevitUtils.GetRevitElements<Area>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return roomlevels;
                }

                return roomlevels.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, AttributeConfiguration selectedAttributeConfiguration, DbFilter filter)
            {
                // Fixed ids for this type: id, name and full_room_level_no.
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id", "name", "full_room_level_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixAttributes);
                }

                return CSProject.CurrentInstance.RoomLevelBuilder.GetItems(attributes, filter);
            }

            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
            }

            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized)
                {
                    return;
                }

                externalAttributeManager = RevitExternalAreaAttributeManager.Create(data);
                isInitialized = true;
            }

            public override void CreateSharedParameters(AttributeConfiguration config, Document doc)
            {
                config.CreateInstanceSharedParameters(((RevitExternalAreaAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// Areas are never created here.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                throw new InvalidOperationException("Can not crate new area objects");
            }

            /// <summary>
            /// Only this type passes the extra trailing true argument.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(AttributeConfiguration currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                var syncManager = new RevitSpatialElementSyncManager<RoomLevel>(currentConfig);
                return new RevitSyncFilterResultViewModel<RoomLevel, RevitSpatialElement>(
                    syncManager,
                    revitSpatialElements,
                    CSProject.CurrentInstance.RoomLevelBuilder,
                    new List<string>
                        {
                            "id",
                            "full_room_level_no",
                            "name"
                        },
                    new List<string>
                        {
                            "BuiltInParameter.ROOM_NUMBER",
                            "BuiltInParameter.ROOM_NAME"
                        },
                    externalAttributeManager,
                    "RoomLevelToArea",
                    filter,
                    true);
            }
        }

        /// <summary>
        /// Scope choice shown in the filter list. The enum value is kept in Index and cast back by
        /// callers.
        /// </summary>
        public class RevitObjectFilter : IModelItemFilter
        {
            public RevitObjectFilter(RevitObjectFilterType type)
            {
                // Stored boxed as IConvertible. Callers cast it back to RevitObjectFilterType,
                // where index 0 means AllInSchedule.
                Index = (IConvertible)type;

                switch (type)
                {
                    case RevitObjectFilterType.AllInSchedule:
                        Label = "All in schedule";
                        break;

                    case RevitObjectFilterType.AllPlaced:
                        Label = "All placed";
                        break;

                    case RevitObjectFilterType.AllInCurrentLevel:
                        Label = "Current level only";
                        break;

                    case RevitObjectFilterType.AllSelected:
                        Label = "Selection only";
                        break;

                }
            }

            /// <summary>
            /// Returns new instances on each read. The view model builds its own list instead,
            /// adding the level and selection scopes only when they are usable.
            /// </summary>
            public static ObservableCollection<RevitObjectFilter> All => new ObservableCollection<RevitObjectFilter>
                {
                    new RevitObjectFilter(RevitObjectFilterType.AllInSchedule),
                    new RevitObjectFilter(RevitObjectFilterType.AllPlaced),
                    new RevitObjectFilter(RevitObjectFilterType.AllInCurrentLevel),
                    new RevitObjectFilter(RevitObjectFilterType.AllSelected)
                };

            public enum RevitObjectFilterType
            {
                /// <summary>
                /// All elements in schedule.
                /// </summary>
                AllInSchedule = 0,
                /// <summary>
                /// All placed elements.
                /// </summary>
                AllPlaced = 1,
                /// <summary>
                /// All elements in current level.
                /// </summary>
                AllInCurrentLevel = 2,
                /// <summary>
                /// All selected elements.
                /// </summary>
                AllSelected = 3,
            }

            public IConvertible Index { get; private set; }

            /// <summary>
            /// Display text, and also the value SaveOptions stores.
            /// </summary>
            public string Label { get; private set; }
        }

        /// <summary>
        /// Data used for the sync operations.
        /// </summary>
        public class SyncConfig
        {
            /// <summary>
            /// Public fields filled by ExecuteSynchronize and passed to
            /// SpatialElementSyncronizer.SyncGaltenixAndRevit. ViewModel gives the sync code a way
            /// back to this dialog.
            /// </summary>
            public SyncViewModel ViewModel;
            public bool AddGaltenixRoomToSchedule;
            public bool ContinueIfManyRooms;
            public bool DeletePictures;
            public bool GenerateKeyPlanView;
            public bool GenerateDetailCeilingPlanView;
            public bool DoNotDeleteViews;
            public bool RemoveUnlinkedRevitRooms;
            public bool UpdateRoom;
            public bool UploadPictures;

            public bool ClearGaltenixValues;
            public bool ClearRevitValues;

            /// <summary>
            /// Taken from RevitUtils.GetCurrentPhase. When it is null, the run stops before
            /// syncing.
            /// </summary>
            public Phase CurrentPhase;
            /// <summary>
            /// Assigned only after the confirmation dialogs have passed.
            /// </summary>
            public AttributeConfiguration AttributeConfiguration;

            public SyncConfig(SyncViewModel viewModel)
            {
                ViewModel = viewModel;
            }
        }
        #endregion

    }
}
