using Domain;
using Frontend.Infrastructure;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The room template attributes a sync configuration can map, as the add-ins create it without
    /// arguments: old template attribute ids are translated, the template mapper is the shared one
    /// and the import attributes are the basic ones (templates have no import of their own).
    /// </summary>
    public class RoomTemplateConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<RoomTemplate>
    {
        public RoomTemplateConfigurationAttributeDefinitionManager()
            : base(new RoomTemplateConfigurationAttributeTranslator(),
                LegacyItemPropertyMapperFactory.Create<RoomTemplate>(),
                new SimpleImportAttributeProvider<RoomTemplate>())
        {
        }
    }
}
