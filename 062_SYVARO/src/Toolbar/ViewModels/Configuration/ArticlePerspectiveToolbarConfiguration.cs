/*
 * Builds the ribbon toolbar for the article perspective as an ordered set of tabs: articles,
 * occurrences, systems, export, views, BIM, pictures and documents. Each tab holds groups of
 * buttons, toggle buttons and dropdowns bound to commands. The constructor only stores
 * collaborators, and BuildMenu creates every view model and command fresh on each call. Buttons
 * and most rules talk to the window's Mediator in scope, while the article-level and
 * classification groups, the dropdowns and a few rules use perspectiveScope. Visibility rules on
 * tabs, groups and buttons show or hide them by search selection, focused list or pane, open
 * panes, system read rights or IFC model connection.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Filter.Commands;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Lists.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using Domain;
using Domain.Services.Component;
using Domain.Services.Files;
using Domain.Services.Systems;
using Domain.Services;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.FileService;
using Infrastructure.ORM;
using Integration.Concepts;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using SYVARO.Articles.Commands;
using SYVARO.Articles.ViewModels;
using SYVARO.Classification.Commands;
using Desktop.Systems.Commands;
using SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles.SuggestionList;
using SYVARO.ExternalSystems.Commands;
using SYVARO.ExternalSystems.OccurrenceComparison;
using SYVARO.ExternalSystems.ViewModels;
using SYVARO.Files.Commands;
using SYVARO.Files.ViewModels;
using SYVARO.Log.LogEntryList;
using SYVARO.MainWindow.Layout;
using SYVARO.Occurrences.Commands;
using SYVARO.Occurrences.ViewModels;
using SYVARO.Pictures.Commands;
using SYVARO.Pictures.ViewModels;
using Desktop.Common.Products.Commands;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using Desktop.Systems.Commands;
using SYVARO.Systems.SystemBrowser;
using SYVARO.Systems.SystemGraph;
using Desktop.Systems.Lists;
using SYVARO.Toolbar.ViewModels.Controls;
using SYVARO.VisibilityRules;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.Toolbar.ViewModels.Configuration
{
    using VisibilityRules = global::Desktop.Common.VisibilityRules.VisibilityRules;
    using IComponentFactory = Domain.Services.Components.IComponentFactory;
    using IUser = Domain.IUser;
    using Desktop.Common.Commands;
    using ArticleSubsListViewModel = global::Desktop.Articles.ViewModels.ArticleSubsListViewModel;
    using FilePanelViewModel = global::Desktop.Common.Files.FilePanelViewModel;
    using GraphViewModel = global::Desktop.Systems.SystemGraph.GraphViewModel;
    using ImagePaneViewModel = global::Desktop.Common.Images.ViewModels.ImagePaneViewModel;
    // The Pictures tab's copy acts on the image the window's pictures pane (ImagePaneViewModel) selects, as Tabs/ImagesTab's
    // does (062's Pictures commands read PictureInfo, which no pane sets).
    using CopyCommand = global::Desktop.Common.Images.Commands.CopyCommand;
    using OccurrenceComparisonListViewModel = global::Desktop.Common.Occurrences.ExternalComparison.OccurrenceMatchListInArticlePerspectivePaneViewModel;
    using OccurrenceListViewModel = global::Desktop.Common.Occurrences.OccurrenceListViewModel;
    using SystemBrowserViewModel = global::Desktop.Systems.Lists.ComponentsViewModel;
    using TemplateOccurrenceListViewModel = global::Desktop.Common.Occurrences.TemplateOccurrenceListViewModel;
    using HideIfCantImportSystemsFromIFCRule = global::SYVARO.VisibilityRules.HideIfCantImportSystemsFromIFCRule;
    using HideIfListNotInFocusRule = global::SYVARO.VisibilityRules.HideIfListNotInFocusRule;
    using HideIfNoSavedSearchSelectionRule = global::SYVARO.VisibilityRules.HideIfNoSavedSearchSelectionRule;
    using HideIfNoSearchSelectionRule = global::SYVARO.VisibilityRules.HideIfNoSearchSelectionRule;
    using HideIfNoSystemReadRightsRule = global::SYVARO.VisibilityRules.HideIfNoSystemReadRightsRule;
    using HideIfNotConnectedToIFCRule = global::SYVARO.VisibilityRules.HideIfNotConnectedToIFCRule;
    using HideIfNoViewableSearchSelectionRule = global::SYVARO.VisibilityRules.HideIfNoViewableSearchSelectionRule;
    using HideIfFilePanelNotVisibleRule = global::SYVARO.VisibilityRules.HideIfFilePanelNotVisibleRule;

    /// <summary>
    /// Supplies the article perspective's toolbar through IToolbarConfiguration. All real work
    /// happens in BuildMenu; the fields only carry what the constructor received, or values it read
    /// from the project, into that method.
    /// </summary>
    public class ArticlePerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly IFileClassificationService classificationService;
        private readonly IComponentFactory componentFactory;
        /// <summary>
        /// Read from project.CurrentUser once at construction, so this instance keeps that user
        /// even if the project's property changes later. It is passed to the delete-classification,
        /// search and delete-occurrence commands, the editable-search rule, the swap-article
        /// permission rule and HideIfNoSystemReadRightsRule.
        /// </summary>
        private readonly IUser currentUser;
        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar (its
        /// mediator and module).
        /// </summary>
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// The perspective's mediator, for the current generation's rules, groups and
        /// dropdowns; scope is the window's own (its Midafen commands and rules).
        /// </summary>
        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;
        /// <summary>
        /// Shared SQL executer handed to every command that builds its own data service here:
        /// DeleteSubCommand, CopySubsService, the search edit/delete commands,
        /// DeleteOccurrenceCommand with its DeleteSystemService, and the swap-article menu
        /// provider. Each button gets its own service object, but all of them wrap this one
        /// executer.
        /// </summary>
        private readonly ISqlExecuter executer;
        /// <summary>
        /// Passed only to the two BIM viewer toggles (IFC spaces and occurrence highlighting), so
        /// their state can follow the model connection.
        /// </summary>
        private readonly IIfcConnectionStatus ifcConnectionStatus;
        /// <summary>
        /// Supplies the items of the Layout dropdown on the Views tab; the dropdown receives
        /// perspectiveScope alongside it.
        /// </summary>
        private readonly LayoutMenuProvider layoutMenuProvider;
        private readonly IFileServicePreferences preferences;
        /// <summary>
        /// The same object as the project constructor argument, held as its ProjectBase type. The
        /// IFC rules on the BIM tab (HideIfNotConnectedToIFCRule and
        /// HideIfCantImportSystemsFromIFCRule) are built on it.
        /// </summary>
        private readonly ProjectBase projectBase;
        /// <summary>
        /// Supplies the entries of the PDF reports dropdown on the Export tab; the toolbar adds no
        /// report commands of its own.
        /// </summary>
        private readonly IMenuItemProvider reportMenuItemProvider;
        /// <summary>
        /// Taken from project.RoomManager at construction. The Occurrences tab's room equipment
        /// list button calls into it through InvokeMethod with the target method given as a string,
        /// so the compiler cannot check that name or its two integer arguments.
        /// </summary>
        private readonly Manager roomManager;
        /// <summary>
        /// The window's mediator. Every ToolbarButtonViewModel and toggle pane button gets it, as
        /// do most directly constructed commands and the search, list-focus, file-panel and image
        /// visibility rules.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Used only by the SwapArticleMenuItemProvider behind the switch-article dropdown on the
        /// Occurrences tab.
        /// </summary>
        private readonly IArticleSwapper swapper;

        /// <summary>
        /// Stores its arguments and does no other work, so building the toolbar is deferred to
        /// BuildMenu. project is dereferenced right away for CurrentUser and RoomManager, so a null
        /// project throws here. Any other null argument is stored as is and only fails once
        /// BuildMenu or a command uses it.
        /// </summary>
        public ArticlePerspectiveToolbarConfiguration(
            Mediator scope,
            Torvoza.Galtenix.Classes.Project project,
            IComponentFactory componentFactory,
            IFileServicePreferences preferences,
            IArticleSwapper swapper,
            IIfcConnectionStatus ifcConnectionStatus,
            ISqlExecuter executer,
            IFileClassificationService classificationService,
            LayoutMenuProvider layoutMenuProvider,
            IMenuItemProvider reportMenuItemProvider,
            ICommandFactory commandFactory,
            Frontend.Infrastructure.Notification.Mediator perspectiveScope)
        {
            this.scope = scope;
            // Captured now rather than read through the project later, so every command and rule
            // built by BuildMenu sees the same user.
            this.currentUser = project.CurrentUser;
            // Kept as ProjectBase only for the IFC visibility rules on the BIM tab; the user and
            // room manager above come from the same object.
            this.projectBase = project;
            this.componentFactory = componentFactory;
            // Only the open-equipment-list lambda on the Occurrences tab uses this.
            this.roomManager = project.RoomManager;
            this.preferences = preferences;
            this.swapper = swapper;
            this.ifcConnectionStatus = ifcConnectionStatus;
            this.executer = executer;
            this.classificationService = classificationService;
            this.layoutMenuProvider = layoutMenuProvider;
            this.reportMenuItemProvider = reportMenuItemProvider;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
        }

        /// <summary>
        /// Adds the eight tabs in a fixed sequence, and that sequence is their order in the
        /// returned collection. Each call constructs new view models, commands, services and rules,
        /// so two calls return independent toolbars that share only the injected collaborators.
        /// Headers are resolved with Language.GetLang while this method runs, whereas tooltips are
        /// passed as LANG_ constants through ToolTipConstant for the button view models to handle.
        /// TabFocusBehavior is DoNotFocus for all tabs except Export and BIM.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu() { var result = new ObservableCollection<ToolbarTabViewModel>();
// Articles tab, with no tab-level rule. It has eight groups: article (nine buttons), child
// article, sub article, occurrence, product, article level, classification and search. The
// link-files button configures its command through the factory's callback with the title
// LANG_LINK_TO_FILES, while the Documents tab builds the same command type with LANG_LINK_TO_TYPE.
// TransferOccurrencesCommand gets its service from the DI container while this method runs.
// Article level and classification use dedicated group view models on perspectiveScope, each
// hidden by its own focus rule. The search group here carries only HideIfNoSearchSelectionRule,
// while its edit button also needs a viewable selection and its delete button needs a saved,
// viewable and editable one.
result.Add(new ToolbarTabViewModel(TabType.Articles, TabFocusBehavior.DoNotFocus, new[] { new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateArticleCommand>(), "article", "ArticleAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_ITEM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.OpenArticleCommand>(), "article", "Article32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_OPEN_ITEM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.DeleteArticleCommand>(), "article", "ArticleDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_ITEM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CopyArticleCommand>(), "common", "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_ITEM" }, new ToolbarButtonViewModel(scope, new ShowArticleLogCommand(scope), "common", "Log32") { ToolTipConstant = "LANG_TOOLTIP_SHOW_LOG" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.AddImageForEntityCommand<Domain.Article>>(), "file", "FileImage60") { ToolTipConstant = "LANG_UPLOAD_IMAGES" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddArticleFileCommand>(), "file", "FileAdd32") { ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToArticlesCommand>(c => c.TitleConstant = "LANG_LINK_TO_FILES"), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT" }, new ToolbarButtonViewModel(scope, new TransferOccurrencesCommand(scope, Frontend.Infrastructure.DI.Container.Instance.Get<ITransferOccurrenceService>()), "occurrence", "OccurrenceSwap32") { ToolTipConstant = "LANG_TOOLTIP_TRANSFER_OCCURRENCES" }, }, 4, null) { Header = Language.GetLang("LANG_ARTICLE"), LargeImageSource = IconManager.GetArticleImage("Article32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateChildArticleCommand>(), "article_child", "ArticleChildAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_CHILD_ITEM" }, new ToolbarButtonViewModel(scope, new ShowChildValuesCommand(scope), "article_child", "ArticleChildValues32") { ToolTipConstant = "LANG_TOOLTIP_OVERWRITTEN_VALUES" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.MakeChildCommand>(), "article_child", "ArticleChildMakeChild32") { ToolTipConstant = "LANG_TOOLTIP_BECOME_CHILD_OF" }, new ToolbarButtonViewModel(scope, new RemoveFromParentCommand(scope), "article_child", "ArticleChildRemoveFromParent32") { ToolTipConstant = "LANG_TOOLTIP_BECOME_PARENT" } }, 2, null) { Header = Language.GetLang("LANG_ARTICLE_CHILD"), LargeImageSource = IconManager.GetArticleChildImage("ArticleChild32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateSubCommand>(), "article_sub", "ArticleSubAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_SUB_ITEM" }, new ToolbarButtonViewModel(scope, new DeleteSubCommand(scope, executer), "article_sub", "ArticleSubDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SUB_ITEM" }, new ToolbarButtonViewModel(scope, new CopySubArticlesFromCommand(scope, new CopySubsService(executer)), "common", "CopyFrom32") { ToolTipConstant = "LANG_TOOLTIP_COPY_FROM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.ShowSubArticlePropertiesCommand>(), "article_sub", "ArticleSub32") { ToolTipConstant = "LANG_OPEN_SUB_ARTICLE" }, }, 2, null) { Header = Language.GetLang("LANG_SUB_ARTICLE"), LargeImageSource = IconManager.GetArticleSubImage("ArticleSub32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.CreateRoomOccurrenceCommand>(), "occurrence", "OccurrenceInRoomAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ADD_TO_ROOM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<CreateComponentCommand>(), "occurrence", "OccurrenceInSystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT", UseLargeIcon = true } }, 0, null) { Header = Language.GetLang("LANG_OCCURRENCE"), LargeImageSource = IconManager.GetOccurrenceImage("Occurrence32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Dialogs.Product.CreateProductForArticleCommand>(), "product", "ProductAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_ARTICLE_PRODUCT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteProductCommand>(), "product", "ProductDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_PRODUCT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddProductFileCommand>(), "file", "FileAdd32") { ToolTipConstant = "LANG_TOOLTIP_PRODUCT_ADD_DOCUMENT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToProductsCommand>(), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_PRODUCT_LINK_TO_DOCUMENT" } }, 0, null) { Header = Language.GetLang("LANG_PRODUCT"), LargeImageSource = IconManager.GetProductImage("Product32") }, new ArticleLevelToolbarGroupViewModel(perspectiveScope, new[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.CreateArticleLevelCommand>(), "article_group", "ArticleGroupAdd32") { UseLargeIcon = true }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Articles.Commands.DeleteArticleLevelCommand>(), "article_group", "ArticleGroupDelete32") { UseLargeIcon = true } }, 0, new VisibilityRules { new Desktop.Articles.VisibilityRules.HideIfArticleLevelTreeNotInFocusRule(perspectiveScope) }) { Header = Language.GetLang("LANG_ARTICLE_LEVEL"), LargeImageSource = IconManager.GetArticleGroupImage("ArticleGroup32"), Background = Brushes.LightYellow}, new ClassificationToolbarGroupViewModel(perspectiveScope, new[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Classification.Commands.CreateClassificationEntryCommand>(), "classification", "ClassificationAdd32") { UseLargeIcon = true }, new ToolbarButtonViewModel(scope, new DeleteClassificationEntryCommand(scope, currentUser), "classification", "ClassificationDelete32") { UseLargeIcon = true } }, 0, new VisibilityRules { new HideIfClassificationPaneNotInFocusRule(perspectiveScope) }) { Header = Language.GetLang("LANG_CLASSIFICATION"), LargeImageSource = IconManager.GetClassificationImage("Classification32"), Background = Brushes.LightYellow}, new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, new EditSearchCommand(scope, currentUser, executer, Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.Filter.SearchColumnDefinitionBuilder>()), "common", "Magnifier48") { ToolTipConstant = "LANG_TOOLTIP_EDIT_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) } }, new ToolbarButtonViewModel(scope, new DeleteSearchCommand(scope, currentUser, executer), "common", "MagnifierDelete48") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSavedSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope), new HideIfNoEditableSearchSelectionRule(perspectiveScope, currentUser) } }, new ToolbarButtonViewModel(scope, commandFactory.Create<ClearSearchCommand>(), "common", "Remove") { ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope) } } }, 0, new VisibilityRules { new HideIfNoSearchSelectionRule(scope) }) { Header = Language.GetLang("LANG_SEARCH"), LargeImageSource = IconManager.GetCommonImage("Magnifier48"), Background = Brushes.LightYellow} }, null){ Header = Language.GetLang("LANG_ARTICLE") });
// Occurrences tab. Its delete button passes LANG_DELETE_OCCURRENCE as the title and combines a
// DeleteComponentService from the container with a new DeleteSystemService on the shared executer.
// The switch-article dropdown's provider receives a permission rule for the current user and a
// Lazy wrapper, so ICommonArticleDialogs is resolved from the container only when the provider
// first reads its Value, not while the toolbar is built. The equipment-list lambda forwards roomId
// and eqListTypeId unchanged to roomManager. This tab's search group is hidden unless there is
// both a search selection and a viewable one.
result.Add(new ToolbarTabViewModel(TabType.Occurrences, TabFocusBehavior.DoNotFocus, new[] { new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.CreateRoomOccurrenceCommand>(), "occurrence", "OccurrenceInRoomAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ADD_TO_ROOM" }, new ToolbarButtonViewModel(scope, new DeleteOccurrenceCommand(scope, Language.GetLang("LANG_DELETE_OCCURRENCE"), currentUser, Frontend.Infrastructure.DI.Container.Instance.Get<Domain.Services.Systems.DeleteComponentService>(), new DeleteSystemService(executer), executer), "occurrence", "OccurrenceDelete32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_DELETE_OCCURRENCE" }, new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_SWITCH_ARTICLE"), "occurrence", "OccurrenceSwap32", perspectiveScope, new Desktop.Common.Occurrences.Providers.SwapArticleMenuItemProvider(perspectiveScope, swapper, new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(currentUser), new System.Lazy<Desktop.Common.CommonDialogs.ICommonArticleDialogs>(() => Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.CommonDialogs.ICommonArticleDialogs>()), executer)) { ToolTipConstant = "LANG_TOOLTIP_SWAP_ITEM", UseLargeIcon = true}, new ToolbarButtonViewModel(scope, new OpenRoomEquipmentListCommand(scope, (int roomId, int eqListTypeId) => roomManager.InvokeMethod("OpenRoomArticleQuantityWindowFromSYVARO", roomId, eqListTypeId)), "occurrence", "OccurrenceInRoom32") { ToolTipConstant = "LANG_TOOLTIP_OPEN_ITEM_LIST", UseLargeIcon = true }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddOccurrenceFileCommand>(), "file", "FileAdd32") { ToolTipConstant = "LANG_TOOLTIP_OCCURRENCE_ADD_DOCUMENT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToOccurrencesCommand>(), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_OCCURRENCE_LINK_TO_DOCUMENT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.OpenArticleForOccurrenceCommand>(), "article", "Article32") { ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM" } }, 3, null) { Header = Language.GetLang("LANG_OCCURRENCE"), LargeImageSource = IconManager.GetOccurrenceImage("Occurrence32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<CreateProductForOccurrenceCommand>(), "product", "ProductAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_OCCURRENCE_PRODUCT" } }, 1, null) { Header = Language.GetLang("LANG_PRODUCT"), LargeImageSource = IconManager.GetProductImage("Product32") }, new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, new EditSearchCommand(scope, currentUser, executer, Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.Filter.SearchColumnDefinitionBuilder>()), "common", "Magnifier48") { ToolTipConstant = "LANG_TOOLTIP_EDIT_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) } }, new ToolbarButtonViewModel(scope, new DeleteSearchCommand(scope, currentUser, executer), "common", "MagnifierDelete48") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSavedSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope), new HideIfNoEditableSearchSelectionRule(perspectiveScope, currentUser) } }, new ToolbarButtonViewModel(scope, commandFactory.Create<ClearSearchCommand>(), "common", "Remove") { ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope) } } }, 0, new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) }) { Header = Language.GetLang("LANG_SEARCH"), LargeImageSource = IconManager.GetCommonImage("Magnifier48"), Background = Brushes.LightYellow} }, null) { Header = Language.GetLang("LANG_OCCURRENCE") });
// Systems tab. The whole tab carries HideIfNoSystemReadRightsRule for the current user, the same
// rule that guards the system browser, graph and systems toggles on the Views tab. Its delete
// button builds another DeleteOccurrenceCommand, this time titled LANG_DELETE_COMPONENT, with its
// own service instances, separate from the Occurrences tab's. Both create-component buttons use
// the same icon but different factory-built commands, one of them placing the component in a
// system. The search group repeats the Occurrences tab's rules.
result.Add(new ToolbarTabViewModel(TabType.Systems, TabFocusBehavior.DoNotFocus, new[] { new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<CreateComponentCommand>(), "occurrence", "OccurrenceInSystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT", UseLargeIcon = true }, new ToolbarButtonViewModel(scope, commandFactory.Create<CreateComponentInSystemCommand>(), "occurrence", "OccurrenceInSystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT_IN_SYSTEM", UseLargeIcon = true }, new ToolbarButtonViewModel(scope, new DeleteOccurrenceCommand(scope, Language.GetLang("LANG_DELETE_COMPONENT"), currentUser, Frontend.Infrastructure.DI.Container.Instance.Get<Domain.Services.Systems.DeleteComponentService>(), new DeleteSystemService(executer), executer), "occurrence", "OccurrenceDelete32") { ToolTipConstant = "LANG_TOOLTIP_LANG_DELETE_COMPONENT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<AddMemberCommand>(), "occurrence", "SystemComponent") { ToolTipConstant = "LANG_TOOLTIP_MAKE_COMPONENT_BECOME_MEMBER" }, new ToolbarButtonViewModel(scope, commandFactory.Create<ConnectToSystemCommand>(), "occurrence", "SystemComponent") { ToolTipConstant = "LANG_TOOLTIP_CONNECT_TO_SYSTEM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<SelectSystemsConnectedToOccurrenceCommand>(), "occurrence", "SystemComponent") { ToolTipConstant = "LANG_TOOLTIP_SYSTEM_MEMBERSHIPS" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.OpenArticleForOccurrenceCommand>(), "article", "Article32") { ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM" } }, 2, null) { Header = Language.GetLang("LANG_COMPONENT"), LargeImageSource = IconManager.GetOccurrenceImage("SystemComponent") }, new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, commandFactory.Create<CreateSystemCommand>(), "system", "SystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_ADD_SYSTEM", UseLargeIcon = true }, new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteSystemCommand>(), "system", "SystemDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SYSTEM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<CopySystemCommand>(), "common", "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_SYSTEM" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddSystemFileCommand>(), "file", "FileAdd32") { ToolTipConstant = "LANG_TOOLTIP_SYSTEM_ADD_DOCUMENT" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToSystemsCommand>(), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_SYSTEM_LINK_TO_DOCUMENT" } }, 0, null) { Header = Language.GetLang("LANG_SYSTEM"), LargeImageSource = IconManager.GetSystemImage("SystemColor") }, new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, new EditSearchCommand(scope, currentUser, executer, Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.Filter.SearchColumnDefinitionBuilder>()), "common", "Magnifier48") { ToolTipConstant = "LANG_TOOLTIP_EDIT_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) } }, new ToolbarButtonViewModel(scope, new DeleteSearchCommand(scope, currentUser, executer), "common", "MagnifierDelete48") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSavedSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope), new HideIfNoEditableSearchSelectionRule(perspectiveScope, currentUser) } }, new ToolbarButtonViewModel(scope, commandFactory.Create<ClearSearchCommand>(), "common", "Remove") { ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope) } } }, 0, new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) }) { Header = Language.GetLang("LANG_SEARCH"), LargeImageSource = IconManager.GetCommonImage("Magnifier48"), Background = Brushes.LightYellow} }, new VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) }) { Header = Language.GetLang("LANG_SYSTEM") });
// Export tab, set to FocusIfHasContent. The PDF reports dropdown is always present, and its
// entries come from reportMenuItemProvider. The Excel export group is hidden by
// HideIfListNotInFocusRule. The Views tab's list view group creates a second, separate
// ExportListToExcelCommand from the factory.
result.Add(new ToolbarTabViewModel(TabType.Export, TabFocusBehavior.FocusIfHasContent, new[] { new ToolbarGroupViewModel(new[] { new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_PDF_REPORTS"), "export_and_report", "ExportPdfColor32", perspectiveScope, reportMenuItemProvider) { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_PDF_REPORTS" } }, 0, null) { Header = Language.GetLang("LANG_PDF_REPORTS"), LargeImageSource = IconManager.GetExportAndReportImage("ExportAndReport32") },  new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, commandFactory.Create<ExportListToExcelCommand>(), "export_and_report", "ExportExcel32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_EXPORT_LIST_TO_EXCEL" } }, 0, new VisibilityRules { new HideIfListNotInFocusRule(scope) }) { Header = Language.GetLang("LANG_EXCEL_EXPORT"), LargeImageSource = IconManager.GetExportAndReportImage("ExportExcel32") } }, null) { Header = Language.GetLang("LANG_EXPORT") });
// Views tab. The show/hide group holds twelve TogglePaneButtonViewModel<T> entries, and the pane
// each one drives is chosen by its type argument. Several of those types are the using aliases
// declared at the top: SystemBrowserViewModel, for example, resolves to
// Desktop.Systems.Lists.ComponentsViewModel, so editing an alias changes which pane a toggle
// opens. The three system toggles use the overload that takes a second caption and visibility
// rules, and the log toggle sets no icon. The layout dropdown draws on layoutMenuProvider. The
// list view group offers column and Excel commands only while a list has focus.
result.Add(new ToolbarTabViewModel(TabType.Views, TabFocusBehavior.DoNotFocus, new[] { new ToolbarGroupViewModel(new List<ToolbarToggleButtonViewModel> { new TogglePaneButtonViewModel<PropertyPanelViewModel>(scope, Language.GetLang("LANG_PROPERTIES")) { IconGroup = "common", Icon = "Properties32", UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_PROPERTIES" },  new TogglePaneButtonViewModel<SpecificationPaneViewModel>(scope, Language.GetLang("LANG_SPESIFICATION")) { IconGroup = "common", Icon = "DynamicGui32", ToolTipConstant = "LANG_TOOLTIP_SPECIFICATIONS" }, new TogglePaneButtonViewModel<OccurrenceListViewModel>(scope, Language.GetLang("LANG_OCCURRENCES")) { IconGroup = "occurrence", Icon = "Occurrence32", ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES" }, new TogglePaneButtonViewModel<TemplateOccurrenceListViewModel>(scope, Language.GetLang("LANG_STD_OCCURENCES")){IconGroup = "article",Icon = "OccurrenceInRoomTemplate32",ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES_IN_ROOM_TEMPLATE"},new TogglePaneButtonViewModel<ArticleSubsListViewModel>(scope, Language.GetLang("LANG_SUB_ARTICLES")) { IconGroup = "article_sub", Icon = "ArticleSub32", ToolTipConstant = "LANG_TOOLTIP_SUB_ITEMS" },new TogglePaneButtonViewModel<ProductListViewModel>(scope, Language.GetLang("LANG_PRODUCTS")) { IconGroup = "product", Icon = "Product32", ToolTipConstant = "LANG_TOOLTIP_PRODUCTS" }, new TogglePaneButtonViewModel<FilePanelViewModel>(scope, Language.GetLang("LANG_DOCUMENTS")) { IconGroup = "article", Icon = "Files32", ToolTipConstant = "LANG_TOOLTIP_DOCUMENTS" }, new TogglePaneButtonViewModel<ImagePaneViewModel>(scope, Language.GetLang("LANG_PICTURES")) { IconGroup = "article_group", Icon = "ArticleGroup32", ToolTipConstant = "LANG_TOOLTIP_IMAGES" }, new TogglePaneButtonViewModel<SystemBrowserViewModel>(scope, Language.GetLang("LANG_SYSTEM_BROWSER"), Language.GetLang("LANG_SYSTEM_BROWSER"), new VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) }) { IconGroup = "system", Icon = "System", ToolTipConstant = "LANG_TOOLTIP_SYSTEM_BROWSER" }, new TogglePaneButtonViewModel<GraphViewModel>(scope, Language.GetLang("LANG_SYSTEMS_GRAPH"), Language.GetLang("LANG_SYSTEMS_GRAPH"), new VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) }) { IconGroup = "system", Icon = "System", ToolTipConstant = "LANG_TOOLTIP_SYSTEM_GRAPH" }, new TogglePaneButtonViewModel<SystemListViewModel>(scope, Language.GetLang("LANG_SYSTEMS"), Language.GetLang("LANG_SYSTEMS"), new VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) }) { IconGroup = "system", Icon = "System", ToolTipConstant = "LANG_TOOLTIP_SYSTEMS" }, new TogglePaneButtonViewModel<LogEntryListViewModel>(scope, Language.GetLang("LANG_LOG"), Language.GetLang("LANG_LOG")) { ToolTipConstant = "LANG_HISTORY" }, }, 0, null){Header = Language.GetLang("LANG_SHOW_HIDE")}, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_LAYOUT_CHANGE"), "common", "Layout32", perspectiveScope, layoutMenuProvider) { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_CHANGE_LAYOUT" }}, 0, null) { Header = Language.GetLang("LANG_LAYOUT") },new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, commandFactory.Create<AddRemoveColumnsCommand>(), "common", "AddRemoveColumns32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ADD_REMOVE_COLUMNS" }, new ToolbarButtonViewModel(scope, commandFactory.Create<ExportListToExcelCommand>(), "export_and_report", "ExportExcel32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_EXPORT_TO_EXCEL" } }, 0, new VisibilityRules { new HideIfListNotInFocusRule(scope) }) { Header = Language.GetLang("LANG_LISTVIEW"), LargeImageSource = IconManager.GetCommonImage("WindowList160"), Background = Brushes.LightYellow} }, null) { Header = Language.GetLang("LANG_VIEWS") });
// BIM tab, set to FocusIfHasContent. The model connection group has no rule, so reconnect, connect
// and disconnect show whether or not a model is connected. The viewer, article sync, match report
// and systems groups each carry HideIfNotConnectedToIFCRule on the project. The import-systems
// button adds HideIfCantImportSystemsFromIFCRule on top of its group's rule. Buttons built with a
// null icon group, or with none, get an Image file name instead. The spaces and highlight toggles
// use refreshable button types that take two image or icon names.
result.Add(new ToolbarTabViewModel(TabType.BIM, TabFocusBehavior.FocusIfHasContent, new[] { new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, new ReconnectToModelCommand(scope), "common", "CloudAdd60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_RECONNECT" }, new ToolbarButtonViewModel(scope, new ConnectToModelCommand(scope), "common", "CloudAdd60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_CONNECT" }, new ToolbarButtonViewModel(scope, new DisconnectFromModelCommand(scope), "common", "CloudDelete60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_DISCONNECT" } }, 0, null) { Header = Language.GetLang("LANG_MODEL_CONNECTION"), LargeImageSource = IconManager.GetCommonImage("Bim32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new TogglePaneButtonViewModel<IfcViewerViewModel>(scope, Language.GetLang("LANG_IFC_VIEWER")) { IconGroup = "common", Icon = "Bim32", UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_3D_VIEWER" }, new ToolbarButtonViewModel(scope, new ZoomInTopCommand(scope), "common", "ZoomIn60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ZOOM_TOP" }, new ToolbarButtonViewModel(scope, new ZoomOutCommand(scope), "common", "ZoomOut60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ZOOM_OUT" }, new ToolbarButtonViewModel(scope, new CreateImageFromViewerCommand(scope), "file", "FileImage60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_SAVE_AS_IMAGE" }, new ToolbarButtonViewModel(scope, new ZoomInClipCommand(scope), "common", "ZoomIn60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ZOOM_IN_CUT" }, new ToolbarButtonViewModel(scope, new IsolateCommand(scope), null) { Image = "camera-view.png", UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ISOLATE" }, new RefreshableToolbarButtonViewModel(scope, new ToggleIfcSpacesCommand(scope, ifcConnectionStatus), "show.png", "hide.png") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_HIDE_SPACES" }, new RefreshableIconToolbarButtonViewModel(scope, new ToggleHighlightOccurrencesInRoomCommand(scope, ifcConnectionStatus), "occurrence", "OccurrenceInRoom32", "Occurrence32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_HIGHLIGHT_OCCURRENCES" } }, 0, new VisibilityRules { new HideIfNotConnectedToIFCRule(projectBase) }) { Header = Language.GetLang("LANG_VIEWER"), LargeImageSource = IconManager.GetCommonImage("Bim32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] {new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Ifc.Commands.SynchronizeArticleWithIfcCommand>(), "common", "Synchronize60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_SYNCHRONIZE_WITH_MODEL" }}, 0, new VisibilityRules { new HideIfNotConnectedToIFCRule(projectBase) }) { Header = Language.GetLang("LANG_ARTICLES"), LargeImageSource = IconManager.GetCommonImage("Synchronize60") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Ifc.Commands.ArticleMatchResultCommand>()) { Image = "Link_30.png", UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ITEM_MATCH" }, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Ifc.Commands.RoomMatchResultCommand>()) { Image = "Link_30.png", UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ROOM_MATCH" }, new TogglePaneButtonViewModel<OccurrenceComparisonListViewModel>(scope, Language.GetLang("LANG_OCCURRENCE_COMPARISON_LIST")) { Image = "Link_30.png", UseLargeIcon = true, ToolTipConstant = "LANG_OCCURRENCE_COMPARISON_LIST_TOOLTIP" }}, 0, new VisibilityRules { new HideIfNotConnectedToIFCRule(projectBase) }) { Header = Language.GetLang("LANG_MATCH_REPORTS"), LargeImageSource = IconManager.GetCommonImage("Synchronize60")}, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Ifc.Commands.OpenImportSystemsCommand>(), null) { UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfCantImportSystemsFromIFCRule(projectBase) }, Image = "Arrow_Left_30.png", ToolTipConstant = "LANG_TOOLTIP_IMPORT_IFC"}, new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Ifc.Commands.SystemMatchResultCommand>(), null) { Image = "Link_30.png", UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_SYSTEM_MATCH" }, }, 0, new VisibilityRules { new HideIfNotConnectedToIFCRule(projectBase) }) { Header = Language.GetLang("LANG_SYSTEMS"), LargeImageSource = IconManager.GetCommonImage("Synchronize60") } }, null) { Header = Language.GetLang("LANG_BIM") });
// Pictures tab, hidden as a whole by HideIfImagesNotVisibleRule on scope. It has one group of
// eight image commands. The add-image command is the same generic type as the Articles tab's
// upload button but a separate instance. Most commands come from the factory, while the copy
// command is built directly on scope and so receives only the mediator.
result.Add(new ToolbarTabViewModel(TabType.Pictures, TabFocusBehavior.DoNotFocus, new[] { new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
            {
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.AddImageForEntityCommand<Domain.Article>>(), "file", "FileImage60") {UseLargeIcon = true,ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ARTICLE" },
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.DeleteImageCommand>(), "common", "RemoveCircle") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE" },
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.DownloadImageCommand>(), "common", "CloudDownload") {UseLargeIcon = true,ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"},
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.MoveUpImageCommand>(), "common", "ArrowUp") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP" },
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.MoveDownImageCommand>(), "common", "ArrowDown") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN" },
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.RotateImageCommand>(), "common", "Redo") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE" },
                new ToolbarButtonViewModel(scope, new CopyCommand(scope), "common", "Copy32"){UseLargeIcon = true,ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"},
                new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Images.Commands.ShowFullSizeImageCommand>(), "common", "Expand") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN" }
            }, 0, null) {Header = Language.GetLang("LANG_PICTURES")}}, new VisibilityRules { new HideIfImagesNotVisibleRule(scope) }) {Header = Language.GetLang("LANG_PICTURES")});
// Documents tab, built with TabType.Files and hidden as a whole by HideIfFilePanelNotVisibleRule.
// The document group's seven buttons include open-file and show-details, which share the
// FileOpen32 icon but run different commands. The link command here is titled LANG_LINK_TO_TYPE. A
// second group switches the file panel between icon and list display.
result.Add(new ToolbarTabViewModel(TabType.Files, TabFocusBehavior.DoNotFocus, new[] { new ToolbarGroupViewModel(new ToolbarButtonViewModel[] {
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddArticleFileCommand>(), "file", "FileAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ITEM_ADD_DOCUMENT" },
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.DeleteFileCommand>(), "file", "FileDelete32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_DELETE_DOCUMENT" },
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToArticlesCommand>(c => c.TitleConstant = "LANG_LINK_TO_TYPE"), "file", "FileLink60") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ITEM_LINK_TO_DOCUMENT" },
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.OpenFileCommand>(), "file", "FileOpen32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_OPEN_DOCUMENT" },
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.DownloadFileCommand>(), "file", "FileDownload32"){UseLargeIcon = true,ToolTipConstant = "LANG_TOOLTIP_DOWNLOAD_DOCUMENTS"},
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.UnlinkFilesCommand>(), "file", "FileUnlink") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_UNLINK_FROM_FILE" },
 new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.OpenFileDialogCommand>(), "file", "FileOpen32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_SHOW_DETAILS" }
}, 0, null) { Header = Language.GetLang("LANG_DOCUMENT"), LargeImageSource = IconManager.GetFileImage("File32") }, new ToolbarGroupViewModel(new ToolbarButtonViewModel[] { new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.SwitchIconsListCommand>(), "common", "WindowList260") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_DOCUMENT_SWITCH_VIEW"} }, 0, null) {Header = Language.GetLang("LANG_LAYOUT"),LargeImageSource = IconManager.GetCommonImage("Settings32")} }, new VisibilityRules { new HideIfFilePanelNotVisibleRule(scope) }) { Header = Language.GetLang("LANG_DOCUMENT") });

// Returns the ObservableCollection typed as IEnumerable. This method keeps no reference to it, so
// the set of tabs it holds is fixed once this returns.
return result; }
    }
}
