using Desktop.Common;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.ViewFilter;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands;
using Domain;
using Desktop.Common.MainViews;
using Desktop.Rooms.Area.RoomLevels;
using Languages;
using Desktop.Common.Focus;
using Desktop.Common.Wcf;

namespace Galtenix.Client.MainViews.Rooms
{
    /// <summary>
    /// Main rooms tab. It uses default focus behavior and adds no visibility rules.
    /// </summary>
    internal class RoomsTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly IUser user;
		private readonly IDbToArchiCadWcfClient wcfClientAc;
		private readonly IDbToRevitWcfClient wcfClient;
        private readonly IPerspectiveModule perspectiveModule;
        private readonly ICommandFactory cmdFactory;
        private readonly IRdsViewFilterMenuItemProvider rdsViewFilterMenuItemProvider;
		private readonly DepthFilterMenuItemProvider depthFilterMenuItemProvider;

        public RoomsTab(Mediator scope,
						IUser user,
                        IDbToArchiCadWcfClient wcfClientAc,
						IDbToRevitWcfClient wcfClient,
						IPerspectiveModule perspectiveModule,
						ICommandFactory cmdFactory,
                        IRdsViewFilterMenuItemProvider rdsViewFilterMenuItemProvider,
						DepthFilterMenuItemProvider depthFilterMenuItemProvider)
            : base(TabType.Rooms, TabFocusBehavior.Default)
        {
            this.scope = scope;
            this.user = user;
			this.wcfClientAc = wcfClientAc;
			this.wcfClient = wcfClient;
            this.perspectiveModule = perspectiveModule;
            this.cmdFactory = cmdFactory;
            this.rdsViewFilterMenuItemProvider = rdsViewFilterMenuItemProvider;
			this.depthFilterMenuItemProvider = depthFilterMenuItemProvider;
            Header = Language.GetLang("LANG_ROOMS");
        }

        /// <summary>
        /// Returns an empty rule list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }
    }
}
