/*
 * Drives the Revit synchronization dialog: it picks which Galtenix item kind is matched to which
 * Revit spatial element kind, narrows both sides with filters, shows live match counts, and runs
 * the synchronization. A nested SyncType subclass per pairing fetches the Revit elements and
 * Galtenix items, and DoRefreshFilterResult matches them into syncResult, which feeds every count
 * property. Most setters call TriggerFiltersChanged, which re-runs that match at once. The
 * initialized flag suppresses those refreshes while several properties are being changed together.
 * The Add, Delete, Clear and picture flags depend on one another; EnableDisableOptions and the
 * setters keep them consistent and persist them to the registry through SaveOptions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Exception = System.Exception;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Desktop.Common.ChangeList;
using Domain.Services.ChangeList;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// View model behind the synchronize window. The constructor restores the last used options
    /// from the registry, builds the available Revit filters and sync types, and selects one sync
    /// type. That selection triggers the first match.
    /// </summary>
    public class SyncViewModel : ViewModelBase
    {
        /// <summary>
        ///     A readonly self reference to the current galtenix project
        /// </summary>
        public readonly ProjectBase project;

        /// <summary>
        /// Revit command context; its Document is used for filter availability, design options,
        /// phases and transactions.
        /// </summary>
        private readonly IRevitCommandData data;
        /// <summary>
        /// The user's current Revit selection, used for the AllSelected filter and passed on to
        /// each SyncType when it collects Revit elements.
        /// </summary>
        private readonly Selection selection;
        /// <summary>
        /// Wraps a synchronization run in a change list (see the public ExecuteSynchronize).
        /// </summary>
        private readonly ChangeListUtil changeListUtil;
        /// <summary>
        /// Revit elements from the latest match. The filter result window reuses them, so it shows
        /// the same elements the counts were computed from.
        /// </summary>
        private IEnumerable<SpatialElement> revitobjects;
        /// <summary>
        /// Result of the latest match. Every count property reads from it, and the synchronizer
        /// receives it. It starts empty so the counts are zero before the first match.
        /// </summary>
        private SyncMatchResult<RevitSpatialElement, SpatialDbItem> syncResult;
        /// <summary>
        /// Add value stashed when a partial Revit filter (current level or selected) forces Add
        /// off. It is restored when a whole-model filter is chosen again.
        /// </summary>
        private bool tmpAddRoom;
        /// <summary>
        /// Delete value stashed and restored in the same way as tmpAddRoom.
        /// </summary>
        private bool tmpDelRoom;
        /// <summary>
        /// True while the add/delete choices live in the stash. SaveOptions then persists the
        /// stashed choices instead of the forced-off values.
        /// </summary>
        private bool tmpPropertiesSet;
        /// <summary>
        /// Galtenix database filter built by the last refresh: the user's text filter combined with
        /// the model restriction. The area post-step and the filter result window reuse it.
        /// </summary>
        private DbFilter galtenixRoomFilter;
        /// <summary>
        /// Backing flag for CanUploadPictures. It is only meaningful while Update is on and the
        /// sync type is not RoomLevelSyncType.
        /// </summary>
        private bool canUploadPictures;
        /// <summary>
        /// Starts true so the first refresh after initialization actually queries.
        /// DoRefreshFilterResult clears it after a successful match.
        /// </summary>
        private bool filtersChanged = true;

        /// <summary>
        /// Property setters run in this order and several of them read each other. While
        /// selectedSyncType and selectedRevitObjectFilter are still null, setters treat the sync
        /// type as not room-level, and CanAdd treats a null filter as allowed.
        /// </summary>
        public SyncViewModel(IRevitCommandData data, Selection selection, ChangeListUtil changeListUtil)
        {
            this.data = data;
            this.selection = selection;
            this.changeListUtil = changeListUtil;

            project = ProjectBase.CurrentInstance;

            // The stored filter is read first but applied only after the filter list exists,
            // because the current-level filter may not be offered.
            var revitRoomFilter = Registry.ReadString(Registry.Key.RevitRoomFilter);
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

            // user has no write rights - remove all settings that could set remote value
            if (!UserHasWriteAccess)
            {
                Update = false;
                UploadPictures = false;
                DeletePictures = false;
            }

            CancelSynchronizeCommand = new DelegateCommand(CancelSynchronize);
            RefreshFilterResultCommand = new DelegateCommand(DoRefreshFilterResult);
            ShowFilterResultWindowCommand = new DelegateCommand(DoShowFilterResultWindow);
            // Forces a requery even when nothing else changed, for example after typing into
            // GaltenixFilter, whose setter does not refresh.
            RefreshGaltenixFilterCommand = new DelegateCommand(o => TriggerFiltersChanged());
            // Disabled while a synchronization is running; ExecuteSynchronize raises
            // CanExecuteChanged after setting IsRunning.
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronize, CanExecuteSynchronize);
            SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration());

            // The schedule and placed filters are always offered. The current-level filter is
            // offered only when the active view has a generating level, and the selected filter
            // only when something is selected.
            RevitFilters = new ObservableCollection<RevitObjectFilter>();
            var templateFilter = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllInSchedule);
            RevitFilters.Add(templateFilter);
            RevitFilters.Add(new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllPlaced));
            RevitObjectFilter levelFilter = null;
            if (data.Document.ActiveView != null && data.Document.ActiveView.GenLevel != null)
            {
                levelFilter = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel);
                RevitFilters.Add(levelFilter);
            }
            // A non-empty selection always wins over the stored filter.
            if (IsAnyObjectsSelected())
            {
                var revitInObjectFilter = new RevitObjectFilter(RevitObjectFilter.RevitObjectFilterType.AllSelected);
                RevitFilters.Add(revitInObjectFilter);
                SelectedRevitObjectFilter = revitInObjectFilter;
            }
            else
            {
                // try and set the filter based on the stored filter
                if (!string.IsNullOrEmpty(revitRoomFilter))
                {
                    // Only the current-level choice is restored from the registry, and only when
                    // that filter is offered. Any other stored value falls back to the schedule
                    // filter.
                    if (levelFilter != null && revitRoomFilter.Equals(RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel.ToString()))
                    {
                        SelectedRevitObjectFilter = levelFilter;
                    }
                    else
                    {
                        SelectedRevitObjectFilter = templateFilter;
                    }
                }
                else
                {
                    SelectedRevitObjectFilter = templateFilter;
                }
            }

            // Set before any count property can be read, so bindings never see a null result.
            syncResult = new SyncMatchResult<RevitSpatialElement, SpatialDbItem>();
            SyncTypes = new List<SyncType>
            {
                new RoomToRoomSync(),
                new TemplateToRoomSync()
            };

            // Space pairings are offered only in the MEP flavour of the plugin. RoomLevelSyncType
            // is always appended last.
            if (GaltenixRevitPlugin.IsMEP)
            {
                SyncTypes.Add(new RoomToSpaceSync());
                SyncTypes.Add(new TemplateToSpaceSync());
            }
            SyncTypes.Add(new RoomLevelSyncType());

            // Only when the model has design options is the primary-only option shown and
            // restored. Otherwise OnlyPrimaryDesignOption stays false and every Revit element is
            // kept.
            var designOptions = new FilteredElementCollector(data.Document).OfClass(typeof(DesignOption)).Cast<object>().ToList();
            if (designOptions.Any())
            {
                ModelHasDesignOptions = true;
                OnlyPrimaryDesignOption = Registry.ReadBoolean(Registry.Key.OnlyPrimaryDesignOption);
            }
            // Drops every pairing that has no current attribute configuration. An empty list
            // leaves SelectedSyncType null.
            SyncTypes = SyncTypes.Where(s => s.GetAttributeConfiguration(data) != null).ToList();
            if (SyncTypes.Any())
            {
                // The registry holds the SyncTypeLabel, that is the class name. Example:
                // "RoomToSpaceSync" restores that pairing if it survived the filter; otherwise the
                // first remaining pairing is used. This assignment runs the first real match.
                SelectedSyncType = SyncTypes.FirstOrDefault(t => t.SyncTypeLabel == Registry.ReadString(Registry.Key.GaltenixItemType)) ?? SyncTypes[0];
            }
            // Closing is refused while a run is in progress, unless the run was already canceled.
            WindowCloseCommand = new DelegateCommand(
                o => IsCanceled = true,
                o => !IsRunning || IsCanceled);
            // Already true when a sync type was selected above; this also covers the case where no
            // pairing has a configuration.
            initialized = true;
        }

        public DelegateCommand WindowCloseCommand { get; set; }

        public DelegateCommand CancelSynchronizeCommand { get; private set; }
        public string ResultMessage { get; set; }

        /// <summary>
        /// Localized window title.
        /// </summary>
        public string Title
        {
            get { return Language.GetLang("LANG_SYNCHRONIZE"); }
        }

        /// <summary>
        /// Raw user choice. The Add getter additionally requires CanAdd.
        /// </summary>
        private bool add;

        /// <summary>
        /// Reads true only when the user chose it and CanAdd holds. Choosing Add (outside
        /// RoomLevelSyncType) clears the Clear Galtenix option and disables it, because CanAdd and
        /// CanClearGaltenix exclude each other.
        /// </summary>
        public bool Add
        {
            get { return CanAdd && add; }
            set
            {
                add = value;
                // Uses the gated getter: an add request that CanAdd does not allow still leaves
                // Clear Galtenix enabled.
                if (Add && !(selectedSyncType is RoomLevelSyncType))
                {
                    clearGaltenix = false;
                    CanClearGaltenix = false;
                }
                else
                {
                    CanClearGaltenix = true;
                }
                OnPropertyChanged("Add");
                OnPropertyChanged("ClearGaltenix");
            }
        }

        /// <summary>
        /// Raw delete choice. ClearRevit can reset it directly.
        /// </summary>
        private bool delete;

        /// <summary>
        /// Delete and Clear Revit exclude each other. Turning Delete on (outside RoomLevelSyncType)
        /// resets clearRevit and disables that option.
        /// </summary>
        public bool Delete
        {
            get { return delete; }
            set
            {
                delete = value;
                if (value && !(selectedSyncType is RoomLevelSyncType))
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
        /// <summary>
        /// Pairings offered in the dialog. The constructor keeps only those that have an attribute
        /// configuration.
        /// </summary>
        public IList<SyncType> SyncTypes { get; set; }
        /// <summary>
        /// Free-text filter on SelectedRoomAttribute. Its setter does not refresh;
        /// RefreshGaltenixFilterCommand does.
        /// </summary>
        public string GaltenixFilter { get; set; }

        /// <summary>
        /// Revit elements left unlinked because of duplicates, from the latest match.
        /// </summary>
        public int UnLinkedRevitDuplicateObjectsCount
        {
            get { return syncResult.DuplicateExternalApplication.Count; }
        }

        /// <summary>
        /// Galtenix items left unlinked because of duplicates, from the latest match.
        /// </summary>
        public int UnLinkedGaltenixDuplicateObjectsCount
        {
            get { return syncResult.DuplicateGaltenix.Count; }
        }

        /// <summary>
        /// Matched pairs in the latest match. It also decides the change-list condition and the
        /// over-1000 prompt.
        /// </summary>
        public int LinkedCount
        {
            get { return syncResult.LinkedCount; }
        }

        /// <summary>
        /// Revit elements with no Galtenix counterpart. These are the targets of Clear Revit.
        /// </summary>
        public int UnLinkedRevitUniqueObjectsCount
        {
            get { return syncResult.OnlyExternalApplication.Count; }
        }

        /// <summary>
        /// Galtenix items with no Revit counterpart. These are the targets of Clear Galtenix.
        /// </summary>
        public int UnLinkedGaltenixUniqueObjectsCount
        {
            get { return syncResult.OnlyGaltenix.Count; }
        }

        /// <summary>
        /// String-typed search attributes of the selected sync type; only these can be used with
        /// the text filter.
        /// </summary>
        private IList<DbAttributeDefinition> attributes;

        /// <summary>
        /// True when pictures are to be uploaded while a whole-model filter (schedule or placed) is
        /// selected, and false for the current-level and selected filters.
        /// </summary>
        public bool ShowAddImageWarning
        {
            get
            {
                return UploadPictures
                    && selectedRevitObjectFilter.Index != RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel
                    && selectedRevitObjectFilter.Index != RevitObjectFilter.RevitObjectFilterType.AllSelected;
            }
        }

        public bool GenerateDetailCeilingPlanView { get; set; }
        public bool GenerateKeyPlanView { get; set; }

        /// <summary>
        /// Both write access and the per-state flag must hold; a read-only user never gets uploads.
        /// </summary>
        public bool CanUploadPictures
        {
            get { return UserHasWriteAccess && canUploadPictures; }
        }

        public bool IsCanceled { get; private set; }
        public bool IsRunning { get; private set; }
        public bool CanDelete { get; private set; }

        /// <summary>
        /// Adding Galtenix items into Revit is allowed only from the schedule filter (or before any
        /// filter exists), never for the area pairing, and never together with Clear Galtenix.
        /// </summary>
        public bool CanAdd
        {
            get
            {
                // Clear Galtenix !AND Sync Area Object !AND Revit Selection is Template
                return !clearGaltenix
                       && !(selectedSyncType is RoomLevelSyncType)
                       && (selectedRevitObjectFilter == null || selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule);
            }
        }

        /// <summary>
        /// Set by ReportProgress, which pumps the UI so the bar repaints during the synchronous
        /// run.
        /// </summary>
        public int Progress { get; private set; }
        public string ProgressText { get; private set; }
        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }
        public DelegateCommand RefreshFilterResultCommand { get; private set; }

        public ObservableCollection<RevitObjectFilter> RevitFilters { get; private set; }

        /// <summary>
        /// Puts an empty string ahead of the attributes so the combo box has a blank "no attribute"
        /// entry. A fresh collection is built on each read, after FilterAttributes change
        /// notifications.
        /// </summary>
        public CompositeCollection FilterAttributes
        {
            get
            {
                return new CompositeCollection
                {
                    string.Empty,
                    new CollectionContainer { Collection = attributes }
                };
            }
        }

        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        /// <summary>
        /// Hides the extra model filter when no model restriction has been resolved.
        /// </summary>
        public Visibility ModelFilterVisibility
        {
            get
            {
                return ModelFilter != null ? ModelFilter.ExtraFilterVisibility : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Model restriction resolved from the attribute configuration. DoRefreshFilterResult ANDs
        /// its ModelFilter into every Galtenix query.
        /// </summary>
        public LinkRoomViewModelBase.ModelFilterInfo ModelFilter { get; set; }

        private IAttributeConfigurationPersisted selectedAttributeConfiguration;

        /// <summary>
        /// Setting a configuration re-resolves the model restriction and re-runs the match. The
        /// setter raises notifications for ModelFilter and ModelFilterVisibility, but not for this
        /// property, so callers raise that notification themselves.
        /// </summary>
        public IAttributeConfigurationPersisted SelectedAttributeConfiguration
        {
            get
            {
                return selectedAttributeConfiguration;
            }
            set
            {
                selectedAttributeConfiguration = value;
                try
                {
                    // A configuration that needs a model name while none is set cannot be used.
                    // The user is told, the window closes, and the exception is rethrown so the
                    // caller's flow stops too.
                    ModelFilter = ModelNameAttribute.CheckForModelRestriction(data, SelectedAttributeConfiguration);
                }
                catch (ModelNameNotSetException)
                {
                    MessageBox.Show(
                        Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
                        Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    Close();
                    throw;
                }

                OnPropertyChanged("ModelFilterVisibility");
                OnPropertyChanged("ModelFilter");
                TriggerFiltersChanged();
            }
        }

        /// <summary>
        /// Set just before the refresh that precedes a synchronization, so that refresh loads every
        /// Galtenix attribute of the configuration. DoRefreshFilterResult resets it after that one
        /// query.
        /// </summary>
        private bool useAllGaltenixAttributesFromConfig;
        /// <summary>
        /// Guards refreshes. While false, DoRefreshFilterResult does nothing and
        /// EnableDisableOptions does not restore stashed add/delete values.
        /// </summary>
        private bool initialized;
        private SyncType selectedSyncType;

        /// <summary>
        /// Switching pairing saves the options of the old one, initializes the new one, then
        /// restores that pairing's own filter attribute and filter text from its registry keys. It
        /// finishes with one refresh.
        /// </summary>
        public SyncType SelectedSyncType
        {
            get { return selectedSyncType; }
            set
            {
                if (selectedSyncType == value)
                {
                    return;
                }
                if (selectedSyncType != null)
                {
                    // Skipped on the first assignment from the constructor, so the just-read
                    // registry values are not overwritten with defaults.
                    SaveOptions();
                }
                var currentConfig = value.GetAttributeConfiguration(data);
                // A pairing without configuration is refused, and the previous pairing stays
                // selected.
                if (currentConfig == null)
                {
                    return;
                }
                selectedSyncType = value;
                selectedSyncType.Initialize(data);

                // Holds back the refreshes triggered by the next steps (option changes,
                // configuration, attribute), so only the single refresh at the end queries.
                initialized = false;

                EnableDisableOptions();

                // This setter marks filtersChanged, which lets the final DoRefreshFilterResult
                // actually run.
                SelectedAttributeConfiguration = currentConfig;

                OnPropertyChanged("SelectedAttributeConfiguration");
                // Only string attributes can take the ILIKE text filter built in
                // DoRefreshFilterResult.
                attributes = selectedSyncType.SearchAttributes.Where(i => i.AttributeType.DataType == AttributeDataType.String).FastToIList();
                OnPropertyChanged("FilterAttributes");
                // Written to the field, not the property, so that no extra refresh runs. An id
                // stored for another pairing simply finds nothing and leaves the attribute null.
                selectedRoomAttribute = attributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(selectedSyncType.RegistryFilterFieldKey));
                GaltenixFilter = Registry.ReadString(selectedSyncType.RegistryFilterValueKey);
                OnPropertyChanged("SelectedRoomAttribute");
                OnPropertyChanged("GaltenixFilter");

                initialized = true;

                DoRefreshFilterResult(null);
            }
        }

        private RevitObjectFilter selectedRevitObjectFilter;

        /// <summary>
        /// A new Revit filter changes both the matched elements and which add/delete/clear options
        /// make sense, so both are recomputed.
        /// </summary>
        public RevitObjectFilter SelectedRevitObjectFilter
        {
            get { return selectedRevitObjectFilter; }
            set
            {
                selectedRevitObjectFilter = value;
                TriggerFiltersChanged();
                EnableDisableOptions();
                OnPropertyChanged("ShowAddImageWarning");
            }
        }

        /// <summary>
        /// Closing the window by any means counts as cancel, which also unlocks WindowCloseCommand
        /// during a run.
        /// </summary>
        protected override void HandleWindowClosing()
        {
            IsCanceled = true;
        }

        /// <summary>
        /// Recomputes the enabled state of the options for the current pairing and Revit filter.
        /// The area pairing turns everything off. Whole-model filters restore stashed choices.
        /// Partial filters stash Add and Delete and force them off.
        /// </summary>
        private void EnableDisableOptions()
        {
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
            else if (selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule
                     || selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllPlaced)
            {
                // Restoring is skipped during initialization, where the stash has not been filled
                // by a user action yet.
                if (initialized)
                {
                    Add = tmpAddRoom;
                    Delete = tmpDelRoom;

                    tmpPropertiesSet = false;
                    tmpAddRoom = false;
                    tmpDelRoom = false;
                }
                canUploadPictures = Update;
                CanDelete = !ClearRevit;
                // Clear Galtenix is offered only while updating and not adding.
                CanClearGaltenix = !Add && Update;
                CanClearRevit = !Delete;
            }
            else
            {
                tmpPropertiesSet = true;
                tmpAddRoom = Add;
                Add = false;
                tmpDelRoom = Delete;
                Delete = false;

                ClearGaltenix = false;
                ClearRevit = false;

                CanDelete = false;
                CanClearRevit = true;
                CanClearGaltenix = false;
            }
            // Several flags were written to backing fields above without notification, so every
            // dependent binding is refreshed here.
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

        private DbAttributeDefinition selectedRoomAttribute;

        /// <summary>
        /// The Galtenix attribute the text filter applies to. Null means no text filter, and the
        /// query is then limited only by the model restriction.
        /// </summary>
        public DbAttributeDefinition SelectedRoomAttribute
        {
            get { return selectedRoomAttribute; }
            set
            {
                selectedRoomAttribute = value;
                TriggerFiltersChanged();
            }
        }

        public DelegateCommand ShowFilterResultWindowCommand { get; private set; }
        public DelegateCommand SynchronizeCommand { get; private set; }

        private bool update;

        /// <summary>
        /// Update gates picture upload and Clear Galtenix. Turning it on enables uploads; it
        /// re-enables clearing only for whole-model filters. Turning it off (or using the area
        /// pairing) switches both off.
        /// </summary>
        public bool Update
        {
            get { return update; }
            set
            {
                update = value;
                if (value && !(selectedSyncType is RoomLevelSyncType))
                {
                    canUploadPictures = Update;
                    if (selectedRevitObjectFilter != null && (selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule
                         || selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllPlaced))
                    {
                        // Written to the field without notification; the notifications below cover
                        // it.
                        canClearGaltenix = true;
                    }
                }
                else
                {
                    // Goes through the property, so ShowAddImageWarning is refreshed as well.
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

        private bool uploadPictures;

        public bool UploadPictures
        {
            get { return uploadPictures; }
            set
            {
                uploadPictures = value;
                OnPropertyChanged("UploadPictures");
                OnPropertyChanged("ShowAddImageWarning");
            }
        }

        /// <summary>
        /// Only ReadWrite room rights count as write access. It gates updating, uploading, deleting
        /// pictures and Clear Galtenix.
        /// </summary>
        public bool UserHasWriteAccess
        {
            get
            {
                return project.CurrentUser.RoomRights == Rights.ReadWrite;
            }
        }

        private bool clearGaltenix;

        /// <summary>
        /// Effective only while CanClearGaltenix holds, so the stored choice can survive a
        /// temporary disable.
        /// </summary>
        public bool ClearGaltenix
        {
            get { return CanClearGaltenix && clearGaltenix; }
            set
            {
                clearGaltenix = value;
                OnPropertyChanged("ClearGaltenix");
                // CanAdd depends on clearGaltenix, so Add and CanAdd are re-notified.
                OnPropertyChanged("CanAdd");
                OnPropertyChanged("Add");
            }
        }

        private bool canClearGaltenix;

        /// <summary>
        /// All four conditions must hold. Example: write access, Update on, clearing enabled and
        /// add off gives true; turning Add on makes it false without touching the stored flag.
        /// </summary>
        public bool CanClearGaltenix
        {
            get { return !add && UserHasWriteAccess && Update && canClearGaltenix; }
            set
            {
                canClearGaltenix = value;
                OnPropertyChanged("CanClearGaltenix");
            }
        }

        private bool clearRevit;

        /// <summary>
        /// Clear Revit and Delete exclude each other. Turning it on (outside RoomLevelSyncType)
        /// resets delete. Turning it off re-enables Delete only for whole-model filters.
        /// </summary>
        public bool ClearRevit
        {
            get { return clearRevit; }
            set
            {
                clearRevit = value;
                if (value && !(selectedSyncType is RoomLevelSyncType))
                {
                    delete = false;
                    CanDelete = false;
                }
                else
                {
                    CanDelete = selectedRevitObjectFilter != null && (selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllInSchedule
                         || selectedRevitObjectFilter.Index == RevitObjectFilter.RevitObjectFilterType.AllPlaced);
                }
                OnPropertyChanged("ClearRevit");
                OnPropertyChanged("CanDelete");
                OnPropertyChanged("Delete");
            }
        }

        private bool canClearRevit;

        public bool CanClearRevit
        {
            get { return canClearRevit; }
            set
            {
                canClearRevit = value;
                OnPropertyChanged("CanClearRevit");
            }
        }

        /// <summary>
        /// True when the document contains at least one design option.
        /// </summary>
        public bool ModelHasDesignOptions { get; private set; }

        private bool onlyPrimaryDesignOption;

        /// <summary>
        /// When true, each SyncType keeps only Revit elements without a design option or in a
        /// primary option. A change re-runs the match.
        /// </summary>
        public bool OnlyPrimaryDesignOption
        {
            get { return onlyPrimaryDesignOption; }
            set
            {
                onlyPrimaryDesignOption = value;
                TriggerFiltersChanged();
            }
        }

        public bool CanExecuteSynchronize(object param)
        {
            if (IsRunning)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Marks the run busy and pumps the UI so the disabled button shows before the long
        /// synchronous work. The change-list wrapper receives Close, plus a condition that is true
        /// only when updating with at least one linked pair.
        /// </summary>
        public void ExecuteSynchronize(object param)
        {
            IsRunning = true;
            SynchronizeCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("IsRunning");
            WpfUtil.DoEvents();

            changeListUtil.WithChangeList(
                () => ExecuteSynchronize(),
                new Maybe<Action>(Close),
                new Maybe<Func<bool>>(() => update && LinkedCount > 0),
                ChangeListType.SYNC,
                this);
        }

        /// <summary>
        /// Public so code holding this view model, such as through SyncConfig.ViewModel, can report
        /// progress. DoEvents lets the window repaint during the synchronous run.
        /// </summary>
        public void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Same as ReportProgress, for the status text.
        /// </summary>
        public void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged("ProgressText");
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Options are saved even on cancel, so the next dialog opens with the same choices.
        /// </summary>
        private void CancelSynchronize(Object param)
        {
            SaveOptions();
            IsCanceled = true;
            Close();
        }

        /// <summary>
        /// Core run. It snapshots the options into a SyncConfig, asks the user to confirm
        /// destructive clears and very large runs, reloads the match with all attributes, and calls
        /// the synchronizer. An area post-step follows when the configuration calls for it. Any
        /// refused prompt returns without changes.
        /// </summary>
        private void ExecuteSynchronize()
        {
            // Clear flags are taken from the raw fields here; the confirmations below run only
            // when those flags are set.
            var config = new SyncConfig(this)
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

            if (SelectedAttributeConfiguration == null)
            {
                TaskDialog.Show("galteNix Revit Plugin",
                                Language.GetLang("LANG_YOU_NEED_TO_CREATE_A_CONFIGURATION_TO_SYNCHRONIZE_ELEMENTS"),
                                TaskDialogCommonButtons.Ok);
                return;
            }

            // Lists the Galtenix values that would be emptied on the unmatched Galtenix items.
            // These are the key attribute (when Revit-side read-only but Galtenix-side writable)
            // and each Galtenix-to-Revit element except the model name. No dialog appears if the
            // list is empty.
            if (config.ClearGaltenixValues && syncResult.OnlyGaltenix.Any())
            {
                var stringBuilder = new StringBuilder();
                var key = SelectedAttributeConfiguration.KeyAttributeDefinition;
                if (key.ExternalAttributeDefinition != null
                    && key.ExternalAttributeDefinition.IsReadOnly
                    && !key.GaltenixAttributeDefinition.IsReadOnly)
                {
                    stringBuilder.AppendLine(key.GaltenixAttributeLabel);
                }
                foreach (var e in SelectedAttributeConfiguration.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.Galtenix2External && !(e.ExternalAttributeDefinition is ModelNameAttribute)))
                {
                    stringBuilder.AppendLine(e.GaltenixAttributeLabel);
                }
                if (stringBuilder.Length > 0)
                {
                    var taskDialog = new TaskDialog("galteNix Revit Plugin");
                    // The count shown is the number of unmatched Galtenix items that will be
                    // cleared.
                    taskDialog.MainInstruction = Language.GetLang("LANG_THIS_WILL_EMPTY_THE_FOLLOWING_VALUES_FOR_ROOMS_IN_GALTENIX").FormatWith(syncResult.OnlyGaltenix.Count);
                    taskDialog.MainContent = stringBuilder.ToString();
                    taskDialog.CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel;

                    if (taskDialog.Show() != TaskDialogResult.Ok)
                    {
                        return;
                    }
                }
            }

            // Mirror check for Revit: the key attribute when it is writable in Revit, plus each
            // Revit-to-Galtenix element, are listed for the unmatched Revit elements.
            if (config.ClearRevitValues && syncResult.OnlyExternalApplication.Any())
            {
                var stringBuilder = new StringBuilder();
                var key = SelectedAttributeConfiguration.KeyAttributeDefinition;
                if (key.ExternalAttributeDefinition != null && !key.ExternalAttributeDefinition.IsReadOnly)
                {
                    stringBuilder.AppendLine(key.ExternalAttributeLabel);
                }
                foreach (var e in SelectedAttributeConfiguration.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.External2Galtenix))
                {
                    stringBuilder.AppendLine(e.ExternalAttributeLabel);
                }
                if (stringBuilder.Length > 0)
                {
                    var taskDialog = new TaskDialog("galteNix Revit Plugin");
                    taskDialog.MainInstruction = Language.GetLang("LANG_THIS_WILL_EMPTY_THE_FOLLOWING_VALUES_FOR_ROOMS_IN_REVIT").FormatWith(syncResult.OnlyExternalApplication.Count);
                    taskDialog.MainContent = stringBuilder.ToString();
                    taskDialog.CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel;

                    if (taskDialog.Show() != TaskDialogResult.Ok)
                    {
                        return;
                    }
                }
            }

            config.AttributeConfiguration = SelectedAttributeConfiguration;
            SetProgressText(Language.GetLang("LANG_FETCHING_DATA_FROM_GALTENIX_DATABASE"));

            // The match must have been built by a completed initialization before it can be used
            // for synchronizing.
            if (!initialized)
            {
                throw new ApplicationException("Not all rooms are loaded yet. Unable to synchronize. The issue will be reported. Please refer to GALTENIX-26649.");
            }
            // Forces a fresh match that loads every configured Galtenix attribute, so the
            // synchronizer sees full items rather than only the key columns.
            useAllGaltenixAttributesFromConfig = true;
            TriggerFiltersChanged();
            // Asks only above 1000. Example: 1001 linked pairs prompts; exactly 1000 linked and
            // 1000 Galtenix-only does not.
            if (syncResult.LinkedCount > 1000 || syncResult.OnlyGaltenix.Count > 1000)
            {
                var dialog = new TaskDialog("galteNix Revit Plugin")
                    {
                        MainContent = Language.GetLang("LANG_THERE_ARE_OVER_1000_ELEMENTS_MATCHING_ROOM_FILTER"),
                        CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No

                    };
                if (dialog.Show() != TaskDialogResult.Yes)
                {
                    config.ContinueIfManyRooms = false;
                    return;
                }
            }

            // A phase is required to create rooms or spaces; without one the run stops with a
            // message.
            config.CurrentPhase = RevitUtils.GetCurrentPhase(data.Document);

            if (config.CurrentPhase == null)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.GetLang("LANG_SYNCHRONIZATION_FAILED_MUST_FROM_LEVEL"));
                return;
            }

            string resultMessage;
            // Options are saved only when the synchronizer reports success. The result message is
            // kept either way.
            if (SpatialElementSyncronizer.SyncGaltenixAndRevit(config, selectedSyncType, data, syncResult, out resultMessage))
            {
                SaveOptions();
            }
            ResultMessage = resultMessage;

            // Extra pass for the area difference. It runs only if the configuration both writes
            // "actual_sqm" to Revit and reads a "diff_designed_programmed" value back into
            // Galtenix. After the main sync has changed Revit, those difference values are
            // re-read.
            if (selectedAttributeConfiguration.Elements.Any(a => a.GaltenixAttributeDefinition.StringId.Contains("diff_designed_programmed")
                        && a.Direction == AttributeConfigurationElementDirection.External2Galtenix)
                && selectedAttributeConfiguration.Elements.Any(a => a.GaltenixAttributeDefinition.StringId == "actual_sqm"
                        && a.Direction == AttributeConfigurationElementDirection.Galtenix2External))
            {
                // Items are refetched with all attributes and the same Galtenix filter, and the
                // Revit elements are collected again, so the match reflects the state after the
                // main sync.
                var rooms = selectedSyncType.GetdPrisatraObjects(true, selectedAttributeConfiguration, galtenixRoomFilter);

                // Only these elements are synced in the pass, so no other attribute is written
                // twice.
                var onlyAreaSyncAttributeConfigurationElements = selectedAttributeConfiguration.Elements.Where(a => a.GaltenixAttributeDefinition.StringId.Contains("diff_designed_programmed")).ToArray();

                var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(selectedAttributeConfiguration, false);
                revitobjects = selectedSyncType.GetRevitObjects(SelectedRevitObjectFilter.Index, data, selection, OnlyPrimaryDesignOption);

                // Replaces syncResult, so the counts now describe this second match.
                syncResult =
                    syncManager.SyncMatch(rooms, revitobjects, data, false);

                var transaction = RevitUtils.InitializeTransaction(data.Document);
                // Nothing is written if the transaction does not start.
                if (transaction.Start("SynchronizeCommand with galteNix") == TransactionStatus.Started)
                {
                    var success = true;
                    foreach (var kvp in syncResult.Linked)
                    {
                        // The && stops calling SyncItemData after the first failure, and any
                        // failure rolls back every change of this pass.
                        success = success
                              && syncManager.SyncItemData(kvp.GaltenixItem, kvp.ExternalElement, null, false, false, false, null, onlyAreaSyncAttributeConfigurationElements);
                    }
                    if (success)
                    {
                        RevitUtils.CommitWithChecks(transaction, data.Document);
                    }
                    else
                    {
                        transaction.RollBack();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the configuration picker for the current pairing as a modal dialog. Whatever it
        /// returns replaces the configuration, and that re-runs the match.
        /// </summary>
        private void SelectAttributeConfiguration()
        {
            var selectableConfigDialog = selectedSyncType.AttributeSelectionOptions;

            var selectViewModel = new AttributeConfigurationSelectionViewModel(
                                   data,
                                   selectableConfigDialog,
                                   Configure.Instance.Container.Get<IAttributeConfigurationGrouper>(),
                                   Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>(),
                                   Configure.Instance.Container.Get<IAttributeConfigurationFactory>(),
                                   ProjectBase.CurrentInstance.CurrentUser)
            {
                CanSaveSettings = false
            };

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, selectViewModel);
            SelectedAttributeConfiguration = selectViewModel.GetOneSelectedConfig();
            OnPropertyChanged("SelectedAttributeConfiguration");
        }

        /// <summary>
        /// Rebuilds the match from the current filters. It skips when initialization is in
        /// progress, when nothing changed since the last match, or when no configuration is set.
        /// </summary>
        private void DoRefreshFilterResult(object param)
        {
            if (!initialized || !filtersChanged || selectedAttributeConfiguration == null)
            {
                return;
            }

            galtenixRoomFilter = null;

            // A text filter is built only when both an attribute and non-empty text are set.
            if (selectedRoomAttribute != null
                && !String.IsNullOrEmpty(GaltenixFilter))
            {
                var GaltenixLotAreaNoFilterRow = new DbFilterAttribute(selectedRoomAttribute, "ILIKE", null);
                // With "*" the user controls the wildcards: "A*" becomes "A%". Without it the text
                // matches anywhere: "12" becomes "%12%". Backslashes are doubled so ILIKE matches
                // them literally instead of as an escape.
                if (GaltenixFilter.Contains("*"))
                {
                    GaltenixLotAreaNoFilterRow.Value = GaltenixFilter.Trim().Replace("*", "%").Replace(@"\", @"\\");
                }
                else
                {
                    GaltenixLotAreaNoFilterRow.Value = "%" + GaltenixFilter.Trim().Replace(@"\", @"\\") + "%";
                }

                galtenixRoomFilter = new DbFilter(GaltenixLotAreaNoFilterRow);
            }

            // The model restriction from the attribute configuration is always combined with the
            // user's text filter. It is the only part when no attribute or text is set, because
            // galtenixRoomFilter was reset to null above.
            galtenixRoomFilter = DbFilter.And(galtenixRoomFilter, ModelFilter.ModelFilter);
            
            // Revit side: elements of the pairing's kind, narrowed by the selected Revit filter
            // and the design-option choice.
            revitobjects = selectedSyncType.GetRevitObjects(SelectedRevitObjectFilter.Index, data, selection, OnlyPrimaryDesignOption);

            // Galtenix side: key columns only, unless a synchronization has asked for all
            // attributes.
            var dbitems = selectedSyncType.GetdPrisatraObjects(useAllGaltenixAttributesFromConfig, selectedAttributeConfiguration, galtenixRoomFilter);

            var syncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(selectedAttributeConfiguration, false);

            // Reset at once, so that only the one refresh requested by a synchronization loads the
            // full attribute set.
            useAllGaltenixAttributesFromConfig = false;

            // The last argument tells the matcher whether this is the area pairing.
            syncResult = syncManager.SyncMatch(
                dbitems, revitobjects, data, selectedSyncType is RoomLevelSyncType);

            // Cleared only after a successful match, so a failed query leaves the next refresh
            // free to retry.
            filtersChanged = false;

            OnPropertyChanged("LinkedCount");
            OnPropertyChanged("UnLinkedRevitUniqueObjectsCount");
            OnPropertyChanged("UnLinkedRevitDuplicateObjectsCount");
            OnPropertyChanged("UnLinkedGaltenixUniqueObjectsCount");
            OnPropertyChanged("UnLinkedGaltenixDuplicateObjectsCount");
        }

        /// <summary>
        /// Shows the matched elements in a modal window, using the Revit elements and Galtenix
        /// filter from the last refresh. Before any match it shows an empty Revit list.
        /// </summary>
        private void DoShowFilterResultWindow(object param)
        {
            IEnumerable<RevitSpatialElement> rooms = new List<RevitSpatialElement>();
            if (revitobjects != null)
            {
                rooms = revitobjects.Select(elem => new RevitSpatialElement(elem));
            }

            ViewModelBase viewModel = selectedSyncType.GetSyncFilterResultViewModel(selectedAttributeConfiguration, rooms, galtenixRoomFilter);

            DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(
                this,
                viewModel);
        }

        private bool IsAnyObjectsSelected()
        {
            return selection.GetElementIds().Count > 0;
        }

        /// <summary>
        /// Persists all dialog options. The filter text and attribute go under the current
        /// pairing's own keys, so each pairing keeps its own search.
        /// </summary>
        private void SaveOptions()
        {
            if (selectedRevitObjectFilter != null)
            {
                // The stored label is compared in the constructor against the current-level filter
                // type.
                Registry.WriteString(Registry.Key.RevitRoomFilter, selectedRevitObjectFilter.Label);
            }
            if (selectedSyncType != null)
            {
                Registry.WriteString(selectedSyncType.RegistryFilterValueKey, GaltenixFilter);
                // An empty string records that no filter attribute was chosen.
                Registry.WriteString(selectedSyncType.RegistryFilterFieldKey, selectedRoomAttribute != null ? selectedRoomAttribute.StringId : string.Empty);
                Registry.WriteString(Registry.Key.GaltenixItemType, selectedSyncType.SyncTypeLabel);
            }

            var addRoom = Add;
            var deleteRoom = Delete;
            // While a partial filter has forced Add and Delete off, the user's stashed choices are
            // saved instead.
            if (tmpPropertiesSet)
            {
                addRoom = tmpAddRoom;
                deleteRoom = tmpDelRoom;
            }
            Registry.WriteBoolean(Registry.Key.AddRoom, addRoom);
            Registry.WriteBoolean(Registry.Key.DeleteRoom, deleteRoom);
            Registry.WriteBoolean(Registry.Key.UpdateRoom, Update);
            Registry.WriteBoolean(Registry.Key.UploadPictures, UploadPictures);
            Registry.WriteBoolean(Registry.Key.DeletePictures, DeletePictures);
            Registry.WriteBoolean(Registry.Key.GenerateKeyPlanView, GenerateKeyPlanView);
            Registry.WriteBoolean(Registry.Key.GenerateDetailCeilingPlanView, GenerateDetailCeilingPlanView);
            Registry.WriteBoolean(Registry.Key.DoNotDeleteImageViews, DoNotDeleteViews);
            Registry.WriteBoolean(Registry.Key.ClearGaltenix, ClearGaltenix);
            Registry.WriteBoolean(Registry.Key.ClearRevit, ClearRevit);
            Registry.WriteBoolean(Registry.Key.OnlyPrimaryDesignOption, OnlyPrimaryDesignOption);
        }

        /// <summary>
        /// Marks the filters dirty and refreshes at once. If the refresh is held back during
        /// initialization, the flag stays set for the next one.
        /// </summary>
        private void TriggerFiltersChanged()
        {
            filtersChanged = true;
            DoRefreshFilterResult(null);
        }

        /// <summary>
        /// One pairing of a Galtenix item kind with a Revit spatial element kind. Each subclass
        /// supplies the element queries, the attribute configuration, shared-parameter creation,
        /// element creation and the filter result view.
        /// </summary>
        public abstract class SyncType
        {
            /// <summary>
            /// Makes Initialize idempotent, so switching back to a pairing does not rebuild its
            /// attribute manager.
            /// </summary>
            protected bool isInitialized;
            /// <summary>
            /// Created by Initialize. CreateSharedParameters and GetSyncFilterResultViewModel need
            /// it, so Initialize must run first.
            /// </summary>
            protected IExternalAttributeManager externalAttributeManager;

            #region Abstract properties

            /// <summary>
            /// The attributes that the user can define searchstring for
            /// </summary>
            public abstract List<DbAttributeDefinition> SearchAttributes { get; }

            public abstract ShowConfigOptions AttributeSelectionOptions { get; }

            #endregion Abstract properties

            #region Abstract functions

            public abstract IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption);

            public abstract IEnumerable<SpatialDbItem> GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationPersisted selectedAttributeConfiguration, DbFilter filter);

            public abstract IAttributeConfigurationPersisted GetAttributeConfiguration(IRevitCommandData data);

            public abstract void Initialize(IRevitCommandData data);

            public abstract void CreateSharedParameters(IAttributeConfigurationPersisted config, Document doc);

            public abstract SpatialElement NewElement(Document doc, Phase phase);

            internal abstract ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationPersisted currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter);

            #endregion

            /// <summary>
            /// Registry key under which this pairing's chosen filter attribute id is stored.
            /// </summary>
            public Registry.Key RegistryFilterFieldKey { get; protected set; }
            /// <summary>
            /// Registry key under which this pairing's filter text is stored.
            /// </summary>
            public Registry.Key RegistryFilterValueKey { get; protected set; }
            public string GaltenixObjectLabel { get; protected set; }
            public string RevitObjectLabel { get; protected set; }
            /// <summary>
            /// Joins the two localized labels as "{0} &lt;-&gt; {1}", Galtenix side first.
            /// </summary>
            public string SyncLabel { get { return "{0} <-> {1}".FormatWith(GaltenixObjectLabel, RevitObjectLabel); } }
            /// <summary>
            /// The class name, persisted as the last used pairing. Renaming a subclass means the
            /// saved choice no longer matches, and the first pairing is used instead.
            /// </summary>
            public string SyncTypeLabel { get { return GetType().Name; } }
        }

        #region Room to Room

        /// <summary>
        /// Galtenix rooms to Revit rooms. It shares its filter registry keys with RoomToSpaceSync,
        /// so both pairings show the same saved search.
        /// </summary>
        internal class RoomToRoomSync : SyncType
        {
            public RoomToRoomSync()
            {
                GaltenixObjectLabel = Language.GetLang("LANG_ROOM");
                RevitObjectLabel = Language.GetLang("LANG_ROOM");
                RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
            }

            /// <summary>
            /// Builds the room attribute manager once per instance.
            /// </summary>
            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized) return;
                externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
                isInitialized = true;
            }

            public override List<DbAttributeDefinition> SearchAttributes
            {
                get
                {
                    return ProjectBase.CurrentInstance.RoomBuilder.GetSearchAttributeDefinitions();
                }
            }

            public override ShowConfigOptions AttributeSelectionOptions
            {
                get { return ShowConfigOptions.ShowRoomAttributeConfigs; }
            }

            /// <summary>
            /// Starts from the configuration's attributes with "id", "full_name" and
            /// "room_func_no". A full load merges in every Galtenix attribute of the configuration
            /// through AddRangeUnique before querying rooms.
            /// </summary>
            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(
                bool allAttributes,
                IAttributeConfigurationPersisted selectedAttributeConfiguration,
                DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id",
                                                                                "full_name",
                                                                                "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
                }
                return ProjectBase.CurrentInstance.RoomBuilder.GetItems(attributes, filter);
            }

            /// <summary>
            /// Collects Revit rooms for the filter type. With primary-only, rooms in a non-primary
            /// design option are dropped.
            /// </summary>
            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var revitObjects = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return revitObjects;
                }

                return revitObjects.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            /// <summary>
            /// Creates the configuration's instance shared parameters on the room category; needs
            /// Initialize to have run.
            /// </summary>
            public override void CreateSharedParameters(IAttributeConfigurationPersisted config, Document doc)
            {
                RevitUtilsExtensions.CreateInstanceSharedParameters(config, ((RevitExternalRoomAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// New rooms are created in the given phase, which is why ExecuteSynchronize stops when
            /// no phase is found.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewRoom(phase);
            }

            public override IAttributeConfigurationPersisted GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            }

            /// <summary>
            /// Result view over Galtenix rooms. The id lists select which Galtenix columns and
            /// Revit built-in parameters the view uses.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationPersisted currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                return new RevitSyncFilterResultViewModel<Torvoza.Galtenix.Classes.Item.Room, RevitSpatialElement>(
                    currentConfig,
                    new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.Room>(currentConfig, false),
                    revitSpatialElements,
                    ProjectBase.CurrentInstance.RoomBuilder,
                    new List<string> { "id", "room_func_no", "arcitect_no", "full_name" },
                    new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                    externalAttributeManager, "RoomToRoom",
                    filter);
            }
        }
        #endregion Room to Room

        #region Room to Space

        /// <summary>
        /// Galtenix rooms to Revit MEP spaces. It uses the same Galtenix query as RoomToRoomSync,
        /// but works on Space elements and space configurations.
        /// </summary>
        internal class RoomToSpaceSync : SyncType
        {
            public RoomToSpaceSync()
            {
                GaltenixObjectLabel = Language.GetLang("LANG_ROOM");
                RevitObjectLabel = Language.GetLang("LANG_SPACES");
                RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
            }

            /// <summary>
            /// Builds the space attribute manager once per instance.
            /// </summary>
            public override void Initialize(IRevitCommandData data)
            {
                if(isInitialized) return;
                externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
                isInitialized = true;
            }

            public override List<DbAttributeDefinition> SearchAttributes
            {
                get
                {
                    return ProjectBase.CurrentInstance.RoomBuilder.GetSearchAttributeDefinitions();
                }
            }

            public override ShowConfigOptions AttributeSelectionOptions
            {
                get { return ShowConfigOptions.ShowSpaceAttributeConfigs; }
            }

            /// <summary>
            /// Same attribute selection and room query as RoomToRoomSync.
            /// </summary>
            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(
                bool allAttributes,
                IAttributeConfigurationPersisted selectedAttributeConfiguration,
                DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id",
                                                                                "full_name",
                                                                                "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
                }
                return ProjectBase.CurrentInstance.RoomBuilder.GetItems(attributes, filter);
            }

            /// <summary>
            /// Collects spaces, with the same primary-design-option rule as rooms.
            /// </summary>
            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var revitObjects = RevitUtils.GetRevitElements<Space>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return revitObjects;
                }

                return revitObjects.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            /// <summary>
            /// Shared parameters go on the space category; needs Initialize first.
            /// </summary>
            public override void CreateSharedParameters(IAttributeConfigurationPersisted config, Document doc)
            {
                RevitUtilsExtensions.CreateInstanceSharedParameters(config, ((RevitExternalSpaceAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// Creates a space in the given phase.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewSpace(phase);
            }

            /// <summary>
            /// Same room result view as RoomToRoomSync, labelled for spaces.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationPersisted currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                return new RevitSyncFilterResultViewModel<Torvoza.Galtenix.Classes.Item.Room, RevitSpatialElement>(
                    currentConfig,
                    new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.Room>(currentConfig, false),
                    revitSpatialElements,
                    ProjectBase.CurrentInstance.RoomBuilder,
                    new List<string> { "id", "room_func_no", "arcitect_no", "full_name" },
                    new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                    externalAttributeManager, "RoomToSpace",
                    filter);
            }

            /// <summary>
            /// Uses the current space attribute configuration.
            /// </summary>
            public override IAttributeConfigurationPersisted GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            }
        }
        #endregion Room to Space

        #region Template to Room

        /// <summary>
        /// Galtenix standard rooms to Revit rooms. It shares its filter registry keys with
        /// TemplateToSpaceSync.
        /// </summary>
        internal class TemplateToRoomSync : SyncType
        {
            public TemplateToRoomSync()
            {
                GaltenixObjectLabel = Language.GetLang("LANG_STANDARD_ROOMS");
                RevitObjectLabel = Language.GetLang("LANG_ROOM");
                RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
            }

            public override ShowConfigOptions AttributeSelectionOptions
            {
                get { return ShowConfigOptions.ShowStandardRoomAttributeConfigs; }
            }

            public override List<DbAttributeDefinition> SearchAttributes
            {
                get
                {
                    return ProjectBase.CurrentInstance.StandardRoomBuilder.GetSearchAttributeDefinitions();
                }
            }

            /// <summary>
            /// Same Revit room collection as RoomToRoomSync.
            /// </summary>
            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var revitObjects = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return revitObjects;
                }

                return revitObjects.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            /// <summary>
            /// Standard rooms are keyed by "name" instead of "full_name", and are queried from the
            /// standard room builder.
            /// </summary>
            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(
                bool allAttributes,
                IAttributeConfigurationPersisted selectedAttributeConfiguration,
                DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id",
                                                                                "name",
                                                                                "room_func_no");

                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
                }
                return ProjectBase.CurrentInstance.StandardRoomBuilder.GetItems(attributes, filter);
            }

            /// <summary>
            /// Uses the room attribute manager, like RoomToRoomSync.
            /// </summary>
            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized) return;
                externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
                isInitialized = true;
            }

            /// <summary>
            /// Shared parameters go on the room category; needs Initialize first.
            /// </summary>
            public override void CreateSharedParameters(IAttributeConfigurationPersisted config, Document doc)
            {
                RevitUtilsExtensions.CreateInstanceSharedParameters(config, ((RevitExternalRoomAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// Creates a room in the given phase.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewRoom(phase);
            }

            /// <summary>
            /// Result view over standard rooms, with "name" in place of the room's full name
            /// columns.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationPersisted currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                return new RevitSyncFilterResultViewModel<StandardRoom, RevitSpatialElement>(
                    currentConfig, new RevitSpatialElementSyncManager<StandardRoom>(currentConfig, false), revitSpatialElements,
                    ProjectBase.CurrentInstance.StandardRoomBuilder,
                    new List<string> { "id", "room_func_no", "name" },
                    new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                    externalAttributeManager, "TemplateToRoom",
                    filter);
            }

            /// <summary>
            /// Uses the current standard-room configuration.
            /// </summary>
            public override IAttributeConfigurationPersisted GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
            }
        }
        #endregion Template to Room

        #region Template to Space

        /// <summary>
        /// Galtenix standard rooms to Revit spaces, offered only in the MEP flavour.
        /// </summary>
        internal class TemplateToSpaceSync : SyncType
        {
            public TemplateToSpaceSync()
            {
                GaltenixObjectLabel = Language.GetLang("LANG_STANDARD_ROOMS");
                RevitObjectLabel = Language.GetLang("LANG_SPACES");
                RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
            }

            public override ShowConfigOptions AttributeSelectionOptions
            {
                get { return ShowConfigOptions.ShowStandardSpaceAttributeConfigs; }
            }

            public override List<DbAttributeDefinition> SearchAttributes
            {
                get
                {
                    return ProjectBase.CurrentInstance.StandardRoomBuilder.GetSearchAttributeDefinitions();
                }
            }

            /// <summary>
            /// Same space collection as RoomToSpaceSync.
            /// </summary>
            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var revitObjects = RevitUtils.GetRevitElements<Space>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return revitObjects;
                }

                return revitObjects.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            /// <summary>
            /// Same standard-room query as TemplateToRoomSync.
            /// </summary>
            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(
                bool allAttributes,
                IAttributeConfigurationPersisted selectedAttributeConfiguration,
                DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id",
                                                                                "name",
                                                                                "room_func_no");
                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
                }
                return ProjectBase.CurrentInstance.StandardRoomBuilder.GetItems(attributes, filter);
            }

            /// <summary>
            /// Uses the space attribute manager.
            /// </summary>
            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized) return;
                externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
                isInitialized = true;
            }

            /// <summary>
            /// Shared parameters go on the space category; needs Initialize first.
            /// </summary>
            public override void CreateSharedParameters(IAttributeConfigurationPersisted config, Document doc)
            {
                RevitUtilsExtensions.CreateInstanceSharedParameters(config, ((RevitExternalSpaceAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// Creates a space in the given phase.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                return doc.Create.NewSpace(phase);
            }

            /// <summary>
            /// Standard-room result view labelled for spaces.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationPersisted currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                return new RevitSyncFilterResultViewModel<StandardRoom, RevitSpatialElement>(
                    currentConfig, new RevitSpatialElementSyncManager<StandardRoom>(currentConfig, false), revitSpatialElements,
                    ProjectBase.CurrentInstance.StandardRoomBuilder,
                    new List<string> { "id", "room_func_no", "name" },
                    new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                    externalAttributeManager, "TemplateToSpace",
                    filter);
            }

            /// <summary>
            /// Uses the space standard-room configuration.
            /// </summary>
            public override IAttributeConfigurationPersisted GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
            }
        }
        #endregion Template to Space

        #region Room level to Area

        /// <summary>
        /// Galtenix room levels to Revit areas. The view model disables adding, deleting, clearing
        /// and pictures for this pairing, so only existing areas are updated.
        /// </summary>
        internal class RoomLevelSyncType : SyncType
        {
            public RoomLevelSyncType()
            {
                GaltenixObjectLabel = Language.GetLang("LANG_FUNCTIONS");
                RevitObjectLabel = Language.GetLang("LANG_SQMS");
                RegistryFilterValueKey = Registry.Key.GaltenixRoomLevelFilter;
                RegistryFilterFieldKey = Registry.Key.GaltenixRoomLevelFilterField;
            }

            /// <summary>
            /// Offers area attribute configurations in the picker.
            /// </summary>
            public override ShowConfigOptions AttributeSelectionOptions
            {
                get { return ShowConfigOptions.ShowAreaAttributeConfigs; }
            }

            public override List<DbAttributeDefinition> SearchAttributes
            {
                get
                {
                    return ProjectBase.CurrentInstance.RoomLevelBuilder.GetSearchAttributeDefinitions();
                }
            }

            /// <summary>
            /// Collects Revit areas, with the same primary-design-option rule.
            /// </summary>
            public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {
                var revitObjects = RevitUtils.GetRevitElements<Area>(selectionType, data, selection);

                if (!onlyPrimaryDesignOption)
                {
                    return revitObjects;
                }

                return revitObjects.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            /// <summary>
            /// Room levels are keyed by "id", "name" and "full_room_level_no".
            /// </summary>
            public override IEnumerable<SpatialDbItem> GetdPrisatraObjects(
                bool allAttributes,
                IAttributeConfigurationPersisted selectedAttributeConfiguration,
                DbFilter filter)
            {
                var attributes = selectedAttributeConfiguration.GetDbAttributesWithKey("id",
                                                                                "name",
                                                                                "full_room_level_no");

                if (allAttributes)
                {
                    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
                }
                return ProjectBase.CurrentInstance.RoomLevelBuilder.GetItems(attributes, filter);
            }

            /// <summary>
            /// Uses the current area configuration.
            /// </summary>
            public override IAttributeConfigurationPersisted GetAttributeConfiguration(IRevitCommandData data)
            {
                return GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
            }

            /// <summary>
            /// Builds the area attribute manager once per instance.
            /// </summary>
            public override void Initialize(IRevitCommandData data)
            {
                if (isInitialized) return;
                externalAttributeManager = RevitExternalAreaAttributeManager.Create(data);
                isInitialized = true;
            }

            /// <summary>
            /// Shared parameters go on the area category; needs Initialize first.
            /// </summary>
            public override void CreateSharedParameters(IAttributeConfigurationPersisted config, Document doc)
            {
                RevitUtilsExtensions.CreateInstanceSharedParameters(config, ((RevitExternalAreaAttributeManager)externalAttributeManager).Category, doc);
            }

            /// <summary>
            /// Areas are never created. This matches CanAdd, which is always false for this
            /// pairing.
            /// </summary>
            public override SpatialElement NewElement(Document doc, Phase phase)
            {
                throw new InvalidOperationException("Can not crate new area objects");
            }

            /// <summary>
            /// Room-level result view. It passes an extra true that the room pairings leave out.
            /// </summary>
            internal override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationPersisted currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
                return new RevitSyncFilterResultViewModel<RoomLevel, RevitSpatialElement>(
                    currentConfig,
                    new RevitSpatialElementSyncManager<RoomLevel>(currentConfig, false),
                    revitSpatialElements,
                    ProjectBase.CurrentInstance.RoomLevelBuilder,
                    new List<string> { "id", "full_room_level_no", "name" },
                    new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                    externalAttributeManager, "RoomLevelToArea",
                    filter, true);
            }
        }
        #endregion Room level to Area

        /// <summary>
        /// Snapshot of the dialog options handed to SpatialElementSyncronizer. ExecuteSynchronize
        /// fills it and adds the phase and configuration once the checks pass.
        /// </summary>
        public class SyncConfig
        {
            /// <summary>
            /// Back reference, so the synchronizer can use the view model, for example for
            /// progress.
            /// </summary>
            public SyncViewModel ViewModel;
            public bool AddGaltenixRoomToSchedule;
            /// <summary>
            /// Set true by ExecuteSynchronize; it is turned false only when the user declines the
            /// over-1000 prompt.
            /// </summary>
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
            /// Phase for new rooms or spaces; ExecuteSynchronize never passes null on to the
            /// synchronizer.
            /// </summary>
            public Phase CurrentPhase;
            public IAttributeConfigurationPersisted AttributeConfiguration;

            public SyncConfig(SyncViewModel viewModel)
            {
                ViewModel = viewModel;
            }
        }
    }
}
