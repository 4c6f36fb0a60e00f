/*
 * Makes the command available only while a document is active in the UI and the current selection
 * holds at least one family instance. The selection lookup is the same one OpenOccurrenceCommand
 * uses to pick its instance.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands {
    using System;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Torvoza.Galtenix.Revit.RevitServices;

    public class CanOpenOccurrence : IExternalCommandAvailability {
        public Boolean IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) {
            if (applicationData.ActiveUIDocument == null) {
                return false;
            }

            var uidoc = applicationData.ActiveUIDocument;

            var familyInstance = uidoc.GetSelectedObjects().OfType<FamilyInstance>().FirstOrDefault();

            return familyInstance != null;
        }
    }
}
