/*
 * Captures a Revit MEP system for import. The constructor copies the system's id, unique id and
 * label, wraps its base equipment as a BaseComponentInModel, and keeps its discipline only when
 * that discipline is not NONE. The component list is filled in later through the Components
 * setter, which stores its own list copy and treats null as empty.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Revit.Classes;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public class SystemInModel : IAmInModelSystem
    {
        private IList<IAmInModelComponent> components;

        public SystemInModel(MEPSystem system)
        {
            Id = system.Id.IntegerValue;
            Revit = system;
            UniqueId = system.UniqueId;
            Description = new RevitSystem(system).Label;

            var buildingComponent = system.BaseEquipment;

            // Maybe.AThingOrNull is used because BaseEquipment can be missing; Take wraps a
            // present instance in BaseComponentInModel.
            BaseComponent = Maybe.AThingOrNull(buildingComponent)
                                 .Take(x => new BaseComponentInModel(x));

            // The If predicate keeps the discipline only when it differs from NONE. The global::
            // qualifier is needed because the Discipline property hides the enum type name inside
            // this class.
            Discipline = Maybe.AThing(MEPDisciplines.GetSystemType(system))
                              .If(x => x != global::Integration.Components.Concepts.Discipline.NONE);
        }

        public int Id { get; private set; }

        public string UniqueId { get; private set; }

        public string Description { get; private set; }

        public MEPSystem Revit { get; private set; }

        public IAmMaybe<Discipline> Discipline { get; private set; }

        public IAmMaybe<IAmInModelComponent> BaseComponent { get; private set; }

        public IEnumerable<IAmInModelComponent> Components
        {
            // Before the setter has ever run, this returns an empty sequence rather than null.
            get { return components ?? Enumerable.Empty<IAmInModelComponent>(); }

            set { components = (value ?? Enumerable.Empty<IAmInModelComponent>()).ToList(); }
        }

        public override string ToString()
        {
            return string.Format("S: {0} ({1})", Description, Id);
        }
    }
}
