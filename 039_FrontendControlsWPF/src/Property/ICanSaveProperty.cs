using Frontend.WPF.Property;

namespace Frontend.Controls.WPF.Property
{
	/// <summary>
	/// Can implement this interface instead of IPropertyImportSaveItem
	/// when all save logic depends on the Property only
	/// </summary>
	public interface ICanSaveProperty
	{
		/// <summary>
		/// Decides from the property alone whether it may be saved.
		/// </summary>
		bool CanSaveProperty (IProperty property);
	}
}
