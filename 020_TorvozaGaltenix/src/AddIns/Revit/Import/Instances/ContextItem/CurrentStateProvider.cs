/*
 * Loads the current linking state for one modelled and planned article pair. The scope provider
 * first turns the two external ids into a scope of instances and occurrences. The matcher then
 * loads that scope and pairs instances with their related occurrences.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Components.Matching;
using Integration.Components;
using Integration.Concepts;
using Integration.Import.InitialState;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class CurrentStateProvider
    {
        private readonly InstancesAndOccurrencesScopeInItemProvider scopeProvider;
        private readonly ILoadAndMatchInstancesWithRelatedItems matcher;

        public CurrentStateProvider(InstancesAndOccurrencesScopeInItemProvider scopeProvider,
            ILoadAndMatchInstancesWithRelatedItems matcher)
        {
            this.matcher = matcher;
            this.scopeProvider = scopeProvider;
        }

        public IEnumerable<LinkedInstanceOccurrence> GetCurrentState(ModelledArticleExtId mItemId,
            PlannedArticleExtId pItemId)
        {
            // The scope is defined first because the matcher loads only what the scope covers.
            var scope = scopeProvider.DefineScopeBy(mItemId, pItemId);
            return matcher.LoadAndMatchInScope(scope);
        }
    }
}
