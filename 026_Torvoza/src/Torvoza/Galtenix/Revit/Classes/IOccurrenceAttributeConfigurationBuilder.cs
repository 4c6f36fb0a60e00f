using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Reads the occurrence (instance) attribute configurations; OccurrenceAttributeConfigurationBuilder.
    /// </summary>
    public interface IOccurrenceAttributeConfigurationBuilder : IAttributeConfigurationBuilderRead
    {
    }
}
