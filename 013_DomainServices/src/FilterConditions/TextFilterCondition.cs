/*
 * Holds a text filter condition with a caller-chosen operator. SetValue stores the raw value
 * unchanged, and Text converts it to a string.
 */
using Infrastructure.ORM;
using System;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions
{
    internal class TextFilterCondition : FilterCondition, ITextFilterCondition
    {
        public TextFilterCondition(AttributeDefinition def, string label, FilterConditionOperator operatorType, Type type) : base(def.StringId, label, type)
        {
            this.Operator = operatorType;
            this.Definition = def;
            // TextValue's Value starts as the condition's StringId.
            this.TextValue = new TextFilterValue(this.StringId, label);
        }

        public AttributeDefinition Definition { get; }

        public ITextFilterValue TextValue { get; }

        public override FilterConditionOperator Operator { get; }

        public override void SetValue(object value)
        {
            this.TextValue.Value = value;
        }
    }
}
