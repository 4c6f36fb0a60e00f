/*
 * Maps room group options to and from comma-separated Id strings for a filter, while labels use
 * each group's Name. Both getters read only the currently selected options.
 */
using System;
using System.Linq;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Infrastructure.Extensions;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class RoomGroupValueSelector : MultiSelectValueSelectorBase
    {
        public RoomGroupValueSelector(RoomGroupViewModelProvider viewModelProvider)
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
        /// A null value, or one that converts to an empty string, changes nothing. Otherwise a
        /// value such as "3, 7" is split and trimmed to "3" and "7" and compared as text with each
        /// option's Id.ToString(). Options with Id 3 or 7 are set selected, and the others keep
        /// their state. The cast to RoomGroup relies on every option's Entity being a RoomGroup, as
        /// RoomGroupViewModelProvider creates them.
        /// </summary>
        public override void SetSelectedValue(object value)
        {
            if (value == null)
            {
                return;
            }

            var roomGroupCodes = Convert.ToString(value);
            if (roomGroupCodes.IsNullOrEmpty())
            {
                return;
            }
            var roomGroupCodesToMatchOn = roomGroupCodes.Split(',').Select(s => s.Trim());
            foreach (var vm in AllOptions.Where(bg => roomGroupCodesToMatchOn.Contains(((Domain.RoomGroup)bg.Entity).Id.ToString(), StringComparer.CurrentCulture)).AsList())
            {
                vm.IsSelected = true;
            }
        }

        private static string GetIdFromVm(MultiSelectRelationValueViewModel viewModel)
        {
            return ((Domain.RoomGroup)viewModel.Entity).Id.ToString();
        }

        private static string GetLabelFromVm(MultiSelectRelationValueViewModel viewModel)
        {
            return ((Domain.RoomGroup)viewModel.Entity).Name;
        }
    }
}
