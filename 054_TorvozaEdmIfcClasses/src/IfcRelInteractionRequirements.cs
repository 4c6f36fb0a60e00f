/*
 * Loads an interaction requirement between two space programs. After the base columns, two decimal
 * measures are read and converted to their IFC measure types, then three references are filled.
 * The location is kept as an EdmUnknown id, while both space programs are fetched from ObjectStore
 * during loading. Every reference getter returns null when its column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelInteractionRequirements : IfcRelConnects
  {
    private EdmUnknown refLocationOfInteraction;
    private IfcSpaceProgram refRelatedSpaceProgram;
    private IfcSpaceProgram refRelatingSpaceProgram;

    public IfcCountMeasure DailyInteraction { get; private set; }

    public IfcNormalisedRatioMeasure ImportanceRating { get; private set; }

    public IfcSpatialStructureElement LocationOfInteraction
    {
      get { return refLocationOfInteraction == null ? null : ObjectStore.Get<IfcSpatialStructureElement>(refLocationOfInteraction); }
    }

    public IfcSpaceProgram RelatedSpaceProgram
    {
      get { return refRelatedSpaceProgram == null ? null : ObjectStore.Get<IfcSpaceProgram>(refRelatedSpaceProgram); }
    }

    public IfcSpaceProgram RelatingSpaceProgram
    {
      get { return refRelatingSpaceProgram == null ? null : ObjectStore.Get<IfcSpaceProgram>(refRelatingSpaceProgram); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      // The nullable decimal is cast directly, so how a null DailyInteraction or ImportanceRating
      // is represented depends on the explicit conversions of IfcCountMeasure and
      // IfcNormalisedRatioMeasure.
      DailyInteraction = (IfcCountMeasure)row.Field<decimal?>("DailyInteraction");
      ImportanceRating = (IfcNormalisedRatioMeasure)row.Field<decimal?>("ImportanceRating");

      int? _refLocationOfInteraction = row.Field<int?>("LocationOfInteraction");
      if (_refLocationOfInteraction.HasValue)
        refLocationOfInteraction = new EdmUnknown(_refLocationOfInteraction.Value);

      // Related and relating programs come from separate columns and fill separate fields, so
      // swapping the two column names would silently reverse the relationship.
      int? _refRelatedSpaceProgram = row.Field<int?>("RelatedSpaceProgram");
      if (_refRelatedSpaceProgram.HasValue)
        refRelatedSpaceProgram = ObjectStore.Get<IfcSpaceProgram>(_refRelatedSpaceProgram.Value, false);

      int? _refRelatingSpaceProgram = row.Field<int?>("RelatingSpaceProgram");
      if (_refRelatingSpaceProgram.HasValue)
        refRelatingSpaceProgram = ObjectStore.Get<IfcSpaceProgram>(_refRelatingSpaceProgram.Value, false);
    }
  }
}
