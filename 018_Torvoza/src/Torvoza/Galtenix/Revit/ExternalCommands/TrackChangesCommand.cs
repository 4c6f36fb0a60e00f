/*
 * Toggles change tracking, stopping it when it is running and starting it otherwise. It implements
 * IExternalCommand directly, so it skips the base command's family-document check and does its own
 * login and error handling.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	class TrackChangesCommand : IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			try
			{
				var plugin = GaltenixRevitPlugin.Plugin;
				var isRunning = false;

				// After a fresh login isRunning stays false, so tracking is always started.
				if (ProjectBase.CurrentInstance == null)
				{
					if (!plugin.Login(true))
					{
						return Result.Failed;
					}
				}
				else
				{
					isRunning = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
				}

				if (!isRunning)
				{
					GaltenixRevitPlugin.Plugin.StartTrackingChanges();
				}
				else
				{
					GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
				}
			}
			catch (System.Exception exception)
			{
				CommandErrorHandling.HandleException(exception, false);

				return Result.Failed; ;
			}

			return Result.Succeeded;
		}
	}
}
