/*
 * Deletes unmatched model instances through a supplied provider and reports the number of
 * successful deletions in a fresh SyncChanges, with every other count left at zero.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class DeleteInstancesHelper<TExternalInstance>
        where TExternalInstance : class, IExternalItem
    {
        private readonly IDeleteModelInstancesHelper<TExternalInstance> modelMethodsProvider;

        public DeleteInstancesHelper(IDeleteModelInstancesHelper<TExternalInstance> modelMethodsProvider)
        {
            this.modelMethodsProvider = modelMethodsProvider;
        }

        public SyncChanges Execute(IEnumerable<TExternalInstance> unmatchedInstances)
        {
            var ret = new SyncChanges();

            // Count with a predicate calls DeleteExternalInstance once for each instance, so the
            // deletion happens here, during counting. For example, three instances whose calls
            // return true, false, true give DeletedInstancesCount 2.
            ret.DeletedInstancesCount += unmatchedInstances.Count(modelMethodsProvider.DeleteExternalInstance);

            return ret;
        }
    }
}
