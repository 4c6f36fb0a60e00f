/*
 * Pairs a modelled instance and a planned occurrence with their article data, and exposes the bare
 * instance and occurrence through IInstanceLink.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Matching
{
  public class InstanceWithArticleLink : IInstanceLink
  {
    ModelledInstanceInfo IInstanceLink.Modelled { get { return Modelled.Instance; } }

    PlannedOccurrenceInfo IInstanceLink.Planned { get { return Planned.Occurrence; } }

    public MInstanceInfoWithArticle Modelled { get; set; }

    public POccurrenceInfoWithArticle Planned { get; set; }
  }
}
