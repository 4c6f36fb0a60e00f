/*
 * Links a constraint to a set of properties. Name and description live in Attributes, the relating
 * constraint is held as an Unknown key wrapper, and the related properties as a cached aggregate.
 * LoadValues fills both from nullable key columns, and the getters return null until a value is
 * loaded or set, then resolve it through ObjectStore.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	using System.ComponentModel;
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcPropertyConstraintRelationship : Instance
	{
		Unknown refRelatingConstraint = null;
		Aggregate<IfcProperty> aggRelatedProperties = null;
		public IfcLabel Name {
			get {
				return (IfcLabel)((string)Attributes["Name"]);
			}
			set
			{
				SetAttribute("Name", (string)value);
			}
		}
		
		public IfcText Description {
			get {
				return (IfcText)((string)Attributes["Description"]);
			}
			set
			{
				SetAttribute("Description", (string)value);
			}
		}
		
		public IfcConstraint RelatingConstraint {
			get {
				if (refRelatingConstraint == null) {
					return null;
				} else
					return ObjectStore.Get<IfcConstraint>(refRelatingConstraint);
			}
			set
			{
				// Keeps only the store key returned for the constraint, wrapped in Unknown, so
				// each later read fetches the instance from ObjectStore again.
				Int64 key = ObjectStore.SetInstanceAttribute(this, "RelatingConstraint", value);
				refRelatingConstraint = new Unknown((int)key);
			}
		}
		
		public Aggregate<IfcProperty> RelatedProperties {
			get {
				if (aggRelatedProperties == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcProperty>>(aggRelatedProperties);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "RelatedProperties", value);
				aggRelatedProperties = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			var attr = row.Field<long?>("RelatingConstraint");
			if (attr != null) {
				refRelatingConstraint = new Unknown((int)attr);
			}
			// Independent of the constraint column: either side can be present without the other.
			var attr1 = row.Field<long?>("RelatedProperties");
			if (attr1 != null) {
				aggRelatedProperties = ObjectStore.Get<Aggregate<IfcProperty>>((int)attr1, false, null);
			}
		}
	}
}
