using AddIns.Frontend.WPF.Common;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	/// <summary>
	/// Visibility of the FF&amp;E (model equipment) palette.
	/// </summary>
	public interface IModelEquipmentVisibilityNotifier : IPaneVisibilityNotifier
	{
	}
}
