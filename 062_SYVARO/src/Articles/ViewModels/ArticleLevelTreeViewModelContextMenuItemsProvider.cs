/*
 * Builds the context menu for the article level tree from the first selected level in the scope. A
 * create item is offered only when the ArticleGroupNameLocator finds a group name for a child of
 * that level, and a delete item only when a level is selected; both commands have dynamic titles
 * that become the menu headers.
 */
namespace SYVARO.Articles.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Desktop.Common.Notification;

    using Domain;
    using Domain.Services;

    using Frontend.Controls.WPF.TreeView;

    using SYVARO.Articles.Commands.DynamicTitled;

    public class ArticleLevelTreeViewModelContextMenuItemsProvider : IContextMenuItemsProvider
    {
        private readonly IUserPermission currentUser;

        private readonly ArticleGroupNameLocator groupGroupNameLocator;

        private readonly Mediator scope;

        public ArticleLevelTreeViewModelContextMenuItemsProvider(Mediator scope, IUserPermission currentUser, ArticleGroupNameLocator groupGroupNameLocator)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.groupGroupNameLocator = groupGroupNameLocator;
        }

        public IEnumerable<MenuItem> GetContextMenuItems()
        {
            var result = new List<MenuItem>();
            // Only the first selected level counts; with no selection this is null and is still
            // passed to the locator, so whether create appears then depends on the locator.
            var selection = scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

            if (this.groupGroupNameLocator.FindArticleGroupNameForChildLevel(selection) != null)
            {
                var createCommand = new CreateArticleLevelCommandWithDynamicTitle(scope, this.groupGroupNameLocator);
                result.Add(new MenuItem { Command = createCommand, Header = createCommand.Title });
            }

            if (selection != null)
            {
                var deleteCommand = new DeleteArticleLevelWithDynamicTitle(scope, this.currentUser, this.groupGroupNameLocator);
                result.Add(new MenuItem { Command = deleteCommand, Header = deleteCommand.Title });
            }

            return result;
        }
    }
}
