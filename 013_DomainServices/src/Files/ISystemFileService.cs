/*
 * Extends the file factory for SystemFile; the entity is written as Domain.System, the domain
 * type, not the framework's System namespace.
 */
namespace Domain.Services.Files
{
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using Infrastructure.ORM.Attribute;

    public interface ISystemFileService : IAbstractFileFactory<Domain.System, SystemFile>
    {
        IEnumerable<File> GetFilesFor(Domain.System system, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
