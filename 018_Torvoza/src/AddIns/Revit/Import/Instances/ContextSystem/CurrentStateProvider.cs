/*
 * Builds the current import state for a set of in-model components and their systems. First it
 * takes the unique ids of every system listed in the input and defines a scope from them. Then it
 * loads and matches instances within that scope, and finally merges the input with those matches
 * into one flat list per component. Each step needs the result of the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Syntax;
using Integration.Components.Matching;
using Integration.Import.InitialState;
using Integration.Import.Services;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public class CurrentStateProvider
    {
        private readonly InstancesAndOccurrencesScopeInSystemProvider scopeFactory;
        private readonly ILoadAndMatchInstancesWithRelatedItems matcher;
        private readonly MatchedHierarchyBuilder hierarchyBuilder;

        public CurrentStateProvider(InstancesAndOccurrencesScopeInSystemProvider scopeFactory, 
            ILoadAndMatchInstancesWithRelatedItems matcher, 
            OccurrencesManager occurrenceManager, 
            PlannedSystemsManager plannedSystemManager,
            ILinkedSystemsProvider systemLinksProvider)
        {
            this.scopeFactory = scopeFactory;
            this.matcher = matcher;
            // The hierarchy builder is created here rather than injected, so the three managers
            // passed in are used only through it.
            hierarchyBuilder = new MatchedHierarchyBuilder(occurrenceManager, plannedSystemManager, systemLinksProvider);
        }

        public IEnumerable<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>>
            GetCurrentState(IEnumerable<Tuple<Maybe<IAmInModelComponent>, Maybe<ClassificationEntry>, List<IAmInModelSystem>>> baseEqmnt)
        {
            // Flattens the system list of every input tuple; ids shared by several tuples are
            // passed on as they are, without removing duplicates.
            var scope = scopeFactory.DefineScopeBy(baseEqmnt.SelectMany(x => x.Item3).Select(s=>s.UniqueId));
            // ToList runs the load and match once, so the merge gets a fixed list rather than a
            // lazy query.
            var matched = matcher.LoadAndMatchInScope(scope).ToList();

            var existingEqmnts = hierarchyBuilder.MergeToFlatInstanceMatch(baseEqmnt, matched);
            return existingEqmnts;
        }
    }
}
