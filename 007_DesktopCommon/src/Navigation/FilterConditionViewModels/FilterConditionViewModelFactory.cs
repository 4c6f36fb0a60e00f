using System.Collections.Generic;
using System.Linq;
using Desktop.Common.FilterConditions;
using Domain.Services.FilterConditions.Providers;

namespace Desktop.Common.Navigation.FilterConditionViewModels
{
    /// <summary>
    /// One multi-select entry per condition the perspective's filter group provider offers, each
    /// filtering through the perspective's filter condition manager.
    /// </summary>
    public class FilterConditionViewModelFactory : IFilterConditionViewModelFactory
    {
        private readonly IPerspectiveFilterGroupProvider filterGroupProvider;
        private readonly IPerspectiveFilterConditionManager filterConditionManager;

        public FilterConditionViewModelFactory(IPerspectiveFilterGroupProvider filterGroupProvider, IPerspectiveFilterConditionManager filterConditionManager)
        {
            this.filterGroupProvider = filterGroupProvider;
            this.filterConditionManager = filterConditionManager;
        }

        public IEnumerable<IFilterConditionViewModel> CreateFilterGroupViewModels()
        {
            return filterGroupProvider.GetFilterConditions()
                .Select(condition => new RelationMultiSelectFilterConditionViewModel(condition, filterConditionManager))
                .ToList();
        }
    }
}
