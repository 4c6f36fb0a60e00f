/*
 * Reads the current selection in the active Revit UI document and returns only the selected family
 * instances or only the selected MEP systems. Both methods follow the same steps: filter the
 * selected element ids by class, resolve them to elements, then cast, and return a list built at
 * the time of the call.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System.Collections.Generic;
    using System.Linq;

    internal class ModelProxy
    {
        private readonly UIDocument uiDocument;

        public ModelProxy(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        public IEnumerable<FamilyInstance> GetSelectedInstances()
        {
            // The class filter removes ids of other element types before any element is fetched;
            // OfType below then casts the fetched elements to FamilyInstance.
            var classFilter = new ElementClassFilter(typeof(FamilyInstance));

            var equipmentsFromSelection = uiDocument.Selection.GetElementIds()
                                            .Where(id => classFilter.PassesFilter(uiDocument.Document, id))
                                            .ToList();

            var equipments = equipmentsFromSelection
                              .Select(id => uiDocument.Document.GetElement(id))
                              .OfType<FamilyInstance>()
                              .ToList();

            return equipments;
        }

        /// <summary>
        /// Same steps as GetSelectedInstances, but the filter and cast use MEPSystem; an element of
        /// both kinds would appear in both results.
        /// </summary>
        public IEnumerable<MEPSystem> GetSelectedSystems()
        {
            var classFilter = new ElementClassFilter(typeof(MEPSystem));

            var systemsFromSelection = uiDocument.Selection.GetElementIds()
                                            .Where(id => classFilter.PassesFilter(uiDocument.Document, id))
                                            .ToList();

            var systems = systemsFromSelection
                              .Select(id => uiDocument.Document.GetElement(id))
                              .OfType<MEPSystem>()
                              .ToList();

            return systems;
        }
    }
}
