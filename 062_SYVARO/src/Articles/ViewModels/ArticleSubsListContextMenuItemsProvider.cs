/*
 * Builds the two-entry context menu for the sub-article list: an open command shown in bold, and a
 * command showing the sub-article's properties, which gets a SqlExecuter created on each call
 * rather than one injected through the constructor.
 */
using Desktop.Common.ContextMenus;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using SYVARO.Articles.Commands;

namespace SYVARO.Articles.ViewModels
{
    public class ArticleSubsListContextMenuItemsProvider
    {
        private readonly Mediator scope;

        public ArticleSubsListContextMenuItemsProvider(Mediator scope)
        {
            this.scope = scope;
        }

        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Article> selection)
        {
            return new ContextMenuItemsProvider(selection)
                .Add(new OpenArticleForSubArticleCommand(this.scope), vm => vm.IsBold = true)
                .Add(new ShowSubArticlePropertiesCommand(this.scope, new SqlExecuter()))
                .GetMenuItems();
        }
    }
}
