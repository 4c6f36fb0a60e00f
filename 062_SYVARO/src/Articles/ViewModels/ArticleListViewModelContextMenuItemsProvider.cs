/*
 * Assembles the context menu for a selection of articles in the article list through a fluent
 * ContextMenuItemsProvider built over that selection. The menu holds commands for opening,
 * creating, copying, creating subs and children, room occurrences, components and products, then a
 * delete command, then a submenu of show or hide toggles for panes bound to Article. The scope,
 * project and SQL executer from the constructor are passed on to the commands that need them.
 */
using Desktop.Common.ContextMenus;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Domain.Services;
using Domain.Services.Component;
using Frontend.Controls.WPF.ContextMenu;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using SYVARO.Articles.Commands;
using SYVARO.Components.Commands;
using SYVARO.Files.ViewModels;
using SYVARO.Occurrences.Commands;
using SYVARO.Products.Commands;
using SYVARO.Specification.ViewModels;
using Language = Torvoza.Galtenix.Language.Language;
using IProject = Domain.IProject;
using Article = Domain.Article;

namespace SYVARO.Articles.ViewModels
{
    public class ArticleListViewModelContextMenuItemsProvider
    {
        private readonly Mediator scope;

        private readonly IProject project;
        private readonly ISqlExecuter executer;

        public ArticleListViewModelContextMenuItemsProvider(Mediator scope, IProject project, ISqlExecuter executer)
        {
            this.scope = scope;
            this.project = project;
            this.executer = executer;
        }

        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Article> selection)
        {
            // A new ComponentFactory is built on every call, wrapping a PrimarySystemService over
            // the occurrence property mapper, the executer and the project; only
            // CreateComponentCommand uses it.
            var componentFactory = new ComponentFactory(new PrimarySystemService(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>(), this.executer, this.project));

            // Open is the only entry styled bold. Create is the only command added with AddAlways
            // instead of Add, and it takes the current user from ProjectBase.CurrentInstance
            // rather than from the constructor. The two separators split the menu into the create
            // commands, delete, and the pane toggles.
            return new ContextMenuItemsProvider(selection)
                .Add(new OpenArticleCommand(this.scope), vm => vm.IsBold = true)
                .AddAlways(new CreateArticleCommand(this.scope, ProjectBase.CurrentInstance.CurrentUser, this.executer, this.project))
                .Add(new CopyArticleCommand(this.scope))
                .Add(new CreateSubCommand(this.scope))
                .Add(new CreateChildArticleCommand(this.scope))
                .Add(new CreateRoomOccurrenceCommand(this.scope, this.project, this.executer))
                .Add(new CreateComponentCommand(this.scope, componentFactory, this.project))
                .Add(new CreateProductForArticleCommand(this.scope))
                .AddSeparator()
                .Add(new DeleteArticleCommand(this.scope, this.executer, this.project))
                .AddSeparator()
                .AddSubMenu(
                    Language.GetLang("LANG_SHOW_OR_HIDE"),
                    subs =>
                        {
                            // Each entry toggles one pane type keyed to Article, with a localized
                            // label: properties, specification, occurrences, sub-articles,
                            // documents and pictures.
                            subs
                                .AddShowHidePaneEntry<PropertyPanelViewModel, Article>(Language.GetLang("LANG_PROPERTIES"), this.scope)
                                .AddShowHidePaneEntry<SpecificationPaneViewModel, Article>(Language.GetLang("LANG_SPESIFICATION"), this.scope)
                                .AddShowHidePaneEntry<Occurrences.ViewModels.OccurrenceListViewModel, Article>(Language.GetLang("LANG_OCCURRENCES"), scope)
                                .AddShowHidePaneEntry<ArticleSubsListViewModel, Article>(Language.GetLang("LANG_SUB_ARTICLES"), scope)
                                .AddShowHidePaneEntry<FilePanelViewModel, Article>(Language.GetLang("LANG_DOCUMENTS"), scope)
                                .AddShowHidePaneEntry<Pictures.ViewModels.PicturesViewModel, Article>(Language.GetLang("LANG_PICTURES"), scope);
                        })
                .GetMenuItems();
        }
    }
}
