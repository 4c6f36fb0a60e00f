/*
 * Wraps a group of linked instances that are grouped by article. It exposes the planned articles,
 * with empty ones dropped, and the modelled article that those instances share.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Grouping
{
    public abstract class ArticleGroup : LinkedInstancesGroup
    {
        protected ArticleGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(GroupBy.Article, links)
        {
        }

        public IEnumerable<IPlannedArticle> GetPlannedArticles()
        {
            // Empty planned articles are filtered out, and the result is turned into an array so
            // that each caller gets a fixed snapshot.
            return
                Instances.GetPlannedArticles()
                    .Where(pa => !pa.IsEmpty())
                    .ToArray();
        }

        public IModelledArticle GetModelledArticle()
        {
            return Instances.GetModelledArticle();
        }
    }
}
