/*
 * Declares the generic factory that creates a named file entity at a path for a set of owning
 * entities.
 */
namespace Domain.Services.Files
{
    using Domain;
    using global::Infrastructure.ORM;
    using global::System.Collections.Generic;
    using Infrastructure.ORM;

    /// <summary>
    /// TEntityType is contravariant and TFileEntityType covariant, so a factory can be assigned to
    /// a variant with a more derived entity type or a less derived file type.
    /// </summary>
    public interface IAbstractFileFactory<in TEntityType, out TFileEntityType> where TEntityType : DbParametricItem, ISupportFile<TFileEntityType> where TFileEntityType : File, ISupportFileFor
    {
        TFileEntityType Create(string name, string path, IEnumerable<TEntityType> entities);
    }
}
