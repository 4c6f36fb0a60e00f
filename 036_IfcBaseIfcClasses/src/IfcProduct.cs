/*
 * Abstract product base with a placement reference, a representation reference and an inverse
 * ReferencedBy aggregate. Both references are kept as Unknown wrappers around a store key and
 * resolved to the typed instance through ObjectStore on each read. The aggregate has no setter and
 * is filled only by LoadValues.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	using System.Data;
	
	using static IfcConstants;
	
	public abstract class IfcProduct : IfcObject
	{
		Unknown refObjectPlacement = null;
		public IfcObjectPlacement ObjectPlacement {
			get {
				if (refObjectPlacement == null) {
					return null;
				} else
					return ObjectStore.Get<IfcObjectPlacement>(refObjectPlacement);
			}
			set
			{
				// Only the key returned by SetInstanceAttribute is kept, wrapped in Unknown,
				// rather than the passed object. Later reads therefore fetch the instance from
				// ObjectStore again.
				Int64 key = ObjectStore.SetInstanceAttribute(this, "ObjectPlacement", value);
				refObjectPlacement = new Unknown((int)key);
			}
		}
		
		Unknown refRepresentation = null;
		public IfcProductRepresentation Representation {
			get {
				if (refRepresentation == null) {
					return null;
				} else
					return ObjectStore.Get<IfcProductRepresentation>(refRepresentation);
			}
			set
			{
				Int64 key = ObjectStore.SetInstanceAttribute(this, "Representation", value);
				refRepresentation = new Unknown((int)key);
			}
		}
		
		Aggregate<IfcRelAssignsToProduct> invAggReferencedBy = null;
		public Aggregate<IfcRelAssignsToProduct> ReferencedBy {
			get {
				if (invAggReferencedBy == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRelAssignsToProduct>>(invAggReferencedBy);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Placement and representation keys are wrapped without being resolved here; a null
			// column leaves that reference null, so its getter returns null.
			var attr = row.Field<long?>("ObjectPlacement");
			if (attr != null) {
				refObjectPlacement = new Unknown((int)attr);
			}
			var attr1 = row.Field<long?>("Representation");
			if (attr1 != null) {
				refRepresentation = new Unknown((int)attr1);
			}
			var attr2 = row.Field<long?>("ReferencedBy");
			if (attr2 != null) {
				invAggReferencedBy = ObjectStore.Get<Aggregate<IfcRelAssignsToProduct>>((int)attr2, false, null);
			}
		}
	}
}
