/*
 * Captures the current Revit selection as base-equipment-with-systems groups. It hands a
 * ModelProxy's instance and system getters to ModelledScopeLoader and builds its result into a
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace AddIns.Revit.Import.Instances.ContextSystem {

    public class SelectionProvider {

        public IEnumerable<BaseEquipmentWithSystemsContainer> GetCurrentSelection(ExternalCommandData commandData) {

            var modelProxy = new ModelProxy(commandData.Application.ActiveUIDocument);
            var selectionProvider = new ModelledScopeLoader(modelProxy.GetSelectedInstances, modelProxy.GetSelectedSystems);

            // ToList fixes the result so callers get a snapshot rather than a lazy query.
            var selectedSet = selectionProvider.GetCurrentSelection().ToList();

            return selectedSet;
        }
    }
}
