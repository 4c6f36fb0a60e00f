using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Declares the behavior of a rule for place equipment. This entity is intended to handle "click" event for a button that is related to the most external element of the view corresponding to this object.
	/// </summary>
	public interface IEquipmentListItem
	{
		/// <summary>
		/// Gets or sets whether this item is enabled (active, visible)
		/// </summary>
		bool IsEnabled { get; set; }

		/// <summary>
		/// Gets the command to be invoked when a user activates this item
		/// </summary>
		DelegateCommand OnItemSelectedCommand { get; }
	}
}
