/*
 * Builds the component tree's row view models from loaded data. For each root occurrence it
 * creates a row. Then, for every system whose system component is that root, it creates one row
 * per membership, links each row to its parent row and expands the root with them. Memberships are
 * matched to systems and occurrences by reading the raw id values of the map's System and
 * Occurrence properties. CreateViewModel adds a single new child under an existing row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Systems.Lists
{
    public class ComponentViewModelFactory : IParametricItemViewModelFactory<Occurrence, ComponentViewModel>
    {
        private readonly OccurrenceMapper occurrenceMapper;
        /// <summary>
        /// Resolved once from the membership mapper and used to read the occurrence id and system
        /// id stored on each SystemOccurrenceMap.
        /// </summary>
        private readonly DbAttributeDefinition occurrenceIdDef;
        private readonly DbAttributeDefinition systemIdDef;

        public ComponentViewModelFactory(IDbItemMapper<SystemOccurrenceMap> systemOccurrenceMapMapper, OccurrenceMapper occurrenceMapper)
        {
            this.occurrenceMapper = occurrenceMapper;
            occurrenceIdDef = systemOccurrenceMapMapper.GetProperty<Occurrence>(x => x.Occurrence);
            systemIdDef = systemOccurrenceMapMapper.GetProperty<Domain.System>(x => x.System);
        }

        public IEnumerable<ComponentViewModel> CreateViewModels(IEnumerable<Occurrence> items)
        {
            return Enumerable.Empty<ComponentViewModel>();
        }

        /// <summary>
        /// Populate runs before SetParent because SetParent reads Item.IsSystemComponent; parent
        /// must be non-null, since the child is appended to parent.Children.
        /// </summary>
        public ComponentViewModel CreateViewModel(Occurrence newMember, ComponentViewModel parent, SystemOccurrenceMap systemOccurrenceMap)
        {
            var newChildVm = new ComponentViewModel();
            newChildVm.Populate(newMember, occurrenceMapper);
            newChildVm.SetParent(parent, systemOccurrenceMap);
            parent.Children.Add(newChildVm);
            return newChildVm;
        }

        public IEnumerable<ComponentViewModel> CreateViewModels(IEnumerable<Occurrence> rootNodes,
                    IEnumerable<Occurrence> members, IEnumerable<SystemOccurrenceMap> memberships, IEnumerable<Domain.System> systems)
        {
            var resultsList = new List<ComponentViewModel>();

            foreach (Occurrence rootNode in rootNodes.AsList())
            {
                var rootNodeViewModel = new ComponentViewModel();
                rootNodeViewModel.Populate(rootNode, occurrenceMapper);
                resultsList.Add(rootNodeViewModel);
                // Descendant rows follow their root directly in the flat result, e.g. root A, then
                // A's member rows, then root B.
                resultsList.AddRange(CreateViewModels(rootNodeViewModel, members, memberships, systems));
            }

            return resultsList;
        }

        #region private stuff
        internal IEnumerable<ComponentViewModel> CreateViewModels(ComponentViewModel systemComponentVm,
            IEnumerable<Occurrence> members, IEnumerable<SystemOccurrenceMap> memberships, IEnumerable<Domain.System> systems)
        {
            var children = new List<ComponentViewModel>();
            var membersAsList = members.AsList();
            var listOfMemberships = memberships.AsList();
            var systemsAsList = systems.AsList();

            // With no members there are no rows, and the root is not marked expanded.
            if (membersAsList.Empty())
                return children;

            // Each system whose SystemComponent is the root's occurrence contributes its own set
            // of rows, so an occurrence in two systems yields two rows with different
            // UniqueRowIds.
            foreach (Domain.System system in systemsAsList.Where(s => s.SystemComponent.Id == systemComponentVm.Item.Id).AsList())
            {
                // The stored value is cast to int, so the system id held on the membership must be
                // an int.
                var systemSpecificMemberships = listOfMemberships.Where(membership => (int)membership.GetValue(systemIdDef) == system.Id).AsList();

                var nodes = new List<ComponentViewModel>();
                // All of this system's rows are created before any parent is assigned, so
                // FindParentViewModel can find a parent row whatever order the memberships came
                // in.
                nodes.AddRange(CreateChildrenForMemberships(systemSpecificMemberships, membersAsList, system));

                children.AddRange(nodes);
                foreach (var child in nodes)
                {
                    // First throws if no membership of this system refers to the row's occurrence.
                    var membership = GetMembershipForComponentViewModel(systemSpecificMemberships, child);
                    var parent = FindParentViewModel(child.Item, nodes, systemComponentVm);
                    child.SetParent(parent, membership);
                }

                // Each matching system appends its rows to the root's Children and marks the root
                // expanded, so a root with two systems holds both sets.
                systemComponentVm.ExpandChildren(nodes);
            }

            // The flat list holds the rows of every matched system, nested ones included, not only
            // the root's direct children.
            return children;
        }

        private SystemOccurrenceMap GetMembershipForComponentViewModel(List<SystemOccurrenceMap> systemOccurrenceMaps, ComponentViewModel componentViewModel)
        {
            return systemOccurrenceMaps.First(membership => (int)membership.GetValue(occurrenceIdDef) == componentViewModel.Item.Id);
        }

        private List<ComponentViewModel> CreateChildrenForMemberships(List<SystemOccurrenceMap> listOfMemberships, List<Occurrence> membersAsList, Domain.System system)
        {
            var nodes = new List<ComponentViewModel>();

            foreach (SystemOccurrenceMap systemOccurrenceMap in listOfMemberships)
            {
                // Single throws when the membership's occurrence id matches no member or more than
                // one.
                var member = membersAsList.Single(mem =>
                    mem.Id == (int)systemOccurrenceMap.GetValue(occurrenceIdDef));
                var newVm = new ComponentViewModel();
                newVm.Populate(member, occurrenceMapper);
                newVm.System = system;
                nodes.Add(newVm);
            }

            return nodes;
        }

        private ComponentViewModel FindParentViewModel(Occurrence member, List<ComponentViewModel> children, ComponentViewModel defaultParent)
        {
            if (member.IsSubOccurrence)
            {
                // A sub-occurrence nests under the row of its parent occurrence within the same
                // system; if that row is absent, it falls back to the root row.
                var parent = children.FirstOrDefault(c => c.Item.Id == member.ParentOccurrenceId);

                if (parent != null)
                {
                    return parent;
                }
            }

            return defaultParent;
        }

        /// <summary>
        /// Calls to this method compile only in DEBUG builds, where it throws
        /// InvalidOperationException.
        /// </summary>
        [Conditional("DEBUG")]
        private void ThrowIfHappensInDebug()
        {
            throw new InvalidOperationException("This should not happen");
        }
        #endregion private stuff
    }
}
