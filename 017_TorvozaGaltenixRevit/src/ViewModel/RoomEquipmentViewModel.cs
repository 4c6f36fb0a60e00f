/*
 * Shows one room's equipment as a row in a list and, when the row is expanded, child rows that
 * pair occurrence records (RoomArticleOccurrence from Occurrences) with Revit family instances
 * placed in the room. LoadInstances reads the active document, matches instances to occurrences
 * through InstanceSyncManager, and fills MatchedOccurrences and UnmatchedInstances. The owning
 * RoomEquipmentListViewModel inserts or hides those rows in the table. Each child view model gets
 * callbacks that lead back here for linking, unlinking, splitting, deleting, creating occurrences
 * and selecting elements. Work on the document is queued through
 * GaltenixRevitPlugin.EnqueueOneTimeTask, and model edits run in a Revit transaction that is
 * rolled back on failure or committed through RevitUtils.CommitWithChecks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.WCF;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class RoomEquipmentViewModel : EquipmentViewModelBase, IEquipmentViewModel<RoomEquipmentViewModel>, IEquipmentListItem
    {
        #region Fields
        /// <summary>
        /// Taken from the list view model's ArticleAttributeConfiguration in the constructor and
        /// handed to the base class through the ArticleConfiguration override.
        /// </summary>
        readonly AttributeConfiguration articleConfig;
        private bool isEnabled = true;
        /// <summary>
        /// Unique id of the family instance waiting to be linked. StartLinking sets it, and
        /// FinishLinkOperation or the queued task in LinkInstanceToOccurrence clears it. Null or
        /// whitespace means no link is pending.
        /// </summary>
        string externalInstanceToBeLinkedUniqueId;
        private bool isExpanded;
        private DelegateCommand toggleInstancesCommand;
        private DelegateCommand onItemSelectedCommand;
        /// <summary>
        /// The owning list view model. It serves as the base class's RevitEquipmentListVM, receives
        /// child rows through AddItemToList and HideInnerItem, and is passed to every queued task.
        /// </summary>
        protected readonly RoomEquipmentListViewModel ContextMethodsProvider;
        /// <summary>
        /// Null until LoadInstances first runs, which creates both child lists. InnerItems
        /// concatenates both, so it needs that first load.
        /// </summary>
        protected IList<OccurrenceRowMatchedViewModel> MatchedOccurrences;
        protected IList<OccurrenceRowModelInstanceViewModel> UnmatchedInstances;
        private bool isToogleButtonEnabled;
        #endregion Fields

        #region Properties
        #region Events
        /// <summary>
        /// These three callbacks are set by the container and only invoked here. Clone copies all
        /// of them to the new instance.
        /// </summary>
        public Action OnLinkOperationCompleted { private get; set; }
        public Action<IEnumerable<OccurrenceRowMatchedViewModel>> OnLinkOperationInitialized { private get; set; }
        public Action<RoomEquipmentViewModel> OnNoMoreInnerItems { private get; set; }
        #endregion Events
        #region Protected
        protected override ISharedListCommandsProvider RevitEquipmentListVM { get { return ContextMethodsProvider; } }
        protected override AttributeConfiguration ArticleConfiguration { get { return articleConfig; } }
        #endregion Protected
        #region Public
        public DelegateCommand ToggleInstancesCommand
        {
            get
            {
                return toggleInstancesCommand ??
                       (toggleInstancesCommand = new DelegateCommand(o =>
                           {
                               // The command reads the current expanded state rather than flipping
                               // it, so IsExpanded must already hold the new state when it runs:
                               // true shows the child rows, false hides them.
                               if (isExpanded)
                                   ShowInstances();
                               else
                                   HideInstances();
                           }));
            }
        }
        public DelegateCommand OnItemSelectedCommand
        {
            // Created lazily. Its action ignores the parameter and does nothing.
            get { return onItemSelectedCommand ?? (onItemSelectedCommand = new DelegateCommand(o => { })); }
        }
        public bool IsToogleButtonEnabled
        {
            get { return isToogleButtonEnabled; }
            set
            {
                isToogleButtonEnabled = value;
                OnPropertyChanged("IsToogleButtonEnabled");
            }
        }
        public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; OnPropertyChanged("IsEnabled"); } }
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
                // ContextMenuItems is raised as well, so bindings to it are read again whenever
                // the expanded state changes.
                OnPropertyChanged("ContextMenuItems");
            }
        }
        /// <summary>
        /// True after construction, so the first expansion loads from the document. ShowInstances
        /// clears it after loading, and later expansions reuse the loaded rows.
        /// </summary>
        public bool IsInExpiredState { get; set; }
        /// <summary>
        /// Matched occurrence rows come first, then unmatched instance rows. ExpandInnerItems and
        /// RefreshInnerItems number positions in this order.
        /// </summary>
        public IEnumerable<OccurrenceRowViewModel> InnerItems { get { return MatchedOccurrences.Concat<OccurrenceRowViewModel>(UnmatchedInstances); } }
        /// <summary>
        /// Builds an occurrence row whose callbacks all lead back to this view model. A quantity
        /// change only runs the base refresh and does not reload the child rows.
        /// </summary>
        private Func<MatchedOccurrence, OccurrenceRowMatchedViewModel> CreateOccurrenceViewModel
        {
            get
            {
                return o => new OccurrenceRowMatchedViewModel(o, EquipmentListVM.InstanceAttributeConfiguration)
                    {
                        OnOccurrenceSelected = LinkInstanceToOccurrence,
                        OnShowInGaltenixButtonPressed = OpenOccurrenceInGaltenix,
                        OnInstancesPlaced = RefreshAfterInstancesWereAdded,
                        OnInstancesDeleted = RefreshAfterInstancesWereDeleted,
                        OnItemsQuantityChanged = () => base.Refresh(),
                        OnInstancesToBeSelected = SelectEquipmentInModel,
                        OnUpdateModelButtonPressed = UpdateModelForOccurrence,
                        OnDeleteButtonPressed = DeleteDbItem,
                        OnSplitButtonPressed = SplitInstances,
                        OnUnlinkButtonPressed = UnlinkInstances
                    };
            }
        }
        /// <summary>
        /// Builds an unmatched instance row wired to linking, selection, deletion and occurrence
        /// creation in this view model.
        /// </summary>
        private Func<RevitExternalInstanceWrapper, OccurrenceRowModelInstanceViewModel> CreateInstanceViewModel
        {
            get
            {
                return o => new OccurrenceRowModelInstanceViewModel(o)
                    {
                        OnLinkButtonPressed = StartLinking,
                        OnInstancesToBeSelected = SelectEquipmentInModel,
                        OnDeleteButtonPressed = DeleteExternalInstance,
                        OnAddToGaltenixButtonPressed = CreateOccurrenceForExternalInstance
                    };
            }
        }
        /// <summary>
        /// Requires a saved article (not new) whose Permission is at most 2. A Permission of 2
        /// passes and 3 does not. LoadInstances, SplitInstances and UnlinkInstances use it to
        /// enable the add button on instance rows.
        /// </summary>
        private bool CanCreateOccurrence { get { return Article != null && !Article.IsNew && Article.Permission <= 2; } }
        #endregion Public
        #endregion Properties

        #region Constructors
        public RoomEquipmentViewModel(RoomEquipmentListViewModel vm, AbstractRoom dbRoom, SpatialElement externalRoom)
            : base(vm, dbRoom, externalRoom)
        {
            // Starting expired makes the first ShowInstances read the document before showing
            // anything.
            IsInExpiredState = true;
            ContextMethodsProvider = vm;
            articleConfig = vm.ArticleAttributeConfiguration;
            isToogleButtonEnabled = true;
        }

        /// <summary>
        /// Creates a view model for another Revit room with the same room record and list provider,
        /// copying only the three callbacks. Child lists, expanded state and the pending link id
        /// start fresh, with IsInExpiredState true again.
        /// </summary>
        public RoomEquipmentViewModel Clone(SpatialElement revitRoom)
        {
            return new RoomEquipmentViewModel(ContextMethodsProvider, GaltenixRoom, revitRoom)
            {
                OnLinkOperationInitialized = OnLinkOperationInitialized,
                OnLinkOperationCompleted = OnLinkOperationCompleted,
                OnNoMoreInnerItems = OnNoMoreInnerItems
            };
        }
        #endregion Constructors

        #region Methods
        public override void Refresh()
        {
            // Only queues the reload of child rows. base.Refresh on the next line runs at once,
            // without waiting for the queued task.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => RefreshInnerItems(new RevitIdelingCommandData(ui.ActiveUIDocument.Document)), ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            base.Refresh();
        }
        public void FinishLinkOperation()
        {
            // Clears the pending instance and turns off linking on each loaded occurrence row. It
            // does nothing more if the rows were never loaded.
            externalInstanceToBeLinkedUniqueId = null;
            if (MatchedOccurrences != null)
                MatchedOccurrences.ForEach(o => o.DisableLinking());
        }
        private void StartLinking(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstance)
        {
            // The id is recorded even if the container has not set both link callbacks. In that
            // case the container is never notified and no occurrence row is offered for linking.
            externalInstanceToBeLinkedUniqueId = occurrenceRowModelInstance.ExternalInstanceId;
            if (OnLinkOperationInitialized != null && OnLinkOperationCompleted != null)
            {
                OnLinkOperationInitialized(MatchedOccurrences);
            }
        }
        private void DeleteDbItem(RoomArticleOccurrence dbItem)
        {
            // Nothing else happens if DeleteOccurrence returns false. After a successful delete, a
            // room with zero model instances and zero gross count is reported to the container as
            // empty; otherwise the whole row refreshes.
            if (Occurrences.DeleteOccurrence(dbItem))
            {
                if (ModelCountTotal == 0 && GrossCount == 0)
                    OnNoMoreInnerItems(this);
                else
                    Refresh();
            }
        }
        private void DeleteExternalInstance(OccurrenceRowModelInstanceViewModel instanceViewModel)
        {
            // Deletes the family instance from the model inside its own transaction. Each failure
            // shows a dialog and returns before the child lists change, so the table keeps the
            // row.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var doc = ui.ActiveUIDocument.Document;
                    var data = new RevitIdelingCommandData(doc);
                    var transaction = RevitUtils.InitializeTransaction(doc);
                    if (transaction.Start(StringExtensions.FormatWith("Deleted {0} from room \"{1}\".", instanceViewModel.ModelLabel, ModelRoomName)) != TransactionStatus.Started)
                    {
                        TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for deleting the family instance.");
                        return;
                    }

                    if (!instanceViewModel.Delete(data))
                    {
                        TaskDialog.Show("Unable to delete family instance", "Unable to delete the family instance from the model. Aborting.");
                        // A failed delete rolls back the started transaction, leaving the model as
                        // it was.
                        transaction.RollBack();
                        return;
                    }

                    if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                    {
                        TaskDialog.Show("Unable to complete transaction", "Unable to complete deliting the family instance from the model. Aborting.");
                        return;
                    }

                    // The row is removed and hidden only after the commit succeeded. It is hidden
                    // only when expanded, because rows are in the table only then.
                    UnmatchedInstances.Remove(instanceViewModel);
                    if (IsExpanded) ContextMethodsProvider.HideInnerItem(instanceViewModel);
                    // Lets the base class drop the id and recount. The container hears of an empty
                    // room if no child rows remain.
                    RefreshAfterInstancesWereDeleted(new [] { instanceViewModel.ExternalInstanceId });
                }, ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }
        private void UpdateModelForOccurrence(OccurrenceRowMatchedViewModel occurrenceVM)
        {
            // Queues AdjustModelItems for the occurrence with this room's element id. No
            // transaction is opened in this method.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => occurrenceVM.AdjustModelItems(new RevitIdelingCommandData(ui.ActiveUIDocument.Document), RevitRoomId),
                ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        private void ShowInstances()
        {
            // Reads from the document only when expired. Otherwise the rows loaded earlier are
            // inserted again as they are.
            if (IsInExpiredState)
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                        {
                            var doc = ui.ActiveUIDocument.Document;
                            var data = new RevitIdelingCommandData(doc);
                            // The flag is cleared and rows are inserted only after loading
                            // finishes inside the queued task.
                            LoadInstances(data);
                            IsInExpiredState = false;
                            ExpandInnerItems();
                        }, ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            }
            else
                ExpandInnerItems();
        }
        private void ExpandInnerItems()
        {
            int position = 0;
            // Numbers rows from 0 in InnerItems order. For example, two matched rows and one
            // unmatched row go to positions 0, 1 and 2.
            InnerItems.ForEach(i => ContextMethodsProvider.AddItemToList(this, i, position++));	// Instances are inserted to the table.
        }
        private void HideInstances()
        {
            // Rows that were never loaded were never inserted, so there is nothing to hide.
            if (MatchedOccurrences == null || UnmatchedInstances == null)
                return;
            InnerItems.ForEach(i => ContextMethodsProvider.HideInnerItem(i));
        }

        private void LoadInstances(IRevitCommandData data)
        {
            // The first call creates the lists and later calls empty them, so each load replaces
            // the previous rows.
            if ((MatchedOccurrences ?? (MatchedOccurrences = new List<OccurrenceRowMatchedViewModel>())).Count != 0)
                MatchedOccurrences.Clear();
            if ((UnmatchedInstances ?? (UnmatchedInstances = new List<OccurrenceRowModelInstanceViewModel>())).Count != 0)
                UnmatchedInstances.Clear();
            // Matching runs only when the article and at least one family type id are known.
            // Without family types but with an article, each occurrence is shown without
            // instances; without an article, each instance is shown as unmatched.
            if (FamilySymbolIds != null && FamilySymbolIds.Any() && Article != null)
            {
                var attrConfig = EquipmentListVM.InstanceAttributeConfiguration;
                // This return, and the ones for a missing room element or no family types, leave
                // both lists empty. The enable flags at the end of the method are then skipped.
                if (attrConfig == null)
                    return;

                var syncManager = new InstanceSyncManager(attrConfig);

                var roomElement = data.Document.GetElement(RevitRoomId) as SpatialElement;
                if (roomElement == null)
                    return;

                // Ids that do not resolve to a FamilySymbol are dropped. The first remaining
                // symbol becomes the ExternalArticle of every matched row below.
                var familySymbols = FamilySymbolIds.Select(data.Document.GetElement).OfType<FamilySymbol>()
                    .Select(s => new RevitArticle(s, data))
                    .ToList();
                if (familySymbols.Count == 0)
                    return;

                // Ids that no longer resolve to a FamilyInstance in the document are dropped
                // before matching.
                var externalInstances = InstanceIdsInCurrentDocument.Select(data.Document.GetElement)
                    .OfType<FamilyInstance>().
                    Select(externalInstance => new RevitInstance(externalInstance, data))
                    .ToList();

                // Without an occurrence set, matching runs against an empty list of occurrences.
                var roomOccurrences = Occurrences != null ? Occurrences.Occurrences.ToList() : new List<RoomArticleOccurrence>();

                // From the safety reasons, a shallow copy is created when passing end user data to external methods.
                IEnumerable<RevitInstance> unmatchedInstances;
                IEnumerable<RoomArticleOccurrence> notFoundOccurrences;
                // Out parameters are set when the call returns. ToList keeps the result so it can
                // be queried three times below without being enumerated again.
                var matchedOccurrences = syncManager.MatchGroupOfOccurrences(externalInstances, roomOccurrences,
                                                                              out unmatchedInstances,
                                                                              out notFoundOccurrences).ToList();

                // First group: matches that have an occurrence and are either unambiguous or
                // already have linked instances. Unambiguous matches also list every not-linked
                // instance as matched. Ambiguous ones keep only their linked instances.
                MatchedOccurrences.AddRangeUnique(
                    matchedOccurrences
                    .Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null)
                    .Where(matchedOccurrence => !matchedOccurrence.IsAmbiguous || matchedOccurrence.LinkedInstances.Any())
                    .Select(matchedOccurrence =>
                    new MatchedOccurrence(matchedOccurrence.GaltenixItem, Article)
                    {
                        ExternalArticle = new RevitExternalArticleWrapper(familySymbols.First()),
                        LinkedInstances = matchedOccurrence.LinkedInstances.Select(instance => new RevitExternalInstanceWrapper(instance)).ToList<ExternalItemWrapper>(),
                        MatchedInstances = matchedOccurrence.IsAmbiguous ? new List<ExternalItemWrapper>() :
                            matchedOccurrence.GroupsOfExternalItems.SelectMany(
                                groupOfInstances => groupOfInstances.NotLinkedInstances)
                            .Select(instance => new RevitExternalInstanceWrapper(instance)).ToList<ExternalItemWrapper>(),
                    })
                    .Select(o => CreateOccurrenceViewModel(o)));

                // Second group: occurrences the manager could not find, plus ambiguous matches
                // without any linked instance. Both become occurrence rows with no instances.
                var matchedAmbiguousAndNotFoundOccurrences = notFoundOccurrences.Concat(matchedOccurrences.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null && matchedOccurrence.IsAmbiguous && !matchedOccurrence.LinkedInstances.Any()).Select(matchedOccurrence => matchedOccurrence.GaltenixItem));
                MatchedOccurrences.AddRangeUnique(
                    matchedAmbiguousAndNotFoundOccurrences
                    .Select(o => CreateOccurrenceViewModel(new MatchedOccurrence(o, Article))));

                // Instance rows come from the manager's unmatched instances plus the not-linked
                // instances of matches that lack an occurrence or are ambiguous. For example, an
                // ambiguous match with one linked and two not-linked instances gives one
                // occurrence row and two unmatched rows.
                UnmatchedInstances.AddRangeUnique(unmatchedInstances.Concat(matchedOccurrences.Where(matchedOccurrence => matchedOccurrence.GaltenixItem == null || matchedOccurrence.IsAmbiguous).SelectMany(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances))).Select(instance => new RevitExternalInstanceWrapper(instance)).Select(CreateInstanceViewModel));
            }
            else if (Article != null)
            {
                MatchedOccurrences.AddRangeUnique(Occurrences.Occurrences.Select(o => CreateOccurrenceViewModel(new MatchedOccurrence(o, Article))));
            }
            else
            {
                var externalInstances = InstanceIdsInCurrentDocument.Select(data.Document.GetElement).OfType<FamilyInstance>().Select(externalInstance => new RevitInstance(externalInstance, data)).ToList();
                UnmatchedInstances.AddRangeUnique(externalInstances.Select(i => new RevitExternalInstanceWrapper(i)).Select(CreateInstanceViewModel));
            }

            // The link button on instance rows is enabled only if at least one occurrence row
            // exists to link to.
            if (MatchedOccurrences.Any())
            {
                UnmatchedInstances.ForEach(i => i.IsLinkEnabled = true);
            }
            if (CanCreateOccurrence)
            {
                UnmatchedInstances.ForEach(i => i.IsAddToGaltenixEnabled = true);
            }
        }

        private void CreateOccurrenceForExternalInstance(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstanceVM)
        {
            // Order matters: the occurrence record is created before the Revit transaction starts.
            // A later failure in the model leaves the new occurrence unlinked, as the dialogs
            // report.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    var externalInstance = data.Document.GetElement(occurrenceRowModelInstanceVM.ExternalInstanceId) as FamilyInstance;
                    if (externalInstance == null)
                    {
                        TaskDialog.Show("A family instance is not found", "Unable to find the family instance. Occurrence will not be created. Please refresh the view and try again.");
                        return;
                    }

                    var attrConfig = EquipmentListVM.InstanceAttributeConfiguration;
                    if (attrConfig == null)
                    {
                        TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                        return;
                    }

                    RoomArticleOccurrence newOccurrence;
                    // Creates an occurrence with quantity 1, using every attribute of the instance
                    // configuration.
                    if (!Occurrences.CreateOccurrence(1, attrConfig.AllGaltenixAttributes, out newOccurrence))
                    {
                        TaskDialog.Show("Unable to create an occurrence", "Unable to create an occurrence of a selected FF&E type. Please make sure that you have sufficient user rights to perform this operation.");
                        return;
                    }

                    var transaction = RevitUtils.InitializeTransaction(data.Document, string.Format("Linked \"{0}\" to a new occurrence", occurrenceRowModelInstanceVM.ModelLabel));
                    if (transaction.Start() != TransactionStatus.Started)
                    {
                        TaskDialog.Show("Unable to begin a transaction", "Unable to begin a transaction in Revit for linking a family instance to a new occurrence created in galteNix. The occurrence has been created, but not linked.");
                        // This return, like the earlier ones, skips the refresh below, so the
                        // table does not yet show the new occurrence.
                        return;
                    }

                    var syncManager = new InstanceSyncManager(attrConfig);
                    // The key attribute's shared parameter is ensured for the instance's category
                    // before WriteKeyData writes into it.
                    RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { attrConfig.KeyAttributeDefinition }, externalInstance.Category, data.Document);
                    var externalInstanceWrapper = new RevitInstance(externalInstance, data);
                    if (syncManager.WriteKeyData(newOccurrence, externalInstanceWrapper))
                    {
                        if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                            TaskDialog.Show("Unable to compelete a transaction", "Unable to complete a transaction of linking a family instance to a new occurrence created in galteNix. The occurrence has been created, but not linked.");
                    }
                    else
                    {
                        TaskDialog.Show("Unable to link to an occurrence", "Unable to link a family instance to a new occurrence created in galteNix. The occurrence has been created, but not linked.");
                        transaction.RollBack();
                    }

                    // No need to delete from the list of unlinked instances here, because refreshing will reload them.
                    RefreshInnerItems(data);
                    base.Refresh();
                }, ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        private void LinkInstanceToOccurrence(OccurrenceRowMatchedViewModel matchedOccurrence)
        {
            // With no pending instance, only the ending steps below run, which ends a link
            // operation the user abandoned.
            if (!string.IsNullOrWhiteSpace(externalInstanceToBeLinkedUniqueId))
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                        {
                            var doc = ui.ActiveUIDocument.Document;
                            var data = new RevitIdelingCommandData(doc);
                            var externalInstance = doc.GetElement(externalInstanceToBeLinkedUniqueId) as FamilyInstance;
                            // The id is copied before the field is cleared, because the copy is
                            // still needed to find the unmatched row after the commit.
                            var instanceId = externalInstanceToBeLinkedUniqueId;
                            externalInstanceToBeLinkedUniqueId = null;
                            if (externalInstance != null)
                            {
                                var transaction = RevitUtils.InitializeTransaction(doc);
                                if (transaction.Start(StringExtensions.FormatWith("Linked \"{0}\" in room \"{1}\".", externalInstance.Name, ModelRoomName)) != TransactionStatus.Started)
                                {
                                    TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for linking the family instance.");
                                    return;
                                }

                                var attrConfig = EquipmentListVM.InstanceAttributeConfiguration;
                                if (attrConfig == null)
                                {
                                    TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                                    // If the configuration is invalid, the started transaction
                                    // is rolled back before returning.
                                    transaction.RollBack();
                                    return;
                                }
                                RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { attrConfig.KeyAttributeDefinition }, externalInstance.Category, doc);
                                var syncManager = new InstanceSyncManager(attrConfig);

                                string resultMessage;
                                if (!matchedOccurrence.LinkInstance(new RevitInstance(externalInstance, data), syncManager, out resultMessage))
                                {
                                    new TaskDialog("Unable to link the instance")
                                    {
                                        MainInstruction = "The instance has not been linked because of the following error:",
                                        MainContent = resultMessage,
                                        CommonButtons = TaskDialogCommonButtons.Close,
                                        MainIcon = TaskDialogIcon.TaskDialogIconWarning
                                    }.Show();
                                    transaction.RollBack();
                                    return;
                                }

                                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                                {
                                    TaskDialog.Show("Unable to compelete a transaction", "Unable to complete a transaction of linking family instance(s) to an occurrence in galteNix. Aborting.");
                                    return;
                                }

                                // Single throws unless exactly one unmatched row has this id. The
                                // row is hidden and then removed from the list.
                                var linkedInstanceViewModel = UnmatchedInstances.Single(vm => instanceId.Equals(vm.ExternalInstanceId));
                                ContextMethodsProvider.HideInnerItem(linkedInstanceViewModel);
                                UnmatchedInstances.Remove(linkedInstanceViewModel);
                            }
                            else
                                TaskDialog.Show("Selected item does not exist", "Selected item does not exist in the model. Most probably it has been recently deleted.");
                        }, ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            }

            // These lines run right after the task is queued, not after it finishes. Linking is
            // switched off on the rows and the container is told the operation ended before the
            // link is written.
            if (MatchedOccurrences != null)
                MatchedOccurrences.ForEach(o => o.DisableLinking());

            if (OnLinkOperationCompleted != null)
                OnLinkOperationCompleted();
            else
                throw new ApplicationException("A callback method for enabling items in a list is not defined in a container view model.");
        }

        /// <summary>
        /// Works only on view models, with no Revit access. Matched but not linked instances are
        /// taken from the occurrence row and turned into unmatched rows. OfType drops any wrapper
        /// that is not a RevitExternalInstanceWrapper.
        /// </summary>
        private void SplitInstances(OccurrenceRowMatchedViewModel occurrenceViewModel)
        {
            foreach (var unmatchedInstanceVM in occurrenceViewModel.RemoveMatchedInstances().OfType<RevitExternalInstanceWrapper>().Select(CreateInstanceViewModel))
            {
                unmatchedInstanceVM.IsLinkEnabled = true;
                if (CanCreateOccurrence)
                    unmatchedInstanceVM.IsAddToGaltenixEnabled = true;
                // The position is counted before Add, so each new row goes after all existing
                // ones. With three rows, the split rows land at 3, then 4.
                ContextMethodsProvider.AddItemToList(this, unmatchedInstanceVM, InnerItems.Count());
                UnmatchedInstances.Add(unmatchedInstanceVM);
            }
        }

        private void UnlinkInstances(OccurrenceRowMatchedViewModel occurrenceViewModel, IEnumerable<RevitExternalInstanceWrapper> instancesToBeUnlinked)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var transaction = RevitUtils.InitializeTransaction(data.Document, "Unlink galteNix occurrences");
                if (transaction.Start() != TransactionStatus.Started)
                {
                    TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for unlinking family instance(s).");
                    return;
                }

                var attrConfig = EquipmentListVM.InstanceAttributeConfiguration;
                if (attrConfig == null)
                {
                    TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                    transaction.RollBack();
                    return;
                }
                var syncManager = new InstanceSyncManager(attrConfig);
                // The sequence is turned into a list once because it is read twice: by the unlink
                // loop and by RemoveLinkedInstances after the commit.
                var instanceList = instancesToBeUnlinked as IList<RevitExternalInstanceWrapper> ??
                                   instancesToBeUnlinked.ToList();
                // All instances are unlinked in one transaction. A missing instance or a failed
                // unlink rolls back every change made in the loop.
                foreach (var instance in instanceList)
                {
                    var externalInstance = data.Document.GetElement(instance.UniqueId) as FamilyInstance;
                    if (externalInstance == null)
                    {
                        TaskDialog.Show("Family instance is not found", "Unable to find one of the family instances that were set to be unlinked. Please refresh the view and try again. Aborting.");
                        transaction.RollBack();
                        return;
                    }

                    string resultMessage;
                    if (!occurrenceViewModel.UnlinkInstance(new RevitInstance(externalInstance, data), syncManager, out resultMessage))
                    {
                        TaskDialog.Show("Unable to unlink a family instance", "Unable to unlink one of the family instances from an occurrence planned in galteNix. The following error occurred:\n" + resultMessage);
                        transaction.RollBack();
                        return;
                    }
                }

                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show("Unable to compelete a transaction", "Unable to complete a transaction of unlinking family instance(s) from an occurrence planned in galteNix. Aborting.");
                    return;
                }

                // Refreshing.
                foreach (var unlinkedInstanceViewModel in occurrenceViewModel.RemoveLinkedInstances(instanceList.Select(i => i.UniqueId)).Select(CreateInstanceViewModel))
                {
                    unlinkedInstanceViewModel.IsLinkEnabled = true;
                    if (CanCreateOccurrence)
                        unlinkedInstanceViewModel.IsAddToGaltenixEnabled = true;
                    ContextMethodsProvider.AddItemToList(this, unlinkedInstanceViewModel, InnerItems.Count());
                    UnmatchedInstances.Add(unlinkedInstanceViewModel);
                }
                
                occurrenceViewModel.RefreshView();
            }, ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        private void SelectEquipmentInModel(IEnumerable<string> instanceIds)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var linkedInstances = ui.ActiveUIDocument.Selection.Elements;
                    // The current selection is replaced, not added to. Ids that no longer resolve
                    // to an element are skipped.
                    linkedInstances.Clear();
                    foreach (var instanceId in instanceIds)
                    {
                        var instance = ui.ActiveUIDocument.Document.GetElement(instanceId);
                        if (instance != null)
                            ui.ActiveUIDocument.Selection.Elements.Add(instance); 
                    }
                    
                    // The room is brought into view only when at least one instance was found and
                    // selected.
                    if (ui.ActiveUIDocument.Selection.Elements != null && ui.ActiveUIDocument.Selection.Elements.Size > 0)
                    {
                        var roomElement = ui.ActiveUIDocument.Document.GetElement(RevitRoomId);
                        if (roomElement != null)
                            ui.ActiveUIDocument.ShowElements(roomElement);
                    }
                }, ContextMethodsProvider, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        private void RefreshInnerItems(IRevitCommandData data)
        {
            // Old rows are hidden before LoadInstances replaces the lists, because hiding needs
            // the row objects that are currently in the table.
            if (IsExpanded)
                InnerItems.ForEach(i => ContextMethodsProvider.HideInnerItem(i));
            LoadInstances(data);
            if (IsExpanded)
            {
                int position = 0;
                // Reloaded rows are inserted from position 0 in InnerItems order, the same way
                // ExpandInnerItems does.
                InnerItems.ForEach(i => ContextMethodsProvider.AddItemToList(this, i, position++));	// Instances are inserted to the table.
            }
        }
        private void RefreshAfterInstancesWereDeleted(IEnumerable<string> instanceIds)
        {
            // Each id goes to the base class's DeleteInstance before it recounts. A room left with
            // no child rows is reported to the container if it set the callback.
            instanceIds.ForEach(DeleteInstance);
            base.Refresh();
            if (!InnerItems.Any())
            {
                if (OnNoMoreInnerItems != null) OnNoMoreInnerItems(this);
            }
        }

        private void RefreshAfterInstancesWereAdded(IEnumerable<string> instanceIds)
        {
            // Each id goes to the base class's AddInstance, then the base recounts. The child rows
            // are not reloaded here.
            instanceIds.ForEach(AddInstance);
            base.Refresh();
        }

        private void OpenOccurrenceInGaltenix(int occurrenceId, int listTypeId)
        {
            // A new channel over a named pipe is created for each call. The process listening on
            // it is asked to open the equipment window for this room, list type, article and
            // occurrence.
            var factory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
            var modelToDbProxy = factory.CreateChannel();
            try
            {
                int processId;
                string errorMessage;
                var isWindowOpen = modelToDbProxy.OpenEquipmentWindowAndSelectOccurrence(GaltenixRoom.Id, listTypeId, Article.Id, occurrenceId, out processId, out errorMessage);
                // On failure the returned error text is shown. On success the window of the
                // process whose id was returned is brought to the front.
                if (!isWindowOpen)
                    MessageBox.Show(errorMessage, "galteNix Revit Plugin");
                else
                    WpfUtil.SwitchToThisWindow(Process.GetProcessById(processId).MainWindowHandle, true);
                factory.Close();
            }
            catch (EndpointNotFoundException)
            {
                // Reached when nothing listens on the pipe endpoint. The user is told the
                // application is not open.
                MessageBox.Show("galteNix application is not open", "galteNix Revit Plugin");
            }
        }
        #endregion Methods
    }
}
