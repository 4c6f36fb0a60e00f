/*
 * An article group that can only be built from instances whose article is linked.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class LinkedArticleGroup : ArticleGroup
    {
        public LinkedArticleGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(links)
        {
            // The check runs after the base constructor has filled in Instances. A mismatch
            // throws, so no invalid group is returned.
            if (!Instances.IsLinkedArticleGroup())
            {
                throw new InvalidGroupException("Trying to create a LinkedArticleGroup with an article that is not linked");
            }
        }
    }
}
