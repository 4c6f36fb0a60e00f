/*
 * Wraps a Revit MEP system. The system's discipline is fixed at construction from its runtime
 * type, and the label depends on whether the system is electrical. GetInstances hands the system
 * id and document to a component provider, which wraps each instance it finds as a RevitInstance.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Integration.Components;
using Integration.Components.Concepts;
using JetBrains.Annotations;
using Torvoza.Galtenix.Revit.Components;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitSystem : RevitEquatableExternalItem<INativeSystem, MEPSystem>, INativeSystem
    {
        public RevitSystem([NotNull] MEPSystem element) : base(element)
        {
            element.ThrowIfNull(nameof(element));

            Discipline = MEPDisciplines.GetSystemType(element);
        }

        public override string Label
        {
            get
            {
                var native = RevitElement;
                if (native is ElectricalSystem)
                {
                    var system = (ElectricalSystem)native;

                    // For example, panel "P1", circuit "3" and load "Lights" give "P1: 3
                    // (Lights)". A blank panel or load name drops that part, so a bare circuit
                    // gives "3".
                    return string.Format("{0}{1}{2}",
                                         (!string.IsNullOrWhiteSpace(system.PanelName) ? string.Format("{0}: ", system.PanelName) : string.Empty),
                                         system.CircuitNumber,
                                         (!string.IsNullOrWhiteSpace(system.LoadName) ? string.Format(" ({0})", system.LoadName) : string.Empty));
                }

                // Other systems use the duct system type parameter. When the parameter
                // is missing, for example on a system that has no such parameter, it reads as empty.
                var classificationParameter = native.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);

                // For example, category "Duct Systems", classification "Supply Air" and name "SA
                // 1" give "Duct Systems (Supply Air): SA 1".
                return string.Format("{0} ({1}): {2}",
                                     native.Category.Name,
                                     classificationParameter != null ? classificationParameter.AsString() : string.Empty,
                                     native.Name);
            }
        }

        public Discipline Discipline { get; private set; }

        public IEnumerable<INativeInstance> GetInstances()
        {
            // The symbol passed to the lambda is ignored; only the instance is wrapped.
            return new SystemComponentsProvider<FamilySymbol, INativeInstance>
            {
                ComponentAsViewMethod = (inst, sym) => new RevitInstance(inst)
            }.ExtractComponents(RevitElement.Id, Document);
        }
    }
}
