/*
 * Collects the systems chosen for import into a list of root aggregates. Each aggregate groups
 * systems under a base component, a classification, a base occurrence or nothing. Two
 * IncludeSelectedExplicitly overloads add to it and return the same instance, so calls can be
 * chained. One overload takes a selected component with its systems, the other a single selected
 * system. Both reuse a matching aggregate or system entry before creating one, so repeated calls
 * never add the same Id twice. RootNodes exposes the list in insertion order for the view model to
 * build from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public class ChooseSystemsToImportDataModel
    {
        private readonly IList<InModelSystemsAggregate> rootNodes = new List<InModelSystemsAggregate>();

        public IEnumerable<InModelSystemsAggregate> RootNodes
        {
            get { return rootNodes; }
        }

        /// <summary>
        /// Adds a component selected in the model together with every system attached to it. A new
        /// aggregate for the component gets both flags false, and each new system's flags depend on
        /// whether it shares this base component.
        /// </summary>
        public ChooseSystemsToImportDataModel IncludeSelectedExplicitly(Tuple<IAmInModelComponent, IEnumerable<IAmInModelSystem>> baseComponent)
        {
            // Finds the aggregate whose base component has this Id; aggregates without a base
            // component never match.
            InModelSystemsAggregate model = rootNodes.FirstOrDefault(
                node => node.BaseCmpMaybe
                    .Take(x => x.Data.Id == baseComponent.Item1.Id)
                    .Else(() => false));
            if (model == null)
            {
                model = new InModelSystemsAggregate(new InModelComponentDM(baseComponent.Item1, canBeImported: false, toBeImportedByDefault: false));
                rootNodes.Add(model);
            }

            foreach (IAmInModelSystem system in baseComponent.Item2)
            {
                InModelSystemDM dm = model.Systems.FirstOrDefault(
                    node => node.Data.Id == system.Id);
                if (dm == null)
                {
                    dm = new InModelSystemDM(system, canBeImported: false, toBeImportedByDefault: false);
                    // Example: the aggregate's base has UniqueId A. A system based on A gets both
                    // flags true. A system based on B stays not importable and unchecked. A system
                    // with no base component is importable but unchecked. An aggregate lacking a
                    // base component makes both flags true.
                    if (model.BaseCmpMaybe.Take(x => !HasAnotherBaseComponent(system, x.Data)).Else(() => true))
                        dm.SetCanBeImported(true);

                    if (model.BaseCmpMaybe.Take(x => HasSameBaseComponent(system, x.Data)).Else(() => true))
                        dm.SetToBeImportedByDefault(true);

                    model.AddSystem(dm);
                }
            }

            return this;
        }

        /// <summary>
        /// Adds one system selected in the model as importable and checked by default. It first
        /// tries the aggregate that already holds the system, then one whose base component matches
        /// the system's, and otherwise creates a new aggregate.
        /// </summary>
        public ChooseSystemsToImportDataModel IncludeSelectedExplicitly(
            IAmInModelSystem system,
            Domain.ClassificationEntry systemClassification = null,
            Domain.Occurrence baseComponent = null)
        {
            InModelSystemsAggregate model = rootNodes.FirstOrDefault(
                node => node.Systems.Any(s => s.Data.Id == system.Id));
            if (model == null && system.BaseComponent.HasValue)
            {
                model = rootNodes.FirstOrDefault(
                    node => node.BaseCmpMaybe.Take(x => x.Data.Id == system.BaseComponent.Value.Id).Else(() => false));
            }
            if (model == null)
            {
                // A new aggregate is built from the system's own base component if it has one,
                // else from systemClassification, else from the baseComponent occurrence, else
                // empty. Classification wins when both optional arguments are given.
                model = system.BaseComponent
                    .Take(bc => new InModelSystemsAggregate(
                        new InModelComponentDM(bc, canBeImported: true, toBeImportedByDefault: true)))
                    .Else(() => systemClassification != null
                        ? new InModelSystemsAggregate().SetClassification(systemClassification)
                        : baseComponent != null
                            ? new InModelSystemsAggregate().SetBaseComponent(baseComponent)
                            : new InModelSystemsAggregate());

                rootNodes.Add(model);
            }

            // An entry already present, for example one added by the component overload, keeps its
            // flags unchanged.
            InModelSystemDM dm = model.Systems.FirstOrDefault(
                node => node.Data.Id == system.Id);
            if (dm == null)
            {
                dm = new InModelSystemDM(system, canBeImported: true, toBeImportedByDefault: true);
                model.AddSystem(dm);
            }

            return this;
        }

        /// <summary>
        /// Compares by UniqueId. A system with no base component gives false here and in
        /// HasAnotherBaseComponent, so the two checks are never both true.
        /// </summary>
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
