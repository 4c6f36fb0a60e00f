/*
 * Maps tender group options to and from comma-separated Id strings for a filter, showing each
 * selected group's CodeAndName as its label. Both getters read only the currently selected
 * options.
 */
using System;
using System.Linq;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure.Extensions;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class TenderGroupValueSelector : MultiSelectValueSelectorBase
    {
        public TenderGroupValueSelector(TenderGroupViewModelProvider viewModelProvider)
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


        /// <summary>
        /// A null value, or one that converts to an empty string, is ignored. A value like "12,15"
        /// is split on commas, trimmed and matched as text against each option's Id.ToString()
        /// under current-culture comparison. Groups 12 and 15 become selected, while other options
        /// keep their state. The cast needs every option's Entity to be a TenderGroup.
        /// </summary>
        public override void SetSelectedValue(object value)
        {
            if (value == null)
            {
                return;
            }

            var tenderGroupCodes = Convert.ToString(value);
            if (tenderGroupCodes.IsNullOrEmpty())
            {
                return;
            }
            var tenderGroupCodesToMatchOn = tenderGroupCodes.Split(',').Select(s => s.Trim());
            foreach (var vm in AllOptions.Where(tg => tenderGroupCodesToMatchOn.Contains(((Domain.TenderGroup)tg.Entity).Id.ToString(), StringComparer.CurrentCulture)).AsList())
            {
                vm.IsSelected = true;
            }
        }

        private static string GetIdFromVm(MultiSelectRelationValueViewModel viewModel)
        {
            return ((Domain.TenderGroup)viewModel.Entity).Id.ToString();
        }

        private static string GetLabelFromVm(MultiSelectRelationValueViewModel viewModel)
        {
            return ((Domain.TenderGroup)viewModel.Entity).CodeAndName;
        }
    }
}
