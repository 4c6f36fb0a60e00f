namespace Domain.Services.Filter
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Interface for search factory that creates the different types of searches.
    /// </summary>
    public interface ISearchFactory
    {
        /// <summary>
        /// Method to create a quick search.
        /// </summary>
        /// <param name="applicableToEntity">The type of entity that the search should be applicable on.</param>
        /// <param name="filterDefinition">Loaded filter definition.</param>
        /// <param name="filterFactory">Loaded filter factory.</param>
        /// <param name="modifiedDuringLoading">A value indicating if the search was modified during loading.</param>
        /// <returns>Instance of <see cref="ISearch"/>.</returns>
        ISearch CreateQuickSearch(
            Type applicableToEntity,
            FilterDefinition filterDefinition,
            IFilterFactory filterFactory,
            bool modifiedDuringLoading = false);

        /// <summary>
        /// Method to create a search.
        /// </summary>
        /// <param name="applicableToEntity">The type of entity that the search should be applicable on.</param>
        /// <param name="filterDefinition">Loaded filter definition.</param>
        /// <param name="filterFactory">Loaded filter factory.</param>
        /// <param name="modifiedDuringLoading">A value indicating if the search was modified during loading.</param>
        /// <returns>Instance of <see cref="ISearch"/>.</returns>
        ISearch CreateSearch(
            Type applicableToEntity,
            FilterDefinition filterDefinition,
            IFilterFactory filterFactory,
            bool modifiedDuringLoading = false);

        /// <summary>
        /// Method to create an identity search.
        /// </summary>
        /// <param name="applicableToEntity">The type of entity that the search should be applicable on.</param>
        /// <param name="filterDefinition">Loaded filter definition.</param>
        /// <param name="entityId">The Id of the instance to filter by.</param>
        /// <returns>Instance of <see cref="ISearch"/>.</returns>
        ISearch CreateIdentitySearch(
        Type applicableToEntity,
        FilterDefinition filterDefinition,
        int entityId);
    }
}
