using Domain;
using Frontend.Infrastructure;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The occurrence attributes a sync configuration can map, as the add-ins create it without
    /// arguments: ids pass through untranslated, the occurrence mapper is the shared one and the
    /// import attributes are the basic ones (as for the IFC occurrence configurations).
    /// </summary>
    public class OccurrenceConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Occurrence>
    {
        public OccurrenceConfigurationAttributeDefinitionManager()
            : base(new NonConfigAttributeIdTranslator(),
                LegacyItemPropertyMapperFactory.Create<Occurrence>(),
                new SimpleImportAttributeProvider<Occurrence>())
        {
        }
    }
}
