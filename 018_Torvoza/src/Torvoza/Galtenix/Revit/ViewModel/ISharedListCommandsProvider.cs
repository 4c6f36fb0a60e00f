/*
 * Bundles the equipment list commands shared between lists: selecting, placing, deleting, and
 * loading or saving families, plus linking articles and Galtenix actions.
 */
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public interface ISharedListCommandsProvider
	{
		DelegateCommand LinkArticleCommand { get; }
		DelegateCommand SelectEquipmentCommand { get; }
		DelegateCommand PlaceEquipmentCommand { get; }
		DelegateCommand DeleteEquipmentCommand { get; }
		DelegateCommand LoadFamilyCommand { get; }
		DelegateCommand SaveFamilyCommand { get; }
		DelegateCommand OpenEquipmentListInGaltenixCommand { get; }
		DelegateCommand DeleteFromGaltenixCommand { get; }
		DelegateCommand UpdateGaltenixCommand { get; }
		DelegateCommand AddToGaltenixCommand { get; }
	}

}
