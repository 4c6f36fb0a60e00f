/*
 * Declares the mapping between entity types and their file entity types in both directions, and
 * exposes the known file types and support-file types. The new() constraint on EntityBaseNameFor
 * requires a file type with a public parameterless constructor.
 */
namespace Domain.Services.Files {
    using global::Domain;

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IGenericFileTypeService {
        /// <summary>
        /// Gets the list of system known Files.
        /// </summary>
        IEnumerable<Type> DomainFileTypes { get; }

        IEnumerable<Type> SupportFileTypes { get; }

        /// <summary>
        /// Tests whether the given file entity type belongs to the given entity type.
        /// </summary>
        bool IsFilefor(Type entityType, Type fileEntityType);
        Type GetFileTypeFor(Type entityType);
        Type GetEntityTypeFor(Type fileEntityType);
        string EntityBaseNameFor<TFileEntity>() where TFileEntity : File, new();
    }
}
