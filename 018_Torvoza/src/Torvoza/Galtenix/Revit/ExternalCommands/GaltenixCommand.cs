/*
 * Base for the plugin's commands: Revit calls the public Execute, which runs shared checks in a
 * fixed order and then hands off to the derived Execute. In order, it requires the plugin
 * instance, logs in when no project is current, and rejects family documents. It then wraps the
 * command data before delegating. An exception from the checks or from the derived command goes to
 * the shared error handler and ends as Failed.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	public abstract class GaltenixCommand : IExternalCommand
	{
		/// <summary>
		/// Set at the start of each run, before the derived Execute is called, so derived commands
		/// can read it.
		/// </summary>
		protected GaltenixRevitPlugin Plugin;

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			try
			{
				this.Plugin = GaltenixRevitPlugin.Plugin;

				if (this.Plugin == null)
				{
					message = Language.Language.GetLang("LANG_THE_GALTENIX_PLUGIN_APPLICATION_WAS_NOT_FOUND");
					return Result.Failed;
				}

				if (ProjectBase.CurrentInstance == null)
				{
					if (!this.Plugin.Login(true))
					{
						return Result.Failed;
					}
				}

				if (commandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
				{
					message = Language.Language.GetLang("LANG_THIS_COMMAND_IS_NOT_VALID_IN_A_FAMILY_DOCUMENT");
					return Result.Failed;
				}

				return this.Execute(new RevitExternalCommandData(commandData), commandData);
			}
			catch (Exception exception)
			{
				CommandErrorHandling.HandleException(exception, false);
			}

			return Result.Failed;
		}

		protected abstract Result Execute(IRevitCommandData data, ExternalCommandData commandData);
	}
}
