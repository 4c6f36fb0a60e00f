using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Declares the behavior of an object that provides controls to interact with family_equipment table that connects land tract item with equipment
	/// </summary>
	public interface ISharedListCommandsProvider
	{
		/// <summary>
		/// Commands shared by equipment list items; each item binds to the same instances.
		/// </summary>
		DelegateCommand LinkArticleCommand { get; }

		DelegateCommand SelectEquipmentCommand { get; }

		DelegateCommand PlaceEquipmentCommand { get; }

		DelegateCommand DeleteEquipmentCommand { get; }

		DelegateCommand LoadFamilyCommand { get; }

		DelegateCommand SaveFamilyCommand { get; }

		DelegateCommand OpenEquipmentListInGaltenixCommand { get; }

		/// <summary>
		/// These last commands act on the external room database rather than the Revit model.
		/// </summary>
		DelegateCommand DeleteFromGaltenixCommand { get; }

		DelegateCommand UpdateGaltenixCommand { get; }

		DelegateCommand AddToGaltenixCommand { get; }
	}
}
