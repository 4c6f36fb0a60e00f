/*
 * Relays occurrence filter updates from the perspective filter condition manager to this manager's
 * listeners. The constructor subscribes to the perspective manager's update event, and each update
 * is fired again, unchanged, through OccurrenceFilterChanged.
 */
using Desktop.Common.FilterConditions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Systems.Lists
{
    internal class ComponentListFilterConditionManager : IComponentListFilterConditionManager
    {
        private readonly IPerspectiveFilterConditionManager perspectiveFilterConditionManager;

        public ComponentListFilterConditionManager(IPerspectiveFilterConditionManager perspectiveFilterConditionManager)
        {
            this.perspectiveFilterConditionManager = perspectiveFilterConditionManager;
            // The event is created before the subscription below, so the first relayed update
            // already has an event object to fire.
            OccurrenceFilterChanged = new WeakEvent<DbFilter>();
            this.perspectiveFilterConditionManager.OccurrenceFilterUpdated += OnOccurrenceFilterChanged;
        }

        public WeakEvent<DbFilter> OccurrenceFilterChanged { get; set; }

        private void OnOccurrenceFilterChanged(DbFilter dbFilter)
        {
            OccurrenceFilterChanged.Fire(dbFilter);
        }
    }
}
