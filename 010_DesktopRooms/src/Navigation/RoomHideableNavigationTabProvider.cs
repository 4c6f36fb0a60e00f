/*
 * Exposes one hideable navigation tab: the external data source navigation view model passed in at
 * construction. Each read of the property returns it in a new one-element list.
 */
using Desktop.Common.Navigation;
using System.Collections.Generic;

namespace Desktop.Rooms.Navigation
{
    internal class RoomHideableNavigationTabProvider : IHideableNavigationTabProvider
    {
        private readonly ExternalDataSourceNavigationViewModel ifcNavigation;

        public RoomHideableNavigationTabProvider(ExternalDataSourceNavigationViewModel ifcNavigation)
        {
            this.ifcNavigation = ifcNavigation;
        }

        public IEnumerable<IHideableNavigationTabViewModel> HideableNavigationTabs
        {
            get { return new List<IHideableNavigationTabViewModel> {ifcNavigation}; }
        }
    }
}
