/*
 * Shows the product list for whatever is selected elsewhere in the same Mediator scope: articles,
 * article levels, classification entries, firms or projects. Each selection handler either clears
 * the list and the product selection, or records the type it is showing and loads products through
 * a DbFilter. When focus moves without a selection change, PopulateListByType reloads only if the
 * focused type differs from the one shown. The perspective read at construction decides which
 * selection OnShown loads from and whether the create-product commands appear in the menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Desktop.Common;
using Desktop.Common.ContextMenus;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Data;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using SYVARO.Products.Commands;
using Article = Domain.Article;
using ClassificationEntry = Domain.ClassificationEntry;
using Firm = Domain.Firm;
using Product = Domain.Product;

namespace SYVARO.Products.ViewModels
{
	public class ProductListViewModel : ListViewModel<Product>
	{
		private readonly PerspectiveTypes perspectiveType;
		private readonly IUserPermission user;
		private readonly ISqlExecuter sqlExecuter;
		/// <summary>
		/// Type whose selection produced the current list; it is set only when a handler loads and
		/// is left unchanged when a selection is cleared.
		/// </summary>
		private Type currentlyDisplayedType;

		public ProductListViewModel(Mediator scope, Func<PerspectiveTypes> getCurrentPerspective,
			ParametricItemListConfiguration configuration, IUserPermission user, ISqlExecuter sqlExecuter) : base(scope, configuration)
		{
			this.sqlExecuter = sqlExecuter;
			this.user = user;
			SelectionEventHandler.Add<Article>(OnSelectedArticleChanged);
			SelectionEventHandler.Add<ArticleLevel>(OnArticleLevelChanged);
			SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntryChanged);
			SelectionEventHandler.Add<Firm>(OnFirmSelected);
			SelectionEventHandler.Add<Torvoza.Galtenix.Classes.ProjectBase>(OnProjectSelected);
			SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;

			// The perspective is read once here, so later perspective changes do not affect this
			// instance.
			perspectiveType = getCurrentPerspective();

			var sort = new SortDescriptionCollection();
			sort.Add(new SortDescription(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Product>().GetProperty(p => p.Number).StringId,
				ListSortDirection.Ascending));
			SortDescription = sort;
			Initialize();
		}

		public override IList<ContextMenuItemViewModel> ContextMenuItems
		{
			// The menu is built anew on each read from the currently selected products; the
			// article handler raises a change notification for this property so that bound menus
			// read it again.
			get
			{
				ContextMenuItemsProvider provider = new ContextMenuItemsProvider(Selection.SelectedItems);

				// Creating a product for an article or an occurrence is offered only in the
				// Articles and Levels perspectives; these items are added even when they cannot
				// run, and CanExecute(null) decides whether they are enabled.
				if (perspectiveType == PerspectiveTypes.Articles || perspectiveType == PerspectiveTypes.Levels)
				{
					var articleCommand = new CreateProductForArticleCommand(Scope);
					provider.AddAlways(articleCommand, vm =>
					{
						vm.Header = Language.GetLang("LANG_NEW_PRODUCT_FOR_ARTICLE");
						vm.IsEnabled = articleCommand.CanExecute(null);
					});

					var occurrenceCommand = new CreateProductForOccurrenceCommand(Scope, user);
					provider.AddAlways(occurrenceCommand, vm =>
					{
						vm.Header = Language.GetLang("LANG_NEW_PRODUCT_FOR_OCCURRENCE");
						vm.IsEnabled = occurrenceCommand.CanExecute(null);
					});
				}

				provider.Add(new DeleteProductCommand(Scope, user, sqlExecuter));

				return provider.GetMenuItems();
			}
		}

		public override string PaneName => Language.GetLang("LANG_PRODUCTS");

		protected override void OnShown()
		{
			// In the All perspective the list follows the firm selection, and in Articles and
			// Levels it follows the article selection; any other perspective loads nothing here.
			switch (perspectiveType)
			{
				case PerspectiveTypes.All:
					OnFirmSelected(Scope.For<Firm>().Selection.Get());
					break;
				case PerspectiveTypes.Articles:
				case PerspectiveTypes.Levels:
					OnSelectedArticleChanged(Scope.For<Article>().Selection.Get());
					break;
			}
		}

		protected override void OnUnsubscribeFromEvents()
		{
			// Removes the handlers that the constructor registered, including the focus-change
			// handler.
			SelectionEventHandler.RemoveAllHandlersFor<Article>();
			SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
			SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
			SelectionEventHandler.RemoveAllHandlersFor<Firm>();
			SelectionEventHandler.RemoveAllHandlersFor<Torvoza.Galtenix.Classes.ProjectBase>();
			SelectionEventHandler.FocusChangedWithNoSelectionChange -= PopulateListByType;
		}

		protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Product> columnBuilder)
		{
			columnBuilder.SetDefaultColumn(p => p.Number);
			columnBuilder.SetDefaultColumn(p => p.Name);
			columnBuilder.SetDefaultColumn(p => p.ModelNumber);
			columnBuilder.SetDefaultColumn(p => p.Price);
			columnBuilder.SetDefaultColumn(r => r.Supplier, s => s.Name);
			columnBuilder.SetDefaultColumn(r => r.Manufacturer, m => m.Name);
			columnBuilder.SetDefaultColumn(p => p.Comment);
		}

		/// <summary>
		/// For example, with articles shown, focusing the firm pane reloads from the current firm
		/// selection, and focusing the article pane again then reloads the articles. Because a
		/// cleared selection leaves currentlyDisplayedType unchanged, refocusing that same type
		/// after a clear does not reload.
		/// </summary>
		private void PopulateListByType(Type type)
		{
			if (currentlyDisplayedType == type) //do not reload items of the same type
				return;

			new SimpleTypeSwitch().
					Case<Article>(() => OnSelectedArticleChanged(Scope.For<Article>().Selection.Get())).
					Case<Torvoza.Galtenix.Classes.ProjectBase>(() => OnProjectSelected(Scope.For<Torvoza.Galtenix.Classes.ProjectBase>().Selection.Get())).
					Case<Firm>(() => OnFirmSelected(Scope.For<Firm>().Selection.Get())).
					Case<ClassificationEntry>(() => OnClassificationEntryChanged(Scope.For<ClassificationEntry>().Selection.Get())).
					Case<ArticleLevel>(() => OnArticleLevelChanged(Scope.For<ArticleLevel>().Selection.Get())).
					CaseDefault(() => { }).
					Switch(type);
		}

		private void OnSelectedArticleChanged(IList<Article> selection)
		{
			TitleController.UpdateTitleBasedOn(selection);
			// An empty selection clears the filter, the list and the product selection, and
			// refreshes the menu so the create commands evaluate CanExecute again.
			if (selection.Count == 0)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				Notify(() => ContextMenuItems);
				return;
			}
			currentlyDisplayedType = typeof(Article);
			// Unlike the other handlers, this one accepts several articles: with three selected,
			// the list holds the products of any of the three.
			DbFilter filter = DbFilter.For<Product>(f=> f.Where(p => p.Article).In(selection));
			Load(filter);
			Notify(() => ContextMenuItems);
		}

		private void OnProjectSelected(IList<Torvoza.Galtenix.Classes.ProjectBase> selection)
		{
			TitleController.UpdateTitleBasedOn(selection);
			if (selection.Count == 0)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}
			currentlyDisplayedType = typeof(Torvoza.Galtenix.Classes.ProjectBase);
			// Any non-empty project selection loads the same unfiltered list, because the TRUE
			// condition matches every product whichever projects are selected.
			Load(new DbFilter("TRUE"));
		}


		private void OnFirmSelected(IList<Firm> selection)
		{
			TitleController.UpdateTitleBasedOn(selection);
			// Exactly one firm is required; selecting two clears the list just as selecting none
			// does.
			if (selection.Count == 0 || selection.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}
			currentlyDisplayedType = typeof(Firm);
			var currentSelectedFirm = selection.First();
			// A product matches when the firm is its manufacturer or its supplier.
			DbFilter filter = DbFilter.For<Product>(f=> f.Where(p => p.Manufacturer).IsEqualTo(currentSelectedFirm).Or(p => p.Supplier).IsEqualTo(currentSelectedFirm));

			Load(filter);
		}

		private void OnClassificationEntryChanged(IList<ClassificationEntry> selection)
		{
			TitleController.UpdateTitleBasedOn(selection);
			if (selection.Count == 0 || selection.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}
			currentlyDisplayedType = typeof(ClassificationEntry);

			// The selected entry supplies its own products filter, so the ClassificationEntry
			// decides which products match.
			DbFilter filter = selection.First().ProductsFilter;
			Load(filter);
		}

		private void OnArticleLevelChanged(IList<ArticleLevel> selection)
		{
			TitleController.UpdateTitleBasedOn(selection);
			if (selection.Count == 0 || selection.Count > 1)
			{
				ClearContextFilter();
				ClearList();
				Scope.For<Product>().Selection.Clear();
				return;
			}
			currentlyDisplayedType = typeof(ArticleLevel);

			DbFilter filter = selection.First().ProductsFilter;
			Load(filter);
		}
	}
}
