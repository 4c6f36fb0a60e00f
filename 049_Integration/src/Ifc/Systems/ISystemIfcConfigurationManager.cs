using Integration.Ifc.Configuration;

namespace Integration.Ifc.Systems
{
    /// <summary>
    /// The IFC attribute configurations for systems (the one in use and all stored ones).
    /// </summary>
    public interface ISystemIfcConfigurationManager : IIfcConfigurationManager
    {
    }
}
