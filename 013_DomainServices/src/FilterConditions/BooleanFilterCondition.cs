/*
 * Builds a boolean equality condition offering exactly two localized choices, yes (true) and no
 * (false), and keeps the chosen value apart from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Languages;

namespace Domain.Services.FilterConditions
{
    internal class BooleanFilterCondition : FilterCondition, IBooleanFilterCondition
    {
        private readonly List<IBooleanFilterValue> boolValues;

        public BooleanFilterCondition(IAttributeDefinition def, string label, Type type)
            : base(def.StringId, label, type)
        {
            this.Definition = def;
            this.boolValues = new List<IBooleanFilterValue>()
            {
                new BooleanFilterValue(true,  Language.GetLang("LANG_YES")),
                new BooleanFilterValue(false, Language.GetLang("LANG_ANSWER_NO"))
            };

            // FilterValue is a fresh copy of the last entry, false, so SetValue changes that copy
            // and never the entries LoadPossibleValues returns.
            var definition = this.boolValues.Last();
            this.FilterValue = new BooleanFilterValue(definition.BooleanValue, definition.Label);
        }

        public override FilterConditionOperator Operator { get; } = FilterConditionOperator.Equals;

        public IAttributeDefinition Definition { get; }

        public IBooleanFilterValue FilterValue { get; set; }

        public override void SetValue(object value)
        {
            this.FilterValue.Value = value;
        }

        protected override IEnumerable<IFilterValue> LoadPossibleValues()
        {
            return this.boolValues;
        }
    }
}
