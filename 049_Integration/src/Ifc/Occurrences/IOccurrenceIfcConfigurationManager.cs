using Integration.Ifc.Configuration;

namespace Integration.Ifc.Occurrences
{
    /// <summary>
    /// The IFC attribute configurations for occurrences (the one in use and all stored ones).
    /// </summary>
    public interface IOccurrenceIfcConfigurationManager : IIfcConfigurationManager
    {
    }
}
