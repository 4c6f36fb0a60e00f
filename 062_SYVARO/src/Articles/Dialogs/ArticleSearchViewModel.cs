/*
 * Builds the search side of the article selection dialog as tabs: first an optional suggestion
 * tab, added only when suggestion options are given, then a tree tab and a free search tab. Each
 * tab's selection and add-to-list events go through OnSelectionChanged and OnAddToList, which drop
 * null articles before firing SelectionChanged and AddToList again. It also resolves an
 * ArticleLevel search context. When the active tab's view model implements IHaveSearchContext,
 * that view model supplies the context. Otherwise the level remembered from the last selection or
 * tree node is used. Switching tabs clears that remembered level.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Desktop.Common.Dialogs.Search;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Search;
using SYVARO.Views.Search;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;

namespace SYVARO.Articles.Dialogs
{
	public class ArticleSearchViewModel : ViewModelBase, IHaveSearchContext<ArticleLevel>
	{
		public WeakEvent<IList<Article>> AddToList = new WeakEvent<IList<Article>>();
		public WeakEvent<IList<Article>> SelectionChanged = new WeakEvent<IList<Article>>();

		private readonly int? articleLevelId;
		private readonly bool multiSelection;
		private readonly NamedEntityParameters<Article> prepopulatedListChildOptions;

		private ObservableCollection<TabItem> tabs;
		private object currentContent;
		/// <summary>
		/// Fallback context, taken from the first non-null selected article's level or from the
		/// tree's selected level node, and cleared when CurrentContent changes.
		/// </summary>
		private ArticleLevel searchContextFromSelection;

		public ArticleSearchViewModel(
			TreeListSelectionDialogParameters<ArticleLevel, Article> options,
			bool multiSelection,
			NamedEntityParameters<Article> prepopulatedListChildOptions,
			int? articleLevelId
		)
		{
			this.prepopulatedListChildOptions = prepopulatedListChildOptions;
			this.articleLevelId = articleLevelId;
			this.multiSelection = multiSelection;

			if (ShouldIncludePrepopulatedList())
			{
				SetupPrepopulatedList();
			}

			this.Tree = new SearchTreeViewModel<ArticleLevel, Article>(new SearchTreeView(), options);
			// Tree picks are single articles, wrapped in one-item lists to share the list
			// handlers. A null pick gives a null context and fires an empty list.
			this.Tree.SelectedTEntityChanged += x => OnSelectionChanged(new List<Article>{x});
			// Picking a level node only records the fallback context and fires no selection event.
			this.Tree.SelectedTTreeChanged += articleLevel => { this.searchContextFromSelection = articleLevel; };
			this.Tree.AddToList += x => OnAddToList(new List<Article>{x});
			this.Tabs.Add(
				new TabItem
				{
					Content = this.Tree.View,
					Header = Language.GetLang("LANG_CHOOSE")
				}
			);

			this.List = new SearchListViewModel<Article>(
				new SearchListView(),
				options.Children,
				multiSelection
			);
			this.List.SelectionChanged += OnSelectionChanged;
			this.List.AddToList += OnAddToList;
			this.Tabs.Add(new TabItem {Content = this.List.View, Header = Language.GetLang("LANG_SEARCH")});
		}

		public ObservableCollection<TabItem> Tabs
		{
			// Created on first access, so SetupPrepopulatedList can add the suggestion tab before
			// the tree and search tabs and make it the first tab.
			get { return this.tabs ?? (this.tabs = new ObservableCollection<TabItem>()); }
		}

		public object CurrentContent
		{
			get { return this.currentContent; }
			set
			{
				this.currentContent = value;
				// Clears the level remembered from the previous tab's selection so it is not
				// reported as the context of the new tab.
				ResetSearchContext();
				Notify("CurrentContent");
			}
		}

		public ArticleSuggestionListViewModel ArticleSuggestionList { get; private set; }
		public SearchTreeViewModel<ArticleLevel, Article> Tree { get; private set; }
		public SearchListViewModel<Article> List { get; private set; }

		public ArticleLevel SearchContext
		{
			get { return this.FigureOutSearchContext(); }
		}

		private void ResetSearchContext()
		{
			this.searchContextFromSelection = null;
		}

		/// <summary>
		/// Unwraps CurrentContent as a TabItem, then its Content as a UserControl, then that
		/// control's DataContext as IHaveSearchContext; if any step fails, the fallback is
		/// returned. A view model that implements the interface wins even when its own context is
		/// null.
		/// </summary>
		private ArticleLevel FigureOutSearchContext()
		{
			var tabItem = CurrentContent as TabItem;

			if (tabItem == null)
			{
				return this.searchContextFromSelection;
			}

			var view = tabItem.Content as UserControl;

			if (view == null)
			{
				return this.searchContextFromSelection;
			}

			var viewModel = view.DataContext as IHaveSearchContext<ArticleLevel>;

			if (viewModel != null)
			{
				return viewModel.SearchContext;
			}

			return this.searchContextFromSelection;
		}

		private void OnAddToList(IList<Article> articles)
		{
			// Builds a new list without nulls, so [A, null] is forwarded as [A].
			this.AddToList.Fire(articles.Where(x => x != null).ToList());
		}

		private void OnSelectionChanged(IList<Article> entities)
		{
			// The context comes from the unfiltered list, so for [null, B, C] it is B's level.
			this.searchContextFromSelection = FindArticleLevelSearchContextFromItems(entities);
			this.SelectionChanged.Fire(entities.Where(x => x != null).ToList());
		}

		private ArticleLevel FindArticleLevelSearchContextFromItems(IList<Article> articles)
		{
			// Null or all-null input returns null instead of letting First throw.
			if (articles != null && articles.Any(a => a != null))
			{
				return articles.First(a => a != null).Level;
			}
			return null;
		}

		private bool ShouldIncludePrepopulatedList()
		{
			return this.prepopulatedListChildOptions != null;
		}

		private void SetupPrepopulatedList()
		{
			this.ArticleSuggestionList = new ArticleSuggestionListViewModel(
				this.prepopulatedListChildOptions.Parameters,
				this.multiSelection,
				this.articleLevelId
			);

			this.ArticleSuggestionList.SelectionChanged += OnSelectionChanged;
			this.ArticleSuggestionList.AddToList += OnAddToList;

			this.Tabs.Add(
				new TabItem
				{
					Content = this.ArticleSuggestionList.View,
					Header = this.prepopulatedListChildOptions.Name
				}
			);
		}
	}
}
