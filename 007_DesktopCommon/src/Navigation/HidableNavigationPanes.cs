/*
 * Exposes the IHidableNavigationPaneViewModel instances supplied by type discovery as an
 * enumerable. They are copied into a list once, in the constructor, so enumeration yields that
 * snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.TypeDiscovery;

namespace Desktop.Common.Navigation
{
    public class HidableNavigationPanes : IHidableNavigationPanes
    {
        private readonly IList<IHidableNavigationPaneViewModel> internalList;

        public HidableNavigationPanes(IInstancesOf<IHidableNavigationPaneViewModel> hidableNavigationPanes)
        {
            internalList = hidableNavigationPanes.ToList();
        }

        public IEnumerator<IHidableNavigationPaneViewModel> GetEnumerator()
        {
            return internalList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
