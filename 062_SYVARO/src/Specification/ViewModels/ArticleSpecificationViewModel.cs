/*
 * Backs the specification pane for a set of articles. Load builds one ArticleFieldDataManager and
 * one library Article item per article, plus a view filter, for the pane to bind to. Save runs the
 * scope's article Edit command, whose callback saves each article through the FieldDataBinder
 * manager matching its ID. The constructor copies the incoming list into an ObservableCollection,
 * so clearing it in LoadArticles or AskToSave leaves the caller's list alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.DynGui;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Managers;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Vo.Library;
using Article = Domain.Article;

namespace SYVARO.Specification.ViewModels
{
	public class ArticleSpecificationViewModel : SpecificationViewModel
	{
		private readonly IList<Article> articles;
		private readonly Mediator scope;
		private readonly IMessageBoxService messageBoxService;

		public ArticleSpecificationViewModel(Mediator scope, IList<Article> articles, IMessageBoxService messageBoxService)
		{
			this.scope = scope;
			this.articles = new ObservableCollection<Article>(articles);
			this.messageBoxService = messageBoxService;
		}

	    /// <summary>
	    /// True when there are no articles or when any article's UserPermission ranks above
	    /// AccessMode.Read.
	    /// </summary>
	    public override bool IsReadOnly => articles.Empty() || articles.Any(a => a.UserPermission > AccessMode.Read);

	    /// <summary>
	    /// Two or fewer articles show number and name, and more show numbers only; for example,
	    /// three give "A1, A2, A3". The joined text then goes through Truncate(40, "...").
	    /// </summary>
	    public override string Label => articles.Empty() ? Language.GetLang("LANG_NO_SELECTION") : string.Join(", ", articles.Count <= 2 ? articles.Select(a => a.NumberAndName) : articles.Select(a => a.Number)).Truncate(40, "...");

        /// <summary>
        /// It prompts only when edits exist, with No as the default, and saves on Yes; it then
        /// clears the articles. With no edits the list is kept.
        /// </summary>
        public override void AskToSave()
		{
			if (!HasUnsavedChanges())
				return;

			if (MessageBox.Show(Language.GetLang("LANG_DATA_CHANGED_DESC"),
				Language.GetLang("LANG_SPESIFICATION") + ":  " + Language.GetLang("LANG_DATA_CHANGED_CAPTION"),
				MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
				Save();
			articles.Clear();
		}

        public bool HasUnsavedChanges()
        {
            return articles.Any() && FieldDataBinder != null && FieldDataBinder.HasAnyFieldDataChanged();
        }

		public override void Save()
		{
			// The callback's bool is the per-article result, and an error box appears only when
			// DoSaveArticle supplied a message.
			scope.For<Article>().Edit.Execute(articles, article =>
			{
				string errorMessage;
				var result = DoSaveArticle(article, out errorMessage);
				if (!result && errorMessage != null)
					messageBoxService.Show(errorMessage, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
				return result;
			});
		}

		public override void Load()
		{
			// Both lists follow article order, but DoSaveArticle later finds managers by item ID
			// rather than by index.
			FieldDataManagers = articles.Select(a => new ArticleFieldDataManager(Project)).Cast<FieldDataManager>().ToList();
			ViewFilter = GetViewFilter(articles);
			VOItems = articles.Select(a => new Torvoza.Galtenix.Classes.Article(a.Id, Project, (SQLQuery)null, true)).Cast<DBItem>().ToList();
		}

        public void LoadArticles(IEnumerable<Article> newArticles)
        {
            // Replaces the contents via AddRangeUnique, rebuilds through Load, and raises change
            // notifications so the bindings pick up the new lists.
            articles.Clear();
            articles.AddRangeUnique(newArticles);
            Load();
            Notify(() => FieldDataManagers);
            Notify(() => ViewFilter);
            Notify(() => VOItems);
        }

        private bool DoSaveArticle(Article article, out string errorMessage)
		{
			// Each of the three failure paths returns false with the same localized message, so
			// Save shows a box for every failed article.
			if (article == null || FieldDataBinder == null || FieldDataBinder.Managers == null)
			{
				errorMessage = Language.GetLang("LANG_SAVING_DYN_GUI_FAILED");
				return false;
			}

			var fdm = FieldDataBinder.Managers.FirstOrDefault(manager => manager.Item != null && manager.Item.ID == article.Id);
			if (fdm == null)
			{
				errorMessage = Language.GetLang("LANG_SAVING_DYN_GUI_FAILED");
				return false;
			}

			if (!FieldDataBinder.SaveItem(fdm))
			{
				errorMessage = Language.GetLang("LANG_SAVING_DYN_GUI_FAILED");
				return false;
			}

			errorMessage = null;
			return true;
		}

		private IArticleViewFilter GetViewFilter(IList<Article> articlelist)
		{
			if (articlelist.Empty())
				return null;
			var view = FilterManager.GetViewFilter(articlelist);
            
			if (view != null && FlagNumbers != null && FlagNumbers.Any())
                view.FilteredFlagNumbers = FlagNumbers;
			return view;
		}
	}
}
