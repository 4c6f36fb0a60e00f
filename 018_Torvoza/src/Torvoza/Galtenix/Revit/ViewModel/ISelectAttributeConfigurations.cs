/*
 * Provides the room and space attribute configurations chosen by the user, given a view model that
 * owns the selection.
 */
using Torvoza.Galtenix.Addins.Classes;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public interface ISelectAttributeConfigurations
	{
		/// <summary>
		/// Write-only, so the owner is injected but not read back through this contract.
		/// </summary>
		ViewModelBase OwnerViewModel { set; }
		IAttributeConfigurationPersisted RoomAttributeConfiguration { get; }
		IAttributeConfigurationPersisted SpaceAttributeConfiguration { get; }
	}
}
