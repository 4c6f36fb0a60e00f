using Domain;
using Frontend.Infrastructure;
using Infrastructure.DI;
using Integration.Concepts.Import.RoomImporter;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The room attributes a sync configuration can map, as the add-ins and the desktop create it
    /// without arguments: old room attribute ids are translated, the room mapper is the shared one
    /// and the import attributes come from the running container.
    /// </summary>
    public class RoomConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Room>
    {
        public RoomConfigurationAttributeDefinitionManager()
            : base(new RoomConfigurationAttributeTranslator(),
                LegacyItemPropertyMapperFactory.Create<Room>(),
                Container.BypassIoC().Get<RoomImportAttributesFactory>())
        {
        }
    }
}
