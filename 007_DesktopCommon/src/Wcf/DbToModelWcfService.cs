/*
 * Collects the display names of the CAD applications that have a running instance. It asks each
 * registered client in turn and returns their CadName values as a list.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure;
using Infrastructure.TypeDiscovery;

namespace Desktop.Common.Wcf
{
    internal sealed class DbToModelWcfService : IDbToModelWcfService
    {
        private readonly IInstancesOf<IDbToModelWcfClient> plugins;

        public DbToModelWcfService(IInstancesOf<IDbToModelWcfClient> plugins)
        {
            this.plugins = plugins;
        }

        public IEnumerable<string> GetActiveExternalApps()
        {
            return plugins.Where(p => p.CadInstanceIsRunning()).Select(p => p.CadName).ToList();
        }
    }
}
