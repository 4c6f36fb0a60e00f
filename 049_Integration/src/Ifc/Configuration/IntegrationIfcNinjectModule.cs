/*
 * Registers IfcConfigurationProvider as the single shared IIfcConfigurationProvider for each
 * Ninject kernel that loads this module.
 */
using Integration.Concepts.ExternalDataSources;
using Ninject.Modules;

namespace Integration.Ifc.Configuration
{
    public class IntegrationIfcNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IIfcConfigurationProvider>().To<IfcConfigurationProvider>().InSingletonScope();
        }
    }
}
