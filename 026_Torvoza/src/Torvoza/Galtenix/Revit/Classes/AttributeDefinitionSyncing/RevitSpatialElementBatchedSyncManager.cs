/*
 * Changes the spatial element sync manager's save so that each item is persisted on a task instead
 * of inline.
 */
using Frontend.Infrastructure.Multithreading;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.ViewModel;
using System.Threading.Tasks;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public  class RevitSpatialElementBatchedSyncManager<TSpatialDbItem> : RevitSpatialElementSyncManager<TSpatialDbItem>

        where TSpatialDbItem : IParametricItem, Domain.IPermissionCheck
    {
        public RevitSpatialElementBatchedSyncManager(IAttributeConfiguration config)
            : base(config)
        {
        }

        protected override bool Save(TSpatialDbItem item)
        {
            // The task is attached to its parent task, and the method returns true without waiting
            // for it. A failure is reported only through the continuation, which runs when the
            // task faults.
            var persistTask = Task.Factory.StartNew(() => base.Save(item), TaskCreationOptions.AttachedToParent);

            persistTask.ContinueWith(t => t.ReportException(), TaskContinuationOptions.OnlyOnFaulted);

            return true;
        }
    }
}
