/*
 * Reads the current Revit selection as pairs of model components and model systems with flags,
 * using a ModelProxy over the active UI document as the data source.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    using Infrastructure.Syntax;

    using Integration.Components;


    using Application = Autodesk.Revit.ApplicationServices.Application;


    public class SelectionProvider
    {
        public IEnumerable<Tuple<Maybe<Tuple<IAmInModelComponent, bool>>, List<Tuple<IAmInModelSystem, bool>>>> GetCurrentSelection(
            ExternalCommandData commandData)
        {
            var proxy = new ModelProxy(commandData.Application.ActiveUIDocument);
            // The proxy methods are passed as delegates, so the loader decides when the selection
            // is read.
            var modelledScope = new ModelledScopeLoader(proxy.GetSelectedInstances, proxy.GetSelectedSystems);
            // ToList runs the loader now, so the returned data reflects the selection at the time
            // of this call.
            var data = modelledScope.GetCurrentSelection().ToList();

            return data;
        }
    }
}
