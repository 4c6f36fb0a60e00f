/*
 * Registers Ninject bindings that map the events configuration and event store change manager
 * interfaces to their concrete classes when the module loads.
 */
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Events;
using Ninject.Modules;

namespace Integration.Components.Configuration
{
    public class LegacyInfrastructureNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IEventsConfiguration>().To<EventsConfiguration>();
            Bind<IEventStoreChangeManager>().To<EventStoreChangeManager>();
        }
    }
}
