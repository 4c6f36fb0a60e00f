/*
 * Maps responsibility options to and from comma-separated Code strings for a filter. Both getters
 * read the Code of each selected option, and SetSelectedValue marks the options whose Code appears
 * in an incoming list.
 */
using System;
using System.Linq;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure.Extensions;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class ResponsibilityTypeValueSelector : MultiSelectValueSelectorBase
    {
        public ResponsibilityTypeValueSelector(ResponsibilityValueViewModelProvider viewModelProvider)
            : base(viewModelProvider)
        {
        }

        public override string GetSelectedFilterValues()
        {
            return CurrentSelectedOptions.Select(GetCodeFromVm).ToCommaSeparatedString();
        }

        public override string GetSelectedLabelValues()
        {
            return CurrentSelectedOptions.Select(GetCodeFromVm).ToCommaSpaceSeparatedString();
        }

        /// <summary>
        /// A null value, or one that converts to an empty string, leaves the selection untouched.
        /// Otherwise "A, B" is split on commas and trimmed to "A" and "B". Each option whose Code
        /// equals one of them under current-culture comparison is set selected, and options not
        /// listed are not cleared.
        /// </summary>
        public override void SetSelectedValue(object value)
        {
            if (value == null)
            {
                return;
            }

            var responsibilityCodes = Convert.ToString(value);
            if (responsibilityCodes.IsNullOrEmpty())
            {
                return;
            }
            var responsibilityCodesToMatchOn = responsibilityCodes.Split(',').Select(s => s.Trim());
            foreach (var vm in AllOptions.Where(r => responsibilityCodesToMatchOn.Contains(((Domain.Responsibility)r.Entity).Code, StringComparer.CurrentCulture)).AsList())
            {
                vm.IsSelected = true;
            }
        }

        private static string GetCodeFromVm(MultiSelectRelationValueViewModel viewModel)
        {
            return ((Domain.Responsibility)viewModel.Entity).Code;
        }
    }
}
