/*
 * Holds a modelled instance with a modelled and a planned article for InstanceWithArticleLink.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Matching
{
  public class MInstanceInfoWithArticle
  {
    public ModelledInstanceInfo Instance { get; set; }

    public ModelledArticleInfo Article { get; set; }

    public PlannedArticleInfo LinkedPlannedArticle { get; set; }
  }
}
