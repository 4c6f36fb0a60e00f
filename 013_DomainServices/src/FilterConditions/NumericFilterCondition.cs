/*
 * Holds a numeric filter condition with a caller-chosen operator and a single value.
 */
using System;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions
{
    internal class NumericFilterCondition : FilterCondition, INumericFilterCondition
    {
        public NumericFilterCondition(AttributeDefinition def, string label, FilterConditionOperator operatorType, Type type) : base(def.StringId, label, type)
        {
            this.Definition = def;
            this.Operator = operatorType;
            // The value object's Value starts as the attribute's StringId until SetValue replaces
            // it.
            this.FilterValue = new NumericFilterValue(def.StringId, def.Label);
        }

        public AttributeDefinition Definition { get; }

        public INumericFilterValue FilterValue { get; }

        public override FilterConditionOperator Operator { get; }

        /// <summary>
        /// Only Numeric (decimal) storage is accepted. Any other storage type throws, even when
        /// the value itself is valid.
        /// </summary>
        public override void SetValue(object value)
        {
            switch (this.Definition.AttributeType.StorageType)
            {
                case Infrastructure.AttributeStorageType.Numeric:
                    // The raw value is stored unconverted; NumericFilterValue converts it when it
                    // is read.
                    this.FilterValue.Value = value;
                    break;
                default:
                    throw new NotSupportedException(string.Format("NumericFilterCondtions don't support type {0}", this.Definition.AttributeType.StorageType));
            }
        }
    }
}
