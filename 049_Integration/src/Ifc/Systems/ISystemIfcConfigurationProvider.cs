/*
 * Mirrors the room contract for systems: a reload method, an enumeration of all configurations,
 * and a getter and setter for one.
 */
using System.Collections.Generic;
using Integration.Concepts;

namespace Integration.Ifc.Systems
{
    public interface ISystemIfcConfigurationProvider
    {
        void ReloadConfigurations();

        IEnumerable<IAttributeConfiguration> GetAllSystemConfigurations();

        IAttributeConfiguration GetSystemConfiguration();

        void SetSystemConfiguration(IAttributeConfiguration systemConfiguration);
    }
}
