/*
 * Wraps a Revit MEP system as a native system. Its discipline is computed once at construction.
 * Labels are built differently for electrical and non-electrical systems, and member components
 * are listed as RevitInstance wrappers.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Electrical;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Components;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitSystem : RevitNativeItem<global::Integration.Components.INativeSystem, Autodesk.Revit.DB.MEPSystem>, global::Integration.Components.INativeSystem
    {
        public RevitSystem(Autodesk.Revit.DB.MEPSystem item) : base(item)
        {
            // A null system throws ArgumentNullException. The discipline is derived once through
            // MEPDisciplines.GetSystemType and never changes afterwards.
            if (item == null) { throw new ArgumentNullException("item"); }
            Discipline = MEPDisciplines.GetSystemType(item);
        }

        public override string Label
        {
            get
            {
                // Non-electrical systems use the format "Category (RBS_SYSTEM_NAME_PARAM value):
                // Name".
                var system = RevitElement;
                var electricalSystem = system as ElectricalSystem;
                if (electricalSystem != null)
                {
                    // Example: panel "LP-1", circuit "3" and load "Lights" give "LP-1: 3
                    // (Lights)". An empty panel name gives "3 (Lights)". A blank load name drops
                    // the parentheses.
                    return string.Format("{0}{1}{2}",
                                         !string.IsNullOrWhiteSpace(electricalSystem.PanelName)
                                                 ? string.Format("{0}: ", electricalSystem.PanelName)
                                                 : string.Empty,
                                         electricalSystem.CircuitNumber,
                                         !string.IsNullOrWhiteSpace(electricalSystem.LoadName)
                                                 ? string.Format(" ({0})", electricalSystem.LoadName)
                                                 : string.Empty);
                }

                // Not electrical
                return string.Format("{0} ({1}): {2}", system.Category.Name,
                                     system.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_SYSTEM_NAME_PARAM).AsString(),
                                     system.Name);
            }
        }

        public Discipline Discipline { get; private set; }

        public IEnumerable<INativeInstance> GetInstances()
        {
            // The provider extracts the components of this system by its id from Document. Each
            // component becomes a new RevitInstance that is not flagged as linked, and its symbol
            // is ignored.
            return new SystemComponentsProvider<Autodesk.Revit.DB.FamilySymbol, INativeInstance>()
            {
                ComponentAsViewMethod = (inst, sym) => new RevitInstance(inst)
            }.ExtractComponents(RevitElement.Id, Document);
        }

    }
}
