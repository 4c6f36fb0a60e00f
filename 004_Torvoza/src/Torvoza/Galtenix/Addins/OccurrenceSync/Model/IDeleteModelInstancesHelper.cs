/*
 * Removes one external instance from the model and returns a bool outcome.
 */
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IDeleteModelInstancesHelper<in TExternalInstance> where TExternalInstance : class, IExternalItem
    {
        bool DeleteExternalInstance(TExternalInstance instanceToBeDeleted);
    }
}
