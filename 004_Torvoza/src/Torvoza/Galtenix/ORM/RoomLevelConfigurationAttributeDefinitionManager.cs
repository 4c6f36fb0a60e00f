using Domain;
using Frontend.Infrastructure;
using Infrastructure.DI;
using Integration.Concepts.Import.RoomLevelImporter;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.ORM
{
    /// <summary>
    /// The room level attributes a sync configuration can map (the Revit areas), as the add-ins
    /// create it without arguments: old level attribute ids are translated, the level mapper is the
    /// shared one and the import attributes come from the running container.
    /// </summary>
    public class RoomLevelConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<RoomLevel>
    {
        public RoomLevelConfigurationAttributeDefinitionManager()
            : base(new RoomLevelConfigurationAttributeTranslator(),
                LegacyItemPropertyMapperFactory.Create<RoomLevel>(),
                Container.BypassIoC().Get<RoomLevelImportAttributesFactory>())
        {
        }
    }
}
