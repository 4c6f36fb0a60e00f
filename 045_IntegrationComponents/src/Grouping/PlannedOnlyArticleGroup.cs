/*
 * Article group whose links carry planned articles but no modelled article, checked on
 * construction; it exposes the single planned article's id.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;
using Infrastructure.Extensions;

namespace Integration.Components.Grouping
{
    public class PlannedOnlyArticleGroup : ArticleGroup
    {
        public PlannedOnlyArticleGroup(IEnumerable<LinkedInstanceOccurrence> links) : base(links)
        {
            if (!Instances.IsPlannedOnlyArticleGroup())
            {
                throw new InvalidGroupException("Trying to create a PlannedOnlyArticleGroup with an article that is not planned only");
            }
        }
        
        public PlannedArticleId GetArticleId()
        {
            // Gives PlannedArticleId.Empty when no article remains; SingleOrDefault throws when
            // more than one distinct article remains.
            var plannedArticle = GetPlannedArticles().Distinct().IgnoreNulls().SingleOrDefault();
            return plannedArticle != null
                ? plannedArticle.Id
                : PlannedArticleId.Empty;
        }
    }
}
