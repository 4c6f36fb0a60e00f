/*
 * Builds the rooms perspective's equipment tab. It starts with an occurrence group for opening or
 * going to the item behind an occurrence, splitting, showing sub-articles, moving, swapping, and
 * showing the occurrence in Revit or ArchiCAD, followed by the list groups from an item resolver
 * keyed by EquipmentListType. Because the resolver yields IEquipmentListToolbarGroup, each type
 * can be served by either the plain or the finishes group. The move and CAD buttons come from an
 * internal static method, so other occurrence tabs can call it with their own scope and clients.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Configuration;
using Desktop.Common.Occurrences;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Common.Tabs;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Desktop.Rooms.Occurrences;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Wcf;
using Desktop.Rooms.Commands;

namespace Galtenix.Client.MainViews.Rooms
{
    using Item = IEquipmentListToolbarGroup;

    /// <summary>
    /// Registered as TabType.Equipment, the tab RoomPerspectiveFocusRules picks for an Occurrence
    /// focused in OccurrencesInRoomListViewModel.
    /// </summary>
    internal class RoomsOccurrenceTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly IDbToArchiCadWcfClient wcfClientAc;
		private readonly IDbToRevitWcfClient wcfClientRevit;
		/// <summary>
		/// Produces the equipment list groups; OnBuildGroups asks it once per build, with
		/// CanEditList as the filter.
		/// </summary>
		private readonly IItemResolver<Item, EquipmentListType> types;
        private readonly MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider;
        private readonly SwapArticleMenuItemProvider swapArticleMenuItemProvider;
        private readonly ICommandFactory cmdFactory;
        private readonly IUserPermission permission;

        public RoomsOccurrenceTab(Mediator scope,
                                IDbToArchiCadWcfClient wcfClientAc,
								IDbToRevitWcfClient wcfClientRevit,
								IItemResolver<Item, EquipmentListType> types,
                                MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider,
                                SwapArticleMenuItemProvider swapArticleMenuItemProvider,
                                ICommandFactory cmdFactory,
                                IUserPermission permission)
            : base(TabType.Equipment, TabFocusBehavior.Default)
        {
            this.scope = scope;
            this.wcfClientAc = wcfClientAc;
			this.wcfClientRevit = wcfClientRevit;
            this.types = types;
            this.moveOccurrencesMenuItemProvider = moveOccurrencesMenuItemProvider;
            this.swapArticleMenuItemProvider = swapArticleMenuItemProvider;
            this.cmdFactory = cmdFactory;
            this.permission = permission;

            Header = Language.GetLang("LANG_EQUIPMENT");
        }

        /// <summary>
        /// The occurrence group first, then one group per equipment list type the user may edit.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The list is typed as IToolbarGroupViewModel so the resolved
            // IEquipmentListToolbarGroup items can be added to it. The four fixed buttons are
            // joined with the four from CreateMoveAndCadButtons through Concat, so the occurrence
            // group holds eight buttons.
            var groups = new List<IToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenArticleForOccurrenceCommand>(), "ArticleIcon")
                    {
                        // Open-item is the only large button in the occurrence group.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<GotoItemFromOccurrenceCommand>(), "ArticleIcon", "GotoIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_GOTO_ITEM"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SplitOccurrenceCommand>(), "OccurrenceInRoomIcon", "SplitIcon"),
                    new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<ToggleShowHideSubArticlesCommand>(), "SubItemIcon", "SubItemIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_SHOW_HIDE_SUB_ARTICLES"
                    }
                }.Concat(CreateMoveAndCadButtons(scope, cmdFactory, moveOccurrencesMenuItemProvider, swapArticleMenuItemProvider, wcfClientRevit, wcfClientAc)), 2)
                {
                    Header = Language.GetLang("LANG_OCCURRENCE"),
                    IconName = "OccurrenceInRoomIconBw"
                }
            };
            // CanEditList goes to the resolver as the filter, and the groups it returns follow the
            // occurrence group.
            groups.AddRange(types.Get(CanEditList));
            return groups;
        }

        /// <summary>
        /// Returns an empty list, so the tab adds no rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }

        /// <summary>
        /// Move to another room or list, swap the item, and show in Revit or ArchiCAD while one runs;
        /// the article perspective's occurrence tab has them too.
        /// </summary>
        internal static IEnumerable<ToolbarButtonViewModel> CreateMoveAndCadButtons(Mediator scope, ICommandFactory cmdFactory, MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider,
            SwapArticleMenuItemProvider swapArticleMenuItemProvider, IDbToRevitWcfClient wcfClientRevit, IDbToArchiCadWcfClient wcfClientAc)
        {
            // Returns four buttons in a fixed order: move dropdown, swap dropdown, Revit and
            // ArchiCAD. Each CAD button gets a new hide rule subscribed to the scope's Occurrence
            // selection Changed.After event. The parameters take the Revit client before the
            // ArchiCAD client.
            return new[]
            {
                new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_MOVE"), "OccurrenceIcon", "MoveIcon", scope, moveOccurrencesMenuItemProvider, true),
                new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_CHOOSE_ARTICLE"), "ArticleIcon", "SwapIcon", scope, swapArticleMenuItemProvider, true)
                {
                    ToolTipConstant = "LANG_TOOLTIP_SWAP_ITEM"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowOccurrenceInRevitCommand>(), "RevitIcon")
                {
                    VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfRevitNotOpenRule(wcfClientRevit).SubscribeTo(scope.For<Occurrence>().Selection.Changed.After) })
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowOccurrenceInArchiCADCommand>(), "ArchicadIcon")
                {
                    VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfArchiCADNotOpenRule(wcfClientAc).SubscribeTo(scope.For<Occurrence>().Selection.Changed.After) })
                }
            };
        }

        /// <summary>
        /// Delegates to IUserPermission.CanEditList, so the result reflects the user's rights at
        /// the moment the groups are built.
        /// </summary>
        private bool CanEditList(EquipmentListType t)
        {
            return permission.CanEditList(t);
        }
    }
}
