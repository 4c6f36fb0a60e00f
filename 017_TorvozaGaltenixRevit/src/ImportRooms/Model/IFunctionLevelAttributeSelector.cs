namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	using Torvoza.Galtenix.Addins.Classes;

	/// <summary>
	/// Declares the behavior of an object, which is used to change some other object's attribute
	/// </summary>
	public interface IFunctionLevelAttributeSelector : IFunctionLevelAttributeContainer
	{
		/// <summary>
		/// Make entity stand out of others by displaying it with a different color
		/// </summary>
		bool IsOnTop { set; }

		/// <summary>
		/// Make attribute selectable
		/// </summary>
		bool IsEnabled { get; set; }

		/// <summary>
		/// Assign another attribute to be stored and used for comparison
		/// </summary>
		/// <param name="attribute">An instance of attribute definition to be selected as a key</param>
		void SelectAnotherAttribute(IExternalAttributeDefinition attribute);
	}
}
