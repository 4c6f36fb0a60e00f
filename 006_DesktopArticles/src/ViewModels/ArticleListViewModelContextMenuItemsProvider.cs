/*
 * Builds the right-click menu for a selection of articles. A ContextMenuItemsProvider is given the
 * selection and the perspective module, and each Add call feeds it a command made by the command
 * factory. GetMenuItems ends the chain and returns the menu entries. The create-article command
 * goes through AddAlways, not Add. A nested submenu holds show/hide entries for the property,
 * specification, occurrence, sub-article, document and picture panes, each bound to the mediator
 * scope held here.
 */
using System.Collections.Generic;
using Desktop.Articles.Commands;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.Occurrences.Commands;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Articles.ViewModels
{
    public class ArticleListViewModelContextMenuItemsProvider
    {
        /// <summary>
        /// Mediator used only by the show/hide pane entries, which need it to reach the panes for
        /// Article.
        /// </summary>
        private readonly Mediator scope;
        private readonly Common.MainViews.IPerspectiveModule module;
        private readonly ICommandFactory cmdFactory;

        public ArticleListViewModelContextMenuItemsProvider(Mediator scope, Common.MainViews.IPerspectiveModule module, ICommandFactory cmdFactory)
        {
            this.scope = scope;
            this.module = module;
            this.cmdFactory = cmdFactory;
        }

        /// <summary>
        /// Builds a new provider on every call, so the entries reflect the selection passed in at
        /// that moment.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Article> selection)
        {
            return new Common.ContextMenus.ContextMenuItemsProvider(selection, module)
                    .Add(cmdFactory.Create<OpenArticleCommand>(), vm =>
                        {
                            // This callback runs on the item view model for the open command only,
                            // making it the bold default entry.
                            vm.IsBold = true;
                        })
                    .AddAlways(cmdFactory.Create<CreateArticleCommand>())
                    .Add(cmdFactory.Create<CopyArticleCommand>())
                    .Add(cmdFactory.Create<CreateSubCommand>())
                    .Add(cmdFactory.Create<CreateChildArticleCommand>())
                    .Add(cmdFactory.Create<CreateRoomOccurrenceOfItemCommand>())
                    .Add(cmdFactory.Create<CreateOccurrenceCommand>())
                    .Add(cmdFactory.Create<Common.Dialogs.Product.CreateProductForArticleCommand>())
                    .AddSeparator()
                    .Add(cmdFactory.Create<DeleteArticleCommand>())
                    .AddSeparator()
                    .AddSubMenu(Language.GetLang("LANG_SHOW_OR_HIDE"), subs =>
                        subs
                        .AddShowHidePaneEntry<Common.Property.PropertyPanelViewModel, Article>(Language.GetLang("LANG_PROPERTIES"), scope)
                        .AddShowHidePaneEntry<Common.Specification.ViewModels.SpecificationPaneViewModel, Article>(Language.GetLang("LANG_SPESIFICATION"), scope)
                        .AddShowHidePaneEntry<Common.Occurrences.OccurrenceListViewModel, Article>(Language.GetLang("LANG_OCCURRENCES"), scope)
                        .AddShowHidePaneEntry<ArticleSubsListViewModel, Article>(Language.GetLang("LANG_SUB_ARTICLES"), scope)
                        .AddShowHidePaneEntry<Common.Files.FilePanelViewModel, Article>(Language.GetLang("LANG_DOCUMENTS"), scope)
                        .AddShowHidePaneEntry<Common.Images.ViewModels.ImagePaneViewModel, Article>(Language.GetLang("LANG_PICTURES"), scope))
                    .GetMenuItems();
        }
    }
}
