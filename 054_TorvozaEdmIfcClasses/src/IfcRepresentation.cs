/*
 * Loads a representation from one row, without a base LoadValues call: two labels, a context
 * reference, the items aggregate and three more aggregates whose fields carry an inv prefix. The
 * context is kept as an EdmUnknown id and the aggregates are fetched from ObjectStore during
 * loading. Every getter passes its field to ObjectStore.Get and returns null when the column was
 * null. Implementing IfcLayeredItem and ISelectClass lets a representation be used where those
 * types are expected.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRepresentation : EdmInstance, IfcLayeredItem, ISelectClass
  {
    private EdmUnknown refContextOfItems;
    private EdmAggregate<IfcRepresentationItem> aggItems;
    /// <summary>
    /// The three inv fields are filled from the RepresentationMap, LayerAssignments and
    /// OfProductRepresentation columns, which share the names of their public properties rather
    /// than the field names.
    /// </summary>
    private EdmAggregate<IfcRepresentationMap> invAggRepresentationMap;
    private EdmAggregate<IfcPresentationLayerAssignment> invAggLayerAssignments;
    private EdmAggregate<IfcProductRepresentation> invAggOfProductRepresentation;

    public IfcLabel RepresentationIdentifier { get; private set; }
    public IfcLabel RepresentationType { get; private set; }
    public IfcRepresentationContext ContextOfItems
    {
      get { return refContextOfItems == null ? null : ObjectStore.Get<IfcRepresentationContext>(refContextOfItems); }
    }

    public EdmAggregate<IfcRepresentationItem> Items
    {
      get { return aggItems == null ? null : ObjectStore.Get<EdmAggregate<IfcRepresentationItem>>(aggItems); }
    }

    public EdmAggregate<IfcRepresentationMap> RepresentationMap
    {
      get { return invAggRepresentationMap == null ? null : ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>(invAggRepresentationMap); }
    }

    public EdmAggregate<IfcPresentationLayerAssignment> LayerAssignments
    {
      get { return invAggLayerAssignments == null ? null : ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>(invAggLayerAssignments); }
    }

    public EdmAggregate<IfcProductRepresentation> OfProductRepresentation
    {
      get { return invAggOfProductRepresentation == null ? null : ObjectStore.Get<EdmAggregate<IfcProductRepresentation>>(invAggOfProductRepresentation); }
    }

    protected override void LoadValues(DataRow row)
    {
      RepresentationIdentifier = (IfcLabel)row.Field<string>("RepresentationIdentifier");
      RepresentationType = (IfcLabel)row.Field<string>("RepresentationType");

      int? _refContextOfItems = row.Field<int?>("ContextOfItems");
      if (_refContextOfItems.HasValue)
        refContextOfItems = new EdmUnknown(_refContextOfItems.Value);

      // A null Items column leaves aggItems null, so Items returns null rather than an empty
      // aggregate, and callers must check before iterating.
      int? _aggItems = row.Field<int?>("Items");
      if (_aggItems.HasValue)
        aggItems = ObjectStore.Get<EdmAggregate<IfcRepresentationItem>>(_aggItems.Value, false);

      int? _aggRepresentationMap = row.Field<int?>("RepresentationMap");
      if (_aggRepresentationMap.HasValue)
        invAggRepresentationMap = ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>(_aggRepresentationMap.Value, false);

      int? _aggLayerAssignments = row.Field<int?>("LayerAssignments");
      if (_aggLayerAssignments.HasValue)
        invAggLayerAssignments = ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>(_aggLayerAssignments.Value, false);

      int? _aggOfProductRepresentation = row.Field<int?>("OfProductRepresentation");
      if (_aggOfProductRepresentation.HasValue)
        invAggOfProductRepresentation = ObjectStore.Get<EdmAggregate<IfcProductRepresentation>>(_aggOfProductRepresentation.Value, false);
    }
  }
}
