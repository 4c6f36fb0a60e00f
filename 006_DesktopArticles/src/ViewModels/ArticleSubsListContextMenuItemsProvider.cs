/*
 * Builds the right-click menu for the sub-article list. The entries are an open command, shown
 * bold, and a properties command. The mediator, module, SQL executer and item builder given to the
 * constructor are passed straight into the commands it creates. A new provider and new commands
 * are made on each GetMenuItems call.
 */
using System.Collections.Generic;
using Desktop.Articles.Commands;
using Desktop.Common.ContextMenus;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Desktop.Articles.ViewModels
{
    public class ArticleSubsListContextMenuItemsProvider
    {
        private readonly Mediator scope;
        private readonly ISqlExecuter executer;
        private readonly Common.MainViews.IPerspectiveModule module;
        private readonly IDbItemBuilder<SubArticle> dbItemMapperBuilder;

        public ArticleSubsListContextMenuItemsProvider(Mediator scope, ISqlExecuter executer, Common.MainViews.IPerspectiveModule module, IDbItemBuilder<SubArticle> dbItemMapperBuilder)
        {
            this.scope = scope;
            this.executer = executer;
            this.module = module;
            this.dbItemMapperBuilder = dbItemMapperBuilder;
        }

        /// <summary>
        /// The selection is of articles, not sub-articles, because the caller passes the current
        /// Article selection from the scope.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Article> selection)
        {
            return new Common.ContextMenus.ContextMenuItemsProvider(selection, module)
                    .Add(new OpenArticleForSubArticleCommand(scope, module), vm => { vm.IsBold = true; })
                    .Add(new ShowSubArticlePropertiesCommand(scope, executer, dbItemMapperBuilder))
                    .GetMenuItems();
        }
    }
}
