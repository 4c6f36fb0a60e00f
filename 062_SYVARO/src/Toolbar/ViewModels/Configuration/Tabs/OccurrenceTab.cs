/*
 * Builds the Occurrences toolbar tab: the constructor only stores mediators, the data executer,
 * the current user and services, and OnBuildGroups later turns them into three groups: occurrence,
 * product and search. Most buttons take their command from the command factory. The delete,
 * equipment-list, swap and search commands are built here from the stored scope, user and
 * executer, and some services are fetched from the global DI container each time the groups are
 * built. Visibility comes from rules on the search buttons and the search group; the tab adds no
 * rule of its own.
 */
using LazyArticleDialogs = System.Lazy<Desktop.Common.CommonDialogs.ICommonArticleDialogs>;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Media;

    using Desktop.Common.Commands;
    using Desktop.Common.Filter.Commands;
    using Desktop.Common.Filter.ViewModels;
    using Desktop.Common.Images.Commands;
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar.Controls;
    using Desktop.Common.VisibilityRules;
    using IVisibilityRule = Desktop.Common.IVisibilityRule;
    using Domain;
    using Domain.Services;
    using Domain.Services.Component;
    using Domain.Services.Files;
    using Domain.Services.Images;
    using Domain.Services.Systems;

    using Frontend.WPF.Icons;
    using Frontend.WPF.Services;

    using Infrastructure.Data;
    using Infrastructure.FileService;
    using Infrastructure.ORM;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;

    using Files.Commands;
    using Occurrences.Commands;
    using Desktop.Common.Products.Commands;
    using VisibilityRules;
    using IUser = Domain.IUser;
    using IProject = Domain.IProject;
    using Occurrence = Domain.Occurrence;
    using DeleteComponentService = Domain.Services.Systems.DeleteComponentService;
    using HideIfNoEditableSearchSelectionRule = Desktop.Common.HideIfNoEditableSearchSelectionRule;

    public class OccurrenceTab : ToolbarTabViewModel
    {
        private readonly IFileClassificationService classificationService;

        private readonly IUser currentUser;

        private readonly ISqlExecuter executer;

        private readonly IFileServicePreferences preferences;

        private readonly IProject projectBase;

        /// <summary>
        /// Target of the equipment-list button's callback, reached through InvokeMethod with a
        /// method name string and the room and list-type ids.
        /// </summary>
        private readonly Manager roomManager;

        /// <summary>
        /// Mediator given to every ToolbarButtonViewModel built here and to the directly built
        /// commands and rules. Only the swap dropdown, its provider and the editable-search rule
        /// use perspectiveScope instead.
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar;
        /// perspectiveScope is that perspective's mediator, for its rules and dropdowns.
        /// </summary>
        private readonly ICommandFactory commandFactory;

        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;

        private readonly IArticleSwapper swapper;

        private readonly IMessageBoxService messageBoxService;
        private readonly IProject project;

        /// <summary>
        /// Only stores its arguments and sets the localized header. No button or command exists
        /// until OnBuildGroups runs, so the services must be usable by then.
        /// </summary>
        public OccurrenceTab(Mediator scope, IProject projectBase, ISqlExecuter executer, IUser currentUser, IArticleSwapper swapper, IFileServicePreferences preferences, IFileClassificationService classificationService, Manager roomMananger, IMessageBoxService messageBoxService, IProject project, ICommandFactory commandFactory, Frontend.Infrastructure.Notification.Mediator perspectiveScope)
            : base(TabType.Occurrences)
        {
          this.project = project;
          this.scope = scope;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
            this.projectBase = projectBase;
            this.executer = executer;
            this.currentUser = currentUser;
            this.swapper = swapper;
            this.preferences = preferences;
            this.classificationService = classificationService;
            this.roomManager = roomMananger;
            this.messageBoxService = messageBoxService;

            this.Header = Language.GetLang("LANG_OCCURRENCE");
        }

        /// <summary>
        /// Returns an empty list, so this tab adds no tab-level rule; SystemsTab, by contrast, adds
        /// a system read-rights rule here.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            var rules = new List<IVisibilityRule>();

            return rules;
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            ObservableCollection<ToolbarGroupViewModel> groups = new ObservableCollection<ToolbarGroupViewModel>();

            ObservableCollection<ToolbarButtonViewModel> occurrenceButtons = new ObservableCollection<ToolbarButtonViewModel>();
            // The first five occurrence buttons use large icons; the image, document, link and
            // article buttons after them leave UseLargeIcon unset.
            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.CreateRoomOccurrenceCommand>(), "occurrence", "OccurrenceInRoomAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_ADD_TO_ROOM" });
            // Built directly rather than by the factory, with a localized label, the current user,
            // a DeleteComponentService resolved from the global container on each build, and a new
            // DeleteSystemService over the same executer. SystemsTab builds this same command
            // class with a component label.
            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, new DeleteOccurrenceCommand(this.scope, Language.GetLang("LANG_DELETE_OCCURRENCE"),this.currentUser, Frontend.Infrastructure.DI.Container.Instance.Get<DeleteComponentService>(), new DeleteSystemService(executer), executer), "occurrence", "OccurrenceDelete32") { UseLargeIcon = true,ToolTipConstant = "LANG_TOOLTIP_DELETE_OCCURRENCE" });
            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Occurrences.Commands.SplitOccurrenceCommand>(), "occurrence", "SplitOccurrence") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_SPLIT_OCCURRENCE" });
            // The dropdown works in perspectiveScope, and its provider gets a permission rule for
            // the current user. The article dialogs are wrapped in Lazy, so the container lookup
            // runs when Value is first read, not while the toolbar is built.
            occurrenceButtons.Add(new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_SWITCH_ARTICLE"), "occurrence", "OccurrenceSwap32", this.perspectiveScope, new Desktop.Common.Occurrences.Providers.SwapArticleMenuItemProvider(this.perspectiveScope, this.swapper, new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(this.currentUser), new LazyArticleDialogs(() => Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.CommonDialogs.ICommonArticleDialogs>()), this.executer)) { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_SWAP_ITEM" });
            // The command passes a room id and an equipment list type id to the lambda, which
            // forwards both to the room manager. The method is named by a string, so the compiler
            // does not check that call.
            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, new OpenRoomEquipmentListCommand(scope, (roomId, eqListTypeId) => roomManager.InvokeMethod("OpenRoomArticleQuantityWindowFromSYVARO", roomId, eqListTypeId)), "occurrence", "OccurrenceInRoom32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_OPEN_ITEM_LIST" });
            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<AddImageForEntityCommand<Occurrence>>(), "file", "FileImage60")
            {
                ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_OCCURRENCE"
            });
            // The command picks several files, so more than one document can be added in one
            // action.
            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.AddOccurrenceFileCommand>(), "file", "FileAdd32")
            {
                ToolTipConstant = "LANG_TOOLTIP_OCCURRENCE_ADD_DOCUMENT"
            });

            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToOccurrencesCommand>(), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_OCCURRENCE_LINK_TO_DOCUMENT" });

            occurrenceButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.OpenArticleForOccurrenceCommand>(), "article", "Article32") { ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM" });

            // The group reuses the tab's LANG_OCCURRENCE key, so the tab and its first group show
            // the same localized text.
            groups.Add(new ToolbarGroupViewModel(occurrenceButtons, 3)
            {
                Header = Language.GetLang("LANG_OCCURRENCE"),
                LargeImageSource = IconManager.GetOccurrenceImage("Occurrence32")
            });

            // The product group holds a single factory-built button with a large icon.
            groups.Add(new ToolbarGroupViewModel(new[] { new ToolbarButtonViewModel(scope, commandFactory.Create<CreateProductForOccurrenceCommand>(), "product", "ProductAdd32") { UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_NEW_OCCURRENCE_PRODUCT" } }, 1) { Header = Language.GetLang("LANG_PRODUCT"), LargeImageSource = IconManager.GetProductImage("Product32") });

            // These three search buttons and their group repeat those in SystemsTab, so a change
            // to search behaviour must be made in both tabs.
            ObservableCollection<ToolbarButtonViewModel> searchButtons = new ObservableCollection<ToolbarButtonViewModel>();
            // Edit carries the selection and viewable-selection rules. Its
            // SearchColumnDefinitionBuilder is resolved from the global container each time the
            // groups are built.
            searchButtons.Add(new ToolbarButtonViewModel(scope, new EditSearchCommand(scope, currentUser, executer, Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.Filter.SearchColumnDefinitionBuilder>()), "common", "Magnifier48") { ToolTipConstant = "LANG_TOOLTIP_EDIT_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) } });
            // Delete carries the most rules of the three: saved, viewable and editable selection.
            // The editable rule alone is built on perspectiveScope and the current user, not on
            // scope.
            searchButtons.Add(new ToolbarButtonViewModel(scope, new DeleteSearchCommand(scope, currentUser, executer), "common", "MagnifierDelete48") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSavedSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope), new HideIfNoEditableSearchSelectionRule(perspectiveScope, currentUser) } });
            // Clear carries only the search-selection rule.
            searchButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<ClearSearchCommand>(), "common", "Remove") { ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope) } });


            // The group has its own selection and viewable rules in addition to the buttons'
            // rules. It also has a light-yellow background, which the other two groups do not set.
            groups.Add(new ToolbarGroupViewModel(searchButtons, 0, new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) }) { Header = Language.GetLang("LANG_SEARCH"), LargeImageSource = IconManager.GetCommonImage("Magnifier48"), Background = Brushes.LightYellow });

            return groups;
        }
    }
}
