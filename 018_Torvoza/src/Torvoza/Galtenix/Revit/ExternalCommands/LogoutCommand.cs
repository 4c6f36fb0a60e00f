/*
 * Logs the user out through the plugin's static instance and reports success to Revit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	class LogoutCommand : IExternalCommand
	{
		#region Implementation of IExternalCommand

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			GaltenixRevitPlugin.Plugin.Logout();

			return Result.Succeeded;
		}

		#endregion
	}
}
