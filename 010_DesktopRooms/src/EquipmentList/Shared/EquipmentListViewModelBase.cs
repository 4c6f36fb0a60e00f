/*
 * Holds the rows of one room's equipment list, which a derived class builds through
 * CreateOccurrenceListForRoom, and keeps added and deleted rows pending in two lists until a save
 * writes them through the occurrence provider. Load must run first. OnActivate and OnDeactivate
 * attach and detach the handlers that keep each row's IsSelected in step with the mediator's
 * shared selection for the occurrence type. Edits of occurrences and sub-article events trigger a
 * reload. While UpdateOccurrenceCollection rebuilds the list, the isOccurrenceListPopulating flag
 * disables the commands. Pending changes lead to a save prompt before a reload or the column
 * dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.ChangeList;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Domain.Services.ChangeLists;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.EquipmentList.Shared
{
	public abstract partial class EquipmentListViewModelBase<TOccurrenceType, TRoomType> :
		ViewModelBase, IEquipmentListViewModel, IDroppableCollection
		where TOccurrenceType : AbstractOccurrence, new()
		where TRoomType : AbstractRoom
	{
		#region Private variables

		/// <summary>
		/// Rows built from the add dialog that are not yet written. PerformSave passes each one to
		/// the provider's Save and then clears the list; Reload clears it without writing.
		/// </summary>
		private readonly List<IOccurrenceViewModel<TOccurrenceType>> addedOccurrences;
		/// <summary>
		/// Rows marked IsDeleted that wait for the next save. Undo takes rows out of this list
		/// again, and AddRangeUnique keeps a row from being listed twice.
		/// </summary>
		private readonly List<IOccurrenceViewModel<TOccurrenceType>> deletedOccurrences;
		/// <summary>
		/// Shared mediator that carries selection and edit notifications for occurrences and edits
		/// of equipment list types to and from other views.
		/// </summary>
		private readonly Mediator scope;
		private readonly IRoomEquipmentTypeCache roomEquipmentTypes;
		private readonly IAddOccurrenceDialogService addOccurrenceDialogService;
		private readonly IChangeListService changeListService;
		private readonly IDialogService dialogService;
		private readonly HasAtLeastLimitedEquipmentPermission hasAtLeastLimitedEquipmentPermissionCheck;
		private readonly Func<ChangeListViewModel> newChangeListVm;
		private readonly IMessageBoxService messageBoxService;
		private readonly IArticleReloader articleReloader;
		private readonly IOccurrenceVmFactory<TOccurrenceType, TRoomType> rowFactory;
		private readonly IMessenger messenger;
		/// <summary>
		/// Writable backing list behind the read-only Occurrences wrapper. Every change to the rows
		/// goes through this field, mostly inside UpdateOccurrenceCollection.
		/// </summary>
		private readonly ObservableCollection<IOccurrenceViewModel<TOccurrenceType>> internalOccurrences;
		private EquipmentListType equipmentListType;
		private TRoomType room;
		private RoomEquipmentType roomEquipmentType;
		private ObservableCollection<IToolbarButtonViewModel> toolbarMenuItems;
		private ObservableCollection<ContextMenuItemViewModel> contextMenuItems;
		private ReadOnlyObservableCollection<IOccurrenceViewModel<TOccurrenceType>> occurrences;
		/// <summary>
		/// Set when a matching EquipmentListType is edited. OnActivate reloads if it is set, and
		/// Load and Reload reset it.
		/// </summary>
		private bool occurrenceListDirty;
		/// <summary>
		/// True only while UpdateOccurrenceCollection runs its action. During that time
		/// GetSelectedOccurrences returns an empty list and the Can* checks return false.
		/// </summary>
		private bool isOccurrenceListPopulating;

		#endregion

		/// <summary>
		/// Wires services and commands but loads no rows. Load must be called before the list holds
		/// data, and OnActivate before selection sync works.
		/// </summary>
		protected EquipmentListViewModelBase(
			Mediator scope,
			IRoomOccurrences<TOccurrenceType> occurrenceProvider,
			IRoomEquipmentTypeCache roomEquipmentTypes,
			IEquipmentListCategoryGroupProvider groupProvider,
			IAddOccurrenceDialogService addOccurrenceDialogService,
			IChangeListService changeListService,
			IEquipmentListMenuItemsProvider menuItemsProvider,
			IDialogService dialogService,
			IColumnProvider columnProvider,
			IOccurrenceVmFactory<TOccurrenceType, TRoomType> rowFactory,
			IArticleReloader articleReloader,
			ICommandFactory commandFactory,
			HasAtLeastLimitedEquipmentPermission hasAtLeastLimitedEquipmentPermissionCheck,
			Func<ChangeListViewModel> newChangeListVm,
			IMessageBoxService messageBoxService,
			IMessenger messenger)
		{
			addedOccurrences = new List<IOccurrenceViewModel<TOccurrenceType>>();
			deletedOccurrences = new List<IOccurrenceViewModel<TOccurrenceType>>();

			GroupProvider = groupProvider;
			this.scope = scope;
			OccurrenceProvider = occurrenceProvider;
			this.roomEquipmentTypes = roomEquipmentTypes;
			this.addOccurrenceDialogService = addOccurrenceDialogService;
			this.changeListService = changeListService;
			this.dialogService = dialogService;
			ColumnProvider = columnProvider;
			this.rowFactory = rowFactory;
			this.articleReloader = articleReloader;
			this.hasAtLeastLimitedEquipmentPermissionCheck = hasAtLeastLimitedEquipmentPermissionCheck;
			this.newChangeListVm = newChangeListVm;
			this.messageBoxService = messageBoxService;
			this.messenger = messenger;

			MenuItemsProvider = menuItemsProvider;
			// The provider gets this view model as its source before CreateToolbarAndContextMenu
			// reads its items, so the menu entries can reach this list.
			MenuItemsProvider.Source = this;

			internalOccurrences = new ObservableCollection<IOccurrenceViewModel<TOccurrenceType>>();
			// The wrapper is created once and stays bound to internalOccurrences, so Clear and Add
			// on the backing list show through it without reassigning Occurrences.
			Occurrences = new ReadOnlyObservableCollection<IOccurrenceViewModel<TOccurrenceType>>(internalOccurrences);
			AddCommand = new DelegateCommand(ShowAddDialog, CanShowAddDialog);
			DoubleClickCommand = new DelegateCommand(DoubleClick);
			RebuildCommand = new DelegateCommand(_ => Reload());
			DeleteSelectedCommand = new DelegateCommand(DeleteCurrentSelection, CanDeleteCurrentSelection);
			DeleteAllCommand = new DelegateCommand(DeleteAll, CanDeleteAll);
			UndeleteSelectedCommand = new DelegateCommand(_ => UndoDeleteSelection(), _ => CanUndoDeletedSelection());
			SplitOccurrenceCommand = commandFactory.Create<SplitOccurrenceCommand>();
			EditOccurrenceCommand = new DelegateCommand(args => EditOccurrence(args), args => CanEditOccurrence(args));
			OpenArticleCommand = new DelegateCommand(OpenArticleDialog, CanOpenArticleDialog);
			// The lambda reads the roomEquipmentType field when the command executes, so it uses
			// the type set by the latest Load. The command is enabled only when
			// IsDerivedOrFromStandardTemplate is true.
			OpenRoomTemplateCommand = new DelegateCommand(args => OpenRoomTemplate(roomEquipmentType), obj => IsDerivedOrFromStandardTemplate);
			ToggleShowHideSubArticlesCommand = commandFactory.Create<ToggleShowHideSubArticlesCommand>();

			// This handler is attached once here, not in SubscribeToEventsWhenActive, so edits of
			// a list type mark the list dirty even while it is inactive.
			scope.For<EquipmentListType>().Edit.After += EquipmentListTypeChange;

			CreateToolbarAndContextMenu();
			// The column manager asks CanShowAddRemoveColumnsDialog before it opens its dialog, so
			// pending row changes are saved or dropped first.
			ColumnDefinitions.RegisterCanShowAddRemoveDialogCallback(CanShowAddRemoveColumnsDialog);
		}

		#region Commands

		public ICommand DeleteSelectedCommand { get; }
		public ICommand DeleteAllCommand { get; }

		public ICommand UndeleteSelectedCommand { get; }
		public ICommand SplitOccurrenceCommand { get; }
		public ICommand EditOccurrenceCommand { get; }
		public ICommand OpenArticleCommand { get; }
		public ICommand OpenRoomTemplateCommand { get; }
		public ICommand ToggleShowHideSubArticlesCommand { get; }

		#endregion

		#region Public properties

		/// <summary>
		/// Normally already filled by CreateToolbarAndContextMenu in the constructor. This getter
		/// builds the collection only if that field is still null.
		/// </summary>
		public ObservableCollection<IToolbarButtonViewModel> ToolbarMenuItems =>
			toolbarMenuItems ?? (toolbarMenuItems =
				new ObservableCollection<IToolbarButtonViewModel>(MenuItemsProvider.MenuItems.Cast<IToolbarButtonViewModel>()));

		public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems =>
			contextMenuItems ?? (contextMenuItems = new ObservableCollection<ContextMenuItemViewModel>(MenuItemsProvider.BuildContextMenu()));

		public ICommand RebuildCommand { get; }

		public ICommand AddCommand { get; }

		public ICommand DoubleClickCommand { get; }

		public IEquipmentListCategoryGroupProvider GroupProvider { get; set; }
		public IEquipmentListMenuItemsProvider MenuItemsProvider { get; set; }

		public EquipmentListType EquipmentListType => equipmentListType;

		/// <summary>
		/// A null roomEquipmentType gives a null comparison, which is false. A RoomTemplateId of 0
		/// gives false, and 7 gives true.
		/// </summary>
		public bool IsDerivedOrFromStandardTemplate =>
			roomEquipmentType?.RoomTemplateId > 0;

		/// <summary>
		/// Also false before Load, when roomEquipmentType is still null.
		/// </summary>
		public bool IsStandard =>
			roomEquipmentType?.EquipmentStatus == EquipmentStatus.Standard;

		public RoomEquipmentType RoomEquipmentType => roomEquipmentType;

		public TRoomType Room
		{
			get { return room; }
			private set
			{
				room = value;
				Notify(() => Room);
			}
		}

		public Type TargetType => typeof (TOccurrenceType);
		public bool AllowColumnFiltering { get; protected set; } = true;

		public ReadOnlyObservableCollection<IOccurrenceViewModel<TOccurrenceType>> Occurrences
		{
			get { return occurrences; }
			private set
			{
				occurrences = value;
				Notify(() => Occurrences);
			}
		}

		/// <summary>
		/// Unlike GetSelectedOccurrences, this is evaluated lazily and ignores
		/// isOccurrenceListPopulating.
		/// </summary>
		public IEnumerable<IOccurrenceViewModel<TOccurrenceType>> SelectedOccurrences =>
			Occurrences?.Where(o => o != null && o.IsSelected) ?? Enumerable.Empty<IOccurrenceViewModel<TOccurrenceType>>();

		#endregion

		#region Grid column property requirements

		public IColumnManager ColumnDefinitions => ColumnProvider.ColumnDefinitionsManager;
		public IGridListViewColumnDefinition DefaultSortColumn => ColumnProvider.DefaultSortColumn;

		protected IColumnProvider ColumnProvider { get; }

		#endregion

		#region Protected properties

		protected IRoomOccurrences<TOccurrenceType> OccurrenceProvider { get; }

		#endregion

		#region IEquipmentListViewModel methods

		/// <summary>
		/// The shared selection is cleared while the handlers are still attached, so any change
		/// event that Clear raises still reaches OnMediatorSelectionChanged. Unload does these two
		/// steps in the opposite order.
		/// </summary>
		public void OnDeactivate()
		{
			scope.For<TOccurrenceType>().Selection.Clear();
			UnsubscribeFromEventsWhenInactive();
		}

		/// <summary>
		/// Handlers are attached before a pending reload, so the Clear and re-add in Reload pass
		/// through OccurrencesOnCollectionChanged and the new rows get selection handlers.
		/// </summary>
		public void OnActivate()
		{
			SubscribeToEventsWhenActive();

			if (occurrenceListDirty)
			{
				Reload();
			}
		}

		public void Unload()
		{
			UnsubscribeFromEventsWhenInactive();
			scope.For<TOccurrenceType>().Selection.Clear();
		}

		/// <summary>
		/// Replaces the rows directly without checking HasChanges or prompting, unlike Reload, and
		/// refreshes command states at the end.
		/// </summary>
		public virtual void Load(TRoomType roomToLoad, EquipmentListType equipmentListTypeToLoad)
		{
			roomToLoad.ThrowIfNull("roomToLoad");
			equipmentListTypeToLoad.ThrowIfNull("equipmentListTypeToLoad");
			ThrowIfInvalidEquipmentList(roomToLoad, equipmentListTypeToLoad);

			Room = roomToLoad;
			equipmentListType = equipmentListTypeToLoad;
			// Order matters here. For rooms that are not exactly Room,
			// GetOrCreateDummyRoomEquipmentType copies the equipmentListType field, so the
			// assignment above must come first.
			roomEquipmentType = GetOrCreateDummyRoomEquipmentType(roomToLoad, equipmentListTypeToLoad);

			scope.For<TOccurrenceType>().Selection.Clear();
			UpdateOccurrenceCollection(() =>
			{
				internalOccurrences.Clear();
				// AddRangeUnique drops rows that the derived class returns more than once.
				internalOccurrences.AddRangeUnique(CreateOccurrenceListForRoom().ToList());
			});

			occurrenceListDirty = false;
			Notify(() => EquipmentListType);
			Notify(() => RoomEquipmentType);

			UpdateToolbarAndContextMenu();
		}

		/// <summary>
		/// Accepts any non-generic IOccurrenceViewModel. Drop then casts to the generic row type,
		/// so a row of another occurrence type passes this check but moves nothing.
		/// </summary>
		public bool CanDrop(object dragSource, object dropTarget)
		{
			return dragSource is IOccurrenceViewModel;
		}

		/// <summary>
		/// A row as the target gives that row's category, and a group as the target gives the group
		/// itself. Any other target leaves category null, and nothing is moved.
		/// </summary>
		public void Drop(object dragSource, object dropTarget)
		{
			var source = dragSource as IOccurrenceViewModel<TOccurrenceType>;
			EquipmentListCategoryGroup category = null;
			if (dropTarget is IOccurrenceViewModel<TOccurrenceType>)
				category = ((IOccurrenceViewModel) dropTarget).Category;
			if (dropTarget is EquipmentListCategoryGroup)
				category = (EquipmentListCategoryGroup) dropTarget;

			if (category != null && source != null)
				MoveOccurrenceToCategory(source, category);
		}

		protected virtual void OpenRoomTemplate(RoomEquipmentType currentRoomEquipmentType)
		{
		}

		public void Save()
		{
			// When PerformSave returns false, the change list was cancelled, and the pending edits
			// stay in place without a reload.
			if (PerformSave())
				Reload(ConfirmSaving.No);
		}

		#endregion

		#region Utility methods

		/// <summary>
		/// Returns a fresh list, so callers may change the rows' flags while they iterate. Null
		/// rows are skipped, and the list is empty while the collection is being rebuilt.
		/// </summary>
		public IList<IOccurrenceViewModel<TOccurrenceType>> GetSelectedOccurrences()
		{
			if (isOccurrenceListPopulating)
				return new List<IOccurrenceViewModel<TOccurrenceType>>();

			var selected = Occurrences.IgnoreNulls().Where(o => o.IsSelected).AsList();
			return selected;
		}

		#endregion

		#region Refresh methods

		/// <summary>
		/// The first two options only recompute each row's HasChanges. LoadFromDatabase reloads and
		/// may prompt to save. Any other value throws.
		/// </summary>
		public void Refresh(RefreshOptions refreshOption)
		{
			switch (refreshOption)
			{
				case RefreshOptions.SelectedItemsInList:
					GetSelectedOccurrences().ForEach(ovm => ovm.RefreshHasChanges());
					break;

				case RefreshOptions.AllItemsInList:
					Occurrences.ForEach(ovm => ovm.RefreshHasChanges());
					break;

				case RefreshOptions.LoadFromDatabase:
					Reload();
					break;

				default:
					throw new InvalidEnumArgumentException();
			}
		}

		#endregion Refresh methods

		/// <summary>
		/// True when a row was added, a row is marked deleted, or any row reports its own changes.
		/// After an undo takes a row out of deletedOccurrences, that row counts only through its
		/// HasChanges.
		/// </summary>
		public bool HasChanges()
		{
			var anyAdded = addedOccurrences?.Any() ?? false;
			var anyDeleted = deletedOccurrences?.Any() ?? false;
			var anyChanges = Occurrences?.Any(o => o.HasChanges) ?? false;
			return anyAdded || anyDeleted || anyChanges;
		}

		#region Event Handlers

		private void OccurrencesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// New items need to be subscribed to.
			if (notifyCollectionChangedEventArgs.NewItems != null)
			{
				foreach (var newOccurrence in notifyCollectionChangedEventArgs.NewItems.OfType<IOccurrenceViewModel<TOccurrenceType>>())
				{
					var newOccurrencePart = (IOccurrenceViewModel) newOccurrence;
					// The handler for this view model is removed before a new one is added, so a
					// row that comes back into the list is not subscribed twice.
					newOccurrencePart.SelectionChanged.RemoveHandlerFor(this);
					newOccurrencePart.SelectionChanged += occVm => OnOccurrenceVmSelectionChanged((IOccurrenceViewModel<TOccurrenceType>) occVm);
				}
			}

			// Any deleted items no longer need to be subscribed to -- this is pretty much just cleanup.
			if (notifyCollectionChangedEventArgs.OldItems != null)
			{
				foreach (var oldOccurrence in notifyCollectionChangedEventArgs.OldItems.OfType<IOccurrenceViewModel<TOccurrenceType>>())
				{
					oldOccurrence.SelectionChanged.RemoveHandlerFor(this);
				}
			}
		}

		private void OnOccurrenceVmSelectionChanged(IOccurrenceViewModel<TOccurrenceType> occurrence)
		{
			// Pushes a row's selection state into the shared selection. The Contains check keeps
			// an item from being added twice when the mediator already has it.
			if (occurrence.IsSelected)
			{
				if (!scope.For<TOccurrenceType>().Selection.Get().Contains(occurrence.Item))
					scope.For<TOccurrenceType>().Selection.Add(occurrence.Item);
			}
			else
				scope.For<TOccurrenceType>().Selection.Remove(occurrence.Item);
		}

		private void DoubleClick(object args)
		{
			// Applies the same guard as the edit command's CanExecute, so a double click during a
			// rebuild or with nothing selected does nothing.
			if (CanEditOccurrence(args))
			{
				EditOccurrenceCommand.Execute(args);
			}
		}

		#endregion

		#region Commands

		#region IOccurrence classes

		private bool CanShowAddDialog(object args)
		{
			// Requires permission, a list that is not being rebuilt, and a loaded room equipment
			// type that is not Standard. Before Load, RoomEquipmentType is null and the result is
			// false.
			if (!hasAtLeastLimitedEquipmentPermissionCheck.HasPermission || isOccurrenceListPopulating)
				return false;

			return RoomEquipmentType != null && RoomEquipmentType.EquipmentStatus != EquipmentStatus.Standard;
		}

		private void ShowAddDialog(object args)
		{
			if (EquipmentListType.IsFinishesType)
			{
				// Finishes lists require the command parameter to be an EquipmentListCategory, and
				// the added rows go into that category.
				var category = (EquipmentListCategory) args;
				addOccurrenceDialogService.ShowAddOccurrenceDialog(category, articles => AddOccurrencesForFinishes(articles, category));
			}
			else
			{
				// Other lists pass along the article level id of the first selected row's article,
				// which is null when nothing is selected.
				var selectedArticleLevelId = SelectedOccurrences.FirstOrDefault()?.Item?.Article?.ArticleLevelId;
				addOccurrenceDialogService.ShowAddOccurrenceDialog(AddOccurrencesForEquipmentList, EquipmentListType, selectedArticleLevelId);
			}
		}

		private bool CanUndoDeletedSelection()
		{
			if (isOccurrenceListPopulating)
				return false;

			var selectedOccurrences = GetSelectedOccurrences();
			return selectedOccurrences.Any(o => o != null && o.IsDeleted);
		}

		private void UndoDeleteSelection()
		{
			// Clears IsDeleted on every selected row, including rows that were never deleted, and
			// takes the selected rows out of the pending delete list.
			var selectedOccurrences = GetSelectedOccurrences();
			selectedOccurrences.ForEach(o => o.IsDeleted = false);
			deletedOccurrences.RemoveAll(o => selectedOccurrences.Contains(o));

			UpdateToolbarAndContextMenu();
		}

		private bool CanDeleteCurrentSelection(object args)
		{
			if (!hasAtLeastLimitedEquipmentPermissionCheck.HasPermission || isOccurrenceListPopulating)
				return false;

			var selectedOccurrences = GetSelectedOccurrences();
			// Enabled when at least one selected row can be deleted. DeleteCurrentSelection then
			// acts only on those rows and skips the others.
			return selectedOccurrences.Any() && selectedOccurrences.Any(o => o != null && o.CanDelete);
		}

		private void DeleteCurrentSelection(object args)
		{
			var selectedOccurrences = GetSelectedOccurrences();
			DeleteOccurrences(selectedOccurrences.Where(o => o.CanDelete).Select(ovm => ovm.Item));
		}

		private void DeleteAll(object args)
		{
			// Marks every row with CanDelete, selected or not.
			DeleteOccurrences(Occurrences.Where(o => o.CanDelete).Select(ovm => ovm.Item));
		}

		/// <summary>
		/// The rows of the given items are marked deleted and kept for the next save, which deletes
		/// them (undo takes them back until then).
		/// </summary>
		private void DeleteOccurrences(IEnumerable<TOccurrenceType> occurrences)
		{
			var items = occurrences.ToList();
			// Rows are matched by item, so each row whose Item is in the list is marked.
			var rows = Occurrences.Where(o => items.Contains(o.Item)).ToList();
			rows.ForEach(o => o.IsDeleted = true);
			deletedOccurrences.AddRangeUnique(rows);

			UpdateToolbarAndContextMenu();
		}

		private bool CanDeleteAll(object args)
		{
			if (!hasAtLeastLimitedEquipmentPermissionCheck.HasPermission || isOccurrenceListPopulating)
				return false;

			// Enabled when at least one row in the list can be deleted.
			return Occurrences.Any(o => o.CanDelete);
		}

		private bool CanEditOccurrence(object args)
		{
			if (isOccurrenceListPopulating)
				return false;

			return GetSelectedOccurrences().Any();
		}

		private void EditOccurrence(object args)
		{
			var selectedOccurrences = GetSelectedOccurrences();
			if (selectedOccurrences.IsNullOrEmpty())
				return;

			// The property dialog is requested through the global messenger with the items of all
			// selected rows. The rows' HasChanges is recomputed afterwards, which picks up edits
			// if the request is handled synchronously.
			Messenger.GlobalMessenger.Publish(new RequestOccurrencePropertyDialogEvent<TOccurrenceType>(selectedOccurrences.Select(o => o.Item)));
			selectedOccurrences.ForEach(ovm => ovm.RefreshHasChanges());
		}

		private void OpenArticleDialog(object args)
		{
			var selectedOccurrences = GetSelectedOccurrences().Select(occurrenceViewModel => occurrenceViewModel.Item.Article).ToList();
			// The first selected article becomes the dialog's current article. This needs at least
			// one selected row, which CanOpenArticleDialog ensures.
			Messenger.GlobalMessenger.Publish(new RequestArticleDialog(selectedOccurrences.First(), selectedOccurrences, DialogSelectionBehavior.None));
		}

		private bool CanOpenArticleDialog(object args)
		{
			if (isOccurrenceListPopulating)
				return false;

			return GetSelectedOccurrences().Any();
		}

		private void MoveOccurrenceToCategory(IOccurrenceViewModel<TOccurrenceType> occurrence, EquipmentListCategoryGroup category)
		{
			// A group without a Category writes a null CategoryId to the item. The child rows then
			// take the same group and id.
			occurrence.Category = category;
			var categoryId = category.Category?.Id;
			occurrence.Item.CategoryId = categoryId;

			SetCategoryForChildrenOf(occurrence, occurrence.Category, categoryId);
			occurrence.RefreshHasChanges();
			Notify(() => Occurrences);
		}

		/// <summary>
		/// Walks all descendants through Parent. Sub-occurrences take the group but keep their
		/// item's CategoryId. For example, with row A, its sub-occurrence B, and B's child C that
		/// is not a sub-occurrence, B gets only the group while C gets both the group and the id.
		/// ToArray takes a snapshot before the rows are changed.
		/// </summary>
		private void SetCategoryForChildrenOf(IOccurrenceViewModel<TOccurrenceType> occurrence, EquipmentListCategoryGroup category, int? categoryId)
		{
			foreach (var subOccurrence in Occurrences.Where(o => o.Parent == occurrence).ToArray())
			{
				subOccurrence.Category = category;
				if (!subOccurrence.IsSubOccurrence)
				{
					subOccurrence.Item.CategoryId = categoryId;
				}

				subOccurrence.RefreshHasChanges();
				SetCategoryForChildrenOf(subOccurrence, category, categoryId);
				Notify(() => Occurrences);
			}
		}

		#endregion

		#endregion Commands

		#region Private Methods

		private void UnsubscribeFromEventsWhenInactive()
		{
			scope.For<TOccurrenceType>().Selection.Changed.After -= OnMediatorSelectionChanged;
			scope.For<TOccurrenceType>().Edit.After -= OnOccurrenceEntityEdited;

			internalOccurrences.CollectionChanged -= OccurrencesOnCollectionChanged;
			Occurrences.ForEach(ovm => ovm.SelectionChanged.RemoveHandler(o => OnOccurrenceVmSelectionChanged((IOccurrenceViewModel<TOccurrenceType>) o)));

			messenger.UnsubscribeFrom<ShowSubArticlesChangedEvent>(this);
		}

		private void SubscribeToEventsWhenActive()
		{
			// Existing handlers owned by this object are removed first, so activating twice does
			// not attach them twice.
			scope.For<TOccurrenceType>().Selection.Changed.After.RemoveHandlerFor(this);
			scope.For<TOccurrenceType>().Selection.Changed.After += OnMediatorSelectionChanged;

			scope.For<TOccurrenceType>().Edit.After.RemoveHandlerFor(this);
			scope.For<TOccurrenceType>().Edit.After += OnOccurrenceEntityEdited;

			internalOccurrences.CollectionChanged += OccurrencesOnCollectionChanged;
			// Rows already in the list get handlers here, because OccurrencesOnCollectionChanged
			// only sees rows added later.
			Occurrences.ForEach(occurrence => occurrence.SelectionChanged += ovm => OnOccurrenceVmSelectionChanged((IOccurrenceViewModel<TOccurrenceType>) ovm));

			messenger.SubscribeTo<ShowSubArticlesChangedEvent>(OnShowSubArticlesChanged);
		}

		private void EquipmentListTypeChange(IEnumerable<EquipmentListType> changes)
		{
			// Marks the list dirty only when a changed type has the id of both the loaded list
			// type and the room equipment type's list. The reload waits for OnActivate.
			if (changes.Any(eqt => eqt.Id == equipmentListType.Id && eqt.Id == roomEquipmentType.EquipmentListType.Id))
				occurrenceListDirty = true;
		}

		private void OnOccurrenceEntityEdited(IList<TOccurrenceType> ignored)
		{
			// Any edit of an occurrence of this type reloads the list, which prompts first if
			// changes are pending.
			Reload();
		}

		private bool HaveToStartLoggingToChangesList()
		{
			// A temporary change list is needed when forced logging of performed actions is on and
			// no logging session is running.
			return changeListService.IsForceLoggingEnabled(ChangeListType.PerformedAction) && !ChangeListState.Instance.IsLoggingStarted;
		}

		private bool StartLoggingToTemporaryChangeList()
		{
			// Shows the change list dialog for this save only, because SessionWide is false. A
			// true dialog result means logging started, and PerformSave stops it in its finally
			// block.
			var viewModel = newChangeListVm();
			viewModel.SessionWide = false;
			dialogService.ShowDialog<ChangeListView>(this, viewModel);
			return viewModel.DialogResult;
		}

		private enum ConfirmSaving
		{
			Yes,
			No
		}

		private void Reload(ConfirmSaving confirmSaving = ConfirmSaving.Yes)
		{
			// With confirmSaving.Yes and pending changes the user chooses: Yes saves first, No
			// drops the edits by rebuilding, Cancel (or a cancelled save) leaves the list untouched. Save itself passes
			// No so the reload after a save does not ask again.
			if (HasChanges() && confirmSaving == ConfirmSaving.Yes)
			{
				MessageBoxResult result = PromptUserToSave(MessageBoxButton.YesNoCancel);
				if (result == MessageBoxResult.Yes)
				{
					if (!PerformSave())
						return;
				}
				else if (result == MessageBoxResult.Cancel)
					return;
			}

			// The selected items are captured before the rows are rebuilt, so the rows holding the
			// same items can be selected again afterwards.
			List<TOccurrenceType> oldSelection = GetSelectedOccurrences().Select(occurrenceViewModel => occurrenceViewModel.Item).AsList();
			scope.For<TOccurrenceType>().Selection.Clear();

			UpdateOccurrenceCollection(() =>
			{
				internalOccurrences.Clear();
				internalOccurrences.AddRangeUnique(CreateOccurrenceListForRoom().ToList());
			});

			// Pending adds and deletes are dropped together with the row edits that the rebuild
			// replaced.
			addedOccurrences.Clear();
			deletedOccurrences.Clear();

			var rowsToReselect = Occurrences.Where(o => oldSelection.Contains(o.Item));
			// The new selection goes through the mediator. While the handlers are attached,
			// OnMediatorSelectionChanged then sets IsSelected on the new rows.
			scope.For<TOccurrenceType>().Selection.Set(rowsToReselect.Select(o => o.Item));

			occurrenceListDirty = false;
		}

		/// <summary>
		/// Returns false when the user cancelled the change list that the save needed, so nothing was
		/// written.
		/// </summary>
		private bool PerformSave()
		{
			// Nothing pending counts as success, so Save still reloads.
			if (!HasChanges())
				return true;

			var changeListStarted = false;
			try
			{
				if (HaveToStartLoggingToChangesList())
				{
					changeListStarted = StartLoggingToTemporaryChangeList();
					if (!changeListStarted)
						return false;
				}

				// Added and deleted rows are deselected before any provider call, so their items
				// leave the shared selection first.
				DeselectUnsavedOccurrences();

				// Added rows are saved first, then deletes are written, then the deleted rows
				// leave the grid, and the remaining changed rows are saved last.
				addedOccurrences.ToList().ForEach(o => OccurrenceProvider.Save(o));
				// Only deleted rows whose parent is not also in the pending delete list are passed
				// to Delete. For example, if parent P and child C are both deleted, only P is
				// passed, while both rows still leave the grid below.
				deletedOccurrences.Where(o => !deletedOccurrences.Contains(o.Parent))
					.ForEach(o => OccurrenceProvider.Delete(o));

				// Removing rows inside the wrapper disables the commands meanwhile and lets
				// OccurrencesOnCollectionChanged detach their selection handlers.
				UpdateOccurrenceCollection(() => deletedOccurrences.ForEach(o => internalOccurrences.Remove(o)));
				Occurrences.Where(o => o.HasChanges).ForEach(o => OccurrenceProvider.Save(o));
				// Clears the New and Deleted flags and both pending lists, so HasChanges only
				// counts rows that report their own changes.
				ResetOccurrenceStates();
				UpdateToolbarAndContextMenu();
			}
			finally
			{
				// Runs even when a provider call throws, but stops the change list only if this
				// call started it.
				if (changeListStarted)
					changeListService.Stop(ChangeListState.Instance);
			}
			return true;
		}

		private void DeselectUnsavedOccurrences()
		{
			foreach (var occurrence in addedOccurrences.Union(deletedOccurrences))
			{
				occurrence.IsSelected = false;
			}
		}

		private void ResetOccurrenceStates()
		{
			Occurrences.ForEach(o => { o.IsNew = o.IsDeleted = false; });
			deletedOccurrences.Clear();
			addedOccurrences.Clear();
		}

		private void AddOccurrencesForEquipmentList(IList<Article> articles)
		{
			// Before any row is built, the articles are reloaded with the attributes that the
			// current grid columns need, keyed by each column's StringId.
			articleReloader.ReloadArticlesWithAttributesRequiredByGivenOccurrenceAttributes(articles, ColumnDefinitions.ColumnCollection.Select(c => c.StringId));

			var newOccurrences = new List<IOccurrenceViewModel<TOccurrenceType>>();
			foreach (var article in articles)
			{
				// The factory must return a row with IsNew set. Otherwise this method throws, and
				// because the lists change only after the loop, none of the batch is added.
				var newOccurrence = rowFactory.NewEquipmentListOccurrence(room, RoomEquipmentType, article);
				if (!newOccurrence.IsNew)
					throw new InvalidOperationException("Should not be new");
				newOccurrences.Add(newOccurrence);
			}

			// The new rows are queued for saving, added to the grid, and then become the only
			// selected rows.
			addedOccurrences.AddRangeUnique(newOccurrences);

			UpdateOccurrenceCollection(() => internalOccurrences.AddRangeUnique(newOccurrences));
			SelectOccurrences(newOccurrences);

			UpdateToolbarAndContextMenu();
		}

		private void AddOccurrencesForFinishes(IList<Article> articles, EquipmentListCategory category)
		{
			articleReloader.ReloadArticlesWithAttributesRequiredByGivenOccurrenceAttributes(articles, ColumnDefinitions.ColumnCollection.Select(c => c.StringId));

			var newOccurrences = new List<IOccurrenceViewModel<TOccurrenceType>>();
			foreach (var article in articles)
			{
				// Same flow as AddOccurrencesForEquipmentList, except each row is built for the
				// category chosen in the add dialog.
				var newOccurrence = rowFactory.NewFinishesOccurrence(room, category, RoomEquipmentType, article);
				if (!newOccurrence.IsNew)
					throw new InvalidOperationException("Should not be new");
				newOccurrences.Add(newOccurrence);
			}

			addedOccurrences.AddRangeUnique(newOccurrences);

			UpdateOccurrenceCollection(() => internalOccurrences.AddRangeUnique(newOccurrences));
			SelectOccurrences(newOccurrences);

			UpdateToolbarAndContextMenu();
		}

		private void SelectOccurrences(IEnumerable<IOccurrenceViewModel> selectedOcccurrences)
		{
			// Clears the current selection and then selects the given rows. Through the row
			// handlers, the shared selection follows each change.
			foreach (var selectedOccurrence in GetSelectedOccurrences())
			{
				selectedOccurrence.IsSelected = false;
			}
			foreach (var selectedOccurrence in selectedOcccurrences)
			{
				selectedOccurrence.IsSelected = true;
			}
		}

		private void OnMediatorSelectionChanged(IList<TOccurrenceType> mediatorSelection)
		{
			// Brings the rows in line with the shared selection in two passes: first deselect rows
			// whose item is absent, then select rows whose item is present. ToList takes a
			// snapshot because setting IsSelected fires handlers.
			foreach (var so in GetSelectedOccurrences().Where(so => !mediatorSelection.Contains(so.Item)))
			{
				so.IsSelected = false;
			}

			foreach (var i in Occurrences.Where(i => mediatorSelection.Contains(i.Item) && !i.IsSelected).ToList())
			{
				i.IsSelected = true;
			}

			UpdateToolbarAndContextMenu();
		}

		private void UpdateToolbarAndContextMenu()
		{
			// Re-evaluates CanExecute for each toolbar button and for the whole context menu tree,
			// because most enable rules depend on the selection and the pending lists.
			toolbarMenuItems.ForEach(b => b.RaiseCanExecuteChanged());
			contextMenuItems?.RecursivelyRaiseCanExecuteOnCommands();
		}

		private void CreateToolbarAndContextMenu()
		{
			toolbarMenuItems = new ObservableCollection<IToolbarButtonViewModel>(MenuItemsProvider.MenuItems.Cast<IToolbarButtonViewModel>());
			contextMenuItems = new ObservableCollection<ContextMenuItemViewModel>(MenuItemsProvider.BuildContextMenu());
			Notify(() => ToolbarMenuItems);
			Notify(() => ContextMenuItems);
		}

		private RoomEquipmentType GetOrCreateDummyRoomEquipmentType(TRoomType roomToLoad, EquipmentListType equipmentListTypeToLoad)
		{
			// Only the exact type Room looks up the cache. Any other room type gets a new
			// RoomEquipmentType that carries just the list type, so it has no status or template
			// id, and IsStandard and IsDerivedOrFromStandardTemplate are both false.
			if (roomToLoad.GetType() == typeof(Room))
				return roomEquipmentTypes.GetForEquipmentListTypeAndRoom(equipmentListTypeToLoad.Id, roomToLoad.Id);
			return new RoomEquipmentType { EquipmentListType = equipmentListType };
		}

		private void ThrowIfInvalidEquipmentList(TRoomType roomToLoad, EquipmentListType equipmentListTypeToLoad)
		{
			// Only rooms of the exact type Room are checked against the cache. Other room types
			// pass without a check.
			if (roomToLoad.GetType() == typeof(Room) &&
			    !roomEquipmentTypes.DoesRoomHaveGivenEquipmentList(roomToLoad.Id, equipmentListTypeToLoad.Id))
				throw new InvalidOperationException("The equipment list cannot work unless an EquipmentListType is set");
		}

		private void OnShowSubArticlesChanged(ShowSubArticlesChangedEvent changedEvent)
		{
			Reload();
		}

		private MessageBoxResult PromptUserToSave(MessageBoxButton messageBoxButton)
		{
			// Both strings come from Language.GetLang resource keys, so the prompt follows the
			// current language.
			return messageBoxService.Show(Language.GetLang("LANG_SAVE_CHANGES_BEFORE_PROCEEDING"),
				Language.GetLang("LANG_ASK_TO_SAVE_CHANGES"), messageBoxButton, MessageBoxImage.Question);
		}

		private bool CanShowAddRemoveColumnsDialog()
		{
			// Without pending changes the dialog may open at once. Yes saves, No discards changes
			// by reloading without a second prompt, and Cancel blocks the dialog.
			if (!HasChanges())
				return true;

			var result = PromptUserToSave(MessageBoxButton.YesNoCancel);

			if (result == MessageBoxResult.Yes)
			{
				Save();
				return true;
			}

			if (result == MessageBoxResult.No)
			{
				Reload(ConfirmSaving.No);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Use to wrap actions which will update the Occurrences collection.
		/// </summary>
		private void UpdateOccurrenceCollection(Action updateOccurrenceCollectionAction)
		{
			try
			{
				// The flag is reset in finally, so an action that throws does not leave the
				// commands disabled.
				isOccurrenceListPopulating = true;
				updateOccurrenceCollectionAction();
			}
			finally
			{
				isOccurrenceListPopulating = false;
			}
		}

		#endregion

		/// <summary>
		/// Derived classes build the rows for Room and EquipmentListType. Load and Reload call this
		/// inside UpdateOccurrenceCollection, so the populating flag is set while it runs.
		/// </summary>
		protected abstract IEnumerable<IOccurrenceViewModel<TOccurrenceType>> CreateOccurrenceListForRoom();
	}
}
