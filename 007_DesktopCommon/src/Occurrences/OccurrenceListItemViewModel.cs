/*
 * Row view model for an Occurrence in a parametric item list.
 */
using Domain;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Common.Occurrences
{
    public class OccurrenceListItemViewModel : ParametricItemListItemViewModelBase<Occurrence>
    {
        public OccurrenceListItemViewModel()
        {
        }
    }
}
