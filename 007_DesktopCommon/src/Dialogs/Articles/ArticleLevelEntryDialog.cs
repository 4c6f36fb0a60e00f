/*
 * View model for a modal dialog that picks exactly one article level from a tree. Selection
 * changes in the tree replace the stored selection and re-notify CanOK. OK is allowed only when
 * one level is selected and that level has no child levels. The view's Ok event closes the dialog
 * and then hands the first selected level to the callback; Cancel only closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Articles;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Dialogs.Articles
{
	public class ArticleLevelEntryDialog : ViewModelBase<SelectArticleLevelEntryView>
	{
		private readonly Action<ArticleLevel> callback;
		private readonly IDbItemBuilder<ArticleLevel> builder;
		private readonly IItemPropertyMapperFactory propertyMapperFactory;
		private IList<ArticleLevel> selection = new List<ArticleLevel>();
		private ArticleLevelTreeWidgetViewModel treeView;

		public ArticleLevelEntryDialog(Action<ArticleLevel> callback, IDbItemBuilder<ArticleLevel> builder, IItemPropertyMapperFactory propertyMapperFactory, string titleOverride = null) : base(new SelectArticleLevelEntryView())
		{
			View.Ok += OnOK;
			View.Cancel += OnCancel;
			this.callback = callback;
			this.builder = builder;
			this.propertyMapperFactory = propertyMapperFactory;
			// A null or empty override falls back to the default title.
			Title = string.IsNullOrEmpty(titleOverride) ? Languages.Language.GetLang("LANG_CHOOSE_ARTICLE_LEVEL") : titleOverride;
		}
		
		public string Title { get; }

		public TreeViewWidgetViewModel TreeView
		{
			get
			{
				// The tree is created and subscribed once, but its items reload on every read of
				// this property.
				if (treeView == null)
				{
					treeView = new ArticleLevelTreeWidgetViewModel(builder, propertyMapperFactory, true);
					treeView.SelectionChanged += OnSelectionChanged;
				}
				treeView.ReloadItems();
				return treeView;
			}
		}

		public bool CanOK
		{
			get
			{
				var childCountAttribute = new ArticleLevelMapper().GetChildArticleLevelCount();
				// Example: one selected level with child count 0 gives true, while two selected
				// levels or one with 3 children give false. The attribute value must be a boxed
				// int.
				return selection.Count == 1 && (int)selection.First().GetValue(childCountAttribute) == 0;
			}
		}

		private void OnSelectionChanged(IEnumerable<object> selectedItems)
		{
			// Selected items that are not ArticleLevel are dropped.
			selection = selectedItems.OfType<ArticleLevel>().ToList();
			Notify(() => CanOK);
		}

		private void OnOK()
		{
			// The dialog closes before the callback runs, so the callback works without the dialog
			// open.
			Close();
			callback(selection.First());
		}

		private void OnCancel()
		{
			Close();
		}
	}
}
