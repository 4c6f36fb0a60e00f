/*
 * Enables the RDS command only while the active document's selection holds at least one
 * SpatialElement; with no active document it is disabled.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	public class CanOpenRDS : IExternalCommandAvailability
	{
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			if (applicationData.ActiveUIDocument == null)
			{
				return false;
			}

			return RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument)
				.OfType<SpatialElement>().FirstOrDefault() != null;
		}
	}
}
