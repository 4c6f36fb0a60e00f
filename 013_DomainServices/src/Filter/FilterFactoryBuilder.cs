/*
 * Builds single-condition DbFilterFactory instances for free-text search and for integer equality.
 * Each private method creates a FilterOperator whose factory turns the value into a
 * DbFilterAttribute for a given column, then wraps it with the attribute and value. The generic
 * public overloads only turn the type parameter into a Type.
 */
using System;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Filter
{
    public class FilterFactoryBuilder : IFilterFactoryBuilder
    {
        public DbFilterFactory CreateDbFilterFactory<TEntityType>(AttributeDefinition attributeDefinition, string searchText)
            where TEntityType : DbParametricItem
        {
            return CreateDbFilterFactory(typeof(TEntityType), attributeDefinition, searchText);
        }

        public DbFilterFactory CreateDbFilterFactoryForIntProperty<TEntityType>(AttributeDefinition attributeDefinition,
            int searchId) where TEntityType : DbParametricItem
        {
            return CreateDbFilterFactoryForIntProperty(typeof(TEntityType), attributeDefinition, searchId);
        }

        private DbFilterFactory CreateDbFilterFactory(Type entityType, AttributeDefinition attributeDefinition, string searchText)
        {
            // For search text " a\b " the pattern becomes "%a\\b%": the text is trimmed,
            // backslashes are doubled, and the surrounding % lets ILIKE match it anywhere in the
            // column, ignoring case.
            var filterOperator = new FilterOperator(
                OperatorIndex.Contains,
                "LANG_CONTAINS",
                value => (DbAttributeDefinition attribute) => 
                    new DbFilterAttribute(attribute, "ILIKE", $"%{value.ToString().Trim().Replace("\\", "\\\\")}%"),
                true);

            return new DbFilterFactory(entityType, attributeDefinition, filterOperator, searchText);
        }

        private DbFilterFactory CreateDbFilterFactoryForIntProperty(Type entityType, AttributeDefinition attributeDefinition, int searchId)
        {
            // The id is converted to its string form and compared with "=".
            var filterOperator = new FilterOperator(
                OperatorIndex.Equals,
                "LANG_SEARCH_EQUALS",
                value => (DbAttributeDefinition attribute) => 
                    new DbFilterAttribute(attribute, "=", value.ToString()),
                true);

            // searchId is boxed as the value, so the value is never null.
            return new DbFilterFactory(entityType, attributeDefinition, filterOperator, searchId);
        }
    }
}
