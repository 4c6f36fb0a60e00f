/*
 * Decides whether the command is enabled. It needs an active document that is not a family
 * document, and a current user, when there is one, whose EquipmentRights report read permission;
 * with no current user the rights check is skipped.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    public class CanOpenDialogsThatNeedArticlePermissions : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;
            if (ProjectBase.CurrentInstance?.CurrentUser is User user && !user.EquipmentRights.HasReadPermission())
                return false;
            return !applicationData.ActiveUIDocument.Document.IsFamilyDocument;
        }
    }
}
