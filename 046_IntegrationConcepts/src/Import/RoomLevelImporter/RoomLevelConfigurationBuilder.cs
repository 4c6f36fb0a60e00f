/*
 * Binds the shared configuration builder to room levels and adds nothing.
 */
using Domain;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class RoomLevelConfigurationBuilder : ConfigurationBuilderBase<RoomLevel>
    {
    }
}
