/*
 * Defines the room templates' occurrence ribbon tab. It builds a fixed group of four buttons (open
 * article, go to item, delete occurrence and show/hide sub-articles), then appends one
 * equipment-list group for each list type the user may edit. Those groups come from the resolver
 * and can be either of the two group classes that export the shared interface.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Configuration;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.TemplateOccurrences;
using Domain;
using Galtenix.Client.MainViews.Configuration;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// Unlike the import/export tab, it sets no creation policy.
    /// </summary>
    [Export(PerspectiveConfigurationBase.RibbonTab)]
    internal class RoomTemplatesOccurrenceTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        /// <summary>
        /// The resolver maps equipment list types to the exported group instances.
        /// </summary>
        private readonly IItemResolver<IRoomTemplateEquipmentListToolbarGroup, EquipmentListType> types;
        private readonly IUserPermission permission;

        /// <summary>
        /// The tab uses manual focus behavior, and its header is set to the LANG_EQUIPMENT text.
        /// </summary>
        public RoomTemplatesOccurrenceTab(Mediator scope, ICommandFactory cmdFactory,
            IItemResolver<IRoomTemplateEquipmentListToolbarGroup, EquipmentListType> types,
            IUserPermission permission) : base(TabType.RoomTemplateOccurrences, TabFocusBehavior.Manual)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.types = types;
            this.permission = permission;
            Header = Language.GetLang("LANG_EQUIPMENT");
        }

        /// <summary>
        /// Each call rebuilds the commands, and the list groups are filtered again, so the result
        /// reflects the permission state at the time of the call.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The list is typed as the interface so that it can hold both the concrete fixed group
            // and the resolved interface groups.
            var groups = new List<IToolbarGroupViewModel>();
            // The fixed occurrence group is added first, so it always comes before the list
            // groups.
            groups.Add(new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<OpenArticleForTemplateOccurrenceCommand>(),
                    icon: "ArticleIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_OPEN_ITEM"
                },
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<GotoItemFromTemplateOccurrenceCommand>(),
                    icon: "ArticleIcon",
                    overlay: "GotoIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_GOTO_ITEM"
                },
                new ToolbarButtonViewModel(
                    scope, cmdFactory.Create<DeleteTemplateOccurrenceCommand>(),
                    icon: "OccurrenceInRoomTemplateIcon",
                    overlay: "RemovePermanentlyIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_DELETE_OCCURRENCE"
                },
                new ToggleRefreshableIconToolbarButtonViewModel(
                    scope, cmdFactory.Create<ToggleShowHideSubArticlesCommand>(),
                    pressedIcon: "SubItemIcon", unpressedIcon: "SubItemIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_SHOW_HIDE_SUB_ARTICLES"
                }
            })
            {
                // The header and icon belong to the fixed group, not to the tab.
                Header = Language.GetLang("LANG_OCCURRENCE"),
                IconName = "OccurrenceInRoomTemplateIconBw"
            });
            // Each candidate list type is passed to CanEditList, and only the groups whose type
            // passes are appended. If no type passes, the tab has just the fixed group.
            groups.AddRange(types.Get(t => permission.CanEditList(t)));
            return groups;
        }

        /// <summary>
        /// An empty rule list means this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
    }
}
