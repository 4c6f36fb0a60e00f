using Frontend.Infrastructure;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The system attributes a sync configuration can map, as the Revit add-in creates it without
    /// arguments: ids pass through untranslated, the system mapper is the shared one and the import
    /// attributes are the basic ones (as for the IFC system configurations).
    /// </summary>
    public class SystemConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Domain.System>
    {
        public SystemConfigurationAttributeDefinitionManager()
            : base(new NonConfigAttributeIdTranslator(),
                LegacyItemPropertyMapperFactory.Create<Domain.System>(),
                new SimpleImportAttributeProvider<Domain.System>())
        {
        }
    }
}
