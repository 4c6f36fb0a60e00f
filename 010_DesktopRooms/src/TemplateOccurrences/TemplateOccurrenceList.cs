/*
 * Shows the occurrences that belong to the selected room templates in a grid list. It reloads when
 * the room template selection, the focus, the show-sub-articles setting or a global refresh event
 * changes. The handlers wired up in OnSubscribeToEvents run through PopulateListByType or
 * OnRoomTemplateSelectionChanged and end in ShowOccurrencesForRoomTemplates, which turns the
 * selection into a DbFilter passed to Load. The field currentlyDisplayedType records the focused
 * type the list last loaded for, so repeated focus notifications for that type are skipped unless
 * a reload is forced. Rows come from the factory, which links sub-occurrences to parent rows, and
 * are sorted on the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.Resources.WPF;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Desktop.Rooms.TemplateOccurrences
{
	public class TemplateOccurrenceList : ListViewModel<TemplateOccurrence, TemplateOccurrenceViewModel>
	{
		public override string PaneName { get; } = Language.GetLang("LANG_EQUIPMENT_IN_STANDARD_ROOM");

		private readonly ContextMenuItemsProvider contextMenuItems;
		private readonly TemplateOccurrenceViewModelFactory factory;
		private readonly IShowSubArticlesStatus showSubArticlesStatus;
		private readonly IMessenger messenger;
		private ICustomSorterProvider customSortProvider;
		private Type currentlyDisplayedType;

		public TemplateOccurrenceList(
			Mediator scope, IProject project,
			ContextMenuItemsProvider contextMenuItems,
			TemplateOccurrenceViewModelFactory factory,
			IPerspectiveModule perspectiveModule,
			ParametricItemListConfiguration configuration,
			IShowSubArticlesStatus showSubArticlesStatus, IDbItemBuilderFactory itemMapperBuilderFactory,
			IColumnBuilder<TemplateOccurrence> columnBuilder,
			ITitleGenerationRules titleGenerationRules,
			IMessenger messenger, IListExporter listExporter)
			: base(scope, configuration, project, perspectiveModule, itemMapperBuilderFactory, columnBuilder, titleGenerationRules,
				factory, listExporter)
		{
			// A very large page size so that, in practice, all occurrences of the selected
			// templates arrive together; the factory can only link a sub-occurrence to a parent
			// that is in the same batch of items it is given.
			SetPageSize(5000000);
			CurrentPerspective = perspectiveModule.ModuleType;
			this.contextMenuItems = contextMenuItems;
			this.factory = factory;
			this.showSubArticlesStatus = showSubArticlesStatus;
			this.messenger = messenger;
		}

		public override bool ClientSideSorting { get; } = true;

		/// <summary>
		/// The sorter provider is created on first read and then reused.
		/// </summary>
		public override ICustomSorterProvider SortingProvider => customSortProvider ?? (customSortProvider = new TemplateOccurrenceSorterProvider());

		/// <summary>
		/// The default sort column is the one with this StringId; the result is null if the current
		/// column set lacks it.
		/// </summary>
		public override IGridListViewColumnDefinition CurrentSortColumn => ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == "article_id_article_func_no");

		/// <summary>
		/// The menu is rebuilt from the current selection on every read.
		/// </summary>
		public override IList<ContextMenuItemViewModel> ContextMenuItems => contextMenuItems.GetMenuItems(Selection.SelectedItems).ToList();

		/// <summary>
		/// Left empty, so a change in visibility triggers no reload.
		/// </summary>
		public override void OnIsVisibleChanged()
		{
		}

		/// <summary>
		/// Rather than patching rows in place, the list reloads from the current room template
		/// selection.
		/// </summary>
		public override void OnAdded(IList<TemplateOccurrence> addedItems)
		{
			OnRoomTemplateSelectionChanged(Scope.For<RoomTemplate>().Selection.Get());
		}

		protected override void OnDeleted(IList<TemplateOccurrence> deletedItems)
		{
			OnRoomTemplateSelectionChanged(Scope.For<RoomTemplate>().Selection.Get());
		}

		protected override DbFilter CreateListFilter()
		{
			DbFilter filter = base.CreateListFilter();

			// When sub-articles are shown, the base filter is used unchanged; otherwise it is
			// ANDed with a filter that excludes them.
			if (showSubArticlesStatus.ShowSubArticles)
			{
				return filter;
			}

			return filter.And(TemplateOccurrenceFilters.GetNoSubArticlesFilter());
		}

		protected override void SetInitialDefaultColumns(IColumnBuilder<TemplateOccurrence> columnBuilder)
		{
			// TryFindResource yields null when the key is absent, and the cast then passes a null
			// template to the column.
			DataTemplate articleNumberTemplate = (DataTemplate)GaltenixClient.Current.TryFindResource("ArticleNumberColumnTemplate");

			columnBuilder.SetDefaultColumn(x => x.Article, x => x.Number, 150, articleNumberTemplate);
			columnBuilder.SetDefaultColumn(x => x.Article.Name, 150);
			columnBuilder.SetDefaultColumn(x => x.EquipmentListType.Name, 120);
			columnBuilder.SetDefaultColumn(x => x.Quantity, 20);
			columnBuilder.SetDefaultColumn(x => x.Priority.Priority, 20);
			columnBuilder.SetDefaultColumn(x => x.Article.Responsibility.Code, 50);
			columnBuilder.SetDefaultColumn(x => x.Article.BudgetGroup.Code, 50);
			columnBuilder.SetDefaultColumn(x => x.Article.Ase, 50);
			columnBuilder.SetDefaultColumn(x => x.Comment);
		}

		protected override void OnInitialDataLoad()
		{
			base.OnInitialDataLoad();
			// Loads the list for whatever type has focus at start; with force false the call does
			// nothing if that type is already displayed.
			PopulateListByType(Scope.Focus.GetFocusedEntityType(), false);
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();
			SelectionEventHandler.Add<RoomTemplate>(OnRoomTemplateSelectionChanged);
			SelectionEventHandler.FocusChangedWithNoSelectionChange += OnFocusChangedWithNoSelectionChange;
			Scope.For<TemplateOccurrence>().Edit.After += AfterTemplateOccurrencesEdited;
			messenger.SubscribeTo<ShowSubArticlesChangedEvent>(OnShowSubArticlesChanged);
			// A global refresh forces a reload for the last displayed type, even when the focus
			// has not changed.
			Messenger.GlobalMessenger.SubscribeTo<RefreshOccurrencesEvent>(a => PopulateListByType(currentlyDisplayedType, true));
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();
			SelectionEventHandler.RemoveAllHandlersFor<RoomTemplate>();
			SelectionEventHandler.RemoveAllHandlersFor<TemplateOccurrence>();
			// Removal is passed the same method that was added.
			SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnFocusChangedWithNoSelectionChange);
			Scope.For<TemplateOccurrence>().Edit.After -= AfterTemplateOccurrencesEdited;
			messenger.UnsubscribeFrom<ShowSubArticlesChangedEvent>(this);
			Messenger.GlobalMessenger.UnsubscribeFrom<RefreshOccurrencesEvent>(this);
		}

		private void OnFocusChangedWithNoSelectionChange(Type type)
		{
			PopulateListByType(type, false);
		}

		protected override IEnumerable<TemplateOccurrenceViewModel> CreateViewModels(IEnumerable<TemplateOccurrence> items)
		{
			return factory.CreateViewModels(items);
		}

		private static DbFilter GetOccurrencesInRoomTemplatesDbFilter(IEnumerable<RoomTemplate> selectedRoomTemplates)
		{
			return DbFilter.For<TemplateOccurrence>(
				f => f.Where(o => o.RoomTemplate).In(selectedRoomTemplates)
			);
		}

		private void PopulateListByType(Type type, bool force)
		{
			// Skips a reload for the same type unless it is forced; this also covers null meeting
			// null before anything has been displayed.
			if ((currentlyDisplayedType == type) && !force)
			{
				return;
			}

			// Only a RoomTemplate focus reloads the list; any other type leaves the current rows
			// as they are.
			new SimpleTypeSwitch()
				.Case<RoomTemplate>(() => OnRoomTemplateSelectionChanged(Scope.For<RoomTemplate>().Selection.Get()))
				.CaseDefault(() => { })
				.Switch(type);
		}

		private void OnRoomTemplateSelectionChanged(IList<RoomTemplate> selection)
		{
			ShowOccurrencesForRoomTemplates(selection);
		}

		private void AfterTemplateOccurrencesEdited(IList<TemplateOccurrence> occurrences)
		{
			foreach (TemplateOccurrence occurrence in occurrences)
			{
				// Linear search per edited occurrence; edited items not shown in the list are
				// skipped, and shown rows refresh in place without a reload.
				var viewModel = Items.FirstOrDefault(x => x.Item.Equals(occurrence));
				viewModel?.Refresh(viewModel.Item);
			}
		}

		private void ShowOccurrencesForRoomTemplates(IList<RoomTemplate> selectedRoomTemplates)
		{
			// The title is updated before the empty check, so it also reflects an empty or null
			// selection.
			TitleController.UpdateSelectionTitleBasedOn(selectedRoomTemplates);

			// For a null or empty selection the context filter and the rows are cleared, and
			// currentlyDisplayedType keeps its previous value.
			if (selectedRoomTemplates.IsNullOrEmpty())
			{
				ClearContextFilter();
				ClearList();
				return;
			}

			currentlyDisplayedType = typeof(RoomTemplate);

			Load(GetOccurrencesInRoomTemplatesDbFilter(selectedRoomTemplates));
		}

		private void OnShowSubArticlesChanged(ShowSubArticlesChangedEvent changedEvent)
		{
			// A full reload is needed because CreateListFilter reads the show-sub-articles flag
			// when it builds the filter.
			ReloadAll();
		}
	}
}
