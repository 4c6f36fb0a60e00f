/*
 * Groups systems picked in the model under root nodes, one per base component or one without a
 * base component, and sets each system's import flags. Both IncludeSelectedExplicitly overloads
 * search rootNodes before adding, so repeated calls merge into existing nodes and never duplicate
 * them. Each returns the model for chaining. A system already present keeps the flags from its
 * first insertion, so call order decides them.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public class ChooseSystemsToImportDataModel
    {
        /// <summary>
        /// Root nodes in insertion order; RootNodes hands out this list itself, so readers see
        /// later additions.
        /// </summary>
        private readonly IList<InModelSystemsAggregate> rootNodes =
            new List<InModelSystemsAggregate>();

        public IEnumerable<InModelSystemsAggregate> RootNodes
        {
            get { return this.rootNodes; }
        }

        public ChooseSystemsToImportDataModel IncludeSelectedExplicitly(
            System.Tuple<IAmInModelComponent, IEnumerable<IAmInModelSystem>> baseComponent)
        {
            // Nodes are matched by base component Id; a node without a base component never
            // matches here.
            var component = this.rootNodes.FirstOrDefault(node =>
                node.BaseCmpMaybe.Take(x => x.Data.Id == baseComponent.Item1.Id).Else(() => false));

            if (component == null)
            {
                // A node created for an explicitly chosen base component is neither importable nor
                // preselected itself; only its systems get flags.
                component = new InModelSystemsAggregate(new InModelComponentDM(
                    baseComponent.Item1, canBeImported: false, toBeImportedByDefault: false));
                this.rootNodes.Add(component);
            }

            foreach (var cmp in baseComponent.Item2)
            {
                var system = component.Systems.FirstOrDefault(node => node.Data.Id == cmp.Id);

                if (system == null)
                {
                    system = new InModelSystemDM(cmp, canBeImported: false, toBeImportedByDefault: false);

                    // A system is importable unless its own base component differs by UniqueId
                    // from this node's; a system without one yields true.
                    if (component.BaseCmpMaybe.Take(x => !HasAnotherBaseComponent(cmp, x.Data)).Else(() => true))
                    {
                        system.SetCanBeImported(true);
                    }

                    // Preselection is stricter: only a system whose base component is this node's
                    // is checked by default. For example, a system with no base component is
                    // importable but unchecked.
                    if (component.BaseCmpMaybe.Take(x => HasSameBaseComponent(cmp, x.Data)).Else(() => true))
                    {
                        system.SetToBeImportedByDefault(true);
                    }

                    component.AddSystem(system);
                }
            }

            return this;
        }

        public ChooseSystemsToImportDataModel IncludeSelectedExplicitly(
            IAmInModelSystem system,
            Domain.ClassificationEntry systemClassification = null,
            Domain.Occurrence baseComponent = null)
        {
            // A system already placed in any node, found by Id, is reused wherever it sits.
            InModelSystemsAggregate component = this.rootNodes.FirstOrDefault(node => node.Systems.Any(s => s.Data.Id == system.Id));

            if (component == null && system.BaseComponent.HasValue)
            {
                component = this.rootNodes.FirstOrDefault(node =>
                    node.BaseCmpMaybe.Take(x => x.Data.Id == system.BaseComponent.Value.Id).Else(() => false));
            }

            if (component == null)
            {
                // Precedence for a new node: the system's own base component (importable and
                // preselected), then the given classification, then the given base component
                // occurrence, then an empty node.
                component = system.BaseComponent
                    .Take(bc => new InModelSystemsAggregate(new InModelComponentDM(bc, true, true)))
                    .Else(() => systemClassification != null ?
                        new InModelSystemsAggregate().SetClassification(systemClassification) :
                        baseComponent != null ?
                        new InModelSystemsAggregate().SetBaseComponent(baseComponent) :
                        new InModelSystemsAggregate());
                this.rootNodes.Add(component);
            }

            var includedSystem = component.Systems.FirstOrDefault(node => node.Data.Id == system.Id);

            if (includedSystem == null)
            {
                // Explicitly chosen systems are importable and preselected; an entry made earlier
                // by the other overload keeps its false flags.
                includedSystem = new InModelSystemDM(system, true, true);
                component.AddSystem(includedSystem);
            }

            return this;
        }

        private static bool HasSameBaseComponent(IAmInModelSystem system, IAmInModelComponent baseComponent)
        {
            return system.BaseComponent.HasValue && system.BaseComponent.Value.UniqueId == baseComponent.UniqueId;
        }

        private static bool HasAnotherBaseComponent(IAmInModelSystem system, IAmInModelComponent baseComponent)
        {
            return system.BaseComponent.HasValue && system.BaseComponent.Value.UniqueId != baseComponent.UniqueId;
        }
    }
}
