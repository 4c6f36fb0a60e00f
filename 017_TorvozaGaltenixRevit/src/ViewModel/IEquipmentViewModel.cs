namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Declares the behavior of a model for setting equipment in a level/room
	/// </summary>
	/// <typeparam name="TEquipmentRow">Type of object, which defines equipment properties</typeparam>
	public interface IEquipmentViewModel<out TEquipmentRow> 
		where TEquipmentRow : class
	{
		// The newer equipment lists (020/026) build their rows themselves: the rows no longer clone
		// themselves for another room (only the oldest list, an other copy, did).
	}
}
