/*
 * Builds the Views tab of the toolbar from three groups: a Show/Hide group of toggle buttons that
 * open or close side panes, a Layout group holding one dropdown for changing the layout, and a
 * list group with column and Excel export commands. The constructor only stores its dependencies
 * and sets the header, and OnBuildGroups creates the groups in that order. Two mediators are kept:
 * the toggle and list buttons get scope, while the layout dropdown gets perspectiveScope together
 * with layoutMenuProvider. Visibility rules are attached to single buttons or to a group, never to
 * the tab itself.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Lists.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.WPF.Icons;
using Torvoza.Galtenix.Language;
using Desktop.Articles.ViewModels;
using Desktop.Common.Files;
using SYVARO.MainWindow.Layout;
using Desktop.Common.Occurrences;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using SystemBrowserViewModel = Desktop.Systems.Lists.ComponentsViewModel;
using Desktop.Systems.SystemGraph;
using Desktop.Systems.Lists;
using SYVARO.VisibilityRules;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    public class ViewsTab : ToolbarTabViewModel
    {
        #region constructors

        public ViewsTab(Mediator scope, IUser currentUser, LayoutMenuProvider layoutMenuProvider, ICommandFactory commandFactory, Frontend.Infrastructure.Notification.Mediator perspectiveScope)
            : base(TabType.View)
        {
            this.scope = scope;
            this.commandFactory = commandFactory;
            this.perspectiveScope = perspectiveScope;
            this.currentUser = currentUser;
            this.layoutMenuProvider = layoutMenuProvider;
            Header = Language.GetLang("LANG_VIEWS");
        }

        #endregion

        #region tabs

        protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
        {
            // The empty list gives the tab no tab-level visibility rules; all hiding comes from
            // the rules attached to individual buttons and groups below.
            return new List<Desktop.Common.IVisibilityRule>();
        }

        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Groups are added in the order they appear on the tab: show/hide, then layout, then
            // list view.
            var result = new List<ToolbarGroupViewModel>();

            // Each toggle is typed by the pane view model it controls and gets scope, a localized
            // label, an icon group, an icon name and a tooltip key; the order of this list is the
            // order of the buttons.
            var displayGroup = new List<ToolbarToggleButtonViewModel>
            {
                // side panel
                new TogglePaneButtonViewModel<Desktop.Common.Property.PropertyPanelViewModel>(scope, Language.GetLang("LANG_PROPERTIES"))
                                {
                                                        // Only this first toggle sets UseLargeIcon; the
                                                        // others leave that property at its default.
                                                        IconGroup = "common", Icon = "Properties32",
                                                        UseLargeIcon = true,
                                                        ToolTipConstant = "LANG_TOOLTIP_PROPERTIES"
                                },

                new TogglePaneButtonViewModel<SpecificationPaneViewModel>(scope, Language.GetLang("LANG_SPESIFICATION"))
                                {
                                                        IconGroup = "common", Icon = "DynamicGui32",
                                                        ToolTipConstant = "LANG_TOOLTIP_SPECIFICATIONS"
                                },

                new TogglePaneButtonViewModel<OccurrenceListViewModel>(scope, Language.GetLang("LANG_OCCURRENCES"))
                                {
                                                        IconGroup = "occurrence", Icon = "Occurrence32",
                                                        ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES"
                                },

                new TogglePaneButtonViewModel<TemplateOccurrenceListViewModel>(scope, Language.GetLang("LANG_STD_OCCURENCES"))
                                {
                                                        IconGroup = "article", Icon = "OccurrenceInRoomTemplate32",
                                                        ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES_IN_ROOM_TEMPLATE"
                                },

				new TogglePaneButtonViewModel<ArticleSubsListViewModel>(scope, Language.GetLang("LANG_SUB_ARTICLES"))
								{
														IconGroup = "article_sub", Icon = "ArticleSub32",
														ToolTipConstant = "LANG_TOOLTIP_SUB_ITEMS"
								},

				new TogglePaneButtonViewModel<ProductListViewModel>(scope, Language.GetLang("LANG_PRODUCTS"))
                                {
                                                        IconGroup = "product", Icon = "Product32",
                                                        ToolTipConstant = "LANG_TOOLTIP_PRODUCTS"
                                },
                
                new TogglePaneButtonViewModel<FilePanelViewModel>(scope, Language.GetLang("LANG_DOCUMENTS"))
                                {
                                                        IconGroup = "article", Icon = "Files32",
                                                        ToolTipConstant = "LANG_TOOLTIP_DOCUMENTS"
                                },

                new TogglePaneButtonViewModel<Desktop.Common.Images.ViewModels.ImagePaneViewModel>(scope, Language.GetLang("LANG_PICTURES"))
                {
                    IconGroup = "article_group",
                    Icon = "ArticleGroup32",
                    ToolTipConstant = "LANG_TOOLTIP_IMAGES"
                },

                new TogglePaneButtonViewModel<SystemBrowserViewModel>(scope, Language.GetLang("LANG_SYSTEM_BROWSER"), Language.GetLang("LANG_SYSTEM_BROWSER"), new Desktop.Common.VisibilityRules.VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) })
                                {
                                                        // The three system panes take a second title
                                                        // argument and a VisibilityRules set holding
                                                        // HideIfNoSystemReadRightsRule for currentUser, so
                                                        // they are hidden for a user without system read
                                                        // rights.
                                                        IconGroup = "system", Icon = "System",
                                                        ToolTipConstant = "LANG_TOOLTIP_SYSTEM_BROWSER"
                                },

                new TogglePaneButtonViewModel<GraphViewModel>(scope, Language.GetLang("LANG_SYSTEMS_GRAPH"), Language.GetLang("LANG_SYSTEMS_GRAPH"), new Desktop.Common.VisibilityRules.VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) })
                                {
                                                        // This uses the same icon group and icon as the
                                                        // system browser and carries its own instance of the
                                                        // read-rights rule.
                                                        IconGroup = "system", Icon = "System",
                                                        ToolTipConstant = "LANG_TOOLTIP_SYSTEM_GRAPH"
                                },

                new TogglePaneButtonViewModel<SystemListViewModel>(scope, Language.GetLang("LANG_SYSTEMS"), Language.GetLang("LANG_SYSTEMS"), new Desktop.Common.VisibilityRules.VisibilityRules { new HideIfNoSystemReadRightsRule(currentUser) })
                                {
                                                        // This is the last toggle, with the same rule and
                                                        // icon as the other two system panes.
                                                        IconGroup = "system", Icon = "System",
                                                        ToolTipConstant = "LANG_TOOLTIP_SYSTEMS"
                                }
            };
            // The display group is built with 0 and a null rule set, so unlike the list group it
            // has no group-level visibility rule.
            result.Add(new ToolbarGroupViewModel(displayGroup, 0, null)
            {
                Header = Language.GetLang("LANG_SHOW_HIDE")
            });

            // The layout group holds a single dropdown, which takes perspectiveScope and
            // layoutMenuProvider in place of scope.
            var layoutGroup = new ToolbarGroupViewModel(
                new ToolbarButtonViewModel[]
                {
                    new ToolbarDropdownButtonViewModel(
                        Language.GetLang("LANG_LAYOUT_CHANGE"),
                        "common",
                        "Layout32",
                        perspectiveScope,
                        layoutMenuProvider)
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_CHANGE_LAYOUT"
                    }
                })
            {
                Header = Language.GetLang("LANG_LAYOUT")
            };
            result.Add(layoutGroup);

            // Commands come from commandFactory rather than being constructed here, and each
            // button pairs its command with scope, an icon group and an icon name.
            var listGroup = new List<ToolbarButtonViewModel>
            {
                new ToolbarButtonViewModel(
                    scope,
                    commandFactory.Create<AddRemoveColumnsCommand>(),
                    "common",
                    "AddRemoveColumns32")
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_ADD_REMOVE_COLUMNS"
                },
                new ToolbarButtonViewModel(
                    scope,
                    commandFactory.Create<ExportListToExcelCommand>(), 
                    "export_and_report",
                    "ExportExcel32")
                {
                    UseLargeIcon = true,                    
                    ToolTipConstant = "LANG_TOOLTIP_EXPORT_TO_EXCEL"
                },
            };

            // HideIfListNotInFocusRule, built on scope, hides this whole group whenever no list
            // has focus; unlike the other two groups, it also sets a large image and a light
            // yellow background.
            result.Add(new ToolbarGroupViewModel(listGroup, 0, new Desktop.Common.VisibilityRules.VisibilityRules { new HideIfListNotInFocusRule(scope) })
            {
                Header = Language.GetLang("LANG_LISTVIEW"),
                LargeImageSource = IconManager.GetCommonImage("WindowList160"),
                Background = System.Windows.Media.Brushes.LightYellow
            });

            return result;
        }

        #endregion

        #region private fields

        /// <summary>
        /// Passed to the layout dropdown and used nowhere else in this class.
        /// </summary>
        private readonly LayoutMenuProvider layoutMenuProvider;
        /// <summary>
        /// Builds the current generation's commands in the perspective of this toolbar.
        /// </summary>
        private readonly ICommandFactory commandFactory;
        /// <summary>
        /// The perspective's mediator, for the current generation's dropdowns.
        /// </summary>
        private readonly Frontend.Infrastructure.Notification.Mediator perspectiveScope;
        /// <summary>
        /// Mediator handed to every toggle button, to both list buttons and to the list-focus rule;
        /// it is a different type from perspectiveScope.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Read only by the system read-rights rules on the three system panes.
        /// </summary>
        private readonly IUser currentUser;

        #endregion
    }
}
