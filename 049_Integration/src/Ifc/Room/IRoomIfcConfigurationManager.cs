using Integration.Ifc.Configuration;

namespace Integration.Ifc.Room
{
    /// <summary>
    /// The IFC attribute configurations for rooms (the one in use and all stored ones).
    /// </summary>
    public interface IRoomIfcConfigurationManager : IIfcConfigurationManager
    {
    }
}
