/*
 * Drives a WPF dialog that matches instances from an external model against occurrences planned in
 * the Galtenix database, room by room and article by article, and then synchronizes them in the
 * directions the user picks. OnInit restores the filters and direction flags from registry keys
 * that a subclass supplies, then RefreshMatch builds a rooms cache, matches instances in each room
 * through the articles cache and stores the result in MatchResult. The counts, descriptions,
 * warnings and CanSynchronize are recomputed from MatchResult and the current flags on every read,
 * so setters raise change notifications to refresh them. ExecuteSynchronization passes MatchResult
 * and a snapshot of the flags to SyncMethod inside a transaction run by the subclass, shows a
 * summary, saves the options and closes. Cancelling also saves the options before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AddIns;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Registry;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF;
using Frontend.WPF.Utils;
using IExternalItem = Integration.Concepts.Model.IExternalItem;
using DbFilter = Infrastructure.ORM.DbFilter;
using Action = System.Action;
using Room = Domain.Room;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    /// <summary>
    /// Generic over the external instance, article and room types. Instances must expose a
    /// category. Subclasses supply the providers, readers, registry keys, sync method and
    /// transaction wrapper declared abstract at the end.
    /// </summary>
    [System.CLSCompliant(false)]
    public abstract class SyncOccurrencesViewModelBase<TExternalInstance, TExternalArticle, TExternalRoom>
        : Frontend.WPF.ViewModel.ViewModelBase
        where TExternalInstance : class, IExternalItem, IHaveCategory
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// The three attribute managers are only stored here and are exposed to subclasses through
        /// the protected properties below.
        /// </summary>
        private readonly IExternalAttributeManager instanceAttributeManager;
        private readonly IExternalAttributeManager articleAttributeManager;
        private readonly IExternalAttributeManager roomAttributeManager;

        /// <summary>
        /// Factory for the occurrence storage. ExecuteSynchronization calls it with
        /// AllCategoriesConfig and the current LoadOccurrencesFilter each time it runs.
        /// </summary>
        private readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider;
        /// <summary>
        /// Factory for the in-model occurrence storage. It is called alongside the one above with
        /// the same configuration.
        /// </summary>
        private readonly Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel;

        protected SyncOccurrencesViewModelBase(
            IExternalAttributeManager instanceAttributeManager,
            IExternalAttributeManager articleAttributeManager,
            IExternalAttributeManager roomAttributeManager,
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider,
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel)
        {
            this.instanceAttributeManager = instanceAttributeManager;
            this.articleAttributeManager = articleAttributeManager;
            this.roomAttributeManager = roomAttributeManager;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.getOccurrenceServiceProviderInModel = getOccurrenceServiceProviderInModel;

            // Switching into options mode through the InOptionsMode property also resets
            // Options.ChangedOptions.
            ShowOptionsCommand = new DelegateCommand(
                o =>
                {
                    InOptionsMode = true;
                });

            // Rebuilds the whole match. The database filter attributes and texts are read only
            // during RefreshMatch, so edits to them take effect only through this command.
            RefreshGaltenixFilterCommand = new DelegateCommand(o => RefreshMatch());
            // The CanExecute delegate reads CanSynchronize. Every setter that affects it calls
            // RaiseCanExecuteChanged so the button state is re-queried.
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronization, o => CanSynchronize);
            // Options are saved before closing, so the chosen filters and flags are kept even when
            // nothing is synchronized.
            CancelSynchronizeCommand = new DelegateCommand(o =>
            {
                SaveOptions();
                Close();
            });

            // RestoreOptions must run first, because RefreshMatch builds RoomDbFilter from the
            // attribute and text that RestoreOptions loads.
            OnInit = () =>
            {
                RestoreOptions();
                RefreshMatch();
            };
        }

        /// <summary>
        /// Read by nearly every derived property and by RefreshMatch, so it must be available
        /// before OnInit runs.
        /// </summary>
        public abstract OptionsViewModelBase Options { get; }

        /// <summary>
        /// RefreshDialogOnly calls RaiseCanExecuteChanged on this command, so the subclass must
        /// return a non-null command by the first refresh.
        /// </summary>
        public abstract DelegateCommand ShowFilterResultWindowCommand { get; }

        #region Model Data Associations

        /// <summary>
        /// Filled from RoomModelFilters in RestoreOptions. It stays null until then.
        /// </summary>
        public ObservableCollection<IModelItemFilter> RoomExternalFilterItems { get; private set; }

        private IModelItemFilter selectedRoomExternalFilter;

        /// <summary>
        /// Unlike the database filter fields, choosing a room model filter here triggers a full
        /// rematch at once.
        /// </summary>
        public IModelItemFilter SelectedRoomExternalFilter
        {
            get => selectedRoomExternalFilter;
            set
            {
                selectedRoomExternalFilter = value;
                RefreshMatch();
            }
        }

        /// <summary>
        /// The first entry is string.Empty, followed by the room search columns, which are wrapped
        /// in a CollectionContainer.
        /// </summary>
        public CompositeCollection RoomDbFilterAttributes { get; private set; }

        private DbAttributeDefinition selectedRoomDbFilterAttribute;
        /// <summary>
        /// Raises no notification and triggers no rematch. The value is read through RoomDbFilter
        /// on the next RefreshMatch and saved by StringId in SaveOptions.
        /// </summary>
        public DbAttributeDefinition SelectedRoomDbFilterAttribute
        {
            get => selectedRoomDbFilterAttribute;
            set => selectedRoomDbFilterAttribute = value;
        }

        /// <summary>
        /// Pattern text paired with SelectedRoomDbFilterAttribute in RoomDbFilter. It is persisted
        /// by SaveOptions.
        /// </summary>
        public string RoomDbFilterText { get; set; }

        /// <summary>
        /// Built like RoomDbFilterAttributes: string.Empty first, then the attributes from
        /// GetSearcheableAttributes.
        /// </summary>
        public CompositeCollection ArticleDbFilterAttributes { get; private set; }

        private DbAttributeDefinition selectedArticleDbFilterAttribute;
        /// <summary>
        /// Raises no notification. The value is saved by StringId in SaveOptions and combined with
        /// ArticleDbFilterText in ArticleDbFilter.
        /// </summary>
        public DbAttributeDefinition SelectedArticleDbFilterAttribute
        {
            get => selectedArticleDbFilterAttribute;
            set => selectedArticleDbFilterAttribute = value;
        }

        public string ArticleDbFilterText { get; set; }

        #endregion

        #region Syncing State Details
        /// <summary>
        /// Backing fields for the direction flags. Several property getters combine these fields
        /// with user rights and other flags, so a field can hold true while its property reads
        /// false.
        /// </summary>
        private bool isSynchronizationInProgress;
        private bool inOptionsMode;
        private bool updateModel;
        private bool updateQuantityModel;
        private bool updateGaltenix;
        private bool updateQuantityGaltenix;
        private bool splitOccurrences;

        /// <summary>
        /// Null until the first RefreshMatch completes. The nullable counts and
        /// MatchResultDescription treat null as a search that is still running.
        /// </summary>
        protected MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> MatchResult { get; private set; }

        /// <summary>
        /// Replaced on every RefreshMatch, together with MatchResult.
        /// </summary>
        protected IMatchedRoomsCache<TExternalInstance, TExternalRoom> RoomsCache { get; private set; }

        /// <summary>
        /// Built anew on each read from the current attribute and text, so it always reflects the
        /// latest edits.
        /// </summary>
        protected DbFilter ArticleDbFilter => DbFilter.Ilike(selectedArticleDbFilterAttribute, ArticleDbFilterText);

        protected DbFilter RoomDbFilter => DbFilter.Ilike(selectedRoomDbFilterAttribute, RoomDbFilterText);

        protected IExternalAttributeManager InstanceAttributeManager => instanceAttributeManager;

        protected IExternalAttributeManager ArticleAttributeManager => articleAttributeManager;

        protected IExternalAttributeManager RoomAttributeManager => roomAttributeManager;

        /// <summary>
        /// Combines the two hide options into flags. For example, with both options on the result
        /// is NotToBeModeled | SubFFE, and with both off it is the enum's default value.
        /// </summary>
        protected LoadOccurrencesFilter LoadOccurrencesFilter =>
            (LoadOccurrencesFilter)
            ((Options.HideNotToBeModeled ? LoadOccurrencesFilter.NotToBeModeled : default) |
             (Options.HideSubFFE ? LoadOccurrencesFilter.SubFFE : default));

        /// <summary>
        /// Options.ChangedOptions is cleared only on a false-to-true transition. Setting true again
        /// while already in options mode, or setting false, leaves it unchanged.
        /// </summary>
        public bool InOptionsMode
        {
            get { return inOptionsMode; }
            set
            {
                if (!inOptionsMode && value)
                {
                    Options.ChangedOptions = OptionMask.None;
                }
                inOptionsMode = value;
                OnPropertyChanged(nameof(InOptionsMode));
            }
        }

        /// <summary>
        /// CanSynchronize includes !IsSynchronizationInProgress, so toggling this flag re-queries
        /// the command and disables it while a run is active.
        /// </summary>
        public bool IsSynchronizationInProgress
        {
            get { return isSynchronizationInProgress; }
            set
            {
                isSynchronizationInProgress = value;
                OnPropertyChanged(nameof(IsSynchronizationInProgress));
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Percentage set through ReportProgress, which raises the change notification. The plain
        /// setter does not.
        /// </summary>
        public int Progress { get; set; }

        public string ProgressText { get; set; }

        #endregion

        #region Synchronization commands

        /// <summary>
        /// Bound to the filter refresh action. It re-runs RefreshMatch.
        /// </summary>
        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }

        public DelegateCommand SynchronizeCommand { get; private set; }

        public DelegateCommand CancelSynchronizeCommand { get; private set; }

        public DelegateCommand ShowOptionsCommand { get; private set; }

        #endregion

        #region Enablers

        /// <summary>
        /// True only when a match exists and its count is zero. While MatchResult is null the count
        /// is null, so the dialog is not disabled for that reason.
        /// </summary>
        public bool DisabledOnNoMatchedData => MatchedInstancesCount.HasValue && MatchedInstancesCount.Value == 0;

        /// <summary>
        /// At least one direction must be chosen. Since UpdateGaltenix already includes the rights
        /// check, a user without rights depends on UpdateModel alone.
        /// </summary>
        public bool DisabledOnDirectionNotChosen => !UpdateGaltenix && !UpdateModel;

        /// <summary>
        /// Blocks synchronization when no matched occurrence passes the filters, unless database
        /// quantities may be updated. For example, with zero matched occurrences and
        /// UpdateQuantityGaltenix false this returns true.
        /// </summary>
        public bool DisabledOnOccurrencesMissing => !MatchedOccurrences.Any() && !UpdateQuantityGaltenix;

        /// <summary>
        /// Combines the same three checks that WarningMessage reports, plus the in-progress flag.
        /// </summary>
        public bool CanSynchronize => !IsSynchronizationInProgress && !DisabledOnNoMatchedData && !DisabledOnOccurrencesMissing && !DisabledOnDirectionNotChosen;

        /// <summary>
        /// Constant false.
        /// </summary>
        public bool EnableUpdateModelCheckbox => false;

        /// <summary>
        /// Each subclass decides whether model quantities can be written back.
        /// </summary>
        public abstract bool EnableUpdateQuantityModelCheckbox { get; }

        /// <summary>
        /// Used to enable the model quantity option. It needs both the direction flag and the
        /// subclass's permission.
        /// </summary>
        public bool CanUpdateQuantityModel => UpdateModel && EnableUpdateQuantityModelCheckbox;

        public bool CanUpdateGaltenix => UserHasInstanceRights;

        public bool CanUpdateQuantityGaltenix => UserHasInstanceRights;

        public bool CanSplitOccurrences => UserHasInstanceRights;

        /// <summary>
        /// Read from the current user's equipment rights. It gates the database update, database
        /// quantity and split options.
        /// </summary>
        public bool UserHasInstanceRights => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights.HasLimitedPermission();

        /// <summary>
        /// Turning UpdateModel off also clears the stored model quantity flag. Turning it on keeps
        /// the current effective value.
        /// </summary>
        public bool UpdateModel
        {
            get { return updateModel; }
            set
            {
                updateModel = value;
                // updateModel is assigned first, so the UpdateQuantityModel getter already sees
                // the new value. For example, with EnableUpdateQuantityModelCheckbox false,
                // setting UpdateModel to true still writes false into updateQuantityModel.
                UpdateQuantityModel = value && UpdateQuantityModel;

                OnPropertyChanged(nameof(UpdateModel));
                OnPropertyChanged(nameof(CanUpdateQuantityModel));
                OnPropertyChanged(nameof(WarningMessage));
                OnPropertyChanged(nameof(CanSynchronize));
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The stored flag counts only when model updates are on and the subclass allows quantity
        /// updates.
        /// </summary>
        public bool UpdateQuantityModel
        {
            get { return updateQuantityModel && UpdateModel && EnableUpdateQuantityModelCheckbox; }
            set
            {
                updateQuantityModel = value;
                OnPropertyChanged(nameof(UpdateQuantityModel));
            }
        }

        /// <summary>
        /// The stored request is ignored when the user lacks instance rights, so this property can
        /// read false after true was written.
        /// </summary>
        public bool UpdateGaltenix
        {
            get { return updateGaltenix && CanUpdateGaltenix; }
            set
            {
                updateGaltenix = value;
                // The same pattern as UpdateModel: switching off clears the database quantity
                // flag. Its getter reads UpdateGaltenix, which already reflects the new field
                // value.
                UpdateQuantityGaltenix = value && UpdateQuantityGaltenix;
                // Splitting follows the direction flag. Its getter returns UpdateGaltenix, so the
                // value written to the field is not what readers see.
                SplitOccurrences = value;

                OnPropertyChanged(nameof(UpdateGaltenix));
                OnPropertyChanged(nameof(WarningMessage));
                OnPropertyChanged(nameof(CanSynchronize));
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Writing this property also resets SplitOccurrencesCompletely, which only raises that
        /// property's notification.
        /// </summary>
        public bool SplitOccurrences
        {
            get => UpdateGaltenix;
            set
            {
                splitOccurrences = value;
                SplitOccurrencesCompletely = false;
                OnPropertyChanged(nameof(SplitOccurrences));
            }
        }
        /// <summary>
        /// Reads as false whatever is written. The setter only raises the notification. The false
        /// value is what goes into SyncOptions.
        /// </summary>
        public bool SplitOccurrencesCompletely
        {
            get => false;
            set
            {
                OnPropertyChanged(nameof(SplitOccurrencesCompletely));
            }
        }

        public bool UpdateQuantityGaltenix
        {
            // Database quantity updates need instance rights and UpdateGaltenix as well as the
            // stored flag.
            get { return updateQuantityGaltenix && CanUpdateQuantityGaltenix && UpdateGaltenix; }
            // The setter stores the raw request. It notifies the warning and CanSynchronize
            // because DisabledOnOccurrencesMissing depends on this flag.
            set
            {
                updateQuantityGaltenix = value;
                OnPropertyChanged(nameof(UpdateQuantityGaltenix));
                OnPropertyChanged(nameof(WarningMessage));
                OnPropertyChanged(nameof(CanSynchronize));
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Each read creates a new brush from the ARGB components of the System.Drawing color, so
        /// every Run gets its own brush instance.
        /// </summary>
        private static Brush GreenColor => new SolidColorBrush(Color.FromArgb(System.Drawing.Color.Green.A, System.Drawing.Color.Green.R, System.Drawing.Color.Green.G, System.Drawing.Color.Green.B));

        private static Brush OrangeColor => new SolidColorBrush(Color.FromArgb(System.Drawing.Color.Orange.A, System.Drawing.Color.Orange.R, System.Drawing.Color.Orange.G, System.Drawing.Color.Orange.B));

        private static Brush RedColor => new SolidColorBrush(Color.FromArgb(System.Drawing.Color.Red.A, System.Drawing.Color.Red.R, System.Drawing.Color.Red.G, System.Drawing.Color.Red.B));

        /// <summary>
        /// Null before the first match. The count is re-enumerated on every read.
        /// </summary>
        public int? NotLinkedInstancesCount => MatchResult?.NotLinkedInstances.Count();

        public bool ShowNotLinkedInstancesCount => NotLinkedInstancesCount.HasValue && NotLinkedInstancesCount.Value > 0;

        #endregion

        #region Results

        /// <summary>
        /// Sums over rooms, then articles, then matched groups, skipping ambiguous groups unless
        /// ResolveConflictsRandomly is set. For each group of instances it counts the whole
        /// Quantity when SynchronizeNotLinked is set, otherwise only the instances linked to the
        /// group's Galtenix item, and 0 when there is no item. For example, a group of 5 with 2
        /// linked counts 5 or 2.
        /// </summary>
        public int? MatchedInstancesCount => MatchResult?.MatchedRooms.Sum(roomContent => roomContent.MatchedArticlesContent.Sum(
               (articleContent) => articleContent.MatchedGroupsOfInstances
                   .Where(matchedOccurrence => Options.ResolveConflictsRandomly || !matchedOccurrence.IsAmbiguous).Sum(
                           (matchedOccurrence) => matchedOccurrence.GroupsOfExternalItems
                              .Sum(groupOfInstances => Options.SynchronizeNotLinked ? groupOfInstances.Quantity :
                                        matchedOccurrence.GaltenixItem != null ? groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Count() : 0))));

        /// <summary>
        /// Keeps only groups with a Galtenix item that are unambiguous (or allowed to be ambiguous)
        /// and, unless SynchronizeNotLinked is set, that have at least one linked instance. The
        /// result is empty before the first match.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> MatchedOccurrences => MatchResult?.MatchedRooms.SelectMany(roomContent =>
            roomContent.MatchedArticlesContent.SelectMany(
                (articleContent) => articleContent.MatchedGroupsOfInstances
                                   .Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null)
                                   .Where(matchedOccurrence => Options.ResolveConflictsRandomly || !matchedOccurrence.IsAmbiguous)
                                   .Where(matchedOccurrence => Options.SynchronizeNotLinked || matchedOccurrence.GroupsOfExternalItems.Any(groupOfInstances => groupOfInstances.GetLinkedTo(matchedOccurrence.GaltenixItem).Any())))) ?? Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>();

        /// <summary>
        /// Adds the excess instances only when model quantities are updated and database quantities
        /// are not. For example, 3 unmatched and 2 excessive gives 5 in that case and 3 otherwise.
        /// </summary>
        public int? ToBeDeletedInstancesCount => MatchResult != null ? MatchResult.UnmatchedInstancesCount + ((UpdateQuantityModel && !UpdateQuantityGaltenix) ? MatchResult.ExcessiveInstancesCount : 0) : (int?)null;

        /// <summary>
        /// Groups without a planned occurrence, flattened into their groups of instances. This
        /// reads MatchResult.MatchedGroupsOfInstances directly and applies no ambiguity or link
        /// filter.
        /// </summary>
        public IEnumerable<IGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> ToBeCreatedOccurrences =>
            MatchResult?.MatchedGroupsOfInstances.Where((occurrenceContent) => occurrenceContent.GaltenixItem == null)
                .SelectMany((occurrenceContent) =>
                    occurrenceContent.GroupsOfExternalItems)
            ?? Enumerable.Empty<IGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>();


        /// <summary>
        /// Planned occurrences that no instance matched. The result is empty before the first
        /// match.
        /// </summary>
        public IEnumerable<IAmPlannedOccurrence> ToBeDeletedOccurrences => MatchResult?.NotMatchedOccurrences ?? Enumerable.Empty<IAmPlannedOccurrence>();

        /// <summary>
        /// Unambiguous (or allowed) groups with a Galtenix item whose instance count differs from
        /// the planned quantity, in either direction.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>> ToBeUpdatedOccurrences => MatchResult?.MatchedGroupsOfInstances
                .Where(matchedOccurrence => Options.ResolveConflictsRandomly || !matchedOccurrence.IsAmbiguous)
                .Where((occurrenceContent) => occurrenceContent.GaltenixItem != null)
                .Where((matchedOccurrence) => matchedOccurrence.InstancesSurplus > 0 || matchedOccurrence.InstancesShortage > 0)
            ?? Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IAmPlannedOccurrence>>();


        /// <summary>
        /// Builds styled runs for the summary line. For example, 3 matched instances and two
        /// occurrences with gross quantities 4 and 6 give "3 instances correlate with 2(Σ=10)
        /// occurrences planned in galteNix".
        /// </summary>
        public IList<Inline> MatchResultDescription
        {
            get
            {
                List<Inline> results = new List<Inline>();

                int? matchedInstancesCount = MatchedInstancesCount;
                // MatchedOccurrences already excludes groups without a Galtenix item, so every
                // element here is non-null.
                List<IAmPlannedOccurrence> matchedOccurrences = MatchedOccurrences.Select(matchedOccurrence => matchedOccurrence.GaltenixItem).ToList();

                if (MatchResult != null)
                {
                    // A null count is treated as 0, which selects the "no instances" text.
                    if ((matchedInstancesCount ?? 0) > 0)
                    {
                        results.Add(new Run($"{matchedInstancesCount}") { FontWeight = FontWeights.Bold });
                        results.Add(new Run((matchedInstancesCount != 1) ? " instances" : " instance"));

                        if (matchedOccurrences.Any())
                        {
                            results.Add(new Run((matchedInstancesCount == 1) ? " correlates with " : " correlate with "));
                            results.Add(new Run($"{matchedOccurrences.Count()}(Σ={matchedOccurrences.Sum((o) => o.GrossQuantity)})") { FontWeight = FontWeights.Bold });
                            results.Add(new Run(matchedOccurrences.Count() != 1 ? " occurrences planned in galteNix" : " occurrence planned in galteNix"));
                        }
                        else
                        {
                            results.Add(new Run(" (there are no occurrences planned in galteNix yet)"));
                        }
                    }
                    else
                    {
                        results.Add(new Run("There are "));
                        results.Add(new Run("no instances") { FontWeight = FontWeights.Bold });
                        results.Add(new Run(" that match occurrences planned in galteNix"));
                    }
                }
                else
                {
                    results.Add(new Run("Searching for matched instances..."));
                }

                return results;
            }
        }

        /// <summary>
        /// Lists the created, deleted and changed parts in that order, separated by commas. The
        /// separator after the deleted part is red. Each separator is a new Run and is inserted at
        /// most once, because a WPF Inline can have only one parent.
        /// </summary>
        public IList<Inline> QuantityChangesInGaltenixDescription
        {
            get
            {
                List<Inline> changes = new List<Inline>();

                Inline prefixEnumerator = null;

                if (ToBeCreatedOccurrences.Any())
                {
                    // The Σ value sums the quantities of the groups of instances that will become
                    // new occurrences.
                    changes.Add(new Run($"{ToBeCreatedOccurrences.Count()}(Σ={ToBeCreatedOccurrences.Sum((groupOfInstances) => groupOfInstances.Quantity)})") { FontWeight = FontWeights.Bold, Foreground = GreenColor });
                    changes.Add(new Run(" will be created"));
                    prefixEnumerator = new Run(", ");
                }
                if (ToBeDeletedOccurrences.Any())
                {
                    if (prefixEnumerator != null)
                    {
                        changes.Add(prefixEnumerator);
                    }

                    changes.Add(new Run($"{ToBeDeletedOccurrences.Count()}(Σ={ToBeDeletedOccurrences.Sum((occurrence) => occurrence.GrossQuantity)})") { FontWeight = FontWeights.Bold, Foreground = RedColor });
                    changes.Add(new Run($" will be deleted"));
                    prefixEnumerator = new Run(", ") { Foreground = RedColor };
                }
                if (ToBeUpdatedOccurrences.Any())
                {
                    // Surplus takes precedence when both surplus and shortage are positive. For
                    // example, gross 4 with surplus 2 gives 6, and gross 5 with shortage 1 gives
                    // 4, for a total of Σ=9 ⇒ Σ=10.
                    int originQuantity = ToBeUpdatedOccurrences.Sum((occurrenceContent) => occurrenceContent.GaltenixItem.GrossQuantity);
                    int targetQuantity = ToBeUpdatedOccurrences.Sum((occurrenceContent) => occurrenceContent.InstancesSurplus > 0 ? occurrenceContent.GaltenixItem.GrossQuantity + occurrenceContent.InstancesSurplus : occurrenceContent.GaltenixItem.GrossQuantity - occurrenceContent.InstancesShortage);
                    if (prefixEnumerator != null)
                    {
                        changes.Add(prefixEnumerator);
                    }
                    changes.Add(new Run($"{ToBeUpdatedOccurrences.Count()}(Σ={originQuantity}{" ⇒ "}Σ={targetQuantity})") { Foreground = OrangeColor });
                    changes.Add(new Run($" will change {(ToBeUpdatedOccurrences.Count() == 1 ? "its" : "their")} quantity"));
                }

                // Parentheses are added only around a non-empty list. With no changes an empty
                // list is returned.
                if (changes.Any())
                {
                    changes.Insert(0, new Run("("));
                    changes.Add(new Run(")"));
                }

                return changes;
            }
        }



        #endregion

        #region WarningDisplay

        /// <summary>
        /// Checks run in a fixed priority order and only the first failing check is reported. An
        /// empty list means no warning.
        /// </summary>
        public IList<Inline> WarningMessage
        {
            get
            {
                if (DisabledOnNoMatchedData)
                {
                    return new List<Inline> { new Run("There is nothing to synchronize. Please try another setting.") { Foreground = RedColor, FontWeight = FontWeights.Bold } };
                }
                else if (DisabledOnDirectionNotChosen)
                {
                    return new List<Inline> { new Run("Please choose which way to synchronize.") { Foreground = RedColor, FontWeight = FontWeights.Bold } };
                }
                else if (DisabledOnOccurrencesMissing)
                {
                    return new List<Inline> { new Run("Can't synchronize any data without creating new occurrences in galteNix.") { Foreground = RedColor, FontWeight = FontWeights.Bold } };
                }
                else
                {
                    return new List<Inline>();
                }
            }
        }

        #endregion

        /// <summary>
        /// Loads the filter choices and direction flags from the registry. It writes backing fields
        /// directly, so none of the setters, and no rematch, run here.
        /// </summary>
        private void RestoreOptions()
        {
            #region Model Data Associations

            // The room search columns come from the property mapper for Room. A stored attribute
            // is selected only when its StringId matches; otherwise the selection stays null.
            var roomSearchColumns = new ItemPropertyMapperSearchColumnBuilder(
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Room>() as IItemPropertyMapper).GetBasicSearchAttributeDefinition().ToList();
            RoomDbFilterAttributes = new CompositeCollection {
                string.Empty, new CollectionContainer { Collection = roomSearchColumns }};
            selectedRoomDbFilterAttribute = roomSearchColumns.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyRoomDbFilterAttribute));
            RoomDbFilterText = Registry.ReadString(RegKeyRoomDbFilterText);
            OnPropertyChanged(nameof(RoomDbFilterAttributes));

            // Article attributes come from the subclass. They are selected by the stored StringId
            // in the same way as the room attributes.
            var enumerableSearcheableArticleAttributes = GetSearcheableAttributes();
            ArticleDbFilterAttributes = new CompositeCollection {
                string.Empty, new CollectionContainer { Collection = enumerableSearcheableArticleAttributes }};
            selectedArticleDbFilterAttribute = enumerableSearcheableArticleAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyArticleDbFilterAttribute));
            ArticleDbFilterText = Registry.ReadString(RegKeyArticleDbFilterText);
            OnPropertyChanged(nameof(ArticleDbFilterAttributes));

            RoomExternalFilterItems = new ObservableCollection<IModelItemFilter>(RoomModelFilters);
            // Writing the field instead of the property avoids the RefreshMatch in the setter.
            // OnInit calls RefreshMatch right after this method.
            selectedRoomExternalFilter = DefaultRoomModelFilter;
            OnPropertyChanged(nameof(SelectedRoomExternalFilter));

            #endregion

            // Model update is switched on at every restore and is not read from the registry.
            updateModel = true;
            // Raw stored flags. The getters still apply the rights and enable checks, so a
            // restored true can read false.
            updateQuantityModel = Registry.ReadBoolean(RegKeyUpdateQuantityModel);
            updateGaltenix = Registry.ReadBoolean(RegKeyUpdateGaltenix);
            updateQuantityGaltenix = Registry.ReadBoolean(RegKeyUpdateQuantityGaltenix);
            splitOccurrences = Registry.ReadBoolean(RegKeySplitOccurrences);

            OnPropertyChanged(nameof(UpdateQuantityModel));
            OnPropertyChanged(nameof(UpdateGaltenix));
            OnPropertyChanged(nameof(UpdateQuantityGaltenix));
            OnPropertyChanged(nameof(SplitOccurrences));
            OnPropertyChanged(nameof(SplitOccurrencesCompletely));
        }

        /// <summary>
        /// Writes the effective property values, not the raw fields. For example, a stored
        /// UpdateGaltenix of true is saved as false for a user without rights, and SplitOccurrences
        /// is saved as whatever UpdateGaltenix reads.
        /// </summary>
        private void SaveOptions()
        {
            Registry.WriteString(RegKeyRoomDbFilterText, RoomDbFilterText);
            // A null attribute is saved as string.Empty.
            Registry.WriteString(RegKeyRoomDbFilterAttribute, SelectedRoomDbFilterAttribute == null ? string.Empty : SelectedRoomDbFilterAttribute.StringId);
            Registry.WriteString(RegKeyArticleDbFilterText, ArticleDbFilterText);
            Registry.WriteString(RegKeyArticleDbFilterAttribute, SelectedArticleDbFilterAttribute == null ? string.Empty : SelectedArticleDbFilterAttribute.StringId);

            Registry.WriteBoolean(RegKeyUpdateQuantityModel, UpdateQuantityModel);
            Registry.WriteBoolean(RegKeyUpdateGaltenix, UpdateGaltenix);
            Registry.WriteBoolean(RegKeyUpdateQuantityGaltenix, UpdateQuantityGaltenix);
            Registry.WriteBoolean(RegKeySplitOccurrences, SplitOccurrences);
        }

        /// <summary>
        /// Runs on the calling thread. It marks the run as in progress, snapshots the options,
        /// synchronizes inside a transaction, reports the result, then saves the options and
        /// closes.
        /// </summary>
        private void ExecuteSynchronization(object param)
        {
            IsSynchronizationInProgress = true;

            // DoEvents follows each state change that should become visible while this method is
            // still running.
            WpfUtil.DoEvents();

            Model.SyncInstancesMethod.SyncResultContainer resultContainer = null;

            // A snapshot of the effective flags. Both AllCategoriesConfig and the single-element
            // AllInstanceConfigurations come from SelectedInstanceConfig.
            SyncOptions syncOptions = new SyncOptions
            {
                SelectedInstanceConfig = Options.SelectedInstanceConfig,
                SelectedArticleConfig = Options.SelectedArticleConfig,
                SelectedRoomConfig = Options.SelectedRoomConfig,
                HideNotToBeModeled = Options.HideNotToBeModeled,
                HideSubFFE = Options.HideSubFFE,
                UpdateGaltenix = UpdateGaltenix,
                UpdateQuantityGaltenix = UpdateQuantityGaltenix,
                UpdateQuantityModel = UpdateQuantityModel,
                SplitOccurrences = SplitOccurrences,
                SplitOccurrencesCompletely = SplitOccurrencesCompletely,
                LinkMatchedInstances = Options.LinkMatchedInstances,
                SynchronizeNotLinked = Options.SynchronizeNotLinked,
                ResolveConflictsRandomly = Options.ResolveConflictsRandomly,
                AllCategoriesConfig = Options.SelectedInstanceConfig,
                AllInstanceConfigurations = Enumerable.Repeat(Options.SelectedInstanceConfig, 1)
            };

            SetProgressText("Synchronizing instances with occurrences...");
            ReportProgress(0);
            // One progress step per article within each matched room.
            var totalStepsCount = MatchResult.MatchedRooms
                .Sum((roomContent) => roomContent.MatchedArticlesContent.Count());

            // Replaces any earlier callback on SyncMethod. Integer arithmetic truncates the
            // percentage, so step 3 of 8 reports 300/8 = 37.
            SyncMethod.OnSingleMatchSynchronized = currentStep =>
            {
                ReportProgress(((currentStep) * 100 / (totalStepsCount)));
            };

            // Both occurrence storages are created inside the transaction body, and
            // resultContainer is captured by the lambda for use after it returns.
            var transactionSuccessful = (ExecuteInTransaction("Synchronizing instances with galteNix", () => {
                resultContainer = SyncMethod.Synchronize(
                    syncOptions,
                    MatchResult,
                    new SyncOccurrencesHelper<TExternalInstance>(
                        getOccurrenceServiceProvider.Invoke(syncOptions.AllCategoriesConfig, LoadOccurrencesFilter),
                        getOccurrenceServiceProviderInModel.Invoke(syncOptions.AllCategoriesConfig)));
            }));

            // When the subclass reports a failed transaction, this throws before any result is
            // processed or shown.
            if (!transactionSuccessful)
            {
                throw new GaltenixException("The transaction has not been executed. Nothing has been synchronized." +
                    "\n\nIf the error persists, please contact galteNix support team: support@vendor.example.");
            }

            // 3. Process result
            Model.SyncInstancesMethod.SyncChanges changes = resultContainer.Changes;

            // separator starts as a space and becomes ", " once a part has been written. For
            // example, 4 existing with 1 split into 2, then 2 created, gives "4 have been planned
            // originally (1 has been split into 2), 2 have been created".
            StringBuilder detailsBuilder = new StringBuilder();
            string separator = " ";

            if (changes.ExistingOccurrencesCount > 0)
            {
                detailsBuilder.AppendFormat("{0} {1} planned originally{2}", changes.ExistingOccurrencesCount, changes.ExistingOccurrencesCount == 1 ? "has been" : "have been", (changes.ToBeSplitOriginalCount > 0) && (changes.SplitIntoCount > 0) ? $" ({changes.ToBeSplitOriginalCount} {(changes.ToBeSplitOriginalCount == 1 ? "has been" : "have been")} split into {changes.SplitIntoCount})" : string.Empty);
                separator = ", ";
            }

            if (changes.CreatedOccurrencesCount > 0)
            {
                detailsBuilder.Append(separator).AppendFormat("{0} {1} created", changes.CreatedOccurrencesCount, changes.CreatedOccurrencesCount == 1 ? "has been" : "have been");
                separator = ", ";
            }
            if (changes.DeletedOccurrencesCount > 0)
            {
                detailsBuilder.Append(separator).AppendFormat("{0} {1} deleted", changes.DeletedOccurrencesCount, changes.DeletedOccurrencesCount == 1 ? "has been" : "have been");
            }

            string details = detailsBuilder.ToString();

            // Empty unless at least one quantity changed.
            string quantityDescription = (changes.QuantityChangedCount > 0) ? $" Planned quantity has been changed in {changes.QuantityChangedCount} occurrence{(changes.QuantityChangedCount != 1 ? "s" : string.Empty)}." : string.Empty;

            // && binds tighter than ||, so the details follow the colon when synced occurrences
            // differ from existing ones (and are nonzero), or when anything was deleted or split.
            string resultMessage = $"{changes.SyncedInstancesCount} of {MatchedInstancesCount} instance{(MatchedInstancesCount != 1 ? "s" : string.Empty)} {(changes.SyncedInstancesCount == 1 ? "has been" : "have been")} synchronized with {changes.SyncedOccurrencesCount} Item occurrence{(changes.SyncedOccurrencesCount != 1 ? "s" : string.Empty)} planned in galteNix{((changes.SyncedOccurrencesCount != changes.ExistingOccurrencesCount && (changes.SyncedOccurrencesCount > 0) || (changes.DeletedInstancesCount > 0) || (changes.DeletedOccurrencesCount > 0) || (changes.ToBeSplitOriginalCount > 0)) ? $": {details}" : string.Empty)}.{quantityDescription}";

            // Result notes are split by category into discrepant values, ambiguous matches and
            // general errors, and shown next to the summary message.
            SyncResultViewModel.Show(
                resultContainer.Changes,
                new ExceptionNote[]
                {
                    new DiscrepantValuesExceptionNote(resultContainer.ResultNotes.WithFilter((t) => t == ResultCategory.DiscrepantValues)),
                    new AmbiguityExceptionNote(resultContainer.ResultNotes.WithFilter((t) => t == ResultCategory.AmbiguousMatch)),
                    new GeneralErrorsExceptionNote(resultContainer.ResultNotes.WithFilter((t) => t == ResultCategory.GeneralError))
                }, resultMessage);

            // Cleared only after the result window has been shown.
            IsSynchronizationInProgress = false;

            WpfUtil.DoEvents();

            SaveOptions();

            Close();
        }

        /// <summary>
        /// All three configurations are validated first, so an invalid one throws before any cache
        /// is rebuilt and the previous MatchResult stays in place.
        /// </summary>
        protected void RefreshMatch()
        {
            ConfigurationValidator.ThrowIfConfigNotValid(Options.SelectedInstanceConfig);
            ConfigurationValidator.ThrowIfConfigNotValid(Options.SelectedArticleConfig);
            ConfigurationValidator.ThrowIfConfigNotValid(Options.SelectedRoomConfig);

            // Rooms are loaded through the room configuration, the project's room builder, the
            // database room filter and the model rooms provider supplied by the subclass.
            RoomsCache = RoomsCacheBuilder.Build(
                Options.SelectedRoomConfig,
                ProjectBase.CurrentInstance.RoomBuilder,
                RoomDbFilter,
                ModelRoomsProvider);

            var articlesCache = GetArticlesCache();

            // For each room, the articles cache matches that room's instances against its
            // occurrences using the instance configuration. ToList makes the matching run once
            // here instead of on each read of MatchResult.
            List<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> articleContentList = RoomsCache.LoadContent(OccurrencesReader, InstancesReader)
                .Select((matchedRoomContent) => new
                {
                    matchedRoomContent,
                    matchedInstancesOfArticles = articlesCache.MatchInstances(
                        Options.SelectedInstanceConfig,
                        matchedRoomContent.InstancesInRoom,
                        matchedRoomContent.OccurrencesInRoom)
                })
                .Select(a => new MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>(a.matchedRoomContent.LinkedRoom, a.matchedInstancesOfArticles))
                .ToList();

            MatchResult = new MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom>(articleContentList);
            RefreshDialogOnly();
        }

        /// <summary>
        /// Re-raises the derived display properties and command states without rematching.
        /// </summary>
        protected void RefreshDialogOnly()
        {
            OnPropertyChanged(nameof(QuantityChangesInGaltenixDescription));
            OnPropertyChanged(nameof(MatchResultDescription));
            OnPropertyChanged(nameof(WarningMessage));
            OnPropertyChanged(nameof(CanSynchronize));
            SynchronizeCommand.RaiseCanExecuteChanged();
            ShowFilterResultWindowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Also raises the change notification that the Progress setter itself does not raise.
        /// </summary>
        protected void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged(nameof(Progress));
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Updates the status text and notifies the binding.
        /// </summary>
        protected void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged(nameof(ProgressText));
            WpfUtil.DoEvents();
        }

        protected abstract IModelItemsProvider<TExternalArticle> ModelArticlesProvider { get; }

        /// <summary>
        /// Builds the rooms cache that RefreshMatch uses on every rematch.
        /// </summary>
        protected abstract IRoomsCacheBuilder<TExternalInstance, TExternalRoom> RoomsCacheBuilder { get; }

        protected abstract IModelItemsProvider<TExternalRoom> ModelRoomsProvider { get; }

        /// <summary>
        /// Passed to RoomsCache.LoadContent to read the planned occurrences per room.
        /// </summary>
        protected abstract IStorageAnyOccurrence OccurrencesReader { get; }

        /// <summary>
        /// Passed to RoomsCache.LoadContent to read the model instances that belong to each room.
        /// </summary>
        protected abstract IDependentModelItemsProvider<TExternalInstance, TExternalRoom> InstancesReader { get; }

        /// <summary>
        /// Source for RoomExternalFilterItems. DefaultRoomModelFilter is selected initially.
        /// </summary>
        protected abstract IEnumerable<IModelItemFilter> RoomModelFilters { get; }

        protected abstract IModelItemFilter DefaultRoomModelFilter { get; }

        protected abstract Func<TExternalInstance, TExternalArticle> GetExternalInstanceType { get; }

        /// <summary>
        /// Registry keys for the persisted filter and flag choices. Each subclass supplies its own
        /// set.
        /// </summary>
        protected abstract Registry.IKey RegKeyRoomDbFilterAttribute { get; }

        protected abstract Registry.IKey RegKeyRoomDbFilterText { get; }

        protected abstract Registry.IKey RegKeyArticleDbFilterAttribute { get; }

        protected abstract Registry.IKey RegKeyArticleDbFilterText { get; }

        protected abstract Registry.IKey RegKeyUpdateQuantityModel { get; }

        protected abstract Registry.IKey RegKeyUpdateGaltenix { get; }

        protected abstract Registry.IKey RegKeyUpdateQuantityGaltenix { get; }

        protected abstract Registry.IKey RegKeySplitOccurrences { get; }

        protected abstract Registry.IKey RegKeySplitOccurrencesCompletely { get; }

        /// <summary>
        /// Performs the actual synchronization. ExecuteSynchronization sets its progress callback
        /// before each run.
        /// </summary>
        protected abstract SyncInstancesMethod<TExternalInstance, TExternalArticle, TExternalRoom> SyncMethod { get; }

        /// <summary>
        /// Called once per RefreshMatch. The returned cache matches instances to occurrences within
        /// each room.
        /// </summary>
        protected abstract MatchedArticlesCache<TExternalInstance, TExternalArticle> GetArticlesCache();

        /// <summary>
        /// Must run the body in a transaction and return false on failure. A false return makes
        /// ExecuteSynchronization throw.
        /// </summary>
        protected abstract bool ExecuteInTransaction(string transactionName, Action body);

        /// <summary>
        /// Supplies the article attributes offered for the database filter in RestoreOptions.
        /// </summary>
        protected abstract IEnumerable<DbAttributeDefinition> GetSearcheableAttributes();
    }
}
