/*
 * Base for filter conditions. It stores the id, label and type, and leaves the operator, value
 * handling and choice list to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.FilterConditions
{
    public abstract class FilterCondition : IFilterCondition
    {
        protected FilterCondition(string stringId, string label, Type type)
        {
            this.StringId = stringId;
            this.Label = label;
            this.Type = type;
        }

        public string StringId { get; }

        public string Label { get; }

        public Type Type { get; }

        /// <summary>
        /// Calls LoadPossibleValues on every access; a subclass that wants caching must do it
        /// itself.
        /// </summary>
        public IEnumerable<IFilterValue> PossibleValues => this.LoadPossibleValues();

        public abstract FilterConditionOperator Operator { get; }

        public abstract void SetValue(object value);

        public virtual void SetValues(IEnumerable<object> values)
        {
            // By default exactly one value is accepted; Single throws InvalidOperationException on
            // an empty or longer sequence.
            this.SetValue(values.Single());
        }

        protected virtual IEnumerable<IFilterValue> LoadPossibleValues()
        {
            return Enumerable.Empty<IFilterValue>();
        }
    }
}
