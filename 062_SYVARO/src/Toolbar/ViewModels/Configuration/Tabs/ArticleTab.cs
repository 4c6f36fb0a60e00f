/*
 * Builds the article toolbar tab. The constructor only stores the services it is given and sets a
 * localized header. OnBuildGroups then assembles eight button groups: articles, child articles,
 * sub articles, occurrences, products, article levels, classification and searches. Most commands
 * come from the injected command factory; others are constructed directly from the stored user,
 * SQL executer and message box service, and two resolve a service from the global DI container.
 * Every button is bound to the tab mediator. The article-level and classification groups, and one
 * search rule, take the perspective mediator instead.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Filter.Commands;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Images.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Desktop.Articles.Commands;
using Domain;
using Domain.Services;
using Domain.Services.Component;
using Domain.Services.Files;
using Domain.Services.Images;
using Domain.Services.Occurrences;
using Domain.Services.Products;
using Frontend.WPF.Icons;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.FileService;
using Languages;
using Torvoza.Galtenix.Language;
using SYVARO.Articles.Commands;
using SYVARO.Classification.Commands;
using Desktop.Systems.Commands;
using SYVARO.Files.Commands;
using SYVARO.Occurrences.Commands;
using Desktop.Common.Products.Commands;
using SYVARO.Toolbar.ViewModels.Controls;
using SYVARO.VisibilityRules;
using IProject = Domain.IProject;
using Language = Torvoza.Galtenix.Language.Language;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    using VisibilityRules = global::Desktop.Common.VisibilityRules.VisibilityRules;

    /// <summary>
    /// Tab registered with the base as TabType.Document with TabFocusBehavior.KeepStartingTabFocus.
    /// Its content comes entirely from the two overrides below.
    /// </summary>
    public class ArticleTab : ToolbarTabViewModel
    {
        #region misc

        private readonly IFileClassificationService classificationService;
        private readonly IComponentFactory componentFactory;
        /// <summary>
        /// Passed to the two copy-specification commands, the classification delete command, the
        /// edit and delete search commands, and the rule that checks whether the selected search is
        /// editable.
        /// </summary>
        private readonly IUser currentUser;
        /// <summary>
        /// Shared SQL executer. It is handed to the copy-specification, delete-sub and search
        /// commands, and wrapped in a new CopySubsService each time groups are built.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly IFileServicePreferences preferences;
        private readonly IProject projectBase;
        /// <summary>
        /// Tab mediator. It is the first argument of every button and of every directly constructed
        /// command. It is also used by the search selection rules, except the editability rule.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Only the two copy-specification commands receive this service.
        /// </summary>
        private readonly IMessageBoxService messageBoxService;
        private readonly IArticleServices articleServices;
        private readonly IProductService productService;
        private readonly IRemoveChildrenFromParentService removeFromParentService;
        private readonly IResolveChildrenStatusTaskDialogService resolveChildrenStatusService;
        private readonly IArticleOccurrenceProvider articleOccurrenceProvider;
        private readonly IArticleTemplateOccurrenceProvider articleTemplateOccurrenceProvider;
        /// <summary>
        /// Builds the current generation's commands in the perspective of this tab; perspectiveScope
        /// is that perspective's mediator, for its rules and groups.
        /// </summary>
        private readonly ICommandFactory commandFactory;
        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;

        #endregion

        #region Constructor

        /// <summary>
        /// Nothing is built or validated here. No argument is null-checked, so a null is stored as
        /// is and only reaches the commands and rules that OnBuildGroups later creates from it.
        /// </summary>
        public ArticleTab(Mediator scope, IUser currentUser, ISqlExecuter executer, IProject projectBase, IFileServicePreferences preferences, IFileClassificationService classificationService, IComponentFactory componentFactory, IMessageBoxService messageBoxService, IArticleServices articleServices, IProductService productService, IRemoveChildrenFromParentService removeFromParentService, IResolveChildrenStatusTaskDialogService resolveChildrenStatusService, IArticleOccurrenceProvider articleOccurrenceProvider, IArticleTemplateOccurrenceProvider articleTemplateOccurrenceProvider, ICommandFactory commandFactory, Frontend.Infrastructure.Notification.Mediator perspectiveScope)
            : base(TabType.Document, TabFocusBehavior.KeepStartingTabFocus)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.executer = executer;
            this.projectBase = projectBase;
            this.preferences = preferences;
            this.classificationService = classificationService;
            this.componentFactory = componentFactory;
            this.messageBoxService = messageBoxService;
            this.articleServices = articleServices;
            this.productService = productService;
            this.removeFromParentService = removeFromParentService;
            this.resolveChildrenStatusService = resolveChildrenStatusService;
            this.articleOccurrenceProvider = articleOccurrenceProvider;
            this.articleTemplateOccurrenceProvider = articleTemplateOccurrenceProvider;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
            // The tab header uses the same language key as the first group's header, so both show
            // the same localized text.
            Header = Language.GetLang("LANG_ARTICLE");
        }

        #endregion

        #region Overrides

        #region OnBuildGroups

        /// <summary>
        /// Every call creates a new set of group, button and command instances. Command factory
        /// products and container lookups are therefore requested again each time the groups are
        /// rebuilt.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The list is typed as the concrete ToolbarGroupViewModel, yet it is returned as
            // IEnumerable<IToolbarGroupViewModel>. This compiles through IEnumerable<T>
            // covariance, and it requires the article-level and classification group types added
            // later to derive from ToolbarGroupViewModel.
            var groups = new List<ToolbarGroupViewModel>();
            // Ten article buttons, with 4 as the group's second constructor argument. Only Create
            // and Open use large icons. Three buttons share the Copy32 icon and differ only by
            // tooltip. The link-files command is configured through the factory's initializer
            // lambda to use the LANG_LINK_TO_FILES title. The transfer command resolves
            // ITransferOccurrenceService from the static container at build time.
            groups.Add(new ToolbarGroupViewModel(
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateArticleCommand>(), "article", "ArticleAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_ITEM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.OpenArticleCommand>(), "article", "Article32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_OPEN_ITEM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.DeleteArticleCommand>(), "article", "ArticleDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_ITEM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CopyArticleCommand>(), "common", "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_ITEM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.AddImageForEntityCommand<Domain.Article>>(), "file", "FileImage60") { ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddArticleFileCommand>(), "file", "FileAdd32") { ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToArticlesCommand>(c => c.TitleConstant = "LANG_LINK_TO_FILES"), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT" },
                    new ToolbarButtonViewModel(scope, new TransferOccurrencesCommand(scope, Frontend.Infrastructure.DI.Container.Instance.Get<ITransferOccurrenceService>()), "occurrence", "OccurrenceSwap32") { ToolTipConstant = "LANG_TOOLTIP_TRANSFER_OCCURRENCES" },
                    new ToolbarButtonViewModel(scope, new CopyArticleSpecificationFromCommand(scope, currentUser, messageBoxService, executer), "common", "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_ARTICLE_SPECIFICATION_FROM" },
                    new ToolbarButtonViewModel(scope, new CopyArticleSpecificationToCommand(scope, currentUser, messageBoxService, executer), "common", "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_ARTICLE_SPECIFICATION_TO" },
                },
                4)
            {
                // The group header is localized once, at build time. A language change only shows
                // up after the groups are rebuilt.
                Header = Language.GetLang("LANG_ARTICLE"),
                LargeImageSource = IconManager.GetArticleImage("Article32"),
            });

            // Child-article group with four buttons and a second argument of 2. Create and
            // make-child come from the command factory. ShowChildValuesCommand and
            // RemoveFromParentCommand are constructed directly with only the tab mediator.
            groups.Add(new ToolbarGroupViewModel(
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateChildArticleCommand>(), "article_child", "ArticleChildAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_CHILD_ITEM" },
                    new ToolbarButtonViewModel(scope, new ShowChildValuesCommand(scope), "article_child", "ArticleChildValues32") { ToolTipConstant = "LANG_TOOLTIP_OVERWRITTEN_VALUES" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.MakeChildCommand>(), "article_child", "ArticleChildMakeChild32") { ToolTipConstant = "LANG_TOOLTIP_BECOME_CHILD_OF" },
                    new ToolbarButtonViewModel(scope, new RemoveFromParentCommand(scope), "article_child", "ArticleChildRemoveFromParent32") { ToolTipConstant = "LANG_TOOLTIP_BECOME_PARENT" },
                },
                2)
            {
                Header = Language.GetLang("LANG_ARTICLE_CHILD"),
                LargeImageSource = IconManager.GetArticleChildImage("ArticleChild32"),
            });

            // Sub-article group with four buttons and a second argument of 2. DeleteSubCommand
            // takes the executer directly. CopySubArticlesFromCommand gets its own CopySubsService
            // over the same executer.
            groups.Add(new ToolbarGroupViewModel(
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateSubCommand>(), "article_sub", "ArticleSubAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_SUB_ITEM" },
                    new ToolbarButtonViewModel(scope, new DeleteSubCommand(scope, executer), "article_sub", "ArticleSubDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SUB_ITEM" },
                    new ToolbarButtonViewModel(scope, new CopySubArticlesFromCommand(scope, new CopySubsService(executer)), "common", "CopyFrom32") { ToolTipConstant = "LANG_TOOLTIP_COPY_FROM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.ShowSubArticlePropertiesCommand>(), "article_sub", "ArticleSub32") { ToolTipConstant = "LANG_OPEN_SUB_ARTICLE" }
                },
                2)
            {
                Header = Language.GetLang("LANG_SUB_ARTICLE"),
                LargeImageSource = IconManager.GetArticleSubImage("ArticleSub32"),
            });

            // Passes buttonScaleLimit: 0 as a named argument, as the later groups do, in place of the fixed
            // column counts used by the first two groups.
            groups.Add(new ToolbarGroupViewModel(
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.CreateRoomOccurrenceCommand>(), "occurrence", "OccurrenceInRoomAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ADD_TO_ROOM" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Systems.Commands.CreateComponentCommand>(), "occurrence", "OccurrenceInSystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT", UseLargeIcon = true }
                },
                buttonScaleLimit: 0)
            {
                // Both occurrence buttons, add to room and new component, are set to large icons.
                // They are the only two buttons in this group.
                Header = Language.GetLang("LANG_OCCURRENCE"),
                LargeImageSource = IconManager.GetOccurrenceImage("Occurrence32"),
            });

            // Product group with six buttons; only the create button is large. The image, file-add
            // and file-link buttons mirror the article group's trio but are typed for products.
            // The image command uses the generic AddImageForEntityCommand closed over
            // Domain.Product instead of Domain.Article.
            groups.Add(new ToolbarGroupViewModel(
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Dialogs.Product.CreateProductForArticleCommand>(), "product", "ProductAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_ARTICLE_PRODUCT" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Products.Commands.CopyProductCommand>(), "common", "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_PRODUCT" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteProductCommand>(), "product", "ProductDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_PRODUCT" },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.AddImageForEntityCommand<Domain.Product>>(), "file", "FileImage60"){ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_PRODUCT"},
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddProductFileCommand>(), "file", "FileAdd32"){ToolTipConstant = "LANG_TOOLTIP_PRODUCT_ADD_DOCUMENT"},
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToProductsCommand>(), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_PRODUCT_LINK_TO_DOCUMENT" },
                },
                buttonScaleLimit: 0)
            {
                Header = Language.GetLang("LANG_PRODUCT"),
                LargeImageSource = IconManager.GetProductImage("Product32"),
            });

            // The article-level group is a specialised group view model that takes the perspective
            // mediator as its first argument. Its single group-level rule is also built on the
            // perspective mediator. Neither of its buttons sets a tooltip constant.
            groups.Add(new ArticleLevelToolbarGroupViewModel(perspectiveScope,
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateArticleLevelCommand>(), "article_group", "ArticleGroupAdd32"){UseLargeIcon = true},
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.DeleteArticleLevelCommand>(), "article_group", "ArticleGroupDelete32") { UseLargeIcon = true },
                },
                buttonScaleLimit: 0,
                visibilityRules: new VisibilityRules { new Desktop.Articles.VisibilityRules.HideIfArticleLevelTreeNotInFocusRule(perspectiveScope) })
            {
                // This group, the classification group and the search group all get a LightYellow
                // background. These three are the only groups that carry a group-level visibility
                // rule.
                Header = Language.GetLang("LANG_ARTICLE_LEVEL"),
                LargeImageSource = IconManager.GetArticleGroupImage("ArticleGroup32"),
                Background = System.Windows.Media.Brushes.LightYellow,
            });

            // Same shape as the article-level group, but for classification entries. The create
            // command comes from the factory. The delete command is constructed with the tab
            // mediator and the current user.
            groups.Add(new ClassificationToolbarGroupViewModel(perspectiveScope,
                new[]
                {
                    new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Classification.Commands.CreateClassificationEntryCommand>(), "classification", "ClassificationAdd32") { UseLargeIcon = true },
                    new ToolbarButtonViewModel(scope, new DeleteClassificationEntryCommand(scope, currentUser), "classification", "ClassificationDelete32") { UseLargeIcon = true }
                },
                buttonScaleLimit: 0,
                visibilityRules: new VisibilityRules { new Desktop.Common.HideIfClassificationPaneNotInFocusRule(perspectiveScope) })
            {
                Header = Language.GetLang("LANG_CLASSIFICATION"),
                LargeImageSource = IconManager.GetClassificationImage("Classification32"),
                Background = System.Windows.Media.Brushes.LightYellow,
            });

            // The search group's rule set carries a HideIfNoSearchSelectionRule. The Clear button
            // carries the same rule as its only one. Edit adds a viewability rule. Delete replaces
            // the selection rule with a saved-search rule, adds viewability, and adds the
            // editability rule, which is built on the perspective mediator with the current user.
            // EditSearchCommand also resolves a SearchColumnDefinitionBuilder from the container.
            groups.Add(new ToolbarGroupViewModel(
                new[]
                {
                    new ToolbarButtonViewModel(scope, new EditSearchCommand(scope, currentUser, executer, Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.Filter.SearchColumnDefinitionBuilder>()), "common", "Magnifier48"){ToolTipConstant = "LANG_TOOLTIP_EDIT_SEARCH", UseLargeIcon = true,
                        VisibilityRules = new VisibilityRules
                        {
                            new HideIfNoSearchSelectionRule(scope),
                            new HideIfNoViewableSearchSelectionRule(scope)
                        }
                    },
                    new ToolbarButtonViewModel(scope, new DeleteSearchCommand(scope, currentUser, executer), "common", "MagnifierDelete48"){ToolTipConstant = "LANG_TOOLTIP_DELETE_SEARCH", UseLargeIcon = true,
                        VisibilityRules = new VisibilityRules
                        {
                            new HideIfNoSavedSearchSelectionRule(scope), 
                            new HideIfNoViewableSearchSelectionRule(scope),
                            new Desktop.Common.HideIfNoEditableSearchSelectionRule(perspectiveScope, currentUser)
                        }
                    },
                    new ToolbarButtonViewModel(scope, commandFactory.Create<ClearSearchCommand>(), "common", "Remove"){ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH", UseLargeIcon = true,
                        VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope) },
                    }
                },
                buttonScaleLimit: 0,
                visibilityRules: new VisibilityRules { new HideIfNoSearchSelectionRule(scope) })
            {
                Header = Language.GetLang("LANG_SEARCH"),
                LargeImageSource = IconManager.GetCommonImage("Magnifier48"),
                Background = System.Windows.Media.Brushes.LightYellow,
            });


            // Groups are returned in insertion order: article, child, sub, occurrence, product,
            // article level, classification, search.
            return groups;
        }

        #endregion

        #region OnBuildRules

        /// <summary>
        /// Returns a new empty list on each call, so this tab contributes no visibility rules at
        /// tab level. All visibility logic sits on the groups and buttons built above.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }

        #endregion

        #endregion
    }
}
