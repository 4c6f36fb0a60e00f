/*
 * Filters a text column by a search string and a condition operator, in the same way as the
 * numeric filter. Each non-blank edit applies the text, and a blank one clears the filter. An
 * operator change applies right away when the new operator needs no value or text is already
 * present; it first empties the text if the operator takes none.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class StringColumnFilterViewModel : ColumnFilterViewModel
    {
        private string searchString;
        private bool isApplyingNewFilter;

        public StringColumnFilterViewModel(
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
                // Set by OnCurrentOperatorChanged, so emptying the text there doesn't clear the
                // filter that is about to be applied.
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
            var hasValue = !SearchString.IsNullOrEmpty();
            // Operators missing from ConditionOperatorMap make this throw. Example: moving from
            // Contains with "abc" to NotEmpty returns true, so the text is emptied and Apply("")
            // runs.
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
