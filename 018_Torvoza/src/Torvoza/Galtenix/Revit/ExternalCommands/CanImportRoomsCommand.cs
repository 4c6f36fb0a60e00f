/*
 * Decides whether the room import command is enabled. It is enabled only with an active document,
 * a current project and a user whose RoomRights equal Write. Every other case returns false,
 * including an exception raised while checking, which goes to the shared error handler.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	public class CanImportRoomsCommand : IExternalCommandAvailability
	{
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			if (applicationData.ActiveUIDocument == null)
			{
				return false;
			}

			try
			{
				if (ProjectBase.CurrentInstance == null)
				{
					return false;
				}

				if (applicationData.ActiveUIDocument == null)
				{
					return false;
				}

				var user = ProjectBase.CurrentInstance.CurrentUser;

				if (user != null && user.RoomRights == Domain.PermissionLevel.Write)
				{
					return true;
				}
			}
			catch (Exception exception)
			{
				CommandErrorHandling.HandleException(exception, false);
			}

			return false;
		}
	}
}
