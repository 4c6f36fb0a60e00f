/*
 * Reads the active document's current selection and returns either the selected family instances
 * or the selected MEP systems. Ids are filtered by element class before their elements are
 * fetched, and each call returns a list built from the selection at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace AddIns.Revit.Import.Instances.ContextSystem {

    internal class ModelProxy {
        private readonly UIDocument uiDocument;

        public ModelProxy(UIDocument uiDocument) {
            this.uiDocument = uiDocument;
        }
        public IEnumerable<FamilyInstance> GetSelectedInstances() {
            var classFilter = new ElementClassFilter(typeof(FamilyInstance));
            // PassesFilter tests each selected id against the class, so elements of other kinds
            // are never fetched.
            var selectedIds = uiDocument.Selection.GetElementIds().Where(id => classFilter.PassesFilter(uiDocument.Document, id)).ToList();
            // OfType also drops any null that GetElement yields.
            return selectedIds.Select(id => uiDocument.Document.GetElement(id)).OfType<FamilyInstance>().ToList();
        }

        public IEnumerable<MEPSystem> GetSelectedSystems() {
            var classFilter = new ElementClassFilter(typeof(MEPSystem));
            var selectedIds = uiDocument.Selection.GetElementIds().Where(id => classFilter.PassesFilter(uiDocument.Document, id)).ToList();
            return selectedIds.Select(id => uiDocument.Document.GetElement(id)).OfType<MEPSystem>().ToList();
        }
    }
}
