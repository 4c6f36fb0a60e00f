/*
 * Models a date range filter with one start and one end value. Both default to today and carry the
 * attribute's label, and they are set together from a sequence of dates.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions
{
    public class DateFilterCondition : FilterCondition, IDateFilterCondition
    {
        public DateFilterCondition(AttributeDefinition def, string label, FilterConditionOperator operatorType, Type type) : base(def.StringId, label, type)
        {
            this.Operator = operatorType;
            this.Definition = def;
            this.FilterValue = new DateFilterValue(DateTime.Today, def.Label);
            this.EndFilterValue = new DateFilterValue(DateTime.Today, def.Label);
        }

        public AttributeDefinition Definition { get; }

        public override FilterConditionOperator Operator { get; }

        public IDateFilterValue FilterValue { get; }

        public IDateFilterValue EndFilterValue { get; }

        public override void SetValue(object value)
        {
            // Only an IEnumerable<DateTime?> passes this cast. A List<DateTime> of non-nullable
            // dates does not, because variance does not apply to value types, so it reaches the
            // check below as null.
            var values = value as IEnumerable<DateTime?>;
            values.ThrowIfNullOrEmpty(nameof(value));
            this.SetValues(values.Select(v => (object)v));
        }

        public override void SetValues(IEnumerable<object> values)
        {
            // The storage check runs before the values are checked, so non-DateTime storage throws
            // NotSupportedException even for valid dates.
            if (this.Definition.AttributeType.StorageType != AttributeStorageType.DateTime)
            {
                throw new NotSupportedException(
                    $"DateFilterCondition doesn't support type {this.Definition.AttributeType.StorageType}");
            }

            values.ThrowIfNullOrEmpty(nameof(values));

            // The first item becomes the start and the last becomes the end, so a single date sets
            // both to the same day.
            this.FilterValue.Value = values.First();
            this.EndFilterValue.Value = values.Last();
        }
    }
}
