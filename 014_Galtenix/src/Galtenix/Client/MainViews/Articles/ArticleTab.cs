/*
 * Builds the main tab of the article perspective from three groups of command buttons. Each button
 * pairs a command from the factory with an entity icon name, an optional overlay icon name and a
 * tooltip language key. Every button shares the tab's mediator scope, so commands act on whatever
 * that scope currently holds. The fields beyond scope and cmdFactory are set in the constructor
 * only.
 */
using System.Collections.Generic;
using Desktop.Articles.Commands;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.Images.Commands;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;

using Languages;

using Resources;

namespace Galtenix.Client.MainViews.Articles
{
    /// <summary>
    /// Main article tab, registered as TabType.Article (the tab the focus rules name for articles)
    /// and placed first by the toolbar configuration.
    /// </summary>
    internal class ArticleTab : ToolbarTabViewModel
    {
        #region Fields
        private readonly IUser currentUser;
        private readonly IItemCache itemsCache;
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        #endregion

        #region Constructors        
        /// <summary>
        /// The focus behavior is None, and the header is resolved once from its language key when
        /// the tab is created.
        /// </summary>
        public ArticleTab(Mediator scope, IUser currentUser, IItemCache itemsCache, ICommandFactory cmdFactory)
            : base(TabType.Article, TabFocusBehavior.None)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            this.itemsCache = itemsCache;
            Header = Language.GetLang("LANG_ARTICLE");
        }
        #endregion

        #region Functions
        /// <summary>
        /// The article group, then the child and sub-article groups.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Groups and buttons appear in list order. The image command is the generic entity
            // version closed over Article, and the two document buttons differ only by overlay,
            // add or link.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateArticleCommand>(), "ArticleIcon", "AddIcon")
                    {
                        // In the article group both Create and Open use large icons; the other
                        // five buttons keep the default size.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_NEW_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenArticleCommand>(), "ArticleIcon")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_OPEN_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteArticleCommand>(), "ArticleIcon", "RemovePermanentlyIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_DELETE_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CopyArticleCommand>(), "ArticleIcon", "CopyIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_COPY_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<AddImageForEntityCommand<Article>>(), "ImageIcon", "AddIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<AddArticleFileCommand>(), "DocumentIcon", "AddIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<LinkFilesToArticlesCommand>(), "DocumentIcon", "LinkIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT"
                    }
                }, 4)
                {
                    // The group's header and black-and-white icon are separate from the icons of
                    // its buttons.
                    Header = Language.GetLang("LANG_ARTICLE"),
                    IconName = "ArticleIconBw"
                },
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateChildArticleCommand>(), "ArticleIcon", "AddIcon")
                    {
                        // The child group offers creating a new child article or, through
                        // MakeChildCommand with the link overlay, making an existing article a
                        // child.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_NEW_CHILD_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<MakeChildCommand>(), "ArticleIcon", "LinkIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_BECOME_CHILD_OF"
                    }
                }, 2)
                {
                    Header = Language.GetLang("LANG_ARTICLE_CHILD"),
                    IconName = "ArticleIconBw"
                },
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateSubCommand>(), "SubItemIcon", "AddIcon")
                    {
                        // The sub-article group shows its create button large, then a button that
                        // shows the sub-article's properties.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_NEW_SUB_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowSubArticlePropertiesCommand>(), "SubItemIcon")
                    {
                        ToolTipConstant = "LANG_OPEN_SUB_ARTICLE"
                    }
                }, 2)
                {
                    Header = Language.GetLang("LANG_SUB_ARTICLE"),
                    IconName = "SubItemIconBw"
                }
            };
        }

        /// <summary>
        /// An empty list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
        #endregion
    }
}
