/*
 * Reports whether the room import command can run. It requires an open document, a loaded project
 * instance and a current user whose RoomRights equals 1. Any exception raised while checking is
 * passed to CommandErrorHandling and the command is reported unavailable.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    public class CanImportRoomsCommand : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;

            try
            {
                if (CSProject.CurrentInstance == null)
                    return false;

                if (applicationData.ActiveUIDocument == null)
                    return false;

                IUser currentUser = CSProject.CurrentInstance.CurrentUser;

                // Only the exact value 1 enables the command; a null user or any other rights
                // value falls through to false.
                if (currentUser != null && currentUser.RoomRights == 1)
                    return true;
            }
            catch (Exception ex)
            {
                CommandErrorHandling.HandleException(ex, false);
            }

            return false;
        }
    }
}
