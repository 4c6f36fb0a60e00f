namespace Domain.Services.Files {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::Domain;
    using Infrastructure.ORM.Attribute;

    /// <summary>
    /// All methods related to finding "UncategorizedFiles".
    /// "UnassignedFiles" are Files not linked to any SupportFile.
    /// </summary>
    public interface IUncategorizedFilesService {
        /// <summary>
        /// A list, unlike the other lookups; only the listed definitions are loaded.
        /// </summary>
        IList<File> GetAllUnCategorizedFiles(IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
        /// <summary>
        /// Files for the type argument, with no attribute selection to pass.
        /// </summary>
        IEnumerable<File> GetFilesFor<TEntityType>() where TEntityType : ISupportFile;
    }
}
