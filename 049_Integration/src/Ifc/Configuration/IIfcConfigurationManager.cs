/*
 * Contract for reloading attribute configurations, listing them, and getting or setting the
 * current one.
 */
using System.Collections.Generic;
using Integration.Concepts;

namespace Integration.Ifc.Configuration
{
    public interface IIfcConfigurationManager
    {
        void ReloadConfigurations();
        IEnumerable<IAttributeConfiguration> GetAllConfigurations();
        IAttributeConfiguration GetConfiguration();
        void SetConfiguration(IAttributeConfiguration config);
    }
}
