/*
 * Holds a planned occurrence with a planned and a modelled article for InstanceWithArticleLink.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Matching
{
  public class POccurrenceInfoWithArticle
  {
    public PlannedOccurrenceInfo Occurrence { get; set; }

    public PlannedArticleInfo Article { get; set; }

    public ModelledArticleInfo LinkedModelledArticle { get; set; }
  }
}
