/*
 * Shows the product list and refills it whenever another pane's selection changes. The
 * perspective's module type is read once at construction, and it decides which context menu
 * entries appear and which selection seeds the first load. Each selection handler updates the
 * title, then either clears the list, its context filter and the product selection, or builds a
 * DbFilter and calls Load. LastRefreshedBy records which selection type last filled the list, and
 * PopulateListByType uses it to skip redundant reloads on focus changes. A separate filter
 * condition manager feeds ConditionFilter and forces a full reload.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.Dialogs.Product;
using Desktop.Common.FilterConditions;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Desktop.Common.Perspective;
using Desktop.Common.Products.Commands;
using Domain;
using Domain.Services;
using Domain.Services.Products;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Desktop.Common.Products
{
	public class ProductListViewModel : ListViewModel<Product>
	{
		private readonly IUserPermission user;
		/// <summary>
		/// Captured from module.ModuleType at construction and never reassigned, so later changes
		/// to the module's type do not affect menus or the initial load.
		/// </summary>
		private readonly ModuleType perspectiveType;
		private readonly IPerspectiveModule module;
		private readonly IProductListFilterConditionManager productListFilterConditionManager;
		private readonly ICommandFactory commandFactory;

		public ProductListViewModel(
			Mediator scope,
			ParametricItemListConfiguration configuration,
			IPerspectiveModule module,
			IProject project,
			IUserPermission user,
			IProductListFilterConditionManager productListFilterConditionManager,
			IDbItemBuilderFactory itemMapperBuilderFactory,
			IColumnBuilder<Product> columnBuilder,
			ITitleGenerationRules titleGenerationRules,
			ICommandFactory commandFactory,
			IListExporter listExporter)
			: base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<Product, ParametricItemListItemViewModel<Product>>(), listExporter)
		{
			this.module = module;
			this.user = user;
			this.productListFilterConditionManager = productListFilterConditionManager;
			this.commandFactory = commandFactory;

			perspectiveType = module.ModuleType;

			// The default sort is by product Number, ascending, keyed by the StringId the legacy
			// property mapper gives that property.
			SortDescription = new System.ComponentModel.SortDescriptionCollection
			{
				new System.ComponentModel.SortDescription(
					LegacyItemPropertyMapperFactory
							.Create<Product>()
							.GetProperty(x => x.Number)
							.StringId,
					System.ComponentModel.ListSortDirection.Ascending)
			};
		}

		public override IList<ContextMenuItemViewModel> ContextMenuItems
		{
			// The menu is rebuilt on every read, so the Notify(() => ContextMenuItems) calls in
			// the selection handlers pick up fresh enabled states.
			get
			{
				var provider = new ContextMenuItemsProvider(Selection.SelectedItems, module);
				provider.Add(commandFactory.Create<OpenProductCommand>());

				if (perspectiveType == ModuleType.Articles
					 || perspectiveType == ModuleType.Systems)
				{
					// Only the Articles and Systems perspectives get these two creation entries;
					// each entry's IsEnabled is taken from CanExecute(null) at the moment the menu
					// is built.
					var createProductForArticleCommand = commandFactory.Create<CreateProductForArticleCommand>();
					provider.AddAlways(createProductForArticleCommand, vm =>
					{
						vm.Header = Languages.Language.GetLang("LANG_NEW_PRODUCT_FOR_ARTICLE");
						vm.IsEnabled = createProductForArticleCommand.CanExecute(null);
					});

					var createProductForOccurrenceCommand = commandFactory.Create<CreateProductForOccurrenceCommand>();
					provider.AddAlways(createProductForOccurrenceCommand, vm =>
					{
						vm.Header = Languages.Language.GetLang("LANG_NEW_PRODUCT_FOR_OCCURRENCE");
						vm.IsEnabled = createProductForOccurrenceCommand.CanExecute(null);
					});
				}

				provider.Add(commandFactory.Create<DeleteProductCommand>());
				provider.Add(commandFactory.Create<CopyProductCommand>());

				return provider.GetMenuItems();
			}
		}

		public override string PaneName => Languages.Language.GetLang("LANG_PRODUCTS");

		protected override void OnInitialDataLoad()
		{
			base.OnInitialDataLoad();

			// The first load uses the current selection for the perspective: articles for Articles
			// and Systems, firms for Company; any other module type gets no context load here.
			switch (perspectiveType)
			{
				case ModuleType.Articles:
				case ModuleType.Systems:
					OnSelectedArticleChanged(Scope.For<Article>().Selection.Get());
					break;
				case ModuleType.Company:
					OnFirmSelected(Scope.For<Firm>().Selection.Get());
					break;
			}
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

			// Every selection type is routed to its own handler, and a focus change without a
			// selection change goes through PopulateListByType instead.
			SelectionEventHandler.Add<Article>(OnSelectedArticleChanged);
			SelectionEventHandler.Add<ArticleLevel>(OnArticleLevelChanged);
			SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntryChanged);
			SelectionEventHandler.Add<Firm>(OnFirmSelected);
			SelectionEventHandler.Add<ProjectEntity>(OnProjectSelected);
			SelectionEventHandler.Add<Occurrence>(OnOccurrenceSelected);
			// OnUnsubscribeFromEvents must detach each subscription made here, including this
			// focus handler and the filter-change event.
			SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
			productListFilterConditionManager.ProductFilterChanged += OnProductFilterChanged;
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();

			SelectionEventHandler.RemoveAllHandlersFor<Article>();
			SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
			SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
			SelectionEventHandler.RemoveAllHandlersFor<Firm>();
			SelectionEventHandler.RemoveAllHandlersFor<ProjectEntity>();
			SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
			SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);
			productListFilterConditionManager.ProductFilterChanged -= OnProductFilterChanged;
		}

		protected override void SetInitialDefaultColumns(IColumnBuilder<Product> columnBuilder)
		{
			columnBuilder.SetDefaultColumn(x => x.Number);
			columnBuilder.SetDefaultColumn(x => x.Name);
			columnBuilder.SetDefaultColumn(x => x.ModelNumber);

			// The price column is offered as a default only to users allowed to see prices.
			if (user.CanSeePrice)
			{
				columnBuilder.SetDefaultColumn(x => x.Price);
			}

			columnBuilder.SetDefaultColumn(x => x.Supplier, s => s.Name);
			columnBuilder.SetDefaultColumn(x => x.Manufacturer, m => m.Name);
			columnBuilder.SetDefaultColumn(x => x.Comment);
			// Each icon column maps a boolean flag to an icon key, and an empty string means no
			// icon is shown.
			columnBuilder.AddIconFor("has_docs",
				b => b ? "DocumentIcon" : string.Empty);
			columnBuilder.AddIconFor("has_images",
				b => b ? "ImageIcon" : string.Empty);
			columnBuilder.AddIconFor("has_comment",
				has_note => has_note ? "NoteIcon" : string.Empty);
		}

		private void PopulateListByType(System.Type type)
		{
			// When the list was last filled by the same type, a focus change has nothing new to
			// load.
			if (LastRefreshedBy == type)
			{
				return;
			}

			// Occurrence has no case here, so focusing the occurrence pane falls into the empty
			// default and leaves the list unchanged.
			new SimpleTypeSwitch()
			   .Case<Article>(() =>
				  OnSelectedArticleChanged(Scope.For<Article>().Selection.Get()))
			   .Case<ProjectEntity>(() =>
				  OnProjectSelected(Scope.For<ProjectEntity>().Selection.Get()))
			   .Case<Firm>(() =>
				  OnFirmSelected(Scope.For<Firm>().Selection.Get()))
			   .Case<ClassificationEntry>(() =>
				  OnClassificationEntryChanged(Scope.For<ClassificationEntry>().Selection.Get()))
			   .Case<ArticleLevel>(() =>
				  OnArticleLevelChanged(Scope.For<ArticleLevel>().Selection.Get()))
			   .CaseDefault(() =>
				  {
				  })
			   .Switch(type, nameof(PopulateListByType));
		}

		private void OnSelectedArticleChanged(IList<Article> selection)
		{
			TitleController.UpdateSelectionTitleBasedOn(selection);

			// An empty article selection clears the filter, the list and the product selection,
			// and it leaves LastRefreshedBy unchanged.
			if (selection.Count == 0)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				Notify(() => ContextMenuItems);
				return;
			}

			// LastRefreshedBy is only set once a real selection exists, so the next focus change
			// away and back can reload.
			LastRefreshedBy = typeof(Article);

			var filter = DbFilter.For<Product>(f => f
				.Where(p => p.Article).In(selection));

			Load(filter);
			Notify(() => ContextMenuItems);
		}

		private void OnProjectSelected(IList<ProjectEntity> selection)
		{
			TitleController.UpdateSelectionTitleBasedOn(selection);

			if (selection.Count == 0)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}

			// Reselecting projects while the list already came from a project does not reload it,
			// because Load(null) applies no project-specific filter.
			if (LastRefreshedBy == typeof(ProjectEntity))
			{
				return;
			}

			LastRefreshedBy = typeof(ProjectEntity);
			Load(null);
		}

		private void OnOccurrenceSelected(IList<Occurrence> selection)
		{
			TitleController.UpdateSelectionTitleBasedOn(selection);

			if (selection.Count == 0)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				Notify(() => ContextMenuItems);
				return;
			}

			LastRefreshedBy = typeof(Occurrence);

			// Occurrences without a ProductId are skipped and duplicate ids are removed. For
			// example, ids 5, 5 and null become a filter on Id in {5}.
			var product_id_list = selection
				.Where(o => o.ProductId.HasValue)
				.Select(o => o.ProductId.Value)
				.Distinct();

			var filter = DbFilter.For<Product>(f => f
				.Where(p => p.Id).In(product_id_list));

			// If the filter reports IsEmpty, the list is cleared instead of loaded.
			if (filter.IsEmpty)
			{
				ClearList();
			}
			else
			{
				Load(filter);
			}

			Notify(() => ContextMenuItems);
		}

		private void OnFirmSelected(IList<Firm> selection)
		{
			TitleController.UpdateSelectionTitleBasedOn(selection);

			// Filtering by firm needs exactly one firm, so selecting two firms clears the list
			// just like selecting none.
			if (selection.Count == 0 || selection.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}

			LastRefreshedBy = typeof(Firm);

			var firm = selection.First();

			// A product matches when the firm is either its manufacturer or its supplier.
			var filter = DbFilter.For<Product>(f => f
				.Where(p => p.Manufacturer).IsEqualTo(firm)
				.Or(p => p.Supplier).IsEqualTo(firm));

			Load(filter);
		}

		private void OnClassificationEntryChanged(IList<ClassificationEntry> selection)
		{
			TitleController.UpdateSelectionTitleBasedOn(selection);

			// As with firms, a classification filter is built only when exactly one entry is
			// selected.
			if (selection.Count == 0 || selection.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}

			LastRefreshedBy = typeof(ClassificationEntry);

			var filter = ClassificationEntryFilters
				.GetProductsFilter(selection.First());

			Load(filter);
		}

		private void OnArticleLevelChanged(IList<ArticleLevel> selection)
		{
			TitleController.UpdateSelectionTitleBasedOn(selection);

			// Unlike firms and classification entries, several article levels may be selected at
			// once, and the whole selection goes into one filter.
			if (selection.Count == 0)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}

			LastRefreshedBy = typeof(ArticleLevel);

			var filter = ProductFilters
				.GetProductsInArticleLevelFilter(selection);

			Load(filter);
		}

		private void OnProductFilterChanged(DbFilter filter)
		{
			// This condition filter is stored apart from the selection-driven context filter, and
			// ReloadAll refreshes the list with it.
			ConditionFilter = filter;
			ReloadAll();
		}
	}
}
