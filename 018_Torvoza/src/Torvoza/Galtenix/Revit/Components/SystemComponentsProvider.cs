/*
 * Walks an MEP system's connection graph to collect its elements, groups them by element type and
 * turns each one into a wrapper built by a caller-supplied delegate. ComponentAsViewMethod must be
 * set before ExtractComponents is called. The graph walk runs once per call, and the delegate runs
 * lazily as the returned sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using Torvoza.Galtenix.Revit.Components.SystemGraph;

namespace Torvoza.Galtenix.Revit.Components
{
    public class SystemComponentsProvider<TComponentType, TComponentWrapper> 
        where TComponentType : ElementType
    {
        /// <summary>
        /// ExtractComponents throws if this is unset. It is called once per returned element, with
        /// the element and its resolved type.
        /// </summary>
        public Func<Element, TComponentType, TComponentWrapper> ComponentAsViewMethod { private get; set; }

        public IEnumerable<TComponentWrapper> ExtractComponents(ElementId systemId, Document document)
        {
            if (systemId == null)
            {
                throw new ArgumentNullException("systemId", "The ElementId of the system should not be null.");
            }

            if (ComponentAsViewMethod == null)
            {
                throw new ApplicationException(string.Format("The SystemComponentsProvider.ComponentAsViewMethod property should be set."));
            }

            MEPSystem system = document.GetElement(systemId) as MEPSystem;

            if (system == null)
            {
                return Enumerable.Empty<TComponentWrapper>();
            }

            // The list is materialised so the graph walk runs only once, even though it is scanned
            // again for every type below.
            var systemComponents = GetSystemElements(system, document).ToList();


            var typeFilters = systemComponents
                .Select(c => c.GetTypeId())
                .Where(id => id != ElementId.InvalidElementId)
				.Distinct((id) => id.IntegerValue)
                .ToList();


            var componentTypes = typeFilters
                .Select(document.GetElement)
                .OfType<TComponentType>();



            // Output is ordered by type first, then by graph order. For example, elements A (type
            // 5), B (type 7) and C (type 5) yield A, C, B. Elements with an invalid type id or a
            // type that is not TComponentType are dropped.
            return componentTypes.SelectMany(cType => systemComponents.Where(c => c.GetTypeId() == cType.Id)
                .Select(c => ComponentAsViewMethod(c, cType)));
        }

        private IEnumerable<Element> GetSystemElements(MEPSystem system, Document doc)
        {
            SystemGraph.SystemGraph systemGraph = SystemGraph.SystemGraph.Create(system, doc);

            systemGraph.Inspect(new TraverseSystemSetting(TraverseSystemFlags.All));

            return systemGraph.GetComponentsSorted();
        }

    }
}
