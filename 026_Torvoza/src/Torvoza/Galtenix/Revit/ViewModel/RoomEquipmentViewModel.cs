using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Torvoza.Galtenix.Revit.Helpers;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.WCF;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Action = System.Action;
using Torvoza.Galtenix.ViewModel;
using Integration.Concepts;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins;
using AddIns;
using Integration.Concepts.Model;
using Domain;
using Document = Autodesk.Revit.DB.Document;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Infrastructure.Commands;
using Languages;
using Application = Autodesk.Revit.UI.UIApplication;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// Represents a view model for an article item in a room
    /// </summary>
    public class RoomEquipmentViewModel : EquipmentViewModelBase, IEquipmentViewModel<RoomEquipmentViewModel>, IEquipmentListItem
    {
        #region Fields

        private readonly ICanMatchOccurrences<RevitInstance> occurrenceMatcher;
        private readonly IStorageAnyOccurrence occurrenceServiceProvider;
        private readonly IPlannedOccurrenceStorageInModel occurrenceServiceProviderInRevit;

        private string externalInstanceToBeLinkedUniqueId;

        private bool isExpanded = false;
        private bool isEnabled = true;

        private DelegateCommand toggleInstancesCommand;
        private DelegateCommand onItemSelectedCommand;

        protected readonly RoomEquipmentListViewModel ContextMethodsProvider;

        /// <summary>
        /// The list of matched occurrences
        /// </summary>
        protected IList<OccurrenceRowMatchedViewModel> MatchedOccurrences;

        /// <summary>
        /// The list of instances that haven't been matched with either articles or occurrences
        /// </summary>
        protected IList<OccurrenceRowModelInstanceViewModel> UnmatchedInstances;

        private bool isToogleButtonEnabled;

        /// <summary>
        /// The equipment list this entry belongs to
        /// </summary>
        protected readonly EquipmentListViewModel EquipmentListVM;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomEquipmentViewModel" /> class.
        /// </summary>
        /// <param name="dbRoom">A room from the database.</param>
        /// <param name="externalRoom">A room from Revit.</param>
        /// <param name="getKeyValue">Retrieves an ElementValue representing a key in a model item</param>
        /// <param name="getPreviewImage">Retrieves an image to be displayed on the form</param>
        /// <param name="occurrenceMatcher"> A helper that allows to match Revit instances with GaltenixArticleInstances</param>
        /// <param name="itemPropertyMapper">Used for reading custom fields in SubItems</param>
        /// <param name="familyManager">Provides FamilyDocuments.</param>
        /// <param name="occurrenceServiceProvider">Provides with DbArticleInstance creation.</param>
        /// <param name="occurrenceServiceProviderInRevit">Handles storage of an occurrence in Revit.</param>
        public RoomEquipmentViewModel(
            RoomEquipmentListViewModel vm,
            AbstractRoom dbRoom,
            RoomRead externalRoom,
            Func<ModelledItem, Maybe<ElementValue>> getKeyValue,
            Func<ModelledItem, System.Drawing.Size, System.Drawing.Bitmap> getPreviewImage,
            ICanMatchOccurrences<RevitInstance> occurrenceMatcher,
            IStorageAnyOccurrence occurrenceServiceProvider,
            IPlannedOccurrenceStorageInModel occurrenceServiceProviderInRevit,
            IItemPropertyMapper<Integration.Concepts.AggregateOccurrences.FakeAggregateOccurrence> itemPropertyMapper,
            DbFamilyFileManager familyManager)
            : base(dbRoom, externalRoom, getKeyValue, getPreviewImage, itemPropertyMapper, familyManager)
        {
			// Starts expired so that the first ShowInstances call loads the rows from the model
			// instead of showing empty lists.
			IsInExpiredState = true;
			ContextMethodsProvider = vm;
            this.occurrenceMatcher = occurrenceMatcher;
            this.occurrenceServiceProvider = occurrenceServiceProvider;
            this.occurrenceServiceProviderInRevit = occurrenceServiceProviderInRevit;
            this.ArticleConfiguration = vm.ArticleAttributeConfiguration;
            isToogleButtonEnabled = true;
            this.EquipmentListVM = vm;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Provides a callback that is invoked when this occurrence stops linking instances to an occurrence.
        /// </summary>
        public Action OnLinkOperationCompleted { private get; set; }

        /// <summary>
        /// Provides a callback that is invoked when it's necessary to show all occurrences being matched initial occurrence when user a link button for a model instance.
        /// </summary>
        public Action<IEnumerable<OccurrenceRowMatchedViewModel>> OnLinkOperationInitialized { private get; set; }

        /// <summary>
        /// Provides callback that is invoked when no more occurrences and no instances are left
        /// </summary>
        public Action<RoomEquipmentViewModel> OnNoMoreInnerItems { private get; set; }

        /// <summary>
        /// Provides context menu options for this instance.
        /// </summary>
        protected override ISharedListCommandsProvider RevitEquipmentListVM { get { return ContextMethodsProvider; } }

        /// <summary>
        /// Gets the configuration for the current article
        /// </summary>
        protected IAttributeConfigurationExtended ArticleConfiguration { get; private set; }

        /// <summary>
        /// Gets a command that either opens a dropdown or hides instances list
        /// </summary>
        public DelegateCommand ToggleInstancesCommand
        {
            get
            {
                return toggleInstancesCommand ?? (toggleInstancesCommand = new DelegateCommand(o =>
                {
                    // Runs when the toggle fires: rows are shown if IsExpanded is true at that
                    // moment and hidden otherwise, so the command depends on IsExpanded already
                    // holding the new state.
                    if (isExpanded)
                    {
                        this.ShowInstances();
                    }
                    else
                    { 
						this.HideInstances();
					}
				}));
            }
        }

        /// <summary>
        /// Gets a command that is executed when an occurrence gets selected.
        /// </summary>
        public DelegateCommand OnItemSelectedCommand
        {
            get
            {
                return onItemSelectedCommand ?? (onItemSelectedCommand = new DelegateCommand(
                    o =>
                    {
                    }));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a dropdown button is enabled
        /// </summary>
        public bool IsToogleButtonEnabled
        {
            get
            {
                return this.isToogleButtonEnabled;
            }
            set
            {
                this.isToogleButtonEnabled = value;
                this.OnPropertyChanged("IsToogleButtonEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether delete button is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this entry is expanded
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                this.isExpanded = value;
                this.OnPropertyChanged("IsExpanded");
                this.OnPropertyChanged("ContextMenuItems");
            }
        }

        public bool IsInExpiredState { get; set; }

        /// <summary>
        /// Gets a list of instances that are either matched with occurrences and not matched with either items
        /// </summary>
        public IEnumerable<OccurrenceRowViewModel> InnerItems
        {
            get
            {
                // Either list may be null before LoadInstances has run for the first time. Both
                // fall back to empty, so callers can enumerate InnerItems at any point.
                return (this.MatchedOccurrences ?? Enumerable.Empty<OccurrenceRowViewModel>()).Concat(this.UnmatchedInstances ?? Enumerable.Empty<OccurrenceRowViewModel>());
            }
        }

        /// <summary>
        /// Gets a factory method for creating instance of occurrenceVM
        /// </summary>
        private Func<MatchedOccurrence, OccurrenceRowMatchedViewModel> CreateOccurrenceViewModel
        {
            get
            {
                return o => new OccurrenceRowMatchedViewModel(
                    o,
                    this.EquipmentListVM.InstanceAttributeConfiguration,
                    this.occurrenceServiceProvider,
                    this.occurrenceServiceProviderInRevit)
                {
                    OnOccurrenceSelected = this.LinkInstanceToOccurrence,
                    OnShowInGaltenixButtonPressed = this.OpenOccurrenceInGaltenix,
                    OnInstancesPlaced = this.RefreshAfterInstancesWereAdded,
                    OnInstancesDeleted = this.RefreshAfterInstancesWereDeleted,
                    OnItemsQuantityChanged = base.Refresh,
                    OnInstancesToBeSelected = this.SelectEquipmentInModel,
                    OnUpdateModelButtonPressed = this.UpdateModelForOccurrence,
                    OnDeleteButtonPressed = this.DeleteDbItem,
                    OnSplitButtonPressed = this.SplitInstances,
                    OnUnlinkButtonPressed = this.UnlinkInstances
                };
            }
        }

        /// <summary>
        /// Gets a factory method for creating instance of instanceVM
        /// </summary>
        private Func<RevitExternalInstanceWrapper, OccurrenceRowModelInstanceViewModel> CreateInstanceViewModel
        {
            get
            {
                return o => new OccurrenceRowModelInstanceViewModel(o)
                {
                    OnLinkButtonPressed = this.StartLinking,
                    OnInstancesToBeSelected = this.SelectEquipmentInModel,
                    OnDeleteButtonPressed = this.DeleteExternalInstance,
                    OnAddToGaltenixButtonPressed = this.CreateOccurrenceForExternalInstance
                };
            }
        }

        private bool CanCreateOccurrence
        {
            get
            {
                // Both conditions must hold. A missing article (sub items of occurrences) or a new
                // one with a temporary id cannot receive an occurrence, and the user needs at
                // least limited permission to change the item.
                return this.Article != null && !this.Article.IsNew // article has non-temporary id (can be null for sub items of occurrences)
                       && this.Article.UserPermission.HasLimitedPermission(); // current user has permission to change item
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// When overridden in a derived class allows to refresh items in a context menu.
        /// </summary>
        public override void Refresh()
        {
            // The inner rows are rebuilt later, inside a queued model task, because reading the
            // document needs a Revit API context. The base refresh runs at once, so the counts
            // update before the rows do.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                this.RefreshInnerItems(new RevitIdlingCommandData(ui.ActiveUIDocument.Document));
            }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);

			base.Refresh();
        }

        /// <summary>
        /// Stop the UI related operations for updating an occurrence from its linked instances
        /// </summary>
        public void FinishLinkOperation()
        {
            this.externalInstanceToBeLinkedUniqueId = null;
            this.MatchedOccurrences?.ForEach(o => o.DisableLinking());
        }

        /// <summary>
        /// Sets the instanceId that will be linked to an occurrence
        /// </summary>
        /// <param name="occurrenceRowModelInstance">The selected instance</param>
        private void StartLinking(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstance)
        {
            this.externalInstanceToBeLinkedUniqueId = occurrenceRowModelInstance.ExternalInstanceId;

            // Linking mode is announced only when both callbacks are set. LinkInstanceToOccurrence
            // later requires OnLinkOperationCompleted and throws without it, so starting with only
            // one of them would leave the list stuck.
            if (OnLinkOperationInitialized != null && OnLinkOperationCompleted != null)
            {
                this.OnLinkOperationInitialized(this.MatchedOccurrences);
            }
        }

        /// <summary>
        /// Deletes an occurrence
        /// </summary>
        /// <param name="dbItem">The item to delete</param>
        private void DeleteDbItem(IAmPlannedOccurrence dbItem)
        {
            // The list is changed only when the database delete succeeds. On failure nothing is
            // removed and nothing is refreshed.
            if (this.occurrenceServiceProvider.DeleteOccurrence(dbItem))
            {
                this.Occurrences.RemoveOccurrence(dbItem);

                // Once no model instances and no gross quantity remain, the container is told to
                // drop this entry, and the refresh is skipped because the entry is going away.
                if (this.ModelCountTotal == 0 && this.GrossCount == 0)
                {
                    this.OnNoMoreInnerItems(this);
                    return;
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// Deletes an external instance from Revit
        /// </summary>
        /// <param name="instanceViewModel">The view model of the item to be deleted.</param>
        private void DeleteExternalInstance(OccurrenceRowModelInstanceViewModel instanceViewModel)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var document = ui.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(document);
                var transaction = RevitUtils.InitializeTransaction(document);

                // The transaction name is formatted from the instance label and the room name, so
                // the undo entry tells the user what was removed and from where.
                if (transaction.Start(Language.GetLang("LANG_DELETED_FROM_ROOM").FormatWith(instanceViewModel.ModelLabel, this.ModelRoomName)) != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_DELETING_FROM_ROOM_INSTRUCTION"));
                    return;
                }

                // The transaction is rolled back if the delete fails, so a partial delete never
                // stays in the model.
                if (!instanceViewModel.Delete(data))
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_INSTRUCTION"));
                    transaction.RollBack();
                    return;
                }

                // A failed commit returns before the lists are touched, so the row stays visible
                // while the element still exists.
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_DELETING_THE_FAMILY_INSTANCE_INSTRUCTION"));
                    return;
                }

                // The row is removed from the list first, and only while the entry is expanded
                // does it also have to be taken out of the shown list.
                this.UnmatchedInstances.Remove(instanceViewModel);

                if (this.IsExpanded)
                {
                    this.ContextMethodsProvider.HideInnerItem(instanceViewModel);
                }

                // The row has already been removed, so the refresh only updates the instance
                // bookkeeping and counts, and it raises OnNoMoreInnerItems when this was the last
                // row.
                this.RefreshAfterInstancesWereDeleted(new[] { instanceViewModel.ExternalInstanceId });
            }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
        }

        /// <summary>
        /// Updates revit item (delete or place of new instances) for a particular occurrenceRow
        /// </summary>
        /// <param name="occurrenceVM"></param>
        private void UpdateModelForOccurrence(OccurrenceRowMatchedViewModel occurrenceVM)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                // The model is adjusted within the room, so instances are placed in or removed
                // from this room only.
                occurrenceVM.AdjustModelItems(data, RevitRoomId);
            }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
        }

        private void ShowInstances()
        {
            // The first expansion, and any after the entry has been marked expired, rebuilds the
            // rows from the model in a queued task. Later expansions reuse the rows already built.
            if (this.IsInExpiredState)
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);

                    this.LoadInstances(data);

                    // The flag is cleared only after LoadInstances has finished, so an early
                    // return inside it still leaves rows that can be shown without another reload.
                    this.IsInExpiredState = false;

                    // Rows are inserted inside the queued task because they only exist once
                    // LoadInstances has run there. Expanding outside the task would insert stale
                    // or empty rows.
                    this.ExpandInnerItems();
                }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
                return;
            }

			this.ExpandInnerItems();
		}

		private void ExpandInnerItems()
		{
			int position = 0;
			// Rows are inserted at positions 0, 1, 2, … with matched occurrences first and
			// unmatched instances after, which is the order InnerItems returns.
			this.InnerItems.ForEach(i => this.ContextMethodsProvider.AddItemToList(this, i, position++));
		}

		private void HideInstances()
		{
			foreach (var instance in this.InnerItems)
			{
				this.ContextMethodsProvider.HideInnerItem(instance);
			}
		}

        /// <summary>
        /// Gets a list of unlinked items from the model and instances that are in the model and are linked to this article.
        /// </summary>
        /// <param name="data">The command data for obtaining a document.</param>
        private void LoadInstances(IRevitCommandData data)
        {
            (this.MatchedOccurrences ?? (this.MatchedOccurrences = new List<OccurrenceRowMatchedViewModel>())).Clear();
            (this.UnmatchedInstances ?? (this.UnmatchedInstances = new List<OccurrenceRowModelInstanceViewModel>())).Clear();

			// One proxy serves the whole load, so type and instance reads are resolved against a
			// single snapshot of the document.
			var modelProxy = ModelProxy.Create(data, true);

            // Full matching needs both the model types and the article. Without types the
            // occurrences are listed by their stored ids alone, and without the article the
            // instances are listed unmatched.
            if (this.TypeIds != null && this.TypeIds.Any() && this.Article != null)
            {
                if (this.EquipmentListVM.InstanceAttributeConfiguration == null)
                {
                    // Without an instance configuration, or without the room element, the lists
                    // stay empty after the clear above. The entry then shows no rows, and no error
                    // is reported.
                    return;
                }
                var article = this.EquipmentListVM.InstanceAttributeConfiguration;

                var roomLocation = (data.Document.GetElement(this.RevitRoomId) as SpatialElement);

                if (roomLocation == null)
                {
                    return;
                }

                // getting all types of an article
                var types = this.TypeIds.Select(typeRead => modelProxy.Retrieve(typeRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();
                // At least one type must resolve, because matched occurrences take their external
                // article from the first type.
                if (!types.Any())
                {
                    return;
                }

                // getting all instances of an article
                var instances = Instances.Select(instanceRead => modelProxy.Retrieve(instanceRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();

                // getting occurrences and matching them to instances
                var plannedOccurrences = (this.Occurrences?.Occurrences.ToList() ?? new List<IAmPlannedOccurrence>()).ToList();

                var matchedOccurrences = this.occurrenceMatcher.MatchGroupOfOccurrences(instances, plannedOccurrences, out var notMatchedInstances, out var notMatchedOccurrences).ToList();

                // Only occurrences that are clear-cut, or ambiguous ones that already have links,
                // get matched rows. The instances of an ambiguous occurrence are shown as free
                // rows rather than as matched ones.
                this.MatchedOccurrences.AddRangeUnique(
                    matchedOccurrences
                        .Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null)
                        .Where(
                            matchedOccurrence =>
                                !matchedOccurrence.IsAmbiguous
                                || matchedOccurrence.LinkedInstances.Any())
                        .Select(
                            matchedOccurrence =>
                                new MatchedOccurrence(matchedOccurrence.GaltenixItem, this.Article)
                                {
                                    ExternalArticle = new RevitExternalArticleWrapper(types.First()),
                                    LinkedInstances =
                                        matchedOccurrence.LinkedInstances.Select(
                                            instance => new RevitExternalInstanceWrapper(instance)).ToList(),
                                    MatchedInstances = !matchedOccurrence.IsAmbiguous ?
                                        matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances).Select(instance => new RevitExternalInstanceWrapper(instance)).ToList()
                                        : new List<RevitExternalInstanceWrapper>()
                                })
                        .Select(this.CreateOccurrenceViewModel));

                // Occurrences that found no instances, and ambiguous ones with no links, are
                // listed without model data. Together with the call above, every planned
                // occurrence gets exactly one row.
                this.MatchedOccurrences.AddRangeUnique(
                    notMatchedOccurrences.Concat(
                        matchedOccurrences
                            .Where(
                                matchedOccurrence =>
                                    matchedOccurrence.GaltenixItem != null && matchedOccurrence.IsAmbiguous
                                    && !matchedOccurrence.LinkedInstances.Any())
                            .Select(matchedOccurrence => matchedOccurrence.GaltenixItem))
                        .Select(o =>
                            this.CreateOccurrenceViewModel(new MatchedOccurrence(o, this.Article))));

                // forming view models instances
                this.UnmatchedInstances.AddRangeUnique(
                    notMatchedInstances.Concat(
                        matchedOccurrences
                            .Where(matchedOccurrence => matchedOccurrence.GaltenixItem == null || matchedOccurrence.IsAmbiguous)
                            .SelectMany(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances)))
                        .Select(instance => new RevitExternalInstanceWrapper(instance))
                        .Select(this.CreateInstanceViewModel));
            }
            else if (this.Article != null)
            {
                // when there is no information about an article the occurrences are resolved by using occurrences unique id stored in metadata
                this.MatchedOccurrences.AddRangeUnique(this.Occurrences.Occurrences.Select(o => this.CreateOccurrenceViewModel(new MatchedOccurrence(o, this.Article))));
            }
            else
            {
                // when there is no information about an article the occurrences are instances are just displayed without actual matching information
                var instances = Instances.Select(instanceRead => modelProxy.Retrieve(instanceRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();
                this.UnmatchedInstances.AddRangeUnique(instances.Select(i => new RevitExternalInstanceWrapper(i))
                    .Select(this.CreateInstanceViewModel));
            }

            // once all items to match are created, the linked and unlinked elements are filled with items
            if (this.MatchedOccurrences.Any())
            {
                // Linking is offered only when at least one occurrence row exists to link to.
                this.UnmatchedInstances.ForEach(i => i.IsLinkEnabled = true);
            }

            if (this.CanCreateOccurrence)
            {
                this.UnmatchedInstances.ForEach(i => i.IsAddToGaltenixEnabled = true);
            }
        }

        /// <summary>
        /// Creates a new occurrence with a model for an unlinked instance.
        /// </summary>
        /// <param name="occurrenceRowModelInstanceVM">The instance to create from.</param>
        private void CreateOccurrenceForExternalInstance(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstanceVM)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var familyInstance = data.Document.GetElement(occurrenceRowModelInstanceVM.ExternalInstanceId);

                if (familyInstance == null)
                {
                    TaskDialog.Show(Language.GetLang("LANG_A_FAMILY_INSTANCE_WAS_NOT_FOUND_TITLE"), Language.GetLang("LANG_A_FAMILY_INSTANCE_WAS_NOT_FOUND_INSTRUCTION"));
                    return;
                }

                var article = this.EquipmentListVM.InstanceAttributeConfiguration;

                if (article == null)
                {
                    TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                    return;
                }

                // creating a new occurrence and storing it
                var createOccurrenceResult = this.occurrenceServiceProvider.CreateOccurrence(this.Occurrences.Article, this.Occurrences.Room, 1);

                if (!createOccurrenceResult.HasValue)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_CREATE_AN_OCCURRENCE_TITLE"), createOccurrenceResult.Exception);
                    return;
                }

                // The occurrence is added to the local set before the transaction starts. If the
                // link later fails, the database occurrence and this local entry stay in place,
                // and the refresh below shows the occurrence without the instance.
                this.Occurrences.AddOccurrence(createOccurrenceResult.Value);

                var transaction = RevitUtils.InitializeTransaction(data.Document, $"Linked \"{occurrenceRowModelInstanceVM.ModelLabel}\" to a new occurrence");

                // handling this case in a transaction
                if (transaction.Start() != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_LINKING_INSTRUCTION"));
                    return;
                }

                // adding shared parameters to the instance created from a model, also adding a link to a Key
                (new[] { article.KeyAttributeDefinition }).CreateInstanceSharedParameters(familyInstance.Category, data.Document);

                // storing link to the instance
                var instance = new RevitInstance(familyInstance);

                if (this.occurrenceServiceProviderInRevit.Link(createOccurrenceResult.Value, instance))
                {
                    // The commit is attempted only after a successful link. The refresh below runs
                    // in every case, so the rows always reflect the document as it now stands.
                    if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_A_TRANSACTION_LINKING_INSTRUCTION"));
                    }
                }
                else
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_LINK_TO_AN_OCCURRENCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_LINK_TO_AN_OCCURRENCE_INSTRUCTION"));
                    transaction.RollBack();
                }

                this.RefreshInnerItems(data);

                base.Refresh();
            }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
        }

        /// <summary>
        /// Links a selected instance from revit with a selected occurrence in Galtenix
        /// </summary>
        /// <param name="matchedOccurrence">An occurrence selected in Galtenix.</param>
        private void LinkInstanceToOccurrence(OccurrenceRowMatchedViewModel matchedOccurrence)
        {
            // A link happens only while an instance has been chosen through StartLinking. A blank
            // id just ends linking mode.
            if (!string.IsNullOrWhiteSpace(this.externalInstanceToBeLinkedUniqueId))
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var document = ui.ActiveUIDocument.Document;
                    var elementInModelToLinkWith = document.GetElement(this.externalInstanceToBeLinkedUniqueId);
                    var instanceId = this.externalInstanceToBeLinkedUniqueId;

                    // The id is cleared before any model work. Any failure below then leaves
                    // linking mode finished rather than bound to the old instance.
                    this.externalInstanceToBeLinkedUniqueId = null;

                    if (elementInModelToLinkWith != null)
                    {
                        var transaction = RevitUtils.InitializeTransaction(document);

                        if (transaction.Start(Language.GetLang("LANG_LINKED_IN_ROOM").FormatWith(elementInModelToLinkWith.Name, this.ModelRoomName)) != TransactionStatus.Started)
                        {
                            TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_INSTRUCTION"));
                            return;
                        }

                        var article = this.EquipmentListVM.InstanceAttributeConfiguration;

                        if (article == null)
                        {
                            transaction.RollBack();
                            TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                            return;
                        }

                        // adding shared parameters to the instance to be linked, also adding link to its Key.
                        (new[] { article.KeyAttributeDefinition }).CreateInstanceSharedParameters(elementInModelToLinkWith.Category, document);

                        // linking
                        string errorMessageForInstance;
                        if (!matchedOccurrence.LinkInstance(new RevitInstance(elementInModelToLinkWith), out errorMessageForInstance))
                        {
                            var message = new TaskDialog(Language.GetLang("LANG_UNABLE_TO_LINK_THE_INSTANCE_TITLE"))
                            {
                                MainInstruction = Language.GetLang("LANG_UNABLE_TO_LINK_THE_INSTANCE_INSTRUCTION"),
                                MainContent = errorMessageForInstance,
                                CommonButtons = TaskDialogCommonButtons.Close,
                                MainIcon = TaskDialogIcon.TaskDialogIconWarning
                            };

                            transaction.RollBack();
                            message.Show();
                            return;
                        }

                        if (RevitUtils.CommitWithChecks(transaction, document) != TransactionStatus.Committed)
                        {
                            TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_LINKING_INSTRUCTION"));
                            return;
                        }

                        // The linked instance must still have exactly one unmatched row with its
                        // id. Single throws if there is none or more than one.
                        var instanceViewModel = this.UnmatchedInstances.Single(vm => instanceId.Equals(vm.ExternalInstanceId));
                        this.ContextMethodsProvider.HideInnerItem(instanceViewModel);
                        this.UnmatchedInstances.Remove(instanceViewModel);
                    }
                    else
                    {
                        TaskDialog.Show(Language.GetLang("LANG_SELECTED_ITEM_DOES_NOT_EXIST_TITLE"), Language.GetLang("LANG_SELECTED_ITEM_DOES_NOT_EXIST_INSTRUCTION"));
                    }
                }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
            }

            // This runs at once, before the queued link task, so linking mode ends in the UI even
            // though the model change happens later.
            this.MatchedOccurrences?.ForEach(o => o.DisableLinking());

            if (this.OnLinkOperationCompleted != null)
            {
                this.OnLinkOperationCompleted();
            }
            else
            {
                // The container must supply this callback to enable its items again. Without it
                // the list would stay locked, so a missing callback is raised here.
                throw new ApplicationException("A callback method for enabling items in a list is not defined in a container view model.");
            }
        }

        /// <summary>
        /// Removes all instances from an existing matched occurrence and creates unlinked instance view models
        /// </summary>
        /// <param name="occurrenceViewModel">An occurrence that is otherwise going to be split into multiple occurrences.</param>
        private void SplitInstances(OccurrenceRowMatchedViewModel occurrenceViewModel)
        {
            // removing all instances from a matched occurrence and creating new unlinked instances view models
            var occurrences = occurrenceViewModel.RemoveMatchedInstances().Select(this.CreateInstanceViewModel);

            foreach (var createdUnlinkedInstance in occurrences)
            {
                createdUnlinkedInstance.IsLinkEnabled = true;

                if (this.CanCreateOccurrence)
                {
                    createdUnlinkedInstance.IsAddToGaltenixEnabled = true;
                }

                // Each new row is placed at the current end, counted before it is added to
                // UnmatchedInstances, so the rows follow one another in order.
                this.ContextMethodsProvider.AddItemToList(this, createdUnlinkedInstance, this.InnerItems.Count());
                this.UnmatchedInstances.Add(createdUnlinkedInstance);
            }
        }

        /// <summary>
        /// Unlinks attached instances from an occurrence.
        /// </summary>
        /// <param name="occurrenceViewModel">An occurrence whose instances are selected for unlinking.</param>
        /// <param name="instancesToBeUnlinked">Instances to be unlinked from the occurrence.</param>
        private void UnlinkInstances(OccurrenceRowMatchedViewModel occurrenceViewModel, IEnumerable<RevitExternalInstanceWrapper> instancesToBeUnlinked)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var transaction = RevitUtils.InitializeTransaction(data.Document, Language.GetLang("LANG_UNLINK_GALTENIX_OCCURRENCES"));

                if (transaction.Start() != TransactionStatus.Started)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_INSTRUCTION"));
                    return;
                }

                // unlinking selected instances
                var article = this.EquipmentListVM.InstanceAttributeConfiguration;

                if (article == null)
                {
                    transaction.RollBack();
                    TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                    return;
                }

                // The wrappers are materialized once, because they are enumerated both in the
                // unlink loop and again when removing the linked instances.
                var instanceIds = instancesToBeUnlinked as IList<RevitExternalInstanceWrapper> ?? instancesToBeUnlinked.ToList();

                foreach (var instanceToBeUnlinked in instanceIds)
                {
                    // If any instance is missing from the document, the whole unlink is rolled
                    // back, so it is all or nothing.
                    var familyInstance = data.Document.GetElement(instanceToBeUnlinked.UniqueId);

                    if (familyInstance == null)
                    {
                        TaskDialog.Show(Language.GetLang("LANG_FAMILY_INSTANCE_WAS_NOT_FOUND_TITLE"), Language.GetLang("LANG_FAMILY_INSTANCE_WAS_NOT_FOUND_INSTRUCTION"));
                        transaction.RollBack();
                        return;
                    }

                    string errorMessageForInstance;
                    if (!occurrenceViewModel.UnlinkInstance(new RevitInstance(familyInstance), out errorMessageForInstance))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_UNLINK_A_FAMILY_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_UNLINK_A_FAMILY_INSTANCE_INSTRUCTION") + Environment.NewLine + errorMessageForInstance);
                        transaction.RollBack();
                        return;
                    }
                }

                // committing changes
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_INSTRUCTION"));
                    return;
                }

                // associated instances in 3D are not deleted at this step (which would be possible if
                // an identity value has been set)
                var unlinkedInstances =
                    occurrenceViewModel.RemoveLinkedInstances(instanceIds.Select(i => i.UniqueId))
                        .Select(this.CreateInstanceViewModel);

                foreach (var createdUnlinkedInstance in unlinkedInstances)
                {
                    createdUnlinkedInstance.IsLinkEnabled = true;

                    if (this.CanCreateOccurrence)
                    {
                        createdUnlinkedInstance.IsAddToGaltenixEnabled = true;
                    }

                    this.ContextMethodsProvider.AddItemToList(this, createdUnlinkedInstance, this.InnerItems.Count());
                    this.UnmatchedInstances.Add(createdUnlinkedInstance);
                }

                // Once such kind of change (linking instances) has been made to occurrenceVM, nothing else can be changed that's why there is no reason to refresh it.
                // In the future it may be wise to rethink this design choice as soon as more actions will be exposed in MatchedOccurrence view model.
                occurrenceViewModel.RefreshView();
            }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
        }

        /// <summary>
        /// Selects an external instance in revit
        /// </summary>
        /// <param name="instanceIds">The unique revit id of an instance</param>
        private void SelectEquipmentInModel(IEnumerable<string> instanceIds)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                ModelInterface.SelectElementsInModel(instanceIds, ui.ActiveUIDocument);
                // Zooming to the room happens only when something was actually selected. Ids not
                // present in the model leave the view unchanged.
                if (ui.ActiveUIDocument.Selection.GetElementIds() != null && ui.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                {
                    ModelInterface.ZoomOnElementInModel(RevitRoomId, ui.ActiveUIDocument);
                }
            }, (RoomEquipmentListViewModel)this.EquipmentListVM, null, false);
		}

        /// <summary>
        /// Updates a state of inner items
        /// </summary>
        /// <param name="data">The data to use when querying model items</param>
        private void RefreshInnerItems(IRevitCommandData data)
        {
            // Rows shown for the old lists are removed before LoadInstances replaces them.
            // Otherwise stale rows would stay shown without being referenced.
            if (this.IsExpanded)
			{
				this.InnerItems.ForEach(i => this.ContextMethodsProvider.HideInnerItem(i));
			}

            this.LoadInstances(data);

            if (this.IsExpanded)
			{
                int position = 0;
                this.InnerItems.ForEach(i => this.ContextMethodsProvider.AddItemToList(this, i, position++));
            }
        }


        /// <summary>
        /// Updates the state of this occurrence after instances were deleted
        /// </summary>
        /// <param name="instanceIds">Instance ids to delete</param>
        private void RefreshAfterInstancesWereDeleted(IEnumerable<string> instanceIds)
        {
            // Instance bookkeeping is updated before the base refresh, so the counts take in the
            // deleted ids.
            instanceIds.ForEach(this.DeleteInstance);

            base.Refresh();

            // When the last row is gone, the container is told so it can remove this entry. The
            // call is skipped if no one subscribed.
            if (!this.InnerItems.Any())
			{
                this.OnNoMoreInnerItems?.Invoke(this);
            }
        }

        /// <summary>
        /// Updates the state of this occurrence after instances were placed
        /// </summary>
        /// <param name="instances">Instances to place</param>
        private void RefreshAfterInstancesWereAdded(IEnumerable<ModelledInstance> instances)
        {
            instances.ForEach(instance => { this.AddInstance(instance); });
            base.Refresh();
        }

        private void OpenOccurrenceInGaltenix(int quantityId, int listTypeId)
        {
            // Room templates and rooms have different routes. The path slots are filled in order
            // with the room id, the list type id and the quantity id.
            Desktop.Common.Uri.GaltenixWcfApplication.Call(
                RevitWcfError.Action,
                ProjectBase.CurrentInstance,
                this.Room is Domain.Room
                    ? "rooms/room/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}"
                    : "roomtemplates/roomtemplate/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}",
                this.Room.Id,
                listTypeId,
                quantityId);
        }

        #endregion Methods
    }
}
