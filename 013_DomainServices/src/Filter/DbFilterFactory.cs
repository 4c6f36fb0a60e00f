/*
 * Turns one condition, made of an entity type, an attribute, an operator and a value, into a
 * DbFilter. GetFilterFor gives a filter only when the factory is valid and the requested type
 * matches the stored one. Relation attributes are handled by CreateFilterForRelation, and ArrayIn
 * on a plain attribute becomes an array overlap. Anything else is built by the operator's
 * FuncFactory on the attribute's first database column. Null means no filter, which lets
 * CompositeDbFilterFactory skip this member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Filter.Serialization;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Domain.Services.Filter
{
    public class DbFilterFactory : IFilterFactory
    {
        public DbFilterFactory(Type entityType, AttributeDefinition attribute, FilterOperator filterOperator, object value)
        {
            EntityType = entityType;
            Attribute = attribute;
            FilterOperator = filterOperator;
            Value = value;
        }

        public Type EntityType { get; }
        public AttributeDefinition Attribute { get; }
        public FilterOperator FilterOperator { get; }
        public object Value { get; }

        public bool IsComplexFilter => false;
        /// <summary>
        /// An operator that requires a value makes the factory invalid when Value is null; an
        /// operator that does not require one stays valid with a null value.
        /// </summary>
        public bool IsValid => Attribute != null && FilterOperator != null && !(FilterOperator.RequireValue && Value == null);

        public virtual DbFilter GetFilterFor(Type entityType)
        {
            // A request for a different entity type returns null, so a mixed group of factories
            // can be asked for each type in turn and only the matching ones answer.
            if (IsValid && EntityType == entityType)
            {
                var relationDefinition = Attribute as DbRelationAttributeDefinition;
                if (relationDefinition != null)
                {
                    return CreateFilterForRelation(relationDefinition);
                }

                if (FilterOperator.Index == OperatorIndex.ArrayIn)
                {
                    // A string value is read as a list of integers by StringToIntConverter. A
                    // value that is neither a string nor an int sequence falls through to the
                    // general path below.
                    var str = Value as string;
                    if (str != null)
                    {
                        return DbFilter.ArrayOverlap(Attribute as DbAttributeDefinition, StringToIntConverter.ToEnumerableInt(str));
                    }

                    var intEnumerable = Value as IEnumerable<int>;
                    if (intEnumerable != null)
                    {
                        return DbFilter.ArrayOverlap(Attribute as DbAttributeDefinition, intEnumerable);
                    }
                }

                string message;
                // If the attribute rejects the value, the filter is dropped and the validation
                // message is discarded.
                if (!Attribute.CanAssignData(Value, out message))
                {
                    return null;
                }

                // FuncFactory takes the value and returns a function that builds the condition for
                // one column; only the first column from ToDbAttributes is used.
                return new DbFilter(FilterOperator.FuncFactory(Value)(Attribute.ToDbAttributes().First()));
            }

            return null;
        }

        public ISerializedFilter GetSerializedFilter()
        {
            if (IsValid)
            {
                return new SerializedFilterLevel(EntityType, Attribute, FilterOperator, Value);
            }

            return null;
        }

        public IFilterFactory Copy()
        {
            // Shallow copy: the attribute, operator and value references are shared with the
            // original.
            return new DbFilterFactory(EntityType, Attribute, FilterOperator, Value);
        }

        private DbFilter CreateFilterForRelation(DbRelationAttributeDefinition definition)
        {
            var stringValue = Value as string;
            if (stringValue != null)
            {
                // A comma-separated string such as "3, 7,9" becomes the items "3", "7" and "9",
                // which stay strings.
                var values = stringValue.Split(',').Select(v => v.Trim());
                var index = FilterOperator.Index;
                // Only In and NotIn use the split string; for other operators handling continues
                // below.
                if (index != OperatorIndex.In)
                {
                    if (index == OperatorIndex.NotIn)
                    {
                        // Only the first foreign key of the relation is filtered on, here and in
                        // the cases below.
                        return DbFilter.NotIn(definition.RelationDefinition.ForeignKeyDefinitions.FirstOrDefault(), values);
                    }
                }
                else
                {
                    return DbFilter.In(definition.RelationDefinition.ForeignKeyDefinitions.FirstOrDefault(), values);
                }
            }

            var enumerableValue = Value as IEnumerable;
            if (enumerableValue != null)
            {
                var index = FilterOperator.Index;
                switch (index)
                {
                    case OperatorIndex.NotIn:
                        return DbFilter.NotIn(definition.RelationDefinition.ForeignKeyDefinitions.FirstOrDefault(), enumerableValue);
                    case OperatorIndex.In:
                        return DbFilter.In(definition.RelationDefinition.ForeignKeyDefinitions.FirstOrDefault(), enumerableValue);
                    case OperatorIndex.ArrayIn:
                        return DbFilter.ArrayOverlap(Attribute as DbAttributeDefinition, enumerableValue);
                }
            }

            // The fallback uses the same operator-and-first-column path as GetFilterFor.
            return new DbFilter(FilterOperator.FuncFactory(Value)(Attribute.ToDbAttributes().First()));
        }
    }
}
