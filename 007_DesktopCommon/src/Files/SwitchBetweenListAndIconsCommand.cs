/*
 * Toggles a toolbar button between offering the list layout and the icon layout, and runs an
 * injected action on each toggle to switch the view. The starting state is read from the
 * DocumentLayoutListShown preference, which is false when unset.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Languages;

namespace Desktop.Common.Files
{
	public class SwitchBetweenListAndIconsCommand : DesktopCommand, INeedOwner
	{
		private const string IconsIcon = "WindowThumbnail60";
		private const string ListIcon = "WindowList260";

		private bool isShowingList;
		private readonly string iconsTitle = Language.GetLang("LANG_FILE_SHOW_ICONS");
		private readonly string listTitle = Language.GetLang("LANG_FILE_SHOW_LIST");
		private readonly System.Action switchAction;

		public SwitchBetweenListAndIconsCommand(Mediator scope, IUserPreferenceService preferenceService, System.Action switchAction): base(scope)
		{
			this.switchAction = switchAction;
			// Owner is still null here, so the setter only stores the flag.
			this.IsShowingList = Convert.ToBoolean(preferenceService.GetPreference("DocumentLayoutListShown", false));
			this.Title = this.DetermineCurrentTitle();
		}

		/// <summary>
		/// Title is fixed at construction, so later toggles change only Owner.Title.
		/// </summary>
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
			this.switchAction.Invoke();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return DesktopCommand.EmptyPermissionChecks;
		}

		/// <summary>
		/// The button offers the other layout: with the list hidden (false) it shows ListIcon and
		/// the show-list title. After one toggle to true it shows IconsIcon and the show-icons
		/// title.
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
