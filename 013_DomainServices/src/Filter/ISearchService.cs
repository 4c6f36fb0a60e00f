namespace Domain.Services.Filter
{
    using Domain;
    using Infrastructure.ORM;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Interface with methods for persistance of <see cref="ISearch"/>.
    /// </summary>
    public interface ISearchService
    {
        /// <summary>
        /// Method used to fetch all applicable searches that match the type of <see cref="Type"/> and that the user has view permission for.
        /// </summary>
        /// <param name="entityType"><see cref="Type"/> to filter the searches by.</param>
        /// <param name="userPermission">Users view permission level.</param>
        /// <returns>Collection of <see cref="ISearch"/> that matches the criterias.</returns>
        IList<ISearch> GetAllSearches(Type entityType, IUserPermission userPermission);

        /// <summary>
        /// Persists a new <see cref="ISearch"/>.
        /// </summary>
        /// <param name="definition">Filter definition to save.</param>
        /// <returns>True if operation succeeded, otherwise returns false.</returns>
        bool SaveFilter(FilterDefinition definition);

        /// <summary>
        /// Deletes an <see cref="ISearch"/>.
        /// </summary>
        /// <param name="definition">Filter definition to delete.</param>
        /// <returns>True if operation succeeded, otherwise returns false.</returns>
        bool DeleteFilter(FilterDefinition definition);
    }
}
