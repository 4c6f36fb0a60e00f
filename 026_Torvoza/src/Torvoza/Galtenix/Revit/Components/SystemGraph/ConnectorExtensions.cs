using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    /// <summary>
    /// Connector access for the elements that a system graph walks over.
    /// </summary>
    public static class ConnectorExtensions
    {
        /// <summary>
        /// The connectors of a family instance (through its MEP model), an MEP curve or an MEP
        /// system; none for any other element.
        /// </summary>
        public static IEnumerable<Connector> Connectors(this Element element)
        {
            ConnectorManager manager = null;
            var instance = element as FamilyInstance;
            if (instance != null && instance.MEPModel != null)
                manager = instance.MEPModel.ConnectorManager;
            var curve = element as MEPCurve;
            if (curve != null)
                manager = curve.ConnectorManager;
            var system = element as MEPSystem;
            if (system != null)
                manager = system.ConnectorManager;
            return manager == null ? Enumerable.Empty<Connector>() : manager.Connectors.OfType<Connector>();
        }

        /// <summary>
        /// Where the physical walk over a system starts: its base equipment, or, without one, the
        /// elements of the system.
        /// </summary>
        public static IEnumerable<Element> GetSystemEntryPoints(this MEPSystem system)
        {
            if (system.BaseEquipment != null)
                return new[] { system.BaseEquipment };
            return system.Elements.OfType<Element>();
        }
    }
}
