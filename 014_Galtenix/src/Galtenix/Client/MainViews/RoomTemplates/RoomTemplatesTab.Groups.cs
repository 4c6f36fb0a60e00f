/*
 * Builds three toolbar groups for the room template tab. The first is an RDS group with an open
 * button and a view-filter dropdown. The second is the clear-search group shared with the systems
 * tab. The third has two buttons that copy room data into a template, one from another template
 * and one from a room. Every command comes from the command factory. The buttons here state that
 * their can-execute check runs on the UI thread.
 */
using Desktop.Common;
using Desktop.Common.Filter.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.RoomTemplateList;
using Desktop.Rooms.RoomTemplates.Commands;
using Domain;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// The other part of RoomTemplatesTab (held nowhere; written from OnBuildGroups, the sibling groups
    /// and the commands the room template perspective has for them).
    /// </summary>
    internal partial class RoomTemplatesTab
    {
        /// <summary>
        /// Opens the selected template's RDS and picks the RDS view filter.
        /// </summary>
        private ToolbarGroupViewModel BuildRdsGroup()
        {
            // The open command is typed by room template and the room template list view model.
            // The dropdown's menu items come from the tab's rdsViewFilterMenuItemProvider.
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenRdsCommand<RoomTemplate, RoomTemplateListViewModel>>(),
                    icon: "RdsIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_RDS"
                },
                new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_VIEW_FILTER"), "RdsIcon", "FilterIcon", scope, rdsViewFilterMenuItemProvider, true)
            })
            {
                // The header and the dropdown label are both resolved through Language when the
                // group is built.
                Header = Language.GetLang("LANG_RFP"),
                IconName = "RdsIconBw"
            };
        }

        /// <summary>
        /// Reuses SystemsTab's static builder, so the clear-search group behaves the same on both
        /// tabs.
        /// </summary>
        private ToolbarGroupViewModel BuildSearchGroup() => Common.Tabs.SystemsTab.CreateClearSearchGroup(scope, cmdFactory);

        /// <summary>
        /// Both copy buttons use large icons with a copy overlay and check can-execute on the UI
        /// thread. Neither sets a tooltip.
        /// </summary>
        private ToolbarGroupViewModel BuildCopyRoomDataFromTemplate()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CopyRoomDataFromTemplateToTemplateCommand>(),
                    icon: "RoomTemplateIcon",
                    overlay: "CopyIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CopyRoomDataFromRoomToRoomTemplateCommand>(),
                    icon: "RoomIcon",
                    overlay: "CopyIcon",
                    canExecuteThread: CanExecuteThread.UiThread)
                {
                    UseLargeIcon = true
                }
            })
            {
                Header = Language.GetLang("LANG_COPY_ROOM_DATA_FROM_TEMPLATE"),
                IconName = "RoomTemplateIconBw"
            };
        }
    }
}
