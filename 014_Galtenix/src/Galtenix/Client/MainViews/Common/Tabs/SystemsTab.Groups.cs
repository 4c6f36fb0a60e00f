/*
 * Builds the systems tab's toolbar groups. The component group has five buttons, and the search
 * group has a single clear-search button. Each button pairs a command from the command factory
 * with an icon and an optional overlay, and tooltips are given as language keys. The search group
 * builder is static and takes its scope and factory as arguments, so another tab can build the
 * same group without a SystemsTab instance.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Filter.Commands;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Systems.Commands;
using Languages;

namespace Galtenix.Client.MainViews.Common.Tabs
{
    /// <summary>
    /// The other part of SystemsTab (held nowhere; written from OnBuildGroups, its sibling groups and
    /// the component and search groups of SYVARO's older SystemsTab).
    /// </summary>
    internal partial class SystemsTab
    {
        /// <summary>
        /// Of the five buttons, only the first two use large icons. The third create button and the
        /// open-article button have no overlay or tooltip set beyond what is shown.
        /// </summary>
        private ToolbarGroupViewModel CreateGeneralGroup()
        {
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateComponentCommand>(), "ComponentIcon", "AddIcon")
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateComponentInSystemCommand>(), "SystemComponentIcon", "AddIcon")
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_NEW_COMPONENT_IN_SYSTEM"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<CreateSystemComponentCommand>(), "SystemComponentIcon", "AddIcon"),
                new ToolbarButtonViewModel(scope, cmdFactory.Create<DeleteOccurrenceCommand>(), "ComponentIcon", "RemovePermanentlyIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_LANG_DELETE_COMPONENT"
                },
                new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenArticleForOccurrenceCommand>(), "ArticleIcon")
                {
                    ToolTipConstant = "LANG_TOOLTIP_OPEN_OCCURRENCE_ITEM"
                }
            }, 2)
            {
                // Resolved when the group is built, so the header shows the language that was
                // active at that moment.
                Header = Language.GetLang("LANG_COMPONENT"),
                IconName = "ComponentIconBw"
            };
        }

        /// <summary>
        /// Uses the shared static builder, so this tab and the room template tab get the same
        /// layout and visibility rule.
        /// </summary>
        private ToolbarGroupViewModel CreateSearchGroup() => CreateClearSearchGroup(scope, cmdFactory);

        /// <summary>The search group (clear search, shown while a search is selected); RoomTemplatesTab's too.</summary>
        internal static ToolbarGroupViewModel CreateClearSearchGroup(Frontend.Infrastructure.Notification.Mediator scope, ICommandFactory cmdFactory)
        {
            // Each call builds new view models bound to the given scope, and the visibility rule
            // is given that same scope.
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarButtonViewModel(scope, cmdFactory.Create<ClearSearchCommand>(), "SearchIcon", "RemoveIcon")
                {
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_CLEAR_SEARCH"
                }
            }, 0, new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNoSearchSelectionRule(scope) }))
            {
                Header = Language.GetLang("LANG_SEARCH"),
                IconName = "SearchIconBw"
            };
        }
    }
}
