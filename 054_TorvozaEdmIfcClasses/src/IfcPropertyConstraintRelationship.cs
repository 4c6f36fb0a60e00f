/*
 * Maps a row that links one constraint to a set of properties. Name and description come straight
 * from text columns. The constraint key is kept in an EdmUnknown, and the property-set key is
 * resolved through ObjectStore as an aggregate. The RelatingConstraint getter names the
 * IfcConstraint type only when it is read.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyConstraintRelationship : EdmInstance
	{
		private EdmUnknown refRelatingConstraint;
		private EdmAggregate<IfcProperty> aggRelatedProperties;
		public IfcLabel Name
		{
			get;
			private set;
		}

		public IfcText Description
		{
			get;
			private set;
		}

		public IfcConstraint RelatingConstraint
		{
			get
			{
				if (this.refRelatingConstraint != null)
				{
					return ObjectStore.Get<IfcConstraint>(this.refRelatingConstraint);
				}
				return null;
			}
		}
		public EdmAggregate<IfcProperty> RelatedProperties
		{
			get
			{
				if (this.aggRelatedProperties != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcProperty>>(this.aggRelatedProperties);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			int? relatingConstraintKey = row.Field<int?>("RelatingConstraint");
			if (relatingConstraintKey.HasValue)
			{
				// Unlike the aggregate below, this key is wrapped without a store lookup; the
				// getter supplies the target type later.
				this.refRelatingConstraint = new EdmUnknown(relatingConstraintKey.Value);
			}
			int? relatedPropertiesKey = row.Field<int?>("RelatedProperties");
			if (relatedPropertiesKey.HasValue)
			{
				this.aggRelatedProperties = ObjectStore.Get<EdmAggregate<IfcProperty>>(relatedPropertiesKey.Value, false);
			}
		}
	}
}
