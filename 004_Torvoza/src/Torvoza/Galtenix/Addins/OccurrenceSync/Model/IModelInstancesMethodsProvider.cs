/*
 * Extends the delete helper with adding instances. Given a room, an article and a count, it
 * returns a bool and hands back the added instances and an error description through out
 * parameters.
 */
using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IModelInstancesMethodsProvider<TExternalInstance, in TExternalArticle, in TExternalRoom> : IDeleteModelInstancesHelper<TExternalInstance> where TExternalInstance : class, IExternalItem where TExternalArticle : class, IExternalItem where TExternalRoom : class, IExternalItem
    {
        bool AddExternalInstance(TExternalRoom room, TExternalArticle article, int count, out IEnumerable<TExternalInstance> addedInstances, out string errorDescription);
    }
}
