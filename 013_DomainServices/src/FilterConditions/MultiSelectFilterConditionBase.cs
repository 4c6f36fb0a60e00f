/*
 * Base for one-of filters whose choices come from a loader function. The choices are loaded once,
 * sorted by label, optionally headed by a "not set" entry, and then cached. Raw selections are
 * matched to those choices by key, and the matches are kept in the Values set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;

namespace Domain.Services.FilterConditions
{
    internal abstract class MultiSelectFilterConditionBase : FilterCondition, IMultiSelectFilterCondition
    {
        private readonly Func<IEnumerable<IMultiSelectFilterValue>> loadValuesFunc;
        /// <summary>
        /// Filled on the first PossibleValues read and reused afterwards, so AllowEmptyValue only
        /// takes effect if it is called before that read.
        /// </summary>
        private IEnumerable<IMultiSelectFilterValue> possibleValues;
        private bool allowEmptyValue;

        protected MultiSelectFilterConditionBase(string stringId, string label, Func<IEnumerable<IMultiSelectFilterValue>> loadValuesFunc, Type type)
            : base(stringId, label, type)
        {
            this.loadValuesFunc = loadValuesFunc;
            this.ThrowIfNull(nameof(this.loadValuesFunc));

            this.Values = new HashSet<IFilterValue>();
        }

        public override FilterConditionOperator Operator { get; } = FilterConditionOperator.OneOf;

        public HashSet<IFilterValue> Values { get; }

        /// <summary>
        /// Returns this so it can be chained right after construction.
        /// </summary>
        public MultiSelectFilterConditionBase AllowEmptyValue()
        {
            this.allowEmptyValue = true;
            return this;
        }

        public override void SetValues(IEnumerable<object> values)
        {
            // Each call replaces the selection; a null sequence leaves it empty.
            this.Values.Clear();

            // Already-typed values are added as they are, without checking them against
            // PossibleValues.
            var typeValues = values as IEnumerable<IMultiSelectFilterValue>;
            if (typeValues != null)
            {
                typeValues.ForEach(x => this.Values.Add(x));
                return;
            }

            if (values == null)
            {
                return;
            }

            foreach (var selectedValue in values)
            {
	            // A raw value matches a choice when its text equals the choice's Key; null
	            // compares as an empty string and so matches the "not set" entry. A value with no
	            // matching choice is dropped without an error.
	            var matchingValue = this.PossibleValues.OfType<IMultiSelectFilterValue>().FirstOrDefault(x => CompareByKey(x, selectedValue));

				if (matchingValue != null)
                {
                    this.Values.Add(matchingValue);
                }
            }
        }

        public override void SetValue(object value)
        {
            // A string is an IEnumerable<char>, not an IEnumerable<object>, so it is wrapped and
            // treated as a single value rather than split into characters.
            var collection = value as IEnumerable<object>;

            this.SetValues(collection ?? new[] { value });
        }

        protected override IEnumerable<IFilterValue> LoadPossibleValues()
        {
            if (this.possibleValues != null)
            {
                return this.possibleValues;
            }

            List<IMultiSelectFilterValue> result = new List<IMultiSelectFilterValue>();
            if (this.allowEmptyValue)
            {
                result.Add(new NullMultiFilterValue());
            }

            // The "not set" entry stays first, and the loaded values follow in label order.
            result.AddRange(this.loadValuesFunc().AsList().OrderBy(value => value.Label));

            this.possibleValues = result;
            return this.possibleValues;
        }

		private static bool CompareByKey(IMultiSelectFilterValue x, object selectedValue) 
			=> x.Key.TechnicalEquals((selectedValue?.ToString() ?? string.Empty));
    }
}
