/*
 * Declares a contract for room attribute configurations: reload them, list them all, and get or
 * set a single one.
 */
using System.Collections.Generic;
using Integration.Concepts;

namespace Integration.Ifc.Room
{
    public interface IRoomIfcConfigurationProvider
    {
        void ReloadConfigurations();

        IEnumerable<IAttributeConfiguration> GetAllRoomConfigurations();

        IAttributeConfiguration GetRoomConfiguration();

        void SetRoomConfiguration(IAttributeConfiguration roomConfiguration);
    }
}
