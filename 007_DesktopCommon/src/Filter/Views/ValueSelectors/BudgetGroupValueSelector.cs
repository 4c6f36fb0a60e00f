/*
 * Provides multi-select filter values for budget groups, identified by code. The filter value is
 * the selected codes joined by commas, and the label is their code-and-name texts.
 * SetSelectedValue maps a stored code string back onto the options that the base class loaded from
 * its provider.
 */
using System;
using System.Linq;

using Desktop.Common.Filter.ViewModels.ValueSelectors;

using Domain;

using Frontend.WPF.PropertyChanged;

using Infrastructure.Extensions;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
	public class BudgetGroupValueSelector : MultiSelectValueSelectorBase
	{
		public BudgetGroupValueSelector(BudgetGroupViewModelProvider viewModelProvider) : base(viewModelProvider)
		{
		}

		public override string GetSelectedFilterValues()
		{
			return CurrentSelectedOptions.Select(GetCodeFromVm).ToCommaSeparatedString();
		}

		public override string GetSelectedLabelValues()
		{
			return CurrentSelectedOptions.Select(GetLabelFromVm).ToCommaSpaceSeparatedString();
		}

		public override void SetSelectedValue(object value)
		{
			// Null or empty input returns without touching the current selection.
			if (value == null)
			{
				return;
			}
			var budgetGroupCodes = Convert.ToString(value);
			if (budgetGroupCodes.IsNullOrEmpty())
			{
				return;
			}
			// E.g. "A1, B2" yields the codes A1 and B2; matching is exact and culture-sensitive,
			// and a code with no budget group is ignored. Options are only ever set to selected
			// here, so ones already selected stay selected.
			var budgetGroupCodesToMatchOn = budgetGroupCodes.Split(',').Select(s => s.Trim());
			foreach (var budgetGroup in AllOptions.Where(bg => budgetGroupCodesToMatchOn.Contains(((BudgetGroup)bg.Entity).Code, StringComparer.CurrentCulture)).AsList())
			{
				budgetGroup.IsSelected = true;
			}
		}

		private static string GetCodeFromVm(MultiSelectRelationValueViewModel viewModel)
		{
			return ((BudgetGroup)viewModel.Entity).Code;
		}

		private static string GetLabelFromVm(MultiSelectRelationValueViewModel viewModel)
		{
			return ((BudgetGroup)viewModel.Entity).CodeAndName;
		}
	}
}
