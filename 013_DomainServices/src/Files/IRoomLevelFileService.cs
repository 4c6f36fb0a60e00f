namespace Domain.Services.Files
{
    using global::Domain;
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.ORM.Attribute;

    /// <summary>
    /// Extends the file factory for RoomLevel and RoomLevelFile with a query for a room level's
    /// files, loading only the given attribute definitions.
    /// </summary>
    public interface IRoomLevelFileService : IAbstractFileFactory<RoomLevel, RoomLevelFile>
    {
        IEnumerable<RoomLevelFile> GetFilesFor(RoomLevel roomLevel, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
