/*
 * Occurrence-typed list row for the parametric item list, adding no members.
 */
using Frontend.Controls.WPF.ParametricItemList;
using Domain;

namespace SYVARO.Occurrences.ViewModels
{
	public class OccurrenceListItemViewModel : ParametricItemListItemViewModelBase<Occurrence>
	{

	}
}
