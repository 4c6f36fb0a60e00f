using System.Collections.Generic;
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

namespace Galtenix.Client.MainViews.Rooms
{
    using Item = IEquipmentListToolbarGroup;

    /// <summary>
    /// Equipment tab for the rooms view. It resolves one button group per equipment list type
    /// through the item resolver.
    /// </summary>
    internal class RoomsOccurrenceTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly IDbToArchiCadWcfClient wcfClientAc;
		private readonly IDbToRevitWcfClient wcfClientRevit;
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
        /// Returns an empty rule list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }

        /// <summary>
        /// The edit check for each list type is delegated to the user's permissions.
        /// </summary>
        private bool CanEditList(EquipmentListType t)
        {
            return permission.CanEditList(t);
        }
    }
}
