/*
 * Configures the frontend for desktop use through the IConfigure instance it receives.
 */
using Frontend.WPF.Framework.Configuration;
using Infrastructure.Framework.Configuration;

namespace SYVARO.Configuration
{
    public class Configurator : ICanConfigure
    {
        public void Configure(IConfigure configure)
        {
            configure.Frontend.Desktop();
        }
    }
}
