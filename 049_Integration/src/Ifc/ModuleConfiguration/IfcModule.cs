/*
 * Ninject module that, once loaded, resolves every IExternalRoomConfigurationProvider request to
 * IfcRoomConfigurationProvider.
 */
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.IFC.Room.Configuration;
using Ninject.Modules;

namespace Integration.IFC.ModuleConfiguration
{
    public class IfcModule : NinjectModule
    {

        public override void Load()
        {
            this.Bind<IExternalRoomConfigurationProvider>().To<IfcRoomConfigurationProvider>();
        }
    }
}
