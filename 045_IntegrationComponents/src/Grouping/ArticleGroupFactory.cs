/*
 * Builds the concrete article group for one set of occurrences, reading the input into an array
 * once so each predicate sees the same links. The checks run modelled-only, then planned-only,
 * then linked, and the first match wins.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Grouping
{
    public class ArticleGroupFactory : IArticleGroupFactory
    {
        public ArticleGroup BuildFrom(IEnumerable<LinkedInstanceOccurrence> instances)
        {
            var links = instances.ToArray();
            if (links.IsModelledOnlyArticleGroup())
            {
                return new ModelledOnlyArticleGroup(links);
            }

            if (links.IsPlannedOnlyArticleGroup())
            {
                return new PlannedOnlyArticleGroup(links);
            }

            // IsLinkedArticleGroup is defined as passing neither of the two checks above.
            if (links.IsLinkedArticleGroup())
            {
                return new LinkedArticleGroup(links);
            }

            throw new ArticleGroupUnknownException("Should be either a LinkedArticleGroup, a PlannedOnlyArticleGroup or a ModelledOnlyArticleGroup.");
        }
    }
}
