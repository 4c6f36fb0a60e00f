/*
 * Lets the user match Revit spatial elements against database items and then run a synchronization
 * between the two sides. The constructor loads the saved options from Registry, builds the list of
 * Revit object filters and sync types, and selects a sync type; that selection picks an attribute
 * configuration and runs the first match. The option setters switch each other on and off, and
 * EnableDisableOptions resets them whenever the sync type or the object filter changes. Every
 * filter change goes through TriggerFiltersChanged to DoRefreshFilterResult, which rebuilds the
 * database filter, collects the Revit elements, and stores a SyncMatchResult; the count properties
 * and the confirmation dialogs read that result. ExecuteSynchronize runs the private sync inside a
 * change list, and SaveOptions writes the options back to Registry.
 */
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;

    using Desktop.Common.AttributeConfiguration;
    using Desktop.Common.ChangeList;
    using Desktop.Common.Images.Services;
    using Desktop.Common.Registry;
    using Desktop.Common.Sync;

    using Domain;
    using DbFilter = Infrastructure.ORM.DbFilter;

    using Frontend.Infrastructure.Commands;
    using Frontend.Infrastructure.DI;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.Utils;
    using Frontend.WPF.ViewModel;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Syntax;

    using Integration.Concepts;
    using Integration.Concepts.Configurations;

    using Languages;

    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.Classes;
    using Action = System.Action;
    using AttributeConfigurationElementDirection = Integration.Concepts.AttributeConfigurationElementDirection;
    using Room = Domain.Room;
    using RoomLevel = Domain.RoomLevel;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
    using Torvoza.Galtenix.Revit.RevitServices;
    using Torvoza.Galtenix.Revit.Views;
    using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
    using Torvoza.Galtenix.ViewModel;

    public class SyncViewModel : ViewModelBase
    {
        /// <summary>
        /// Threshold for the large-sync prompt in ExecuteSynchronize: 1001 linked pairs asks the
        /// user to confirm, while exactly 1000 does not.
        /// </summary>
        private const int WarningCount = 1000;

        /// <summary>
        /// Taken from ProjectBase.CurrentInstance in the constructor; UserHasWriteAccess reads the
        /// current user's room rights from it.
        /// </summary>
        private readonly ProjectBase project;

        /// <summary>
        /// Gives access to the Revit Document; passed to the sync types, the model-name check and
        /// the central-model calls.
        /// </summary>
        private readonly IRevitCommandData data;

        /// <summary>
        /// The user's current Revit selection; it decides whether the AllSelected filter is offered
        /// and is passed to GetRevitObjects.
        /// </summary>
        private readonly Selection selection;

        /// <summary>
        /// Wraps each synchronize run in a change list of type Rooms.
        /// </summary>
        private readonly ChangeListUtil changeListUtil;

        private readonly IImageUploadServiceResolver imageServiceResolver;

        private readonly ISqlExecuter sqlExecuter;

        private readonly IItemPropertyMapperFactory mapperFactory;

        /// <summary>
        /// Elements found by the last refresh, minus any owned by another user in a workshared
        /// document; null until a refresh completes, which DoShowFilterResultWindow allows for.
        /// </summary>
        private IEnumerable<SpatialElement> revitobjects;

        /// <summary>
        /// Result of the last SyncMatch; the count properties, the clear-value confirmations and
        /// the large-sync check all read it.
        /// </summary>
        private SyncMatchResult<RevitSpatialElement, IParametricItem> syncResult;

        /// <summary>
        /// Search attributes of the selected sync type; FilterAttributes shows them and
        /// SelectedSyncType restores the saved attribute from them.
        /// </summary>
        private IList<IAttributeDescriptor> attributes;

        private IAttributeConfigurationExtended selectedAttributeConfiguration;

        private RevitObjectFilter selectedRevitObjectFilter;

        /// <summary>
        /// Attribute the text in GaltenixFilter is matched against; the text filter is only built
        /// when its Attribute is a DbAttributeDefinition.
        /// </summary>
        private IAttributeDescriptor selectedRoomAttribute;

        /// <summary>
        /// Starts true so the first refresh runs; TriggerFiltersChanged sets it and a completed
        /// DoRefreshFilterResult clears it, so RefreshFilterResultCommand does nothing until some
        /// input changes.
        /// </summary>
        private bool filtersChanged = true;

        /// <summary>
        /// With tmpDelRoom and tmpPropertiesSet, holds Add and Delete while a filter other than
        /// AllInSchedule or AllPlaced forces them off; EnableDisableOptions restores them and
        /// SaveOptions saves them instead of the forced values.
        /// </summary>
        private bool tmpAddRoom;

        private bool tmpDelRoom;

        private bool tmpPropertiesSet;

        private bool update;

        /// <summary>
        /// False during construction and while a new sync type is being applied;
        /// DoRefreshFilterResult skips work, EnableDisableOptions skips the restore of Add and
        /// Delete, and the private ExecuteSynchronize throws.
        /// </summary>
        private bool initialized;

        private ISyncType selectedSyncType;

        /// <summary>
        /// Database filter rebuilt on each refresh from the text filter and the model filter;
        /// passed to SyncMatch, the sync run and the result window.
        /// </summary>
        private DbFilter galtenixRoomFilter;

        private bool clearGaltenix;

        private bool canClearGaltenix;
        
        private bool clearRevit;

        private bool canClearRevit;

        private bool canUploadPictures;

        private bool add;

        private bool delete;

        private bool uploadPictures;

        private bool onlyPrimaryDesignOption;

        private int reservedRevitObjectsCount;

        private bool uploadToCentralModel;

        private bool canUploadToCentralModel;

        /// <summary>
        /// builderFactory is used only to build the sync types below and is not kept.
        /// </summary>
        public SyncViewModel(
            IRevitCommandData data, 
            Selection selection, 
            ChangeListUtil changeListUtil,
            IDbItemBuilderFactory builderFactory, 
            IImageUploadServiceResolver imageServiceResolver,
            ISqlExecuter sqlExecuter,
            IItemPropertyMapperFactory mapperFactory)
        {
            this.data = data;
            this.selection = selection;
            this.changeListUtil = changeListUtil;
            this.imageServiceResolver = imageServiceResolver;
            this.sqlExecuter = sqlExecuter;
            this.mapperFactory = mapperFactory;
            
            this.project = ProjectBase.CurrentInstance;
            // Saved filter choice; only a match with the AllInCurrentLevel enum name selects
            // something other than the schedule filter.
            var roomfilter = Registry.ReadString(Registry.Key.RevitRoomFilter);

            // These go through the property setters, so their side effects run in this order: a
            // stored Update of false clears the ClearGaltenix value read two lines earlier.
            this.UploadToCentralModel = Registry.ReadBoolean(Registry.Key.UploadToCentralModel);
            this.Add = Registry.ReadBoolean(Registry.Key.AddRoom);
            this.Delete = Registry.ReadBoolean(Registry.Key.DeleteRoom);
            this.ClearGaltenix = Registry.ReadBoolean(Registry.Key.ClearGaltenix);
            this.ClearRevit = Registry.ReadBoolean(Registry.Key.ClearRevit);
            this.Update = Registry.ReadBoolean(Registry.Key.UpdateRoom);
            this.UploadPictures = Registry.ReadBoolean(Registry.Key.UploadPictures);
            this.DeletePictures = Registry.ReadBoolean(Registry.Key.DeletePictures);
            this.GenerateKeyPlanView = Registry.ReadBoolean(Registry.Key.GenerateKeyPlanView);
            this.GenerateDetailCeilingPlanView = Registry.ReadBoolean(Registry.Key.GenerateDetailCeilingPlanView);
            this.DoNotDeleteViews = Registry.ReadBoolean(Registry.Key.DoNotDeleteImageViews);

            // Read-only users never start with updating or picture options on; the Update setter
            // also turns off picture upload and database clearing.
            if (!this.UserHasWriteAccess)
            {
                this.Update = false;
                this.UploadPictures = false;
                this.DeletePictures = false;
            }
            
            // RefreshFilterResultCommand only recomputes if something changed, while
            // RefreshGaltenixFilterCommand sets the changed flag first and so always recomputes.
            this.CancelSynchronizeCommand = new DelegateCommand(this.CancelSynchronize);
            this.RefreshFilterResultCommand = new DelegateCommand(this.DoRefreshFilterResult);
            this.ShowFilterResultWindowCommand = new DelegateCommand(this.DoShowFilterResultWindow);
            this.RefreshGaltenixFilterCommand =
                new DelegateCommand(o =>
                    {
                        this.TriggerFiltersChanged();
                    });
            // CanExecuteSynchronize keeps the command disabled while a run is in progress.
            this.SynchronizeCommand = new DelegateCommand(
                o => this.ExecuteSynchronize(o),
                this.CanExecuteSynchronize);
            this.SelectAttributeConfigurationCommand = new DelegateCommand(o => this.SelectAttributeConfiguration());

            // AllInSchedule and AllPlaced are always offered; AllInCurrentLevel only when the
            // active view has a level, and AllSelected only when something is selected.
            this.RevitFilters = new global::System.Collections.ObjectModel.ObservableCollection<RevitObjectFilter>();
            var schedule = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllInSchedule);
            this.RevitFilters.Add(schedule);
            this.RevitFilters.Add(
                new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllPlaced));
            
            RevitObjectFilter level = null;
            if (this.data.Document.ActiveView?.GenLevel != null)
            {
                level =
                    new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel);
                this.RevitFilters.Add(level);
            }

            // A current selection wins over the saved filter choice. Each assignment runs the
            // SelectedRevitObjectFilter setter, whose refresh is a no-op here because initialized
            // is still false.
            if (this.IsAnyObjectsSelected())
            {
                var selected =
                    new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllSelected);
                this.RevitFilters.Add(selected);
                this.SelectedRevitObjectFilter = selected;
            }
            else if (!string.IsNullOrEmpty(roomfilter))
            {
                if (level != null && roomfilter.Equals(RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel.ToString(), StringComparison.Ordinal))
                {
                    this.SelectedRevitObjectFilter = level;
                }
                else
                {
                    this.SelectedRevitObjectFilter = schedule;
                }
            }
            else
            {
                this.SelectedRevitObjectFilter = schedule;
            }

            // Set values too avoid sync error.
            this.syncResult = new SyncMatchResult<RevitSpatialElement, IParametricItem>();

            
            // Room and template types are always offered, space types only in MEP, and the room
            // level type last.
            this.SyncTypes = new List<ISyncType>
                                 {
                                     new RoomToRoomSync(
                                         ProjectBase.CurrentInstance.RoomBuilder,
                                         this.mapperFactory.Get<Room>()),
                                     new TemplateToRoomSync(builderFactory.Get<RoomTemplate>(), this.mapperFactory.Get<RoomTemplate>())
                                 };
            if (GaltenixRevitPlugin.IsMEP)
            {
                this.SyncTypes.Add(
                    new RoomToSpaceSync(ProjectBase.CurrentInstance.RoomBuilder, this.mapperFactory.Get<Room>()));
                this.SyncTypes.Add(new TemplateToSpaceSync(builderFactory.Get<RoomTemplate>(), this.mapperFactory.Get<RoomTemplate>()));
            }

            this.SyncTypes.Add(
                new RoomLevelSyncType(
                    builderFactory.Get<RoomLevel>(),
                    this.mapperFactory.Get<RoomLevel>()));

            // ModelHasDesignOptions and the saved OnlyPrimaryDesignOption are set only if the
            // document contains at least one DesignOption; otherwise both stay false.
            using (var coll = new FilteredElementCollector(data.Document))
            {
                var designoptionlist = coll.OfClass(typeof(DesignOption)).Cast<object>().ToList();
                if (designoptionlist.Any())
                {
                    this.ModelHasDesignOptions = true;
                    this.OnlyPrimaryDesignOption = 
                        Registry.ReadBoolean(Registry.Key.OnlyPrimaryDesignOption);
                }
            }

            // Sync types without an attribute configuration are dropped. If none remain, no sync
            // type is selected and Synchronize stops at the missing-configuration message.
            this.SyncTypes =
                this.SyncTypes.Where(s => s.GetAttributeConfiguration(this.data) != null).ToList();
            if (this.SyncTypes.Any())
            {
                // Restores the saved type by its label, else takes the first. No options are saved
                // here, because the setter only saves when a previous type exists.
                this.SelectedSyncType =
                    this.SyncTypes.FirstOrDefault(
                        t =>
                        t.SyncTypeLabel == Registry.ReadString(Registry.Key.GaltenixItemType)) ?? this.SyncTypes[0];
            }

            // Closing sets IsCanceled and is allowed only when no run is active or a cancel has
            // already been requested.
            this.WindowCloseCommand = new DelegateCommand(
                o => this.IsCanceled = true,
                o => !this.IsRunning || this.IsCanceled);

            // The SelectedSyncType setter already sets this; this line covers the case where no
            // sync type could be selected.
            this.initialized = true;
        }

        public DelegateCommand WindowCloseCommand { get; set; }

        public DelegateCommand CancelSynchronizeCommand { get; private set; }

        public string ResultMessage { get; set; }

        public string Title => Language.GetLang("LANG_SYNCHRONIZE");

        public bool Add
        {
            get
            {
                // Reads false whenever CanAdd is false, even if the stored value is true.
                return this.CanAdd && this.add;
            }

            set
            {
                // The check below reads the gated getter, so with a filter that blocks adding,
                // setting true still takes the else branch and enables CanClearGaltenix.
                this.add = value;

                if (this.Add && !(this.SelectedSyncType is RoomLevelSyncType))
                {
                    // Adding and clearing database values exclude each other; the field is written
                    // directly, so ClearGaltenix is raised by hand below.
                    this.clearGaltenix = false;
                    this.CanClearGaltenix = false;
                }
                else
                {
                    this.CanClearGaltenix = true;
                }

                this.OnPropertyChanged("Add");
                this.OnPropertyChanged("ClearGaltenix");
            }
        }

        public bool Delete
        {
            get
            {
                return this.delete;
            }

            set
            {
                // Unlike Add, the getter is not gated, so the stored value is reported as is.
                this.delete = value;

                if (value && !(this.SelectedSyncType is RoomLevelSyncType))
                {
                    // Deleting unlinked Revit elements and clearing Revit values exclude each
                    // other; clearRevit is written directly and raised by hand.
                    this.clearRevit = false;
                    this.CanClearRevit = false;
                }
                else
                {
                    this.CanClearRevit = true;
                }

                this.OnPropertyChanged("Delete");
                this.OnPropertyChanged("ClearRevit");
            }
        }

        public bool DeletePictures { get; set; }

        public bool DoNotDeleteViews { get; set; }

        public IList<ISyncType> SyncTypes { get; set; }

        public string GaltenixFilter { get; set; }

        public int UnLinkedRevitDuplicateObjectsCount
        {
            get
            {
                // Each count reads the last syncResult and is refreshed in the UI by the
                // notifications at the end of DoRefreshFilterResult.
                return this.syncResult.DuplicateExternalApplication.Count();
            }
        }

        public int ReservedRevitObjectsCount
        {
            get
            {
                return this.reservedRevitObjectsCount;
            }
            set
            {
                // Set only by refreshes of a workshared document, to the number of elements
                // skipped because another user owns them.
                this.reservedRevitObjectsCount = value;
                this.OnPropertyChanged("ReservedRevitObjectsCount");
            }
        }

        public int UnLinkedGaltenixDuplicateObjectsCount
        {
            get
            {
                return this.syncResult.DuplicateGaltenix.Count();
            }
        }

        public int LinkedCount
        {
            get
            {
                return this.syncResult.LinkedCount;
            }
        }

        public int UnLinkedRevitUniqueObjectsCount
        {
            get
            {
                return this.syncResult.OnlyExternalApplication.Count();
            }
        }

        public int UnLinkedGaltenixUniqueObjectsCount
        {
            get
            {
                return this.syncResult.OnlyGaltenix.Count();
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show the warning about uploading pictures outside the current level or selection.
        /// </summary>
        public bool ShowAddImageWarning
        {
            get
            {
                // For example, with pictures on and the AllPlaced filter this is true, and with
                // AllSelected it is false; raised by the UploadPictures and
                // SelectedRevitObjectFilter setters.
                return this.UploadPictures &&
                       ((RevitObjectFilter.RevitObjectFilterType)this.SelectedRevitObjectFilter.Index
                        != RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel) && 
                       ((RevitObjectFilter.RevitObjectFilterType)this.SelectedRevitObjectFilter.Index
                        != RevitObjectFilter.RevitObjectFilterType.AllSelected);
            }
        }

        public bool GenerateDetailCeilingPlanView { get; set; }

        public bool GenerateKeyPlanView { get; set; }

        /// <summary>
        /// Gets a value indicating whether CanUploadPictures.
        /// </summary>
        public bool CanUploadPictures
        {
            get
            {
                // The field is set by the Update setter and EnableDisableOptions; write access is
                // checked on every read.
                return this.UserHasWriteAccess && this.canUploadPictures;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsCanceled.
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether IsRunning.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Gets a value indicating whether CanDelete.
        /// </summary>
        public bool CanDelete { get; private set; }

        /// <summary>
        /// Gets a value indicating whether CanAdd.
        /// </summary>
        public bool CanAdd
        {
            get
            {
                // Adding requires the AllInSchedule filter, or no filter yet: with AllPlaced this
                // is false, so Add reads false even after EnableDisableOptions restores it. The
                // raw clearGaltenix field is used here, not the gated ClearGaltenix.
                return !this.clearGaltenix && !(this.selectedSyncType is RoomLevelSyncType)
                       && (this.selectedRevitObjectFilter == null
                           || (RevitObjectFilter.RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule);
            }
        }

        /// <summary>
        /// Gets the Progress.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// Gets the ProgressText.
        /// </summary>
        public string ProgressText { get; private set; }

        /// <summary>
        /// Gets the RefreshGaltenixFilterCommand.
        /// </summary>
        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }

        /// <summary>
        /// Gets the RefreshFilterResultCommand.
        /// </summary>
        public DelegateCommand RefreshFilterResultCommand { get; private set; }

        /// <summary>
        /// Gets the RevitFilters.
        /// </summary>
        public global::System.Collections.ObjectModel.ObservableCollection<RevitObjectFilter> RevitFilters { get; }

        /// <summary>
        /// Gets the FilterAttributes.
        /// </summary>
        public CompositeCollection FilterAttributes
        {
            get
            {
                // A new collection on each read; the leading empty string gives the list a "no
                // attribute" entry ahead of the sync type's attributes.
                var dischItems = new CompositeCollection();
                dischItems.Add(string.Empty);
                dischItems.Add(new CollectionContainer { Collection = this.attributes });
                return dischItems;
            }
        }
        
        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        public Visibility ModelFilterVisibility
        {
            get
            {
                // Collapsed until an attribute configuration has set a model filter.
                if (this.ModelFilter != null)
                {
                    return this.ModelFilter.ExtraFilterVisibility;
                }
                return Visibility.Collapsed;
            }
        }

        public LinkRoomViewModelBase.ModelFilterInfo ModelFilter { get; set; }

        public IAttributeConfigurationExtended SelectedAttributeConfiguration
        {
            get
            {
                return this.selectedAttributeConfiguration;
            }

            set
            {
                this.selectedAttributeConfiguration = value;
                try
                {
                    // When the configuration needs a model name that is not set, the user is told,
                    // the dialog closes and the exception goes on to the caller.
                    this.ModelFilter = ModelNameAttribute.CheckForModelRestriction(
                        this.data,
                        this.SelectedAttributeConfiguration);
                }
                catch (ModelNameNotSetException)
                {
                    MessageBox.Show(
                        Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
                        Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    this.Close();
                    throw;
                }

                this.OnPropertyChanged("ModelFilterVisibility");
                this.OnPropertyChanged("ModelFilter");

                // During a sync type switch this only sets the changed flag, because initialized
                // is false; the refresh at the end of that setter then uses it.
                this.TriggerFiltersChanged();
            }
        }

        /// <summary>
        /// Gets or sets the SelectedSyncType.
        /// </summary>
        public ISyncType SelectedSyncType
        {
            get
            {
                return this.selectedSyncType;
            }

            set
            {
                // Reassigning the same type does nothing: no save and no refresh.
                if (this.selectedSyncType == value)
                {
                    return;
                }

                if (this.selectedSyncType != null)
                {
                    // Saves under the outgoing type first, since the text filter and attribute are
                    // stored under keys of the selected type.
                    this.SaveOptions();
                }
                
                // A type without a configuration is refused and the old type stays selected,
                // although its options were already saved above.
                var attributeConfigToSelect = value.GetAttributeConfiguration(this.data);
                if (attributeConfigToSelect == null)
                {
                    return;
                }

                this.selectedSyncType = value;
                this.selectedSyncType.Initialize(this.data);

                // Keeps the setters below from triggering partial refreshes and from restoring
                // remembered Add and Delete values.
                this.initialized = false;

                this.EnableDisableOptions();

                this.SelectedAttributeConfiguration = attributeConfigToSelect;
                this.OnPropertyChanged("SelectedAttributeConfiguration");

                this.attributes = this.selectedSyncType.SearchAttributes;
                this.OnPropertyChanged("FilterAttributes");

                // Looks up the saved attribute by StringId under this type's key; null when none
                // matches, and then no text filter is applied.
                this.selectedRoomAttribute =
                    this.attributes.FirstOrDefault(
                        filter =>
                        filter.StringId
                        == Registry.ReadString(this.selectedSyncType.RegistryFilterFieldKey));
                
                this.GaltenixFilter =
                    Registry.ReadString(this.selectedSyncType.RegistryFilterValueKey);

                this.OnPropertyChanged("SelectedRoomAttribute");
                this.OnPropertyChanged("GaltenixFilter");

                this.initialized = true;

                // Runs the one refresh for the new type, with the changed flag left set by the
                // configuration setter.
                this.DoRefreshFilterResult(null);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedRevitObjectFilter.
        /// </summary>
        public RevitObjectFilter SelectedRevitObjectFilter
        {
            get
            {
                return this.selectedRevitObjectFilter;
            }

            set
            {
                this.selectedRevitObjectFilter = value;
                // The refresh runs before the options are adjusted; during construction it returns
                // early because initialized is false.
                this.TriggerFiltersChanged();

                this.EnableDisableOptions();
                this.OnPropertyChanged("ShowAddImageWarning");
            }
        }

        protected override void HandleWindowClosing()
        {
            this.IsCanceled = true;
        }

        /// <summary>
        /// Enables or Disables option depending on the sync type and the Revit object filter selected.
        /// </summary>
        private void EnableDisableOptions()
        {
            if (this.selectedSyncType is RoomLevelSyncType)
            {
                // The setters below switch some Can flags back on, for example Add false enables
                // CanClearGaltenix, so the Can flags are set after them.
                this.Add = false;
                this.Delete = false;
                this.ClearGaltenix = false;
                this.ClearRevit = false;
                this.CanDelete = false;
                this.UploadPictures = false;
                this.canUploadPictures = false;
                this.CanClearGaltenix = false;
                this.CanClearRevit = false;
            }
            else if ((RevitObjectFilter.RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule
                     || (RevitObjectFilter.RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllPlaced)
            {
                // Whenever this branch runs after initialization, Add and Delete are replaced by
                // the remembered values, which are false unless a narrower filter stored them.
                // During construction the saved values are kept.
                if (this.initialized)
                {
                    this.Add = this.tmpAddRoom;
                    this.Delete = this.tmpDelRoom;
                    this.tmpPropertiesSet = false;
                    this.tmpAddRoom = false;
                    this.tmpDelRoom = false;
                }

                // Pictures follow Update, Delete is allowed unless Revit values are being cleared,
                // and database clearing needs Update and no Add.
                this.canUploadPictures = this.Update;
                this.CanDelete = !this.ClearRevit;
                this.CanClearGaltenix = !this.Add && this.Update;
                this.CanClearRevit = !this.Delete;
            }
            else
            {
                // Current-level and selected filters remember Add and Delete, then turn off
                // adding, deleting and both kinds of clearing, while still allowing Revit values
                // to be cleared.
                this.tmpPropertiesSet = true;
                this.tmpAddRoom = this.Add;
                this.Add = false;

                this.tmpDelRoom = this.Delete;
                this.Delete = false;

                this.ClearGaltenix = false;
                this.ClearRevit = false;
                this.CanDelete = false;
                this.CanClearRevit = true;
                this.CanClearGaltenix = false;
            }

            this.OnPropertyChanged("Add");
            this.OnPropertyChanged("Delete");
            this.OnPropertyChanged("CanDelete");
            this.OnPropertyChanged("CanAdd");
            this.OnPropertyChanged("UploadPictures");
            this.OnPropertyChanged("CanUploadPictures");
            this.OnPropertyChanged("CanClearGaltenix");
            this.OnPropertyChanged("CanClearRevit");
            // SelectedSyncType is raised here, so the UI re-reads the type after the option
            // changes.
            this.OnPropertyChanged("SelectedSyncType");
        }

        public IAttributeDescriptor SelectedRoomAttribute
        {
            get
            {
                return this.selectedRoomAttribute;
            }

            set
            {
                this.selectedRoomAttribute = value;
                this.TriggerFiltersChanged();
            }
        }

        public DelegateCommand ShowFilterResultWindowCommand { get; private set; }

        public DelegateCommand SynchronizeCommand { get; }

        public bool UploadToCentralModel
        {
            get
            {
                // Stays false until a refresh finds a central model path and sets
                // CanUploadToCentralModel.
                return this.CanUploadToCentralModel && this.uploadToCentralModel;
            }
            set
            {
                this.uploadToCentralModel = value; 
                this.OnPropertyChanged("UploadToCentralModel");
            }
        }

        public bool CanUploadToCentralModel
        {
            get
            {
                return this.canUploadToCentralModel;
            }
            set
            {
                this.canUploadToCentralModel = value;
                this.OnPropertyChanged("CanUploadToCentralModel");
                this.OnPropertyChanged("UploadToCentralModel");
            }
        }

        public bool Update
        {
            get
            {
                return this.update;
            }

            set
            {
                // Writes canClearGaltenix and clearGaltenix directly and raises their
                // notifications at the end.
                this.update = value;

                if (value && !(this.SelectedSyncType is RoomLevelSyncType))
                {
                    // Turning Update on enables picture upload and, for the AllInSchedule or
                    // AllPlaced filter only, allows clearing database values.
                    this.canUploadPictures = this.Update;

                    if (this.selectedRevitObjectFilter != null
                        && ((RevitObjectFilter.RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule
                            || (RevitObjectFilter
                                         .RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllPlaced))
                    {
                        this.canClearGaltenix = true;
                    }
                }
                else
                {
                    // if update rooms is unselected
                    this.UploadPictures = false;
                    // Turning Update off, or using the room level type, switches off picture
                    // upload and database clearing.
                    this.canUploadPictures = false;
                    this.canClearGaltenix = false;
                    this.clearGaltenix = false;
                }

                this.OnPropertyChanged("UploadPictures");
                this.OnPropertyChanged("CanUploadPictures");
                this.OnPropertyChanged("CanClearGaltenix");
                this.OnPropertyChanged("CanAdd");
                this.OnPropertyChanged("ClearGaltenix");
            }
        }

        public bool UploadPictures
        {
            get
            {
                return this.uploadPictures;
            }

            set
            {
                this.uploadPictures = value;
                this.OnPropertyChanged("UploadPictures"); 
                this.OnPropertyChanged("ShowAddImageWarning");
            }
        }

        public bool UserHasWriteAccess
        {
            get
            {
                // Only ReadWrite room rights count as write access.
                return this.project.CurrentUser.RoomRights == PermissionLevel.ReadWrite;
            }
        }

        public bool ClearGaltenix
        {
            get
            {
                // For example, a stored true reads false while Add is on or Update is off.
                return this.CanClearGaltenix && this.clearGaltenix;
            }

            set
            {
                this.clearGaltenix = value;
                this.OnPropertyChanged("ClearGaltenix");
                // CanAdd and Add depend on the raw clearGaltenix field, so they are raised as
                // well.
                this.OnPropertyChanged("CanAdd");
                this.OnPropertyChanged("Add");
            }
        }

        public bool CanClearGaltenix
        {
            get
            {
                // All four must hold; a read-only user never sees database clearing offered.
                return !this.add && this.UserHasWriteAccess && this.Update && this.canClearGaltenix;
            }

            set
            {
                this.canClearGaltenix = value;
                this.OnPropertyChanged("CanClearGaltenix");
            }
        }

        public bool ClearRevit
        {
            get
            {
                return this.clearRevit;
            }

            set
            {
                this.clearRevit = value;
                // Clearing Revit values forces the delete field off; when clearing is turned off,
                // Delete is allowed again only for the AllInSchedule or AllPlaced filters.
                if (value && !(this.SelectedSyncType is RoomLevelSyncType))
                {
                    this.delete = false;
                    this.CanDelete = false;
                }
                else
                {
                    this.CanDelete = this.selectedRevitObjectFilter != null && ((RevitObjectFilter.RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule
                                                             || (RevitObjectFilter
                                                                         .RevitObjectFilterType)this.selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllPlaced);
                }

                this.OnPropertyChanged("ClearRevit");
                this.OnPropertyChanged("CanDelete");
                this.OnPropertyChanged("Delete");
            }
        }

        public bool CanClearRevit
        {
            get
            {
                return this.canClearRevit;
            }

            set
            {
                this.canClearRevit = value;
                this.OnPropertyChanged("CanClearRevit");
            }
        }

        public bool ModelHasDesignOptions { get; private set; }

        public bool OnlyPrimaryDesignOption
        {
            get
            {
                return this.onlyPrimaryDesignOption;
            }

            set
            {
                // Passed to GetRevitObjects, so changing it collects and matches the elements
                // again.
                this.onlyPrimaryDesignOption = value;
                this.TriggerFiltersChanged();
            }
        }

        public bool CanExecuteSynchronize(object param)
        {
            return !this.IsRunning;
        }

        public void ExecuteSynchronize(object param)
        {
            // The command is disabled and IsRunning is raised before the long run, and DoEvents
            // lets the UI redraw first.
            this.IsRunning = true;
            this.SynchronizeCommand.RaiseCanExecuteChanged();
            this.OnPropertyChanged("IsRunning");

            WpfUtil.DoEvents();

            // Passes Close, and a condition that is true only when Update is on and at least one
            // pair is linked, to the change list run of type Rooms.
            this.changeListUtil.WithChangeList(
                () => this.ExecuteSynchronize(),
                Maybe.AThing<Action>(this.Close),
                Maybe.AThing<Func<bool>>(() => this.update && this.LinkedCount > 0),
                Domain.Services.ChangeLists.ChangeListType.Rooms, 
                this);
        }

        /// <summary>
        /// Public so progress can be pushed during the run; each call pumps pending UI events so
        /// the dialog keeps updating.
        /// </summary>
        public void ReportProgress(int value)
        {
            this.Progress = value;
            this.OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        public void SetProgressText(string text)
        {
            this.ProgressText = text;
            this.OnPropertyChanged("ProgressText");
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Saves the current options even though nothing was synced.
        /// </summary>
        private void CancelSynchronize(object param)
        {
            this.SaveOptions();
            this.IsCanceled = true;
            this.Close();
        }

        private void ExecuteSynchronize()
        {
            // Snapshot of the options at the start of the run; the clear flags come from the
            // backing fields, not the gated getters.
            var config =
                new SyncConfig(this)
                    {
                        AddGaltenixRoomToSchedule = this.Add,
                        ContinueIfManyRooms = true,
                        DeletePictures = this.DeletePictures,
                        GenerateKeyPlanView = this.GenerateKeyPlanView,
                        GenerateDetailCeilingPlanView = this.GenerateDetailCeilingPlanView,
                        DoNotDeleteViews = this.DoNotDeleteViews,
                        RemoveUnlinkedRevitRooms = this.Delete,
                        UpdateRoom = this.Update,
                        UploadPictures = this.UploadPictures,
                        ClearGaltenixValues = this.clearGaltenix,
                        ClearRevitValues = this.clearRevit
                    };

            if (this.SelectedAttributeConfiguration == null)
            {
                // Someone deleted configs without closing dialog and press Synchronize
                TaskDialog.Show(
                    "galteNix Revit Plugin",
                    Language.GetLang("LANG_YOU_NEED_TO_CREATE_A_CONFIGURATION_TO_SYNCHRONIZE_ELEMENTS"),
                    TaskDialogCommonButtons.Ok);
                return;
            }

            // Shown only when unmatched database items exist. The key attribute is listed when its
            // Revit side is read-only and its database side writable; if nothing is listed, no
            // dialog is shown. Cancel ends the run.
            if (config.ClearGaltenixValues && syncResult.OnlyGaltenix.Any())
            {
                var linkedAttributes = new StringBuilder();
                var key =
                    this.SelectedAttributeConfiguration.KeyAttributeDefinition;
                if (key.ExternalAttributeDefinition != null
                    && key.ExternalAttributeDefinition.IsReadOnly
                    && key.GaltenixAttributeDefinition.IsReadOnly == false)
                {
                    linkedAttributes.AppendLine(key.GaltenixAttributeLabel);
                }

                // Attributes synced from the model into galteNix are listed, except the model name, which
                // serves as a filter.
                foreach (var element in
                    this.SelectedAttributeConfiguration.Elements.Where(
                        e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix
                             && !(e.ExternalAttributeDefinition is ModelNameAttribute)))
                {
                    linkedAttributes.AppendLine(element.GaltenixAttributeLabel);
                }

                if (linkedAttributes.Length > 0)
                {
                    var td =
                        new TaskDialog("galteNix Revit Plugin")
                            {
                                MainInstruction =
                                    Language.GetLang("LANG_THIS_WILL_EMPTY_THE_FOLLOWING_VALUES_FOR_ROOMS_IN_GALTENIX")
                                    .FormatWith(syncResult.OnlyGaltenix.Count),
                                MainContent = linkedAttributes.ToString(),
                                CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
                            };
                    if (td.Show() != TaskDialogResult.Ok)
                    {
                        return;
                    }                    
                }
            }

            // Same confirmation for unmatched Revit elements, listing the Revit labels that would
            // be emptied.
            if (config.ClearRevitValues && syncResult.OnlyExternalApplication.Any())
            {
                var linkedAttributes = new StringBuilder();
                var key =
                    this.SelectedAttributeConfiguration.KeyAttributeDefinition;
                // The key is listed only when its Revit parameter is writable. Galtenix-direction
                // attributes follow.
                if (key.ExternalAttributeDefinition != null
                    && !key.ExternalAttributeDefinition.IsReadOnly)
                {
                    linkedAttributes.AppendLine(key.ExternalAttributeLabel);
                }

                foreach (var element in
                    this.SelectedAttributeConfiguration.Elements.Where(
                        e => e.Direction == AttributeConfigurationElementDirection.Galtenix))
                {
                    linkedAttributes.AppendLine(element.ExternalAttributeLabel);
                }

                if (linkedAttributes.Length > 0)
                {
                    var td =
                        new TaskDialog("galteNix Revit Plugin")
                            {
                                MainInstruction =
                                    Language.GetLang("LANG_THIS_WILL_EMPTY_THE_FOLLOWING_VALUES_FOR_ROOMS_IN_REVIT")
                                    .FormatWith(
                                        syncResult.OnlyExternalApplication.Count),
                                MainContent = linkedAttributes.ToString(),
                                CommonButtons =
                                    TaskDialogCommonButtons.Ok
                                    | TaskDialogCommonButtons.Cancel
                            };
                    if (td.Show() != TaskDialogResult.Ok)
                    {
                        return;
                    }
                }
            }

            config.AttributeConfiguration = this.SelectedAttributeConfiguration;

            // For a shared model that is behind the central one, this run's central upload is
            // turned off and a reload is offered; if the check itself throws, the user chooses
            // whether to go on.
            if (this.IsSharedModel())
            {
                try
                {
                    if (!data.Document.HasAllChangesFromCentral())
                    {
                        uploadToCentralModel = false;
                        ReloadLatestWithMessage(this.data.Document);
                    }
                }
                catch (Exception)
                {
                    var res = TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_CENTRAL_MODEL_NOT_REACHABLE"), TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No);
                    if (res != TaskDialogResult.Yes)
                        return;
                }
            }
            
            this.SetProgressText(Language.GetLang("LANG_FETCHING_DATA_FROM_GALTENIX_DATABASE"));

            // Guards against running while a sync type switch is still applying its settings.
            if (!this.initialized)
            {
                throw new ApplicationException("Not all rooms are loaded yet. Unable to synchronize. The issue will be reported. Please refer to GALTENIX-26649.");
            }

            // Matches again just before the run, so the elements and counts reflect any reload and
            // the latest inputs.
            this.TriggerFiltersChanged();

            // For example, 1200 unmatched database items prompt only when adding is on; 1200
            // linked pairs always prompt. Answering No ends the run.
            if (this.syncResult.LinkedCount > WarningCount
                || (this.syncResult.OnlyGaltenix.Count > WarningCount && config.AddGaltenixRoomToSchedule))
            {
                var td = new TaskDialog("galteNix Revit Plugin")
                             {
                                 MainContent = Language.GetLang("LANG_THERE_ARE_OVER_1000_ELEMENTS_MATCHING_ROOM_FILTER"),
                                 CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No
                             };
                if (td.Show() == TaskDialogResult.No)
                {
                    config.ContinueIfManyRooms = false;
                    return; //// Canceled
                }
            }

            // A sync needs a current phase; without one the run stops with a message.
            config.CurrentPhase = RevitUtils.GetCurrentPhase(this.data.Document);
            if (config.CurrentPhase == null)
            {
                TaskDialog.Show(
                    "galteNix Revit Plugin",
                    Language.GetLang("LANG_SYNCHRONIZATION_FAILED_MUST_FROM_LEVEL"));
                return;
            }

            string message;
            if (this.selectedSyncType.SyncGaltenixAndRevit(
                config,
                this.data,
                this.imageServiceResolver, 
                this.sqlExecuter,
                this.selectedAttributeConfiguration,
                this.galtenixRoomFilter,
                this.revitobjects,
                out message))
            {
                // Options are saved only when the sync reports success.
                this.SaveOptions();
            }

            // Runs whether or not the sync succeeded, saving the local file before and after; a
            // failure is shown but does not stop ResultMessage being set.
            if (this.UploadToCentralModel)
            {
                this.SetProgressText(Language.GetLang("LANG_UPLOAD_TO_CENTRAL_MODEL_PROGRESS"));
                try
                {
                    this.data.Document.SynchronizeWithCentral(
                        new TransactWithCentralOptions(),
                        new SynchronizeWithCentralOptions
                        {
                            SaveLocalAfter = true,
                            SaveLocalBefore = true
                        });
                }
                catch (Exception)
                {
                    TaskDialog.Show(
                        "galteNix Revit Plugin",
                        Language.GetLang("LANG_UPLOAD_TO_CENTRAL_MODEL_FAILED"));
                }
            }

            this.ResultMessage = message;
        }
        
        private void ReloadLatestWithMessage(Document doc)
        {
            // Reloads only on Ok; Cancel leaves the local model as it is, and the central upload
            // stays off for this run.
            var taskDialog = new TaskDialog(Language.GetLang("LANG_WARNING"))
            {
                MainInstruction = Language.GetLang("LANG_RELOAD_FROM_CENTRAL_CAPTION"),
                MainContent = Language.GetLang("LANG_RELOAD_FROM_CENTRAL_CONTENT"),
                CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
            };
            TaskDialogResult tResult = taskDialog.Show();
            if (tResult == TaskDialogResult.Ok)
            {
                doc.ReloadLatest(new ReloadLatestOptions());
            }
        }

        private void SelectAttributeConfiguration()
        {
            var viewOptions = this.selectedSyncType.AttributeSelectionOptions;
            // CanSaveSettings is false, so the chooser only picks a configuration for this dialog.
            var viewModel =
                new AttributeConfigurationSelectionViewModel(
                    this.data,
                    viewOptions,
                    Container.Instance.Get<IAttributeConfigurationGrouper>(),
                    Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                    Container.Instance.Get<IAttributeConfigurationFactory>(),
                    ProjectBase.CurrentInstance.CurrentUser,
                    Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                    ProjectBase.CurrentInstance.Cache)
                    {
                        CanSaveSettings = false
                    };

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(
                this, viewModel);

            // Taking the chosen configuration runs the setter, which checks the model restriction
            // and refreshes the match.
            this.SelectedAttributeConfiguration = viewModel.GetOneSelectedConfig();
            this.OnPropertyChanged("SelectedAttributeConfiguration");
        }

        private void DoRefreshFilterResult(object param)
        {
            // Skips work while a setup is in progress, when nothing changed, or with no
            // configuration; the changed flag then stays set for the next call.
            if (!this.initialized || !this.filtersChanged || this.selectedAttributeConfiguration == null)
            {
                return;
            }

            this.galtenixRoomFilter = null;

            var attribute = selectedRoomAttribute?.Attribute as DbAttributeDefinition;
            if (attribute != null && !string.IsNullOrEmpty(this.GaltenixFilter))
            {
                string searchString;
                // With a wildcard the text is used as given: "A*1" becomes "A%1" and "A*" matches
                // only values starting with A. Without one it is wrapped: "Room" becomes "%Room%".
                // Backslashes are doubled in both cases.
                if (this.GaltenixFilter.Contains("*"))
                {
                    searchString = this.GaltenixFilter.Trim().Replace("*", "%").Replace(@"\", @"\\");
                }
                else
                {
                    searchString = "%" + this.GaltenixFilter.Trim().Replace(@"\", @"\\") + "%";    
                }
                
                var filter = new DbFilterAttribute(attribute, "ILIKE", searchString);
                this.galtenixRoomFilter =
                    new DbFilter(filter);
            }

            // The model restriction of the configuration is always combined into the database
            // filter.
            this.galtenixRoomFilter = DbFilter.And(this.galtenixRoomFilter, this.ModelFilter.ModelFilter);

            var objects = this.selectedSyncType.GetRevitObjects(
                (RevitObjectFilter.RevitObjectFilterType)this.SelectedRevitObjectFilter.Index,
                this.data,
                this.selection, 
                OnlyPrimaryDesignOption);

            // For example, 10 elements with 2 owned by other users leave 8 to sync and set
            // ReservedRevitObjectsCount to 2.
            if (data.Document.IsWorkshared)
            {
                var checkedObjects =
                    objects
                        .Select(
                            x =>
                            new
                                {
                                    RevitObject = x,
                                    IsReserved =
                                WorksharingUtils.GetCheckoutStatus(this.data.Document, x.Id)
                                == CheckoutStatus.OwnedByOtherUser
                                }).AsList();

                this.revitobjects = checkedObjects.Where(x => x.IsReserved == false).Select(x => x.RevitObject).AsList();
                this.ReservedRevitObjectsCount = checkedObjects.Count(x => x.IsReserved);
            }
            else
            {
                this.revitobjects = objects.AsList();
            }
            
            // The new result replaces the old one, and the count properties below read it.
            this.syncResult = this.selectedSyncType.SyncMatch(
                this.selectedAttributeConfiguration,
                this.galtenixRoomFilter,
                this.revitobjects,
                this.data);

            if (IsSharedModel())
            {
                CanUploadToCentralModel = true;
            }

            // Cleared only after a complete refresh, so an early return leaves the next refresh
            // pending.
            this.filtersChanged = false;

            this.OnPropertyChanged("LinkedCount");
            this.OnPropertyChanged("UnLinkedRevitUniqueObjectsCount");
            this.OnPropertyChanged("UnLinkedRevitDuplicateObjectsCount");
            this.OnPropertyChanged("UnLinkedGaltenixUniqueObjectsCount");
            this.OnPropertyChanged("UnLinkedGaltenixDuplicateObjectsCount");
        }

        private bool IsSharedModel()
        {
            try
            {
                // True only when a central model path exists and is not empty; the Revit
                // InvalidOperationException is taken as not shared.
                return data.Document.GetWorksharingCentralModelPath()?.Empty == false;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return false;
            }
        }

        private void DoShowFilterResultWindow(object param)
        {
            // Select is deferred, so the elements are wrapped when the result view enumerates
            // them; with no refresh yet, the list is empty.
            IEnumerable<RevitSpatialElement> revitElementsViewModels =
                new List<RevitSpatialElement>();
            if (this.revitobjects != null)
            {
                revitElementsViewModels =
                    this.revitobjects.Select(elem => new RevitSpatialElement(elem));
            }

            var viewModel = this.selectedSyncType.GetSyncFilterResultViewModel(this.selectedAttributeConfiguration, revitElementsViewModels, this.galtenixRoomFilter);

            ((IRevitSyncFilterResultViewModel)viewModel).ParentDialogCloseRequested += () =>
                {
                    this.Close();
                };

            DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, viewModel);
        }

        /// <summary>
        /// Determines whether any objects are selected in Revit.
        /// </summary>
        /// <returns>
        /// The Boolean.
        /// </returns>
        private bool IsAnyObjectsSelected()
        {
            return this.selection.GetElementIds().Count > 0;
        }

        private void SaveOptions()
        {
            // The filter is saved by Label, and the constructor compares the stored value with an
            // enum name.
            if (this.selectedRevitObjectFilter != null)
            {
                Registry.WriteString(Registry.Key.RevitRoomFilter, this.selectedRevitObjectFilter.Label);
            }

            if (this.selectedSyncType != null)
            {
                // The text filter and its attribute are stored under keys of the selected sync
                // type, so each type keeps its own filter.
                Registry.WriteString(this.selectedSyncType.RegistryFilterValueKey, this.GaltenixFilter);
                Registry.WriteString(
                    this.selectedSyncType.RegistryFilterFieldKey, 
                    this.selectedRoomAttribute != null ? this.selectedRoomAttribute.StringId : string.Empty);
            }

            var add = this.Add;
            var delete = this.Delete;
            // While a narrower filter has forced Add and Delete off, the values the user had
            // before are saved instead.
            if (this.tmpPropertiesSet)
            {
                add = this.tmpAddRoom;
                delete = this.tmpDelRoom;
            }

            Registry.WriteBoolean(Registry.Key.AddRoom, add);
            Registry.WriteBoolean(Registry.Key.DeleteRoom, delete);
            Registry.WriteBoolean(Registry.Key.UpdateRoom, this.Update);
            Registry.WriteBoolean(Registry.Key.UploadPictures, this.UploadPictures);
            Registry.WriteBoolean(Registry.Key.UploadToCentralModel, this.UploadToCentralModel);
            Registry.WriteBoolean(Registry.Key.DeletePictures, this.DeletePictures);
            Registry.WriteBoolean(Registry.Key.GenerateKeyPlanView, this.GenerateKeyPlanView);
            Registry.WriteBoolean(Registry.Key.GenerateDetailCeilingPlanView, this.GenerateDetailCeilingPlanView);
            Registry.WriteBoolean(Registry.Key.DoNotDeleteImageViews, this.DoNotDeleteViews);

            // ClearGaltenix saves its gated value, so a value that is not currently allowed is
            // stored as false.
            Registry.WriteBoolean(Registry.Key.ClearGaltenix, this.ClearGaltenix);
            Registry.WriteBoolean(Registry.Key.ClearRevit, this.ClearRevit);
            // The sync type label lets the constructor select the same type next time.
            if (this.selectedSyncType != null)
            {
                Registry.WriteString(Registry.Key.GaltenixItemType, this.selectedSyncType.SyncTypeLabel);
            }
            Registry.WriteBoolean(Registry.Key.OnlyPrimaryDesignOption, this.OnlyPrimaryDesignOption);
        }

        private void TriggerFiltersChanged()
        {
            // Setting the flag first makes the refresh run even if it was called for no other
            // change.
            this.filtersChanged = true;
            this.DoRefreshFilterResult(null);
        }
    }
}
