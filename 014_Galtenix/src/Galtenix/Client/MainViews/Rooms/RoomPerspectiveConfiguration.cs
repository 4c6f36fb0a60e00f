/*
 * Configures the rooms perspective: desired order 1, the 1 key, rooms title and icon, and
 * availability to anyone with room read rights.
 */
using System;
using System.Collections.Generic;

using Domain;

using Galtenix.Client.MainViews.Configuration;

using Languages;

using Desktop.Common.Focus;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using System.Windows.Input;

namespace Galtenix.Client.MainViews.Rooms
{
	internal class RoomPerspectiveConfiguration : PerspectiveConfigurationBase
	{
		private readonly IUserPermission userPermission;

		/// <summary>
		/// The toolbar configuration reaches the base as a factory function rather than an
		/// instance, along with the layouts function, ModuleType.Rooms and the focus rules.
		/// </summary>
		public RoomPerspectiveConfiguration(Func<RoomPerspectiveToolbarConfiguration> createToolbarConfiguration, RoomPerspectiveFocusRules focusRules, IUserPermission userPermission, Func<IEnumerable<Layout>> layouts)
			: base(layouts, ModuleType.Rooms, createToolbarConfiguration, focusRules)
		{
			this.userPermission = userPermission;
		}

		public override bool HasSidebarButton { get { return true; } }
		public override int DesiredOrder { get { return 1; } }

		public override string IconResourceName { get { return "RoomIcon"; } }
		public override string Title { get { return Language.GetLang("LANG_ROOMS"); } }
		public override Key KeybindingKey { get { return Key.D1; } }
		/// <summary>
		/// Room read rights alone decide availability; unlike the function program, no user
		/// preference can hide this perspective.
		/// </summary>
		public override bool AvailableToCurrentUser { get { return userPermission.RoomRights.HasReadPermission(); } }
	}
}
