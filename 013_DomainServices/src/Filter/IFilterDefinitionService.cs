/*
 * Declares persistence of FilterDefinition records: all filters for an entity Type are listed, and
 * a single definition is saved or deleted with a bool result.
 */
namespace Domain.Services.Filter
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IFilterDefinitionService
    {
        bool DeleteFilter(FilterDefinition definition);

        IList<FilterDefinition> GetAllFilters(Type entityType);

        bool SaveFilter(FilterDefinition definition);
    }
}
