/*
 * Builds the Log tab with one group of three buttons. These are a button whose command shows the
 * article log, a toggle for the log entry list pane, and a toggle button for the change-list
 * command from the factory. The base call passes the default TabFocusBehavior value rather than
 * IsAlwaysVisible, and the tab adds no tab-level rules.
 */
using System.Collections.Generic;
using Desktop.Common.ChangeList;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar.Controls;
using Domain.Services.ChangeLists;
using Torvoza.Galtenix.Language;
using SYVARO.Articles.Commands;
using SYVARO.Log.LogEntryList;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
	public class LogTab : ToolbarTabViewModel
	{
		/// <summary>
		/// Builds the current generation's commands in the perspective of this toolbar.
		/// </summary>
		private readonly ICommandFactory commandFactory;
		private readonly Mediator scope;
		private readonly IChangeListService changeListService;

		public LogTab(Mediator scope, IChangeListService changeListService, ICommandFactory commandFactory) : base(TabType.Log, default(TabFocusBehavior))
		{
			this.scope = scope;
			this.commandFactory = commandFactory;
			this.changeListService = changeListService;
			Header = Language.GetLang("LANG_LOG");
		}

		protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
		{
			List<ToolbarGroupViewModel> groups = new List<ToolbarGroupViewModel>();
			// The change-list command is created once per OnBuildGroups call and held in a local
			// before the group is built. The toggle button receives it and uses the same
			// ChangeList icon name for both of its icon arguments.
			ChangeListCommand changeListCommand = commandFactory.Create<ChangeListCommand>();

			groups.Add(new ToolbarGroupViewModel(
				new ToolbarButtonViewModel[]
				{
					new ToolbarButtonViewModel(scope, new ShowArticleLogCommand(scope), "common", "Log32")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_TOOLTIP_SHOW_LOG",
					},
					new TogglePaneButtonViewModel<LogEntryListViewModel>(scope, Language.GetLang("LANG_LOG"), Language.GetLang("LANG_LOG"))
					{
						IconGroup = "common",
						Icon = "ShowPane",
						UseLargeIcon = true,
						ToolTipConstant = "LANG_HISTORY",
					},
					new ToggleRefreshableIconToolbarButtonViewModel(scope, changeListCommand, "common", "ChangeList", "ChangeList")
					{
						UseLargeIcon = true,
						ToolTipConstant = "LANG_START_SESSION_LOG_CHANGE_LIST",
					},
				}, 2, null)
			{
				// The group was built with the value 2 and a null rule set, so no visibility rule
				// set is attached to it.
				Header = Language.GetLang("LANG_LOG"),
			});

			return groups;
		}

		protected override IEnumerable<Desktop.Common.IVisibilityRule> OnBuildRules()
		{
			return new List<Desktop.Common.IVisibilityRule>();
		}
	}
}
