namespace Domain.Services.Files {
    using global::Domain;

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::Infrastructure.Notification;
    using Infrastructure.ORM.Attribute;

    /// <summary>
    /// File classifications form an ordered tree; listeners are told of changes through the weak
    /// event.
    /// </summary>
    public interface IFileClassificationService {
        /// <summary>
        /// A weak event, so it does not keep subscribers alive.
        /// </summary>
        WeakEvent FileClassificationServiceContentChanged { get; set; }

        /// <summary>
        /// The new classification sits under the given parent.
        /// </summary>
        FileClassification CreateNew(FileClassification parent);

        /// <summary>
        /// Delete a file Classification, all issued unique keys must be ensured that they are freed up again.
        /// </summary>
        /// <param name="fileClassification">file classification to delete</param>
        /// <returns>success or failure</returns>
        bool Delete(FileClassification fileClassification);

        /// <summary>
        /// Call before MoveDown, which returns an empty set when a move is not possible.
        /// </summary>
        bool CanMoveDown(FileClassification fc);

        /// <summary>
        /// Call before MoveUp, which returns an empty set when a move is not possible.
        /// </summary>
        bool CanMoveUp(FileClassification fc);

        /// <summary>
        /// Move down the Classification one step in the Order tree.
        /// There are no restrictions on where in the tree the Classification resides while it's being moved.
        /// The operation can however fail if the Classification is at the end of it's branch or if the tree is not large enough to support moving down.
        /// </summary>
        /// <param name="fc">file classification to move</param>
        /// <returns>The altered Classifications or an empty set if operation failed.</returns>
        IEnumerable<FileClassification> MoveDown(FileClassification fc);
        /// <summary>
        /// Move up the Classification one step in the Order tree.
        /// There are no restrictions on where in the tree the Classification resides while it's being moved.
        /// The operation can however fail if the Classification is at the end of it's branch or if the tree is not large enough to support moving up.
        /// </summary>
        /// <param name="fc">file classification to move</param>
        /// <returns>The altered Classifications or an empty set if operation failed.</returns>
        IEnumerable<FileClassification> MoveUp(FileClassification fc);

        /// <summary>
        ///     True if successful.
        /// </summary>
        bool Save(FileClassification fileClassification);

        /// <summary>
        ///  True if successful on all commits.
        /// </summary>
        bool Save(IEnumerable<FileClassification> fileClassifications);

        /// <summary>
        /// Every classification in the tree.
        /// </summary>
        IEnumerable<FileClassification> GetAll();
        /// <summary>
        /// Files under the classification, loading only the listed attribute definitions.
        /// </summary>
        IEnumerable<File> GetAllFilesFor(FileClassification ce, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
        /// <summary>
        /// Only files whose owning entity is of the type argument.
        /// </summary>
        IEnumerable<File> GetFilesFor<TEntityType>(FileClassification ce) where TEntityType : ISupportFile;
        /// <summary>
        /// The attribute definition giving the file count for one file entity type.
        /// </summary>
        DbSelectAttributeDefinition GetFileCountAttribute<TFileEntity>() where TFileEntity : File;
    }
}
