/*
 * Attaches DynGui data rows in occurrence_data to their occurrence, loading the owner through the
 * integer foreign key occurrence_id.
 */
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
  public class OccurrenceData : DynGuiData
  {
    public Occurrence Occurrence { get; set; }
  }

  public class OccurrenceDataMapper : DynGuiDataMapper<OccurrenceData>
  {
    public OccurrenceDataMapper() : base("occurrence_data")
    {
      BelongsTo<Occurrence>("occurrence_id")
        .BindTo(x => x.Occurrence)
        .ForeignKeyType(new AttributeType(AttributeDataType.Integer));
    }
  }
}
