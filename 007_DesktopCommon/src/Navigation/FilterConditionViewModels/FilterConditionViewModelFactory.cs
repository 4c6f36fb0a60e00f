using System.Collections.Generic;
using System.Linq;
using Desktop.Common.FilterConditions;
using Domain.Services.FilterConditions;
using Domain.Services.FilterConditions.Providers;

namespace Desktop.Common.Navigation.FilterConditionViewModels
{
    /// <summary>
    /// One entry per multi-select condition the perspective's filter group provider offers (the
    /// kind the filter group shows), each filtering through the perspective's filter condition
    /// manager.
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
            return filterGroupProvider.GetFilterConditions().OfType<IMultiSelectFilterCondition>()
                .Select(condition => new RelationMultiSelectFilterConditionViewModel(condition, filterConditionManager))
                .ToList();
        }
    }
}
