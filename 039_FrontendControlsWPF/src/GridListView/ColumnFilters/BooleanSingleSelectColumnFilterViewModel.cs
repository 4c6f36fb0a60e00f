/*
 * Holds one choice from a fixed set of possible values and turns it into base-class filter events:
 * a non-null choice applies its underlying Value, and null clears the filter. Operator changes do
 * nothing here.
 */
using Infrastructure;
using System.Collections.Generic;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class BooleanSingleSelectColumnFilterViewModel : ColumnFilterViewModel
    {
        private IFilterValueViewModel selectedValue;

        public BooleanSingleSelectColumnFilterViewModel(
            IEnumerable<object> filters,
            string stringId,
            string label,
            AttributeType type,
            IEnumerable<IFilterValueViewModel> possibleValues,
            IEnumerable<ColumnFilterConditionOperator> operators)
            : base(filters, stringId, label, type, operators)
        {
            PossibleValues = possibleValues;
        }

        public IEnumerable<IFilterValueViewModel> PossibleValues { get; }

        public IFilterValueViewModel SelectedValue
        {
            get { return selectedValue; }
            set
            {
                selectedValue = value;
                Notify("SelectedValue");
                // Clear(false) keeps the current operator. When OnClear resets this property to
                // null in the middle of a clear, the nested Clear call returns at once through the
                // base class's isClearing guard.
                if (value == null)
                {
                    Clear(false);
                    return;
                }

                Apply(value.Value);
            }
        }

        public override string Value()
        {
            return SelectedValue.Label;
        }

        protected override void OnClear()
        {
            SelectedValue = null;
        }

        protected override bool ShouldUpdateSearchImmediately()
        {
            return true;
        }

        protected override void OnCurrentOperatorChanged()
        {
        }
    }
}
