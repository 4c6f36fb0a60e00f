/*
 * Combines a set of column filters into one active flag and one command that clears them all.
 * IsActive is recomputed from every filter whenever any of them fires FilterApplied or
 * FilterCleared.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class FiltersViewModel : PropertyChangedImpl
    {
        private bool isActive;

        public FiltersViewModel(IEnumerable<IColumnFilterViewModel> filters)
        {
            Filters = filters;
            foreach (var columnFilter in Filters)
            {
                columnFilter.FilterApplied += (vm, args) => { IsActive = Filters.Any(filter => filter.IsActive); };
                columnFilter.FilterCleared += vm => { IsActive = Filters.Any(filter => filter.IsActive); };
            }

            ClearFiltersCommand = new DelegateCommand(args =>
            {
                // Clear(true) also resets each filter's operator to its first one. Each clear
                // fires FilterCleared, so IsActive is recomputed along the way.
                Filters.ForEach(filterVm => filterVm.Clear(true));
            });
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                Notify("IsActive");
            }
        }


        public System.Windows.Input.ICommand ClearFiltersCommand { get; }

        public IEnumerable<IColumnFilterViewModel> Filters { get; }
    }
}
