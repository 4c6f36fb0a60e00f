/*
 * Builds a database filter for one relation attribute, but only when asked about the entity type
 * it was created for.
 */
using System;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Filter
{
    public class RelationFilterFactory : DbFilterFactory
    {
        public RelationFilterFactory(Type entityType, AttributeDefinition attribute, FilterOperator filterOperator, object value) : base(
            entityType, attribute, filterOperator, value)
        {
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            // Returns null when the factory is invalid or the type differs, so callers must handle
            // a missing filter.
            if (IsValid && EntityType == entityType)
            {
                // Only the first database attribute is used, and First throws if there is none;
                // the operator turns the value into a function that builds the expression.
                var dbAttributeDefinition = Attribute.ToDbAttributes().First();
                var expressionFactory = FilterOperator.FuncFactory(Value);
                var expression = expressionFactory.Invoke(dbAttributeDefinition);

                return new DbFilter(expression);
            }
            return null;
        }
    }
}
