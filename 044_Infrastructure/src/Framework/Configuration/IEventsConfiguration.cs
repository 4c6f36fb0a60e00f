/*
 * Chooses the implementation types for events by System.Type: the uncommitted event stream
 * coordinator, the event store and the subscriptions. Notifier types are added through
 * AddEventStoreChangeNotifier.
 */
namespace Infrastructure.Framework.Configuration
{
    #region Using Directives

    using System;

    #endregion Using Directives

    public interface IEventsConfiguration : IConfigurationElement
    {
        Type UncommittedEventStreamCoordinatorType { get; set; }
        Type EventStoreType { get; set; }
        Type EventSubscriptionsType { get; set; }

        void AddEventStoreChangeNotifier(Type type);
    }
}
