/*
 * Builds the context menu for the article-level tree from the first selected article level and the
 * current user's permissions. There are up to three entries, always in the same order: create,
 * delete, then renumber. Each entry is added only when its condition holds, so the list can be
 * empty. Create and delete commands are built fresh on every call and get the injected
 * collaborators. The renumber command is one injected instance reused across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Articles.Commands;
using Desktop.Articles.Commands.DynamicTitled;
using Desktop.Articles.PropertyPane;
using Desktop.Common.LazyTreeViews;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Mediator = Frontend.Infrastructure.Notification.Mediator;

namespace Desktop.Articles.ViewModels
{
    public class ArticleLevelTreeViewModelContextMenuItemsProvider : IArticleLevelTreeViewModelContextMenuItemsProvider
    {
        private readonly IUserPermission currentUser;
        private readonly ArticleGroupNameLocator groupGroupNameLocator;
        private readonly ISqlExecuter executer;
        private readonly IItemCache itemCache;
        private readonly Mediator scope;
        private readonly IDbItemMapper<ArticleLevel> dbItemMapper;
        private readonly RenumberArticlesCommand renumberArticlesCommand;
        /// <summary>
        /// Passed on to the create command without being resolved, so the persister is only created
        /// if that command uses it.
        /// </summary>
        private readonly Lazy<IDbItemPersister<ArticleLevel>> articleLevelPersister;
        private readonly Lazy<ArticleLevelDisplayablePropertiesProvider> articleLevelDisplayablePropertiesProvider;

        public ArticleLevelTreeViewModelContextMenuItemsProvider(Mediator scope, IUserPermission currentUser,
            ArticleGroupNameLocator groupGroupNameLocator, ISqlExecuter executer, IItemCache itemCache,
            IDbItemMapper<ArticleLevel> dbItemMapper,RenumberArticlesCommand renumberArticlesCommand,
            Lazy<IDbItemPersister<ArticleLevel>> articleLevelPersister,
            Lazy<ArticleLevelDisplayablePropertiesProvider> articleLevelDisplayablePropertiesProvider)
		{
            this.scope = scope;
			this.currentUser = currentUser;
			this.groupGroupNameLocator = groupGroupNameLocator;
            this.executer = executer;
            this.itemCache = itemCache;
			this.dbItemMapper = dbItemMapper;
            this.renumberArticlesCommand = renumberArticlesCommand;
            this.articleLevelPersister = articleLevelPersister;
            this.articleLevelDisplayablePropertiesProvider = articleLevelDisplayablePropertiesProvider;
		}

		/// <summary>
		/// Only the first selected level is used. With no selection it is null, and the delete
		/// entry is skipped.
		/// </summary>
		public IEnumerable<MenuItem> GetContextMenuItems()
		{
            var menuItems = new List<MenuItem>();
			var selectedArticleLevel = scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

			// The create entry depends only on whether a group name is found for a child of the
			// selection. This check is made even when nothing is selected, so creation is not tied
			// to a selection.
			if (groupGroupNameLocator.FindArticleGroupNameForChildLevel(selectedArticleLevel) != null)
            {
                // A new command is built on each menu request, so its title can reflect the
                // current selection.
                var createArticleLevelCommand = new CreateArticleLevelCommandWithDynamicTitle(
                    scope, currentUser, groupGroupNameLocator, executer, itemCache, 
                    articleLevelPersister, 
                    articleLevelDisplayablePropertiesProvider);

                menuItems.Add(new MenuItem
                {
                    Command = createArticleLevelCommand,
                    Header = createArticleLevelCommand.Title,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                });
			}

            if (selectedArticleLevel != null)
            {
                var deleteArticleLevelCommand = new DeleteArticleLevelWithDynamicTitle(
                    scope, currentUser, groupGroupNameLocator, dbItemMapper, executer);

                menuItems.Add(new MenuItem
                {
                    Command = deleteArticleLevelCommand,
                    Header = deleteArticleLevelCommand.Title,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                });
            }

		    // Renumbering is offered only to admins and does not depend on the selection.
		    if (currentUser.IsAdmin)
		    {
		        menuItems.Add(new MenuItem
		        {
                    Command = renumberArticlesCommand,
                    Header = renumberArticlesCommand.Title,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
		        });
		    }

		    return menuItems;
		}
	}
}
