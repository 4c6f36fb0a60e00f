/*
 * Provides multi-select filter values for equipment list types, identified by numeric id. The
 * filter value is the selected ids joined by commas, and the label is their names.
 * SetSelectedValue selects the options whose id text appears in a stored comma-separated string.
 */
using System;
using System.Linq;

using Desktop.Common.Filter.ViewModels.ValueSelectors;

using Domain;

using Frontend.WPF.PropertyChanged;

using Infrastructure.Extensions;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
	public class EquipmentListTypeSelector : MultiSelectValueSelectorBase
	{
		public EquipmentListTypeSelector(EquipmentListTypeViewModelProvider viewModelProvider)
			: base(viewModelProvider)
		{
		}

		public override string GetSelectedFilterValues()
		{
			return CurrentSelectedOptions.Select(GetIdFromVm).ToCommaSeparatedString();
		}

		public override string GetSelectedLabelValues()
		{
			return CurrentSelectedOptions.Select(GetLabelFromVm).ToCommaSpaceSeparatedString();
		}

		public override void SetSelectedValue(object value)
		{
			if (value == null)
			{
				return;
			}

			var equipmentListTypeNames = Convert.ToString(value);
			if (equipmentListTypeNames.IsNullOrEmpty())
			{
				return;
			}

			// Despite the variable names, the parts are compared with each type's Id as text. E.g.
			// "3, 12" selects ids 3 and 12, while "03" matches nothing. Null or empty input
			// changes nothing, and this path only selects options, never deselects them.
			var equipmentListTypeIdsToMatchOn = equipmentListTypeNames.Split(',').Select(s => s.Trim());
			foreach (var equipmentListType in AllOptions.Where(elt => equipmentListTypeIdsToMatchOn.Contains(((EquipmentListType)elt.Entity).Id.ToString(), StringComparer.CurrentCulture)).AsList())
			{
				equipmentListType.IsSelected = true;
			}
		}

		private static string GetIdFromVm(MultiSelectRelationValueViewModel viewModel)
		{
			return ((EquipmentListType)viewModel.Entity).Id.ToString();
		}

		private static string GetLabelFromVm(MultiSelectRelationValueViewModel viewModel)
		{
			return ((EquipmentListType)viewModel.Entity).Name;
		}
	}
}
