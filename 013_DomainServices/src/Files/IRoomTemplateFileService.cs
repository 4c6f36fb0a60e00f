namespace Domain.Services.Files
{
    using global::Domain;
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.ORM.Attribute;

    /// <summary>
    /// Extends the file factory for RoomTemplate and RoomTemplateFile with a query for a template's
    /// files, loading only the given attribute definitions.
    /// </summary>
    public interface IRoomTemplateFileService : IAbstractFileFactory<RoomTemplate, RoomTemplateFile>
    {
        IEnumerable<RoomTemplateFile> GetFilesFor(RoomTemplate roomTemplate, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
