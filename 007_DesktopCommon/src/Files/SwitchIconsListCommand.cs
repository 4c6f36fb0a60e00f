/*
 * Toggles a toolbar button between offering the list layout and the icon layout. Each toggle asks
 * the module's shown file panel to switch its view. The starting state comes from the
 * DocumentLayoutListShown preference, which is false when unset. Title keeps the value computed in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Languages;

namespace Desktop.Common.Files
{
	public class SwitchIconsListCommand : DesktopCommand, INeedOwner
	{
		private const string IconsIcon = "WindowThumbnail60";
		private const string ListIcon = "WindowList260";

		private readonly IPerspectiveModule module;
		private bool isShowingList;
		private readonly string listTitle = Language.GetLang("LANG_FILE_SHOW_LIST");
		private readonly string iconsTitle = Language.GetLang("LANG_FILE_SHOW_ICONS");

		public SwitchIconsListCommand(Mediator scope, IPerspectiveModule module, IUserPreferenceService preferenceService) : base(scope)
		{
			this.module = module;
			// Owner is not yet set in the constructor, so only the flag is stored.
			this.IsShowingList = Convert.ToBoolean(preferenceService.GetPreference("DocumentLayoutListShown", false));
			this.Title = this.DetermineCurrentTitle();
		}

		public override string Title { get; }

		public ToolbarButtonViewModel Owner { get; set; }

		private bool IsShowingList
		{
			get => this.isShowingList;
			set
			{
				this.isShowingList = value;
				if (this.Owner != null)
				{
					this.Owner.Title = this.DetermineCurrentTitle();
					this.Owner.Icon = this.DetermineCurrentIcon();
				}
			}
		}

		protected override void ExecuteCore(object parameter)
		{
			this.IsShowingList = !this.IsShowingList;
			// When no FilePanelViewModel is shown, only the flag and the button change.
			this.module.Views.GetIfShown<FilePanelViewModel>()?.SwitchListView();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return DesktopCommand.EmptyPermissionChecks;
		}

		/// <summary>
		/// Gives the layout the button would switch to: false gives ListIcon and true gives
		/// IconsIcon.
		/// </summary>
		private string DetermineCurrentIcon()
		{
			if (!this.IsShowingList)
			{
				return ListIcon;
			}

			return IconsIcon;
		}

		private string DetermineCurrentTitle()
		{
			if (!this.IsShowingList)
			{
				return this.listTitle;
			}

			return this.iconsTitle;
		}
	}
}
