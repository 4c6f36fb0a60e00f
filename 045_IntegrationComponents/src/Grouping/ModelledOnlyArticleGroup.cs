/*
 * An article group that can only be built from instances whose article exists on the modelled side
 * only.
 */
using System.Collections.Generic;

namespace Integration.Components.Grouping
{
    public class ModelledOnlyArticleGroup : ArticleGroup
    {
        public ModelledOnlyArticleGroup(IEnumerable<LinkedInstanceOccurrence> links)
            : base(links)
        {
            // Instances are filled in by the base constructor before this check runs.
            if (!Instances.IsModelledOnlyArticleGroup())
            {
                throw new InvalidGroupException("Trying to create a ModelledOnlyArticleGroup with an article that is not modelled only");
            }
        }
    }
}
