using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Ninject;

namespace Infrastructure.Framework.Events
{
    /// <summary>
    /// The types of the event system; Initialize binds the coordinator type (by default the one that
    /// hands committed events to the event processors) and the change notifiers added.
    /// </summary>
    public class EventsConfiguration : IEventsConfiguration
    {
        private readonly List<Type> changeNotifierTypes = new List<Type>();

        public EventsConfiguration()
        {
            UncommittedEventStreamCoordinatorType = typeof(UncommittedEventStreamCoordinator);
        }

        public Type UncommittedEventStreamCoordinatorType { get; set; }
        public Type EventStoreType { get; set; }
        public Type EventSubscriptionsType { get; set; }

        public IEnumerable<Type> EventStoreChangeNotifierTypes => changeNotifierTypes;

        public void AddEventStoreChangeNotifier(Type type)
        {
            if (!changeNotifierTypes.Contains(type))
            {
                changeNotifierTypes.Add(type);
            }
        }

        public void Initialize(IContainer container)
        {
            container.Bind(typeof(IUncommittedEventStreamCoordinator), UncommittedEventStreamCoordinatorType);
            container.Bind(typeof(IEventsConfiguration), this);
        }
    }

    /// <summary>
    /// Told about event streams that were stored.
    /// </summary>
    public interface IEventStoreChangeNotifier
    {
        void Notify(EventStream eventStream);
    }

    public interface IEventStoreChangeManager
    {
        void NotifyChanges(EventStream eventStream);
    }

    /// <summary>
    /// Hands a stored stream to each change notifier type the events configuration holds.
    /// </summary>
    public class EventStoreChangeManager : IEventStoreChangeManager
    {
        private readonly IEventsConfiguration configuration;
        private readonly IKernel kernel;

        public EventStoreChangeManager(IEventsConfiguration configuration, IKernel kernel)
        {
            this.configuration = configuration;
            this.kernel = kernel;
        }

        public void NotifyChanges(EventStream eventStream)
        {
            var types = (configuration as EventsConfiguration)?.EventStoreChangeNotifierTypes ?? Enumerable.Empty<Type>();
            foreach (var type in types)
            {
                ((IEventStoreChangeNotifier)kernel.Get(type)).Notify(eventStream);
            }
        }
    }
}
