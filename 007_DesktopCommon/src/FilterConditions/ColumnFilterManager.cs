/*
 * Keeps two maps: the filters made per column id, cached on first request, and the filters
 * currently applied with their values. Filter view models report apply and clear through events,
 * which update the applied map and raise FilterChanged. ToDbFilter then turns each applied entry
 * into a domain condition and hands the list to the DbFilter factory. CurrentFilters,
 * AreAnyFiltersActive and GetFilterSummary read only the applied map.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.FilterConditions;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.FilterConditions
{
    /// <summary>
    /// The column filters of a list of TItem: one filter per column that can be filtered (a
    /// choice of values where the attribute has possible values, else by its storage type), made
    /// when the column's filter is first asked for. The applied filters give the list's DbFilter:
    /// the domain condition of each filter's current operator (matched by name, as the grid's
    /// operators are the domain's) with the applied value, combined with AND.
    /// </summary>
    public class ColumnFilterManager<TItem> : IColumnFilterManager<TItem>
        where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Storage types that get a typed filter when the attribute has no possible values; any
        /// other type gives the column no filter.
        /// </summary>
        private static readonly AttributeStorageType[] FilterableStorageTypes =
        {
            AttributeStorageType.Decimal, AttributeStorageType.Integer, AttributeStorageType.Text,
            AttributeStorageType.Boolean, AttributeStorageType.Date
        };

        private readonly IFilterConditionProvider<TItem> filterConditionProvider;
        private readonly IColumnFilterViewModelFactory columnFilterViewModelFactory;
        private readonly IFilterConditionDbFilterFactory dbFilterFactory;
        /// <summary>
        /// Column string id to its filters. The list holds at most one filter, and is empty for a
        /// column that cannot be filtered.
        /// </summary>
        private readonly Dictionary<string, List<IColumnFilterViewModel>> filtersByColumn = new Dictionary<string, List<IColumnFilterViewModel>>();
        /// <summary>
        /// One entry per applied filter; re-applying a filter overwrites its value.
        /// </summary>
        private readonly Dictionary<IColumnFilterViewModel, object> appliedValues = new Dictionary<IColumnFilterViewModel, object>();

        public ColumnFilterManager(
            IFilterConditionProvider<TItem> filterConditionProvider,
            IColumnFilterViewModelFactory columnFilterViewModelFactory,
            IFilterConditionDbFilterFactory dbFilterFactory)
        {
            this.filterConditionProvider = filterConditionProvider;
            this.columnFilterViewModelFactory = columnFilterViewModelFactory;
            this.dbFilterFactory = dbFilterFactory;
            FilterChanged = new WeakEvent();
        }

        public WeakEvent FilterChanged { get; set; }

        public Dictionary<string, List<IColumnFilterViewModel>> CurrentFilters()
        {
            return appliedValues.Keys
                .GroupBy(f => f.StringId)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        public IEnumerable<IColumnFilterViewModel> GetApplicableFilters(string stringId)
        {
            List<IColumnFilterViewModel> filters;
            // A cached list, even an empty one, is returned without asking the provider again.
            if (filtersByColumn.TryGetValue(stringId, out filters))
            {
                return filters;
            }

            filters = new List<IColumnFilterViewModel>();
            var descriptors = filterConditionProvider.GetApplicableFilters(stringId).ToList();
            if (descriptors.Any())
            {
                // Storage type and possible values are read from the first descriptor only; all
                // descriptors go to the factory.
                var storageType = descriptors.First().Type.StorageType;
                IColumnFilterViewModel filter = null;
                // Possible values win over the storage type; e.g. a text attribute with a value
                // list gets a multi-select filter.
                if (descriptors.First().PossibleValues.Any())
                {
                    filter = columnFilterViewModelFactory.CreateMultiSelectColumnFilterViewModel(descriptors);
                }
                else if (FilterableStorageTypes.Contains(storageType))
                {
                    filter = columnFilterViewModelFactory.CreateFor(storageType, descriptors);
                }

                if (filter != null)
                {
                    // The manager learns of apply and clear only through these events.
                    filter.FilterApplied += OnFilterApplied;
                    filter.FilterCleared += OnFilterCleared;
                    filters.Add(filter);
                }
            }

            filtersByColumn[stringId] = filters;
            return filters;
        }

        public DbFilter ToDbFilter()
        {
            var conditions = new List<IFilterCondition>();
            foreach (var applied in appliedValues)
            {
                // Picks the descriptor condition whose operator has the same name as the filter's
                // current operator; if none matches, this filter adds nothing to the DbFilter.
                var condition = applied.Key.Filters
                    .OfType<IFilterAttributeTypeDescriptor>()
                    .Select(d => d.FilterCondition)
                    .FirstOrDefault(c => c.Operator.ToString() == applied.Key.CurrentOperator.ToString());
                if (condition == null)
                {
                    continue;
                }

                var values = applied.Value as IEnumerable;
                // A string is also IEnumerable, so it is excluded here; otherwise "abc" would be
                // set as three characters. Collections, e.g. a list of chosen values, go through
                // SetValues.
                if (values != null && !(applied.Value is string))
                {
                    condition.SetValues(values.Cast<object>());
                }
                else
                {
                    condition.SetValue(applied.Value);
                }

                conditions.Add(condition);
            }

            return dbFilterFactory.ToDbFilter(conditions);
        }

        public void ClearColumnFilter()
        {
            // Iterates over a copy, because clearing a filter can raise FilterCleared, whose
            // handler removes it from appliedValues while the loop runs.
            foreach (var filter in appliedValues.Keys.ToList())
            {
                filter.Clear(true);
            }
        }

        public bool AreAnyFiltersActive()
        {
            return appliedValues.Any();
        }

        public string GetFilterSummary()
        {
            // Label and value are joined without a separator; separate filters are joined with ",
            // ".
            return string.Join(", ", appliedValues.Keys.Select(f => f.Label + f.Value()));
        }

        private void OnFilterApplied(IColumnFilterViewModel filter, object value)
        {
            appliedValues[filter] = value;
            FilterChanged.Fire();
        }

        private void OnFilterCleared(IColumnFilterViewModel filter)
        {
            // FilterChanged is raised only if the filter was applied, so clearing an unapplied
            // filter raises nothing.
            if (appliedValues.Remove(filter))
            {
                FilterChanged.Fire();
            }
        }
    }
}
