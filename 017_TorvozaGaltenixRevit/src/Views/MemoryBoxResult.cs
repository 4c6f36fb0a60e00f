namespace Torvoza.Galtenix.Revit.Views
{
	/// <summary>
	/// Static mapping for dialog results of MemoryBox dialog window
	/// </summary>
	public enum MemoryBoxResult
	{
		/// <summary>
		/// Yes button has been pressed
		/// </summary>
		Yes,

		/// <summary>
		/// YesToAll button has been pressed
		/// </summary>
		YesToAll,

		/// <summary>
		/// No button has been pressed
		/// </summary>
		No,

		/// <summary>
		/// NoToAll button has been pressed
		/// </summary>
		NoToAll,

		/// <summary>
		/// Cancel button has been pressed
		/// </summary>
		Cancel,
	}
}
