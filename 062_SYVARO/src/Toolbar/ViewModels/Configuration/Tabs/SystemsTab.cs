/*
 * Builds the Systems toolbar tab: the constructor stores mediators, the current user, the executer
 * and services, and OnBuildGroups assembles component, system and search groups. The tab's own
 * rule ties it to the current user's system read rights. Most commands come from the command
 * factory. The component delete command and the search edit and delete commands are constructed
 * here from the stored scope, user and executer, and some services are pulled from the global DI
 * container each time the groups are built.
 */
namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Media;

    using Desktop.Common.Commands;
    using Desktop.Common.Filter.Commands;
    using Desktop.Common.Filter.ViewModels;
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar.Controls;
    using Desktop.Common.VisibilityRules;
    using IVisibilityRule = Desktop.Common.IVisibilityRule;
    using Domain;
    using Domain.Services.Component;
    using Domain.Services.Files;
    using Domain.Services.Systems;

    using Frontend.WPF.Icons;
    using Frontend.WPF.Services;

    using Infrastructure.Data;
    using Infrastructure.FileService;
    using Infrastructure.ORM;

    using Torvoza.Galtenix.Language;

    using Desktop.Systems.Commands;
    using SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles.SuggestionList;
    using SYVARO.Files.Commands;
    using SYVARO.Occurrences.Commands;
    using Desktop.Common.Systems.Commands;
    using SYVARO.VisibilityRules;
    using IComponentFactory = Domain.Services.Components.IComponentFactory;
    using DeleteComponentService = Domain.Services.Systems.DeleteComponentService;
    using HideIfNoEditableSearchSelectionRule = Desktop.Common.HideIfNoEditableSearchSelectionRule;

    public class SystemsTab : ToolbarTabViewModel
    {
        private readonly IFileClassificationService classificationService;

        private readonly IComponentFactory componentFactory;

        /// <summary>
        /// Used by the tab-level read-rights rule, the component delete command, both search
        /// commands and the editable-search rule.
        /// </summary>
        private readonly IUser currentUser;

        /// <summary>
        /// Shared by the component delete command, the DeleteSystemService created for it, and the
        /// edit and delete search commands.
        /// </summary>
        private readonly ISqlExecuter executer;

        private readonly IFileServicePreferences preferences;

        private readonly IProject projectBase;

        /// <summary>
        /// Mediator given to every button in this tab and to each command and rule built directly
        /// here. The one exception is HideIfNoEditableSearchSelectionRule, which takes
        /// perspectiveScope.
        /// </summary>
        private readonly Mediator scope;

        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar;
        /// perspectiveScope is that perspective's mediator, for its rules.
        /// </summary>
        private readonly ICommandFactory commandFactory;

        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;

        private readonly IMessageBoxService messageBoxService;

        private readonly IAddOccurrencesToSystemService addOccurrencesToSystemService;

        private readonly IDbItemMapperBuilderFactory dbItemMapperBuilderFactory;

        /// <summary>
        /// The dependencies are kept unchanged; the current commands come from the command factory.
        /// </summary>
        public SystemsTab(Mediator scope, IUser currentUser, IProject projectBase, IComponentFactory componentFactory, IFileServicePreferences preferences, ISqlExecuter executer, IFileClassificationService classificationService, IMessageBoxService messageBoxService, IAddOccurrencesToSystemService addOccurrencesToSystemService, IDbItemMapperBuilderFactory dbItemMapperBuilderFactory, ICommandFactory commandFactory, Frontend.Infrastructure.Notification.Mediator perspectiveScope)
            : base(TabType.Systems)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
            this.currentUser = currentUser;
            this.projectBase = projectBase;
            this.componentFactory = componentFactory;
            this.preferences = preferences;
            this.executer = executer;
            this.classificationService = classificationService;
            this.messageBoxService = messageBoxService;
            this.addOccurrencesToSystemService = addOccurrencesToSystemService;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            // Uses the same LANG_SYSTEM key as the system group's header, so the tab and that
            // group share one localized text.
            this.Header = Language.GetLang("LANG_SYSTEM");
        }

        /// <summary>
        /// Unlike OccurrenceTab, which returns an empty list, this tab adds one rule built from the
        /// current user, so its visibility depends on that user's system read rights.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>() { new HideIfNoSystemReadRightsRule(this.currentUser) };
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Three groups are added in order: component, system, search.
            List<ToolbarGroupViewModel> groups = new List<ToolbarGroupViewModel>();
            // The component group has seven buttons. Only the two create buttons use large icons,
            // and they show the same image, differing only in command and tooltip key. Delete is
            // the same DeleteOccurrenceCommand class as in OccurrenceTab, built here with the
            // component label, a container-resolved DeleteComponentService and a new
            // DeleteSystemService over the shared executer. The member, connect and memberships
            // buttons share the SystemComponent image.
            groups.Add(
                new ToolbarGroupViewModel(
                    new[]
                        {
                            new ToolbarButtonViewModel(this.scope, commandFactory.Create<CreateComponentCommand>(), "occurrence", "OccurrenceInSystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT", UseLargeIcon = true },
                            new ToolbarButtonViewModel(this.scope, commandFactory.Create<CreateComponentInSystemCommand>(), "occurrence", "OccurrenceInSystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT_IN_SYSTEM", UseLargeIcon = true },
                            new ToolbarButtonViewModel(this.scope, new DeleteOccurrenceCommand(this.scope, Language.GetLang("LANG_DELETE_COMPONENT"),this.currentUser, Frontend.Infrastructure.DI.Container.Instance.Get<DeleteComponentService>(), new DeleteSystemService(executer), executer), "occurrence", "OccurrenceDelete32") { ToolTipConstant = "LANG_TOOLTIP_LANG_DELETE_COMPONENT"},
                            new ToolbarButtonViewModel(this.scope, commandFactory.Create<AddMemberCommand>(), "occurrence", "SystemComponent") { ToolTipConstant = "LANG_TOOLTIP_MAKE_COMPONENT_BECOME_MEMBER" },
                            new ToolbarButtonViewModel(this.scope, commandFactory.Create<ConnectToSystemCommand>(), "occurrence", "SystemComponent") { ToolTipConstant = "LANG_TOOLTIP_CONNECT_TO_SYSTEM" },
                            new ToolbarButtonViewModel(this.scope, commandFactory.Create<SelectSystemsConnectedToOccurrenceCommand>(), "occurrence", "SystemComponent") { ToolTipConstant = "LANG_TOOLTIP_SYSTEM_MEMBERSHIPS" },
                            new ToolbarButtonViewModel(scope, commandFactory.Create<Desktop.Rooms.Commands.OpenArticleForOccurrenceCommand>(), "article", "Article32") { ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM" }
                        },
                    2)
                {
                    Header = Language.GetLang("LANG_COMPONENT"),
                    LargeImageSource = IconManager.GetOccurrenceImage("SystemComponent")
                });

            // The system group has five factory-built buttons, and only the create button uses a
            // large icon. The add-document and link-documents buttons reuse the FileAdd32 and
            // FileLink60 images of OccurrenceTab's document buttons.
            groups.Add(
                new ToolbarGroupViewModel(new[]
                                              {
                                                  new ToolbarButtonViewModel(
                                                      this.scope,
                                                      commandFactory.Create<CreateSystemCommand>(),
                                                      "system",
                                                      "SystemAdd32") { ToolTipConstant = "LANG_TOOLTIP_ADD_SYSTEM", UseLargeIcon = true },
                                                  new ToolbarButtonViewModel(
                                                      this.scope,
                                                      commandFactory.Create<DeleteSystemCommand>(),
                                                      "system",
                                                      "SystemDelete32") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SYSTEM" },
                                                  new ToolbarButtonViewModel(
                                                      this.scope,
                                                      commandFactory.Create<CopySystemCommand>(),
                                                      "common",
                                                      "Copy32") { ToolTipConstant = "LANG_TOOLTIP_COPY_SYSTEM"},
                                                  new ToolbarButtonViewModel(this.scope, commandFactory.Create<Desktop.Common.Files.AddSystemFileCommand>(), "file", "FileAdd32") { ToolTipConstant = "LANG_TOOLTIP_SYSTEM_ADD_DOCUMENT" },
                                                  new ToolbarButtonViewModel(this.scope, commandFactory.Create<Desktop.Common.Files.LinkFilesToSystemsCommand>(), "file", "FileLink60") { ToolTipConstant = "LANG_TOOLTIP_SYSTEM_LINK_TO_DOCUMENT" }
                                              },
                         0)
                {
                    Header = Language.GetLang("LANG_SYSTEM"),
                    LargeImageSource = IconManager.GetSystemImage("SystemColor")
                });

            // The same three search buttons and group rules as in OccurrenceTab; keep the two tabs
            // in step when changing them.
            ObservableCollection<ToolbarButtonViewModel> searchButtons = new ObservableCollection<ToolbarButtonViewModel>();
            // Edit carries the selection and viewable-selection rules and takes a
            // SearchColumnDefinitionBuilder resolved from the global container on each build.
            searchButtons.Add(new ToolbarButtonViewModel(scope, new EditSearchCommand(scope, currentUser, executer, Frontend.Infrastructure.DI.Container.Instance.Get<Desktop.Common.Filter.SearchColumnDefinitionBuilder>()), "common", "Magnifier48") { ToolTipConstant = "LANG_TOOLTIP_EDIT_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) } });
            // Delete adds saved- and editable-selection rules to the viewable one. The editable
            // rule takes perspectiveScope and the current user instead of scope.
            searchButtons.Add(new ToolbarButtonViewModel(scope, new DeleteSearchCommand(scope, currentUser, executer), "common", "MagnifierDelete48") { ToolTipConstant = "LANG_TOOLTIP_DELETE_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSavedSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope), new HideIfNoEditableSearchSelectionRule(perspectiveScope, currentUser) } });
            // Clear carries only the search-selection rule, the fewest of the three.
            searchButtons.Add(new ToolbarButtonViewModel(scope, commandFactory.Create<ClearSearchCommand>(), "common", "Remove") { ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH", UseLargeIcon = true, VisibilityRules = new VisibilityRules { new HideIfNoSearchSelectionRule(scope) } });

            // Group-level selection and viewable rules are added to the buttons' own rules. The
            // light-yellow background marks the search group the same way in both tabs.
            groups.Add(new ToolbarGroupViewModel(searchButtons, 0, new VisibilityRules { new HideIfNoSearchSelectionRule(scope), new HideIfNoViewableSearchSelectionRule(scope) }) { Header = Language.GetLang("LANG_SEARCH"), LargeImageSource = IconManager.GetCommonImage("Magnifier48"), Background = Brushes.LightYellow });

            return groups;
        }
    }
}
