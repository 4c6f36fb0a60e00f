namespace Domain.Services.Files {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::Domain;
    using Infrastructure.ORM.Attribute;

    /// <summary>
    /// File access across all entity types, checked against user permissions and classification
    /// visibility.
    /// </summary>
    public interface IGenericFileService {
        /// <summary>
        /// Gets the updated Files for an entity. If the classification is visible to the user.
        /// </summary>
        /// <typeparam name="TEntity">Entity Type</typeparam>
        /// <param name="entity">the entity</param>
        /// <param name="attributesDefinitionsToLoad">Definitions to load (Columns to include)</param>
        /// <param name="userPermission">user permission</param>
        /// <returns>A Files or null if may not see it</returns>
        IEnumerable<File> GetFilesFor<TEntity>(TEntity entity, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad, IUserPermission userPermission)
            where TEntity : ISupportFile;

        /// <summary>
        /// Files that belong to no classification.
        /// </summary>
        IEnumerable<File> GetUncategorizedFiles(IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
        /// <summary>
        /// The file comes back reloaded only when attributes it needs are missing.
        /// </summary>
        File ReloadIfRequiredAttributesMissing(File fileEntity);
        /// <summary>
        /// Picks the file type matching the entity type and links the new file to every entity.
        /// </summary>
        File CreateFor<TSupportFileType>(string fileName, string filePath, IEnumerable<TSupportFileType> entities)
            where TSupportFileType : ISupportFile;

        /// <summary>
        /// Builds a predicate for each entity, telling whether the user may edit that entity's
        /// files.
        /// </summary>
        Func<ISupportFile, bool> CanEditFileFunc<TSupportFileType>(IUserPermission userPermission)
            where TSupportFileType : ISupportFile;

        /// <summary>
        /// Same as the generic form, for a type known only at run time.
        /// </summary>
        Func<ISupportFile, bool> CanEditFileFunc(Type supportFileType, IUserPermission userPermission);

        /// <summary>
        /// Access to files of an entity type.
        /// </summary>
        bool CanAccessFilesFor(Type entityType, IUserPermission userPermission);

        /// <summary>
        /// Read rights for a file type, where the methods above take an entity type.
        /// </summary>
        bool CanReadFilesOfType(Type fileType, IUserPermission userPermission);

        /// <summary>
        /// Edit rights for a file type.
        /// </summary>
        bool CanEditFilesOfType(Type fileType, IUserPermission userPermission);

        /// <summary>
        ///  Tells if the file is the "Uncategorized File" entity type
        /// </summary>
        /// <param name="fileType">type of the file to check</param>
        /// <returns>true or false</returns>
        bool IsUnassignedFile(Type fileType);

        /// <summary>
        /// Determines if the user permits to add files that do not belong to a classification type.
        /// </summary>
        /// <param name="userPermission">user permission</param>
        /// <returns>true or false</returns>
        bool CanCreateUnassignedFiles(IUserPermission userPermission);
    }
}
