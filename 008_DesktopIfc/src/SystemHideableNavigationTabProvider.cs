/*
 * Supplies no hideable navigation tabs: every read of the property returns an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Navigation;

namespace Desktop.Ifc
{
	class SystemHideableNavigationTabProvider : IHideableNavigationTabProvider
	{
		public IEnumerable<IHideableNavigationTabViewModel> HideableNavigationTabs
		{
			get { return Enumerable.Empty<IHideableNavigationTabViewModel>(); }
		}
	}
}
