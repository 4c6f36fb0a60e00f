/*
 * Turns a text condition into a filter on the first db attribute of its definition. If there is no
 * attribute, or the text cannot be assigned to it, the result is DbFilter.Empty. This check runs
 * for every operator, Empty and NotEmpty included. Otherwise the operator selects one of four
 * comparisons, and any other operator throws NotSupportedException.
 */
using System;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers
{
    internal class TextCreateConditionDbFilter : CanCreateConditionDbFilterBase<TextFilterCondition>
    {
        protected override DbFilter Create( TextFilterCondition filterCondition )
        {
            DbAttributeDefinition dbAttribute = filterCondition.Definition.ToDbAttributes().FirstOrDefault();
            if ( dbAttribute == null || !dbAttribute.CanAssignData( filterCondition.TextValue.Text, out _ ) )
            {
                return DbFilter.Empty;
            }

            switch ( filterCondition.Operator )
            {
                case FilterConditionOperator.Contains:
                    return DbFilter.Ilike( dbAttribute, filterCondition.TextValue.Text );
                case FilterConditionOperator.NotContains:
                    // The text is wrapped in % for a case-insensitive pattern, so "ab" becomes NOT
                    // ILIKE '%ab%'; any % or _ inside the text still act as wildcards.
                    return new DbFilter( new DbFilterAttribute( dbAttribute, "NOT ILIKE", "%" + filterCondition.TextValue.Text + "%" ) );
                case FilterConditionOperator.Empty:
                    return new DbFilter( new DbFilterAttribute( dbAttribute, string.Empty ) { CoalesceToDefault = true } );
                case FilterConditionOperator.NotEmpty:
                    return new DbFilter( new DbFilterAttribute( dbAttribute, "<>", string.Empty ) { CoalesceToDefault = true } );
                default:
                    throw new NotSupportedException( $"Filter {filterCondition.Operator} not supported for text filters" );
            }
        }
    }
}
