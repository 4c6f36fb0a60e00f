/*
 * Logs the user in through the running Galtenix plugin. A missing plugin returns Failed with a
 * localised message, and a refused login also returns Failed. Any exception goes to
 * CommandErrorHandling, after which the command still returns Succeeded.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	class LoginCommand : IExternalCommand
	{
		#region Implementation of IExternalCommand

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			try
			{
				GaltenixRevitPlugin galtenixPlugin = GaltenixRevitPlugin.Plugin;

				if (galtenixPlugin == null)
				{
					message = Language.Language.GetLang("LANG_THE_GALTENIX_PLUGIN_APPLICATION_WAS_NOT_FOUND");
					return Result.Failed;
				}

				if (!galtenixPlugin.Login(true))
				{
					return Result.Failed;
				}

			}
			catch (System.Exception ex)
			{
				CommandErrorHandling.HandleException(ex, false);
			}
			return Result.Succeeded;
		}

		#endregion
	}
}
