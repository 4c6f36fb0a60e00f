/*
 * Shows one article's equipment in one room as an expandable list row, and handles the row-level
 * actions that change both the Revit model and the occurrence storage. On first expand,
 * LoadInstances resolves the stored type and instance references against the active document and
 * asks the matcher to pair model instances with planned occurrences. It then fills two lists:
 * matched-occurrence rows and unmatched-instance rows. Each child row's buttons are wired back to
 * handlers here (link, unlink, split, delete, add, select, update). Every handler that touches
 * Revit runs as a one-time task queued through GaltenixRevitPlugin, and it opens and commits or
 * rolls back its own transaction. Linking is a two-step exchange: StartLinking records the pending
 * instance id and LinkInstanceToOccurrence later consumes it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Uri;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.WCF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrence;
using Integration.Concepts.Model;
using AddIns;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// A room-list row whose children are built on demand. The container must set the three
    /// callback properties before linking or deleting is used.
    /// </summary>
    public class RoomEquipmentViewModel : EquipmentViewModelBase, IEquipmentViewModel<RoomEquipmentViewModel>, IEquipmentListItem
    {
        /// <summary>
        /// The base class receives the same room list view model that was passed to the
        /// constructor.
        /// </summary>
        protected override ISharedListCommandsProvider RevitEquipmentListVM => ContextMethodsProvider;

        /// <summary>
        /// Used only in LoadInstances to pair resolved model instances with the stored occurrences.
        /// </summary>
        private readonly ICanMatchOccurrences<RevitInstance> occurrenceMatcher;
        /// <summary>
        /// Deletes and creates occurrences directly, and is also handed to every matched row.
        /// </summary>
        private readonly IStorageAnyOccurrence occurrenceServiceProvider;
        /// <summary>
        /// Used here only to link a freshly created occurrence to an instance; it is also passed to
        /// every matched row.
        /// </summary>
        private readonly IPlannedOccurrenceStorageInModel occurrenceServiceProviderInRevit;
        protected IAttributeConfigurationExtended ArticleConfiguration { get; private set; }

        /// <summary>
        /// A non-empty value means a link is pending. StartLinking sets it;
        /// LinkInstanceToOccurrence reads and clears it inside its queued task, and
        /// FinishLinkOperation clears it.
        /// </summary>
        private string externalInstanceToBeLinkedUniqueId;

        /// <summary>
        /// Written only through the IsExpanded setter; ToggleInstancesCommand, RefreshInnerItems
        /// and DeleteExternalInstance branch on it.
        /// </summary>
        private bool isExpanded;
        private DelegateCommand toggleInstancesCommand;
        private DelegateCommand onItemSelectedCommand;

        #region Constructors

        /// <summary>
        /// The same vm instance is stored in three roles: as the room-specific provider, as the
        /// generic list (for attribute configurations), and as the source of the article
        /// configuration.
        /// </summary>
        public RoomEquipmentViewModel(RoomEquipmentListViewModel vm, AbstractRoom dbRoom, RoomRead externalRoom, Func<ModelledItem, Maybe<ElementValue>> getKeyValue, Func<ModelledItem, Size, Bitmap> getPreviewImage,
            ICanMatchOccurrences<RevitInstance> occurrenceMatcher,
            IStorageAnyOccurrence occurrenceServiceProvider, IPlannedOccurrenceStorageInModel occurrenceServiceProviderInRevit, 
            IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper, DbFamilyFileManager familyManager)
            : base(dbRoom, externalRoom, getKeyValue, getPreviewImage, itemPropertyMapper, familyManager)
        {
            // Starting expired makes the first ShowInstances load the instances from the model
            // before anything is shown.
            IsInExpiredState = true;

            ContextMethodsProvider = vm;

            this.occurrenceMatcher = occurrenceMatcher;
            this.occurrenceServiceProvider = occurrenceServiceProvider;
            this.occurrenceServiceProviderInRevit = occurrenceServiceProviderInRevit;

            // Read once here, so later changes to the list's article configuration are not seen by
            // this row.
            ArticleConfiguration = vm.ArticleAttributeConfiguration;

            // Sets the backing field rather than the property, so no change notification is raised
            // while the object is being built.
            isToogleButtonEnabled = true;

            EquipmentListVM = vm;
        }
        #endregion


        #region Properties

        /// <summary>
        /// MatchedOccurrences and UnmatchedInstances stay null until the first LoadInstances.
        /// InnerItems and the null-conditional ForEach calls tolerate that; SplitInstances and
        /// UnlinkInstances assume the lists already exist.
        /// </summary>
        protected readonly RoomEquipmentListViewModel ContextMethodsProvider;
        protected IList<OccurrenceRowMatchedViewModel> MatchedOccurrences;
        protected IList<OccurrenceRowModelInstanceViewModel> UnmatchedInstances;

        private bool isToogleButtonEnabled;

        protected readonly EquipmentListViewModel EquipmentListVM;

        public bool IsToogleButtonEnabled
        {
            get => isToogleButtonEnabled;
            set
            {
                isToogleButtonEnabled = value;
                OnPropertyChanged("IsToogleButtonEnabled");
            }
        }

        private bool isEnabled = true;

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Also raises a change for ContextMenuItems so bindings on that property re-read it when
        /// the row opens or closes.
        /// </summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// These setter-only callbacks are filled in by the container. LinkInstanceToOccurrence
        /// throws if OnLinkOperationCompleted is null. DeleteDbItem calls OnNoMoreInnerItems
        /// without a null check.
        /// </summary>
        public System.Action OnLinkOperationCompleted { private get; set; }
        public System.Action<IEnumerable<OccurrenceRowMatchedViewModel>> OnLinkOperationInitialized { private get; set; }
        public System.Action<RoomEquipmentViewModel> OnNoMoreInnerItems { private get; set; }
        /// <summary>
        /// Branches on the value IsExpanded already holds, so the toggle binding must have updated
        /// IsExpanded before this runs: true shows the children, false hides them. The command is
        /// created once and cached.
        /// </summary>
        public DelegateCommand ToggleInstancesCommand => toggleInstancesCommand ?? (toggleInstancesCommand = new DelegateCommand(o =>
                                                             {
                                                                 if (isExpanded)
                                                                     ShowInstances();
                                                                 else
                                                                     HideInstances();
                                                             }));
        public DelegateCommand OnItemSelectedCommand => onItemSelectedCommand ?? (onItemSelectedCommand = new DelegateCommand(o =>
                                                             {
                                                             }));

        /// <summary>
        /// True means the child lists are stale. ShowInstances reloads them only in this state,
        /// then sets it to false.
        /// </summary>
        public bool IsInExpiredState { get; set; }

        /// <summary>
        /// Matched rows always come before unmatched rows. Positions passed to AddItemToList follow
        /// this order. The sequence is re-evaluated on each call, so Count() reflects the current
        /// lists.
        /// </summary>
        public IEnumerable<OccurrenceRowViewModel> InnerItems
            => (MatchedOccurrences ?? Enumerable.Empty<OccurrenceRowViewModel>()).Concat(UnmatchedInstances ?? Enumerable.Empty<OccurrenceRowViewModel>());

        /// <summary>
        /// Wires each matched row's events to this row's handlers. A quantity change calls
        /// base.Refresh, which skips the child reload done by this class's Refresh override.
        /// </summary>
        private Func<MatchedOccurrence, OccurrenceRowMatchedViewModel> CreateOccurrenceViewModel => o =>
            new OccurrenceRowMatchedViewModel(o, EquipmentListVM.InstanceAttributeConfiguration, occurrenceServiceProvider, occurrenceServiceProviderInRevit)
            {
                OnOccurrenceSelected = LinkInstanceToOccurrence,
                OnShowInGaltenixButtonPressed = OpenOccurrenceInGaltenix,
                OnInstancesPlaced = RefreshAfterInstancesWereAdded,
                OnInstancesDeleted = RefreshAfterInstancesWereDeleted,
                OnItemsQuantityChanged = base.Refresh,
                OnInstancesToBeSelected = SelectEquipmentInModel,
                OnUpdateModelButtonPressed = UpdateModelForOccurrence,
                OnDeleteButtonPressed = DeleteDbItem,
                OnSplitButtonPressed = SplitInstances,
                OnUnlinkButtonPressed = UnlinkInstances,
            };

        /// <summary>
        /// New instance rows start with link and add buttons in their default state; LoadInstances,
        /// SplitInstances and UnlinkInstances turn them on when allowed.
        /// </summary>
        private Func<RevitExternalInstanceWrapper, OccurrenceRowModelInstanceViewModel> CreateInstanceViewModel => instance => new OccurrenceRowModelInstanceViewModel(instance)
        {
            OnLinkButtonPressed = StartLinking,
            OnInstancesToBeSelected = SelectEquipmentInModel,
            OnDeleteButtonPressed = DeleteExternalInstance,
            OnAddToGaltenixButtonPressed = CreateOccurrenceForExternalInstance
        };

        /// <summary>
        /// Offering "add as occurrence" requires a stored article (not new) whose user permission
        /// passes HasLimitedPermission.
        /// </summary>
        private bool CanCreateOccurrence => Article != null && !Article.IsNew && Article.UserPermission.HasLimitedPermission();
        #endregion

        #region OverrideMethods

        /// <summary>
        /// Child rows are reloaded later, when the queued task runs with the active document.
        /// base.Refresh runs at once, so it runs before that reload.
        /// </summary>
        public override void Refresh()
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate (UIApplication ui)
            {
                RefreshInnerItems(new RevitIdlingCommandData(ui.ActiveUIDocument.Document));
            }, ContextMethodsProvider);

            base.Refresh();
        }
        #endregion


        #region PublicMethods

        /// <summary>
        /// Cancels a pending link from outside: forgets the chosen instance and turns linking off
        /// on every matched row.
        /// </summary>
        public void FinishLinkOperation()
        {
            externalInstanceToBeLinkedUniqueId = null;

            MatchedOccurrences?.ForEach(o => o.DisableLinking());
        }
        #endregion
        #region PrivateMethods

        /// <summary>
        /// Remembers which unmatched instance the user wants to link. The container is told which
        /// matched rows are candidates only when both link callbacks are set; otherwise the id is
        /// stored silently.
        /// </summary>
        private void StartLinking(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstance)
        {
            externalInstanceToBeLinkedUniqueId = occurrenceRowModelInstance.ExternalInstanceId;
            if (OnLinkOperationInitialized != null && OnLinkOperationCompleted != null)
            {
                OnLinkOperationInitialized(MatchedOccurrences);
            }
        }

        /// <summary>
        /// Works only in storage. If the delete fails, nothing changes. On success the row either
        /// asks the container to remove it, when both the model count and the gross count are zero,
        /// or reloads its children through Refresh.
        /// </summary>
        private void DeleteDbItem(IAmPlannedOccurrence dbItem)
        {
            if (occurrenceServiceProvider.DeleteOccurrence(dbItem))
            {
                Occurrences.RemoveOccurrence(dbItem);
                if (ModelCountTotal == 0 && GrossCount == 0)
                    OnNoMoreInnerItems(this);
                else
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Deletes one unmatched family instance from the model inside a transaction whose name
        /// includes the instance label and room name. The row lists are touched only after a
        /// successful commit, so any failure leaves the row visible.
        /// </summary>
        private void DeleteExternalInstance(OccurrenceRowModelInstanceViewModel instanceViewModel)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(uiApp =>
            {
                var document = uiApp.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(document);

                Transaction transaction = RevitUtils.InitializeTransaction(document);

                if (transaction.Start(Language.Language.GetLang("LANG_DELETED_FROM_ROOM").FormatWith(instanceViewModel.ModelLabel, ModelRoomName)) != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_DELETING_FROM_ROOM_INSTRUCTION"));
                    return;
                }

                // A failed delete rolls the transaction back before returning, so the document is
                // left as it was.
                if (instanceViewModel.Delete(data) == false)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_INSTRUCTION"));
                    transaction.RollBack();
                    return;
                }
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_DELETING_THE_FAMILY_INSTANCE_INSTRUCTION"));
                    return;
                }
                // The row is removed only after the commit, and hidden only when expanded, because
                // collapsed children are not in the container's list.
                UnmatchedInstances.Remove(instanceViewModel);
                if (IsExpanded)
                {
                    ContextMethodsProvider.HideInnerItem(instanceViewModel);
                }
                // Reuses the shared post-delete path, which updates the base counts and may report
                // that the row has no children left.
                RefreshAfterInstancesWereDeleted(new[] { instanceViewModel.ExternalInstanceId });
            }, ContextMethodsProvider);
        }

        /// <summary>
        /// Passes this room's Revit id to the matched row, which adjusts the model items itself. No
        /// transaction is opened here.
        /// </summary>
        private void UpdateModelForOccurrence(OccurrenceRowMatchedViewModel occurrenceVM)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(uiApp =>
            {
                Document doc = uiApp.ActiveUIDocument.Document;
                RevitIdlingCommandData data = new RevitIdlingCommandData(doc);
                occurrenceVM.AdjustModelItems(data, RevitRoomId);
            }, ContextMethodsProvider);
        }

        /// <summary>
        /// When stale, the load and the expand both happen inside the queued task, and the return
        /// prevents a second expand of the old lists. Otherwise the cached lists are shown at once.
        /// </summary>
        private void ShowInstances()
        {
            if (IsInExpiredState)
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(delegate (UIApplication ui)
                {
                    var document = ui.ActiveUIDocument.Document;
                    var data = new RevitIdlingCommandData(document);

                    LoadInstances(data);

                    // Cleared only after a successful load. Later reloads go through
                    // RefreshInnerItems and leave this flag alone.
                    IsInExpiredState = false;
                    ExpandInnerItems();
                }, ContextMethodsProvider);
                return;
            }
            ExpandInnerItems();
        }

        /// <summary>
        /// Inserts the children directly under this row, in InnerItems order. For example, with two
        /// matched rows and one unmatched row the positions are 0, 1 and 2.
        /// </summary>
        private void ExpandInnerItems()
        {
            var position = 0;
            InnerItems.ForEach(i => ContextMethodsProvider.AddItemToList(this, i, position++));
        }

        private void HideInstances()
        {
            InnerItems.ForEach(i => ContextMethodsProvider.HideInnerItem(i));
        }

        /// <summary>
        /// Clears and refills both child lists. There are three cases: with type ids and an
        /// article, instances are matched against occurrences; with an article but no type ids,
        /// every occurrence is shown unmatched to the model; with no article, every resolved
        /// instance becomes an unmatched row.
        /// </summary>
        private void LoadInstances(IRevitCommandData data)
        {
            (MatchedOccurrences ?? (MatchedOccurrences = new List<OccurrenceRowMatchedViewModel>())).Clear();
            (UnmatchedInstances ?? (UnmatchedInstances = new List<OccurrenceRowModelInstanceViewModel>())).Clear();

            // Stored type and instance references that the proxy cannot resolve in this document
            // are dropped by the HasValue filters below.
            var modelProxy = ModelProxy.Create(data, true);

            if (TypeIds != null && TypeIds.Any() && Article != null)
            {
                var instanceAttributesConfiguration = EquipmentListVM.InstanceAttributeConfiguration;
                // These early returns leave both lists empty, so the expanded row shows no
                // children.
                if (instanceAttributesConfiguration == null)
                    return;

                // The room only has to exist as a SpatialElement. Its value is not used further.
                var room = data.Document.GetElement(RevitRoomId) as SpatialElement;
                if (room == null)
                    return;

                // Only the first resolved type becomes the ExternalArticle of the matched rows
                // built below.
                var types = TypeIds.Select(typeRead => modelProxy.Retrieve(typeRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();
                if (!types.Any())
                    return;

                var instances = Instances.Select(instanceRead => modelProxy.Retrieve(instanceRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();

                // A null Occurrences collection is treated as having no occurrences.
                var galtenixOccurrencesResult = Occurrences?.Occurrences.ToList() ?? new List<IAmPlannedOccurrence>();

                IEnumerable<RevitInstance> unmatchedInstances;
                IEnumerable<IAmPlannedOccurrence> unmatchedOccurrences;
                // The matcher returns the matches and also fills in the instances and occurrences
                // it could not pair.
                var matchedOccurrences = occurrenceMatcher.MatchGroupOfOccurrences(instances, galtenixOccurrencesResult, out unmatchedInstances, out unmatchedOccurrences).ToList();

                // First group: matches that have a stored item and are either unambiguous or
                // already have linked instances. Their not-yet-linked instances are shown as
                // matched, except for ambiguous matches, which get an empty matched list.
                MatchedOccurrences.AddRangeUnique(matchedOccurrences.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null).Where(matchedOccurrence => !matchedOccurrence.IsAmbiguous || (matchedOccurrence.LinkedInstances.Any()))
                                                                    .Select(matchedOccurrence => new MatchedOccurrence(matchedOccurrence.GaltenixItem, Article)
                                                                    {
                                                                        ExternalArticle = new RevitExternalArticleWrapper(types.First()),
                                                                        LinkedInstances = matchedOccurrence.LinkedInstances.Select(instance => new RevitExternalInstanceWrapper(instance)).ToList(),
                                                                        MatchedInstances = (matchedOccurrence.IsAmbiguous ? new List<RevitExternalInstanceWrapper>() : matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances).Select(instance => new RevitExternalInstanceWrapper(instance)).ToList())
                                                                    }).Select(CreateOccurrenceViewModel));
                // Second group: occurrences with no instance, plus ambiguous matches with nothing
                // linked. All of these appear as occurrence rows without instances. For example,
                // an ambiguous match with two unlinked instances lands here empty, and its two
                // instances go to the unmatched rows.
                MatchedOccurrences.AddRangeUnique(unmatchedOccurrences.Concat(matchedOccurrences.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null && matchedOccurrence.IsAmbiguous &&
                            !matchedOccurrence.LinkedInstances.Any()).Select(matchedOccurrence => matchedOccurrence.GaltenixItem)).Select(o => CreateOccurrenceViewModel(new MatchedOccurrence(o, Article))));
                // Unmatched rows: instances the matcher left over, plus the unlinked instances of
                // matches that have no stored item or are ambiguous, so the user can link them by
                // hand.
                UnmatchedInstances.AddRangeUnique(unmatchedInstances
                    .Concat(matchedOccurrences.Where(matchedOccurrence => matchedOccurrence.GaltenixItem == null || matchedOccurrence.IsAmbiguous).SelectMany(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances))).Select(instance => new RevitExternalInstanceWrapper(instance)).Select(CreateInstanceViewModel));
            }
            else if (Article != null)
                MatchedOccurrences.AddRangeUnique(Occurrences.Occurrences.Select(o => CreateOccurrenceViewModel(new MatchedOccurrence(o, Article))));
            else
            {
                // With no article, every resolved instance is listed as unmatched, and nothing is
                // offered as a link target.
                var matchedInstances = Instances.Select(instanceRead => modelProxy.Retrieve(instanceRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();
                UnmatchedInstances.AddRangeUnique(matchedInstances.Select(i => new RevitExternalInstanceWrapper(i)).Select(CreateInstanceViewModel));
            }

            // Linking is offered only when at least one occurrence row exists to link to.
            if (MatchedOccurrences.Any())
                UnmatchedInstances.ForEach(i => i.IsLinkEnabled = true);

            if (CanCreateOccurrence)
                UnmatchedInstances.ForEach(i => i.IsAddToGaltenixEnabled = true);
        }

        /// <summary>
        /// The occurrence is created in storage (quantity 1) and added to Occurrences before the
        /// Revit transaction opens. The rollback paths below do not remove it. Apart from the early
        /// returns, the task always ends by reloading the children and the base counts.
        /// </summary>
        private void CreateOccurrenceForExternalInstance(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstanceVM)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate (UIApplication ui)
            {
                var document = ui.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(document);
                Element externalInstance = data.Document.GetElement(occurrenceRowModelInstanceVM.ExternalInstanceId);

                if (externalInstance == null)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_A_FAMILY_INSTANCE_WAS_NOT_FOUND_TITLE"), Language.Language.GetLang("LANG_A_FAMILY_INSTANCE_WAS_NOT_FOUND_INSTRUCTION"));
                    return;
                }

                var instanceAttributesConfiguration = EquipmentListVM.InstanceAttributeConfiguration;

                if (instanceAttributesConfiguration == null)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                    return;
                }

                var newOccurrenceResult = occurrenceServiceProvider.CreateOccurrence(Occurrences.Article, Occurrences.Room, 1);

                if (!newOccurrenceResult.HasValue)
                {
                    // The dialog shows the exception carried by the failed result as its message.
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_CREATE_AN_OCCURRENCE_TITLE"), newOccurrenceResult.Exception);
                    return;
                }
                Occurrences.AddOccurrence(newOccurrenceResult.Value);

                Transaction currentTransaction = RevitUtils.InitializeTransaction(data.Document, string.Format("Linked \"{0}\" to a new occurrence", occurrenceRowModelInstanceVM.ModelLabel));

                if (currentTransaction.Start() != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_LINKING_INSTRUCTION"));
                    return;
                }

                // Only the key attribute gets a shared parameter. It is created for the instance's
                // category inside the open transaction, before Link runs.
                var instanceAttributeDefinitions = new[] { instanceAttributesConfiguration.KeyAttributeDefinition };
                instanceAttributeDefinitions.CreateInstanceSharedParameters(externalInstance.Category, data.Document);

                var newInstanceWrapped = new RevitInstance(externalInstance);
                var linkingResult = occurrenceServiceProviderInRevit.Link(newOccurrenceResult.Value, newInstanceWrapped);

                if (linkingResult)
                {
                    if (RevitUtils.CommitWithChecks(currentTransaction, data.Document) != TransactionStatus.Committed)
                        TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_A_TRANSACTION_LINKING_INSTRUCTION"));
                }
                else
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_LINK_TO_AN_OCCURRENCE_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_LINK_TO_AN_OCCURRENCE_INSTRUCTION"));
                    currentTransaction.RollBack();
                }
                // Runs after both a successful link and a rolled-back one, so the list reflects
                // whatever storage and the model now hold.
                RefreshInnerItems(data);
                base.Refresh();
            }, ContextMethodsProvider);
        }

        /// <summary>
        /// Called when the user picks a matched row as the target. The queued link runs later, but
        /// disabling linking and the completion callback run immediately, every time, even when no
        /// instance is pending. A missing completion callback throws ApplicationException.
        /// </summary>
        private void LinkInstanceToOccurrence(OccurrenceRowMatchedViewModel matchedOccurrence)
        {
            if (!String.IsNullOrWhiteSpace(externalInstanceToBeLinkedUniqueId))
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(delegate (UIApplication ui)
                {
                    Document doc = ui.ActiveUIDocument.Document;
                    Element element = doc.GetElement(externalInstanceToBeLinkedUniqueId);
                    // The pending id is read when the task runs, not when it was queued. It is
                    // copied and cleared so this pending link is consumed exactly once.
                    var instanceId = externalInstanceToBeLinkedUniqueId;
                    externalInstanceToBeLinkedUniqueId = null;
                    if (element != null)
                    {
                        Transaction transaction = RevitUtils.InitializeTransaction(doc);
                        if (transaction.Start(Language.Language.GetLang("LANG_LINKED_IN_ROOM").FormatWith(element.Name, ModelRoomName)) != TransactionStatus.Started)
                        {
                            TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_INSTRUCTION"));
                            return;
                        }
                        var instanceAttributesConfiguration = EquipmentListVM.InstanceAttributeConfiguration;
                        if (instanceAttributesConfiguration == null)
                        {
                            TaskDialog.Show(Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                            transaction.RollBack();
                            return;
                        }
                        var instanceAttributeDefinitions = new[] { instanceAttributesConfiguration.KeyAttributeDefinition };
                        instanceAttributeDefinitions.CreateInstanceSharedParameters(element.Category, doc);

                        string errorMessage;
                        // A false result rolls back the transaction, including the
                        // shared-parameter creation, and shows the reason in a warning dialog.
                        if (matchedOccurrence.LinkInstance(new RevitInstance(element), out errorMessage) == false)
                        {
                            new TaskDialog(Language.Language.GetLang("LANG_UNABLE_TO_LINK_THE_INSTANCE_TITLE"))
                            {
                                MainInstruction = Language.Language.GetLang("LANG_UNABLE_TO_LINK_THE_INSTANCE_INSTRUCTION"),
                                MainContent = errorMessage,
                                CommonButtons = TaskDialogCommonButtons.Close,
                                MainIcon = TaskDialogIcon.TaskDialogIconWarning
                            }.Show();
                            transaction.RollBack();
                            return;
                        }
                        if (RevitUtils.CommitWithChecks(transaction, doc) != TransactionStatus.Committed)
                        {
                            TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_LINKING_INSTRUCTION"));
                            return;
                        }

                        // Single throws if no unmatched row, or more than one, carries this id.
                        // The row is hidden and dropped only after a successful commit.
                        var linkedInstance = UnmatchedInstances.Single(vm => instanceId.Equals(vm.ExternalInstanceId));
                        ContextMethodsProvider.HideInnerItem(linkedInstance);
                        UnmatchedInstances.Remove(linkedInstance);
                    }
                    else
                    {
                        TaskDialog.Show(Language.Language.GetLang("LANG_SELECTED_ITEM_DOES_NOT_EXIST_TITLE"), Language.Language.GetLang("LANG_SELECTED_ITEM_DOES_NOT_EXIST_INSTRUCTION"));
                    }
                }, ContextMethodsProvider);
            }

            MatchedOccurrences?.ForEach(o => o.DisableLinking());

            if (OnLinkOperationCompleted != null)
                OnLinkOperationCompleted();
            else
                throw new ApplicationException("A callback method for enabling items in a list is not defined in a container view model.");
        }

        /// <summary>
        /// Runs synchronously without touching Revit. The instances the occurrence row gives up
        /// become unmatched rows that can be linked, and can be added when CanCreateOccurrence
        /// allows it.
        /// </summary>
        private void SplitInstances(OccurrenceRowMatchedViewModel occurrenceViewModel)
        {
            var instances = occurrenceViewModel.RemoveMatchedInstances().Select(CreateInstanceViewModel);

            foreach (var instanceViewModel in instances)
            {
                instanceViewModel.IsLinkEnabled = true;

                if (CanCreateOccurrence)
                    instanceViewModel.IsAddToGaltenixEnabled = true;

                // Each row is placed at the current child count and then appended, so it lands
                // just after the last child. With three children, the split rows go to positions
                // 3, 4 and so on.
                ContextMethodsProvider.AddItemToList(this, instanceViewModel, InnerItems.Count());
                UnmatchedInstances.Add(instanceViewModel);
            }
        }

        /// <summary>
        /// Unlinks all the given instances in one transaction. A missing element or a failed unlink
        /// rolls back the whole batch. Rows are moved into the unmatched list only after the commit
        /// succeeds.
        /// </summary>
        private void UnlinkInstances(OccurrenceRowMatchedViewModel occurrenceViewModel, IEnumerable<RevitExternalInstanceWrapper> instancesToBeUnlinked)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(uiApp =>
            {
                var document = uiApp.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(document);

                Transaction transaction = RevitUtils.InitializeTransaction(data.Document, Language.Language.GetLang("LANG_UNLINK_GALTENIX_OCCURRENCES"));

                if (transaction.Start() != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_INSTRUCTION"));
                    return;
                }
                var instanceAttributesConfiguration = EquipmentListVM.InstanceAttributeConfiguration;
                if (instanceAttributesConfiguration == null)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                    transaction.RollBack();
                    return;
                }
                // Materialized once because the sequence is walked twice: in the loop and again
                // for the ids passed to RemoveLinkedInstances.
                var instances = (instancesToBeUnlinked as IList<RevitExternalInstanceWrapper>) ??
                                instancesToBeUnlinked.ToList();
                foreach (var instance in instances)
                {
                    Element element = data.Document.GetElement(instance.UniqueId);
                    if (element == null)
                    {
                        TaskDialog.Show(Language.Language.GetLang("LANG_FAMILY_INSTANCE_WAS_NOT_FOUND_TITLE"), Language.Language.GetLang("LANG_FAMILY_INSTANCE_WAS_NOT_FOUND_INSTRUCTION"));
                        transaction.RollBack();
                        return;
                    }
                    string errorMessage;
                    if (occurrenceViewModel.UnlinkInstance(new RevitInstance(element), out errorMessage) == false)
                    {
                        TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_UNLINK_A_FAMILY_INSTANCE_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_UNLINK_A_FAMILY_INSTANCE_INSTRUCTION") + Environment.NewLine + errorMessage);
                        transaction.RollBack();
                        return;
                    }
                }
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show(Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_INSTRUCTION"));
                    return;
                }
                // The occurrence row hands back wrappers for the ids it dropped. They are appended
                // as unmatched rows, the same way SplitInstances does it.
                var instancesViewModels = occurrenceViewModel.RemoveLinkedInstances(instances.Select(i => i.UniqueId)).Select(CreateInstanceViewModel);
                foreach (var instanceViewModel in instancesViewModels)
                {
                    instanceViewModel.IsLinkEnabled = true;

                    if (CanCreateOccurrence)
                        instanceViewModel.IsAddToGaltenixEnabled = true;

                    ContextMethodsProvider.AddItemToList(this, instanceViewModel, InnerItems.Count());
                    UnmatchedInstances.Add(instanceViewModel);
                }
                occurrenceViewModel.RefreshView();
            }, ContextMethodsProvider);
        }

        /// <summary>
        /// Selects the given elements, then zooms to the room rather than to the elements, and only
        /// when the resulting selection is non-empty.
        /// </summary>
        private void SelectEquipmentInModel(IEnumerable<string> instanceIds)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                delegate(UIApplication ui)
                {
                    ModelInterface.SelectElementsInModel(instanceIds, ui.ActiveUIDocument);

                    if (ui.ActiveUIDocument.Selection.GetElementIds() != null && ui.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                        ModelInterface.ZoomOnElementInModel(RevitRoomId, ui.ActiveUIDocument);
                }, ContextMethodsProvider);
        }

        /// <summary>
        /// Old rows must be hidden before LoadInstances clears the lists; afterwards they could no
        /// longer be reached. The reloaded rows are then re-inserted from position 0 when the row
        /// is expanded.
        /// </summary>
        private void RefreshInnerItems(IRevitCommandData data)
        {
            if (IsExpanded)
            {
                InnerItems.ForEach(i => ContextMethodsProvider.HideInnerItem(i));
            }

            LoadInstances(data);

            if (IsExpanded)
            {
                var position = 0;
                InnerItems.ForEach(i => ContextMethodsProvider.AddItemToList(this, i, position++));
            }
        }

        /// <summary>
        /// Updates the base-class instance data for each removed id, then refreshes the counts. The
        /// container is notified, if it listens, once no child rows remain.
        /// </summary>
        private void RefreshAfterInstancesWereDeleted(IEnumerable<string> instanceIds)
        {
            instanceIds.ForEach(DeleteInstance);
            base.Refresh();
            if (!InnerItems.Any())
            {
                OnNoMoreInnerItems?.Invoke(this);
            }
        }

        /// <summary>
        /// Only the base-class data and counts are updated; the child rows are not reloaded here.
        /// </summary>
        private void RefreshAfterInstancesWereAdded(IEnumerable<ModelledInstance> instances)
        {
            instances.ForEach(instance => AddInstance(instance));
            base.Refresh();
        }

        /// <summary>
        /// Sends a WCF call with a route chosen by whether the room is a Room or a room template.
        /// The room id, list type id and quantity id fill placeholders {0}, {1} and {2} in that
        /// order.
        /// </summary>
        private void OpenOccurrenceInGaltenix(int quantityId, int listTypeId)
        {
            GaltenixWcfApplication.Call(RevitWcfError.Action, ProjectBase.CurrentInstance, ((GaltenixRoom is Room) ? "rooms/room/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}" : "roomtemplates/roomtemplate/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}"), GaltenixRoom.Id, listTypeId, quantityId);
        }
        #endregion
    }
}
