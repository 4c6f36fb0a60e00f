using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers
{
    /// <summary>
    /// Pick-list condition on one database attribute of the entity (e.g. a room's equipment list
    /// status code).
    /// </summary>
    internal class MultiSelectFilterCondition : MultiSelectFilterConditionBase
    {
        public MultiSelectFilterCondition(DbAttributeDefinition definition, string label, Func<IEnumerable<IMultiSelectFilterValue>> loadValuesFunc, Type type)
            : base(definition.StringId, label, loadValuesFunc, type)
        {
            Definition = definition;
        }

        public DbAttributeDefinition Definition { get; }
    }

    /// <summary>
    /// The attribute is one of the selected values (enum values as their numbers); nothing selected
    /// restricts nothing.
    /// </summary>
    internal class MultiSelectCreateConditionDbFilter : CanCreateConditionDbFilterBase<MultiSelectFilterCondition>
    {
        protected override DbFilter Create(MultiSelectFilterCondition filterCondition)
        {
            var values = filterCondition.Values.Select(v => v.Value is Enum e ? Convert.ToInt32(e) : v.Value).AsList();
            if (!values.Any())
            {
                return DbFilter.Empty;
            }

            return values.Count == 1
                ? new DbFilter(new DbFilterAttribute(filterCondition.Definition, values.First()))
                : DbFilter.In(filterCondition.Definition, values);
        }
    }
}
