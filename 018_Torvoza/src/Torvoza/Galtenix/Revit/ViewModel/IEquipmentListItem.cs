/*
 * Contract for an equipment list row that can be enabled or disabled and exposes a command to run
 * when the row is selected.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.Commands;
using Domain;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public interface IEquipmentListItem
	{
		bool IsEnabled { get; set; }
		DelegateCommand OnItemSelectedCommand { get; }
	}
}
