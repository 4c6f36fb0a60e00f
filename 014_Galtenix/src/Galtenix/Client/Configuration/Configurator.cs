/*
 * Applies the desktop frontend setup to the configuration object that the framework passes in.
 */
using Frontend.WPF.Framework.Configuration;
using Infrastructure.Framework.Configuration;

namespace Galtenix.Client.Configuration
{
    class Configurator : ICanConfigure
    {
        public void Configure(IConfigure configure)
        {
            configure.Frontend.Desktop();
        }
    }
}
