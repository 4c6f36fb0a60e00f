using Torvoza.Galtenix.Revit.Classes;
using Domain;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.FamilyManagment {
    /// <summary>
    /// Used in FamilyLibraryService.UploadAll method
    /// </summary>
    class ToBeUploadedElement {
        internal ToBeUploadedElement() {
        }

        /// <summary>
        /// The parameterless constructor leaves both properties null until set.
        /// </summary>
        internal ToBeUploadedElement(Article plannedItem, Element modeledItem) {
            PlannedItem = plannedItem;
            ModeledItem = modeledItem;
        }

        /// <summary>
        /// Planned - the article the ModeledItem is uploaded for
        /// </summary>
        public Article PlannedItem { get; set; }

        /// <summary>
        /// Revit native elementtype that is matched with the PlannedItem (and is to be uploaded)
        /// </summary>
        public Element ModeledItem { get; set; }
    }
}
