/*
 * Wraps a domain Article with the external ID, key and description that the planned-article loader
 * fills and the cache matches on.
 */
using Domain;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
  using Article = Domain.Article;

  public class PlannedArticleContainer : IPlannedArticleContainer
  {
    public Article Native { get; set; }
    public PlannedArticleExtId ExtID { get; set; }
    public PlannedArticleKey Key { get; set; }
    public string Description { get; set; }
  }
}
