/*
 * Reads the ids currently selected in a Revit UI document and maps each to its Element; no type
 * filter applies, and the lookup runs lazily on enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Integration.Revit.ComponentLinking.Services {
    public class ModelSelection {
        private readonly UIDocument uiDocument;

        public ModelSelection(UIDocument uiDocument) {
            this.uiDocument = uiDocument;
        }

        public IEnumerable<Element> GetSelectedFamilyInstances() {
            var ids = uiDocument.Selection.GetElementIds().ToList();

            return ids.Select(id => uiDocument.Document.GetElement(id));
        }
    }
}
