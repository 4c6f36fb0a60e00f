/*
 * Base class for the plugin's Revit commands. The Revit entry point checks that the plugin is
 * loaded, logs in when no project is current, rejects family documents, and then sets up a
 * mediator scope and the current command data before calling the subclass's Execute overload.
 * Exceptions become Failed, and the current command data is cleared on every exit.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using DI = Frontend.Infrastructure.DI;


namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Language = Languages.Language;
	public abstract class GaltenixCommand : IExternalCommand
	{
		protected Frontend.Infrastructure.Notification.Mediator Scope => scope;

		/// <summary>
		/// This is assigned at the start of each run, so subclasses should read it only inside
		/// their Execute.
		/// </summary>
		protected GaltenixRevitPlugin Plugin;

		private Frontend.Infrastructure.Notification.Mediator scope;

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			try
			{
				Plugin = GaltenixRevitPlugin.Plugin;
				if (Plugin == null)
				{
					message = Language.GetLang("LANG_THE_GALTENIX_PLUGIN_APPLICATION_WAS_NOT_FOUND");
					return Result.Failed;
				}

				if (ProjectBase.CurrentInstance == null)
				{
					if (!Plugin.Login(true))
					{
						return Result.Failed;
					}
				}

				// if we are running this command from a family document, then return
				// since at this context, the command can not be ran
				if (commandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
				{
					message = Language.GetLang("LANG_THIS_COMMAND_IS_NOT_VALID_IN_A_FAMILY_DOCUMENT");
					return Result.Failed;
				}

				scope = DI.Container.Instance.Get<Mediator>();
				var revitCommandData = new RevitExternalCommandData(commandData);
				// This is registered before the subclass runs so that code it reaches can look up
				// the current data, and the finally block clears it again.
				CurrentRevitCommandData.SetCurrent(revitCommandData, commandData.Application.ActiveUIDocument);

				return Execute(revitCommandData, commandData);
			}
			catch (Exception ex)
			{
				CommandErrorHandling.HandleException(ex, false);
				return Result.Failed;
			}
			finally
			{
				CurrentRevitCommandData.ClearCurrent();
			}
		}

		protected abstract Result Execute(IRevitCommandData data, ExternalCommandData commandData);
	}
}
