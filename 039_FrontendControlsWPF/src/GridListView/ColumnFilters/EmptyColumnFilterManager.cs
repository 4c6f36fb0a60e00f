/*
 * Null-object column filter manager: it holds no filters, reports nothing active, produces
 * DbFilter.Empty and an empty summary, and ignores clear requests. FilterChanged is created so it
 * is non-null, but nothing here fires it.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class EmptyColumnFilterManager<TItem> : IColumnFilterManager<TItem>
        where TItem : DbParametricItem
    {
        public EmptyColumnFilterManager()
        {
            FilterChanged = new WeakEvent();
        }

        public WeakEvent FilterChanged { get; set; }

        public Dictionary<string, List<IColumnFilterViewModel>> CurrentFilters()
        {
            // Returns a new empty dictionary on each call, so changes by a caller affect nothing
            // else.
            return new Dictionary<string, List<IColumnFilterViewModel>>();
        }

        public IEnumerable<IColumnFilterViewModel> GetApplicableFilters(string stringId)
        {
            return Enumerable.Empty<IColumnFilterViewModel>();
        }

        public DbFilter ToDbFilter()
        {
            return DbFilter.Empty;
        }

        public void ClearColumnFilter()
        {
        }

        public bool AreAnyFiltersActive()
        {
            return false;
        }

        public string GetFilterSummary()
        {
            return string.Empty;
        }
    }
}
