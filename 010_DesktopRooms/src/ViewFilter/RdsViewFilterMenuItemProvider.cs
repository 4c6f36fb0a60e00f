/*
 * Builds the menu entries for choosing a room data-sheet view filter. Each filter the manager
 * lists becomes one RdsViewFilterTypeViewModel, which gets the shared manager and the user
 * permission so it can label itself and select its filter. The menu reports itself as always
 * visible and enabled.
 */
namespace Desktop.Rooms.ViewFilter
{
    using System.Collections.Generic;
    using Desktop.Common.Filter;
    using Desktop.Common.Toolbar.Controls;
    using Domain;

    public class RdsViewFilterMenuItemProvider : MenuItemProviderBase, IRdsViewFilterMenuItemProvider
    {
        private readonly Domain.IRoomRdsViewFilterManager viewFilterManager;
        private readonly IUserPermission permission;

        public RdsViewFilterMenuItemProvider(Domain.IRoomRdsViewFilterManager viewFilterManager, IUserPermission permission)
        {
            this.viewFilterManager = viewFilterManager;
            this.permission = permission;
        }

        public override bool CanBeVisible
        {
            get { return true; }
        }

        public override bool IsEnabled
        {
            get { return true; }
        }

        protected override IList<object> GetMenuItems()
        {
            var filters = new List<object>();

            // Enumerating ViewFilters loads the filters on first use and, for admins, ends with an
            // extra entry that shows every element.
            foreach (var filterType in this.viewFilterManager.ViewFilters)
            {
                filters.Add(new RdsViewFilterTypeViewModel(filterType, this.viewFilterManager, permission));
            }

            return filters;
        }
    }
}
