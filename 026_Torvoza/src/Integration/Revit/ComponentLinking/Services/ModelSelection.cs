/*
 * Reads the current selection of a UIDocument and returns the selected elements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Revit.ComponentLinking.Services
{
    public class ModelSelection
    {
        private readonly UIDocument uiDocument;

        public ModelSelection(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        public IEnumerable<Element> GetSelectedFamilyInstances()
        {
            var selectedElementIds = uiDocument.Selection.GetElementIds().ToList();
            // No type filter is applied, so every selected element is returned; the lookup in the
            // document runs lazily when the result is enumerated.
            return selectedElementIds.Select(id => uiDocument.Document.GetElement(id));
        }
    }
}
