/*
 * Contract for the set of column filters on a grid. It lists the current filters by string id and
 * the filters that apply to one id, turns them into a single DbFilter, and clears them. It also
 * reports whether any filter is active, gives a text summary, and exposes FilterChanged as a weak
 * event.
 */
using Infrastructure.Notification;
using Infrastructure.ORM;
namespace Frontend.Controls.WPF.GridListView.ColumnFilters {
    using System.Collections.Generic;

    using Infrastructure.Notification;

    public interface IColumnFilterManager {
        #region PROPERTIES

        WeakEvent FilterChanged { get; set; }

        #endregion

        #region METHODS

        Dictionary<string, List<IColumnFilterViewModel>> CurrentFilters();
        IEnumerable<IColumnFilterViewModel> GetApplicableFilters(string stringId);
        DbFilter ToDbFilter();
        void ClearColumnFilter();
        bool AreAnyFiltersActive();
        string GetFilterSummary();

        #endregion
    }
}
