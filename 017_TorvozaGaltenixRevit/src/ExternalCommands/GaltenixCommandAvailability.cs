/*
 * Makes a command available only when a document is open in the UI and that document is not a
 * family document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    public class GaltenixCommandAvailability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;

            return !applicationData.ActiveUIDocument.Document.IsFamilyDocument;
        }

        
    }
}
