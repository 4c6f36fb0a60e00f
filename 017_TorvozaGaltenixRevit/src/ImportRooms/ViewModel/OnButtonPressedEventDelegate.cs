namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
	using Torvoza.Galtenix.Revit.Classes;

	/// <summary>
	/// Declares a prototype for an event that is raised when a button is pressed. This event is handled while defining a level which does not exist in revit yet.
	/// </summary>
	public delegate void OnButtonPressedEventDelegate(int levelDimensionId);
}
