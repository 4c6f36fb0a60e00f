/*
 * Specialises the shared IfcConfigurationManager for systems by passing it the system builder and
 * a factory for the system external attribute manager.
 */
using System;
using Integration.Ifc.Systems;

namespace Galtenix.Client.Bim
{
    public class SystemIfcConfigurationManager : IfcConfigurationManager, ISystemIfcConfigurationManager
    {
        public SystemIfcConfigurationManager(
            SystemAttributeConfigurationBuilder configurationBuilder,
            Func<IfcExternalSystemAttributeManager> getExternalAttributeManager) : base(configurationBuilder, getExternalAttributeManager)
        {
        }
    }
}
