using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM
{
    /// <summary>
    /// Loads items of one mapped type from the database.
    /// </summary>
    public interface IDbItemBuilderCommon<TDbItem> where TDbItem : DbParametricItem
    {
        IList<DbAttributeDefinition> GetDefaultAttributeDefinitions();

        IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad, IEnumerable<DbFilterAttribute> filter);
    }

    /// <summary>
    /// The item builder that reads through its mapper; the fluent reads (Filter, Including,
    /// WithAttributes, SortBy, Get) start from it.
    /// </summary>
    public interface IDbItemMapperBuilder<TDbItem> : IDbItemBuilder<TDbItem> where TDbItem : DbParametricItem
    {
        new IDbItemMapperBuilder<TDbItem> WithRuntimeAttribute(DbSelectAttributeDefinition definition);

        void InvalidateLazyRelations(TDbItem item);
    }
}
