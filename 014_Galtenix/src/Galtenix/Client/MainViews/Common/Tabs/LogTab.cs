/*
 * Builds the Log toolbar tab with one group. The group has a button that shows the log and a
 * toggle button for the session change list. OnBuildRules adds no visibility rules, unlike the
 * Documents and Images tabs. Commands come from the shared factory and buttons bind to the shared
 * Mediator scope.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.ChangeList;
using Desktop.Common.Commands;
using Desktop.Common.Logs.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Common.Tabs
{
    /// <summary>
    /// Registered as TabType.Log with KeepCurrent focus behaviour; it needs no module because no
    /// rule depends on a panel.
    /// </summary>
    internal class LogTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;

        public LogTab(Mediator scope, ICommandFactory cmdFactory) : base(TabType.Log, TabFocusBehavior.KeepCurrent)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            Header = Language.GetLang("LANG_LOG");
        }

        #region VulcanRibbonElementViewModel

        /// <summary>
        /// An empty list, so this class adds no condition that would hide the tab.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }

        #endregion

        #region VulcanRibbonTabViewModel

        /// <summary>
        /// The group's second constructor argument is 2 here, where DocumentsTab and ImagesTab pass
        /// 0.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var groups = new List<ToolbarGroupViewModel>();

            // The array mixes a plain button with a ToggleRefreshableIconToolbarButtonViewModel.
            // The toggle button is given a colour and a black-and-white icon name instead of a
            // main and an overlay icon.
            groups.Add(new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ShowLogCommand>(), "LogIcon", "")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_SHOW_LOG"
                    },
                    new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<ChangeListCommand>(), "ChangeListIcon", "ChangeListIconBw")
                    {
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_START_SESSION_LOG_CHANGE_LIST"
                    }
                }, 2)
            {
                Header = Language.GetLang("LANG_LOG"),
                IconName = "LogIconBw"
            });

            // A single group headed by the same LANG_LOG text as the tab.
            return groups;
        }

        #endregion
    }
}
