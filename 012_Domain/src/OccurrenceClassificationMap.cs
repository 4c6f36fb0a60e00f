/*
 * Links an occurrence to a classification entry and keeps its classification type id alongside.
 * The mapper stores both ids as integer columns in occurrence_classification and loads the entry
 * through classification_entry_id.
 */
using Infrastructure;
using Infrastructure.ORM;
using System.ComponentModel.DataAnnotations;

namespace Domain
{
  public class OccurrenceClassificationMap : DbParametricItem
  {
    public ClassificationEntry ClassificationEntry { get; set; }

    /// <summary>
    /// The mapper below does not bind this property, so it is neither read nor written through it.
    /// </summary>
    public int ClassificationId { get; set; }
    
    public int ClassificationTypeId { get; set; }

    public int OccurrenceId { get; set; }
  }

  public class OccurrenceClassificationMapMapper : DbItemMapper<OccurrenceClassificationMap>
  {
    public OccurrenceClassificationMapMapper()
      : base("occurrence_classification")
    {
      Value("classification_type_id")
        .BindTo(x => x.ClassificationTypeId)
        .WithAttributeType(AttributeDataType.Integer);

      Value("occurrence_id")
        .BindTo(x => x.OccurrenceId)
        .WithAttributeType(AttributeDataType.Integer);

      BelongsTo<ClassificationEntry>("classification_entry_id")
        .BindTo(x => x.ClassificationEntry);
    }
  }
}
