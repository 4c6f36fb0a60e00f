/*
 * Converts a relation multi-select condition into a filter on the relation's single foreign key.
 * An empty selection returns DbFilter.Empty before the key count is checked. A multi-column key
 * throws, and one value gives a plain equality. Several values all non-null become one IN filter;
 * any null among them forces an OR of separate equalities.
 */
using System;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers
{
    internal class RelationMultiSelectCreateConditionDbFilter : CanCreateConditionDbFilterBase<RelationMultiSelectFilterCondition>
    {
        protected override DbFilter Create(RelationMultiSelectFilterCondition filterCondition)
        {
            var values = filterCondition.Values.AsList();
            if ( !values.Any() )
            {
                return DbFilter.Empty;
            }

            if ( filterCondition.RelationDefinition.ForeignKeyDefinitions.Count != 1 )
            {
                throw new ArgumentException( "Currently does not support multi key foreign keys." );
            }

            DbAttributeDefinition key = filterCondition.RelationDefinition.ForeignKeyDefinitions.First();
            if ( values.Count == 1 )
            {
                return new DbFilter( new DbFilterAttribute( key, values.First().Value ) );
            }

            // if no value is null we can search the ids within one parameter
            if ( values.All( v => v.Value != null ) )
            {
                return DbFilter.In( key, values.Select( v => v.Value ) );
            }

            // For values 5 and null this yields key = 5 OR a separate attribute for null, since a
            // null cannot sit in the IN list.
            return DbFilter.Or( values.Select( v => new DbFilterAttribute( key, v.Value ) ) );
        }
    }
}
