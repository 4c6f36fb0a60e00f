/*
 * Presents a fixed set of model instances as a LINQ grouping whose key is a sequence of model
 * articles, so it can be passed wherever IGrouping results are consumed.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class InstancesGroupedByArticle<TExternalInstance, TExternalArticle> : IGrouping<IEnumerable<TExternalArticle>, TExternalInstance>
    {
        private readonly IList<TExternalArticle> articlesInModel;
        private readonly IList<TExternalInstance> instancesInModel;

        public InstancesGroupedByArticle(IEnumerable<TExternalArticle> articlesInModel, IEnumerable<TExternalInstance> instancesInModel)
        {
            // A sequence that is already a list is kept by reference, so later changes to it show
            // through Key and enumeration; any other sequence is copied once.
            this.articlesInModel = articlesInModel as IList<TExternalArticle> ?? articlesInModel.ToList();
            this.instancesInModel = instancesInModel as IList<TExternalInstance> ?? instancesInModel.ToList();
        }

        public IEnumerable<TExternalArticle> Key
        {
            get
            {
                return articlesInModel;
            }
        }

        public IEnumerator<TExternalInstance> GetEnumerator()
        {
            return instancesInModel.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
