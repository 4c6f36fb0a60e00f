/*
 * Filters a numeric column by free text and a condition operator. Typed text is applied as soon as
 * it has non-blank content, and blank text clears the filter. Changing the operator empties the
 * text if the new operator takes no value and then applies the filter. Meanwhile
 * isApplyingNewFilter keeps the text setter from applying or clearing on its own.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class NumericColumnFilterViewModel : ColumnFilterViewModel
    {
        private string searchString;
        private bool isApplyingNewFilter;

        public NumericColumnFilterViewModel(
            IEnumerable<object> filters, 
            string stringId,
            string label,
            AttributeType type,
            IEnumerable<ColumnFilterConditionOperator> operators)
            : base(filters, stringId, label, type, operators)
        {
        }

        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
                Notify("SearchString");
                if (isApplyingNewFilter)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(value))
                {
                    Clear(false);
                    return;
                }

                Apply(value);
            }
        }

        public override string Value()
        {
            return searchString;
        }

        protected override void OnClear()
        {
            SearchString = string.Empty;
        }

        protected override bool ShouldUpdateSearchImmediately()
        {
            // Runs with the new operator already set. Example: switching to Equals with empty text
            // returns false, so the change is only shown and nothing is applied; switching to
            // Empty returns true and applies an empty value.
            var hasValue = !SearchString.IsNullOrEmpty();
            if (ConditionOperatorMap.NeedsFilterValue(CurrentOperator))
            {
                return hasValue;
            }
            return true;
        }

        protected override void OnCurrentOperatorChanged()
        {
            try
            {
                isApplyingNewFilter = true;
                ClearSearchValueIfNotNeededByNewOperator();
                ApplyFilter();
            }
            finally
            {
                // The flag is reset even if Apply throws.
                isApplyingNewFilter = false;
            }
        }

        private void ApplyFilter()
        {
            Apply(SearchString);
        }

        private void ClearSearchValueIfNotNeededByNewOperator()
        {
            if (ConditionOperatorMap.NeedsFilterValue(CurrentOperator))
            {
                return;
            }

            SearchString = string.Empty;
        }
    }
}
