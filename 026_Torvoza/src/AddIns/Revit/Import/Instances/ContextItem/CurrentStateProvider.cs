/*
 * Builds the current linked state for one modelled/planned item pair: the scope provider turns
 * both ids into a scope, and the matcher loads and matches instances only within that scope.
 */
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Matching;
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

        public IEnumerable<LinkedInstanceOccurrence> GetCurrentState(ModelledArticleExtId mItemId, PlannedArticleExtId pItemId)
        {
        
            // The scope has to be defined first because it is the only input the matcher gets.
            var scope = scopeProvider.DefineScopeBy( mItemId, pItemId);
            return matcher.LoadAndMatchInScope(scope);
        }
    }
}
