/*
 * Extends the file factory for Responsibility and ResponsibilityFile with three additions. A
 * second Create overload links the new file to FileClassification items instead of
 * responsibilities. Two queries follow: one for a responsibility's files, loading only the given
 * attributes, and one for unlinked files under a FileClassification.
 */
namespace Domain.Services.Files {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::Domain;
    using global::Infrastructure.ORM.Attribute;

    public interface IResponsibilityFileService : IAbstractFileFactory<Responsibility, ResponsibilityFile> {
        ResponsibilityFile Create(string name, string path, IEnumerable<FileClassification> fileClassifications);
        IEnumerable<File> GetUnlinkedFiles(FileClassification ce);
        IEnumerable<ResponsibilityFile> GetFilesFor(Responsibility responsibility, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
