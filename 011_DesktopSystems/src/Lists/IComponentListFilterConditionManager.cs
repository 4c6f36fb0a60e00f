using Desktop.Common.FilterConditions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Systems.Lists
{
    /// <summary>
    /// The component list's filter condition manager (bound to ComponentListFilterConditionManager).
    /// </summary>
    public interface IComponentListFilterConditionManager : IListFilterConditionManager
    {
        /// <summary>
        /// Raised with the new occurrence filter of the perspective.
        /// </summary>
        WeakEvent<DbFilter> OccurrenceFilterChanged { get; set; }
    }
}
