namespace Domain.Services.Filter
{
    using global::System;
    using global::System.Collections.Generic;
    using Domain;
    using Infrastructure.ORM;

    /// <summary>
    ///     Interface to hold search conditions and factory that creates the filter definitions.
    /// </summary>
    public interface ISearch
    {
        /// <summary>
        /// Gets the <see cref="Type"/> of entity that this search is applicable on.
        /// </summary>
        Type ApplicableToEntity { get; }

        /// <summary>
        /// Gets or sets the id of the search.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Gets a value indicating whether the search is a new search.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// Gets the name of the search.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the search is a shared search.
        /// </summary>
        bool Shared { get; }

        /// <summary>
        /// Gets a value indicating whether the search was modified when <see cref="ISearch"/> was loaded.
        /// </summary>
        bool ModifiedDuringLoading { get; }

        /// <summary>
        /// Gets all optional entity types that the search can be applied on and match the search requirements.
        /// </summary>
        IEnumerable<EntityTypeWithName> OptionalEntityTypes { get; }

        /// <summary>
        /// Gets the filter definition of this search.
        /// </summary>
        FilterDefinition FilterDefinition { get; }

        /// <summary>
        /// Gets or sets the <see cref="IFilterFactory"/> that generate the search conditions.
        /// </summary>
        IFilterFactory FilterFactory { get; set; }

        /// <summary>
        /// Method that determines if the search can be edited/deleted by the user.
        /// </summary>
        /// <param name="userName">The name of the user.</param>
        /// <param name="userPermission">The <see cref="IUserPermission"/> of the user.</param>
        /// <returns>If the search can be edited or deleted.</returns>
        bool CanEdit(string userName, IUserPermission userPermission);

        /// <summary>
        /// Method that determines if the search can be viewed in the search editor.
        /// </summary>
        /// <returns>Returns true or false if the search can be viewed.</returns>
        bool CanViewInEditor();

        /// <summary>
        /// Method to create a copy of an <see cref="ISearch"/>.
        /// </summary>
        /// <param name="user">The <see cref="IUserInfo"/> of the user making the copy.</param>
        /// <returns>New instance of the <see cref="ISearch"/>.</returns>
        ISearch Copy(IUserInfo user);

        /// <summary>
        /// Used to generate a filter definition that matches the <typeparamref name="entityType"/>.
        /// </summary>
        /// <param name="entityType"><see cref="Type"/> to generate the definition for.</param>
        /// <returns>Serialized search filters.</returns>
        DbFilter GetFilterFor(Type entityType);

        /// <summary>
        ///  Returns true if a search is applicable to the <see cref="Type"/>.
        /// </summary>
        /// <param name="entityType">The type to check if a search is applicable for.</param>
        /// <returns>True if a search is applicable for the type, otherwise false.</returns>
        bool IsApplicableTo(Type entityType);
    }
}
