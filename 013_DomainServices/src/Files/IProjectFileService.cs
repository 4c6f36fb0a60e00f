/*
 * Extends the file factory for ProjectEntity and ProjectFile; its file query takes an IProject,
 * not a ProjectEntity.
 */
namespace Domain.Services.Files
{
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using Infrastructure.ORM.Attribute;

    public interface IProjectFileService : IAbstractFileFactory<ProjectEntity, ProjectFile>
    {
        IEnumerable<ProjectFile> GetFilesFor(IProject project, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
