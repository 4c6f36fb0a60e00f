namespace Torvoza.Galtenix.Revit.ViewModel
{
	using Autodesk.Revit.DB;

	/// <summary>
	/// Declares the behavior of a model for setting equipment in a level/room
	/// </summary>
	/// <typeparam name="TEquipmentRow">Type of object, which defines equipment properties</typeparam>
	public interface IEquipmentViewModel<out TEquipmentRow> 
		where TEquipmentRow : class
	{
		/// <summary>
		/// Makes a copy of an object corresponding to this view model and sets connection to a revit element
		/// </summary>
		/// <param name="revitRoom">Spatial revit element, which defines room where to place equipment</param>
		/// <returns>A copy of a corresponding element oriented at the space and connected to an element in a revit database</returns>
		TEquipmentRow Clone(SpatialElement revitRoom);
	}
}
