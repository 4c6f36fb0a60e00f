/*
 * Declares a contract for listing the available room view filters, reading the current one and
 * selecting another, with change notification via a weak event.
 */
using Domain;
using Integration.Desktop;
using Languages;
using System.Collections.Generic;

namespace Desktop.Rooms.ViewFilter {
    public interface IRoomRdsViewFilterManager {

        /// <summary>
        ///     The current ViewFilter was changed
        /// </summary>
        Infrastructure.Notification.WeakEvent CurrentViewFilterChanged { get; set; }

        IEnumerable<IRdsViewFilter> ViewFilters { get; }
        IViewFilter GetCurrentViewFilter ();
        void        SelectViewFilter ( IViewFilter viewFilter );
    }
}
