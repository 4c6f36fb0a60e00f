/*
 * Enables a command when a document is active and is not a family document, matching the check the
 * base command repeats at run time.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	public class GaltenixCommandAvailability : IExternalCommandAvailability
	{
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			if (applicationData.ActiveUIDocument == null)
			{
				return false;
			}

			return (applicationData.ActiveUIDocument.Document.IsFamilyDocument == false);
		}
	}
}
