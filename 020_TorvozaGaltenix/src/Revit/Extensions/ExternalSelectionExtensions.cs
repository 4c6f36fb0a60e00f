using AddIns.Frontend.WPF;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Extensions
{
	/// <summary>
	/// Provides useful external selection extension methods
	/// </summary>
	public static class ExternalSelectionExtensions
	{
		/// <summary>
		/// Checks whether the current externak selection is an RevitInstance selection
		/// </summary>
		/// <param name="selection">The current external selection</param>
		/// <returns>True if the selection is from type RevitInstance</returns>
		public static bool IsInstanceSelection(this ExternalSelection selection)
		{
			// This is an exact type match, so a subclass of RevitInstance does not count.
			return selection.Item.ExternalElement.GetType() == typeof(RevitInstance);
		}

		/// <summary>
		/// Checks whether the current external selection is from type RevitElementType
		/// </summary>
		/// <param name="selection">The external selection</param>
		/// <returns>True if the selection is from type ElementType</returns>
		public static bool IsElementTypeSelection(this ExternalSelection selection)
		{
			// This is an exact type match, so subclasses of RevitElementType are not counted.
			return selection.Item.ExternalElement.GetType() == typeof(RevitElementType);
		}

	    /// <summary>
	    /// Determines whether [is spatial element selected] [the specified selection].
	    /// </summary>
	    /// <param name="selection">The selection.</param>
	    /// <returns><c>true</c> if [is spatial element selected] [the specified selection]; otherwise, <c>false</c>.</returns>
	    public static bool IsSpatialElementSelected(this ExternalSelection selection)
	    {
		    // This is an exact type match, so subclasses of RevitSpatialElement do not count.
		    return selection.Item.ExternalElement.GetType() == typeof(RevitSpatialElement);
	    }
    }
}
