/*
 * Extends the file factory for Occurrence and OccurrenceFile with a query for an occurrence's
 * files, loading only the given attribute definitions and typed as the base File.
 */
namespace Domain.Services.Files
{
    using global::Domain;
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.ORM.Attribute;

    public interface IOccurrenceFileService : IAbstractFileFactory<Occurrence, OccurrenceFile>
    {
        IEnumerable<File> GetFilesFor(Occurrence occurrence, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
