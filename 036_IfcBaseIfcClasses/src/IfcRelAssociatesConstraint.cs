/*
 * Associates objects with a constraint and an Intent label. The constraint is held as an Unknown
 * id and resolved through ObjectStore.Get, while the label is kept in Attributes.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesConstraint : IfcRelAssociates
	{
		private Unknown refRelatingConstraint;

		public IfcLabel Intent
		{
			// The string cast throws if the stored value is neither null nor a string. A null
			// value passes through to the IfcLabel conversion.
			get { return (IfcLabel)(string)Attributes["Intent"]; }
			set { this.SetAttribute<string>("Intent", value); }
		}

		public IfcConstraint RelatingConstraint
		{
			get { if (refRelatingConstraint == null) { return null; } else return ObjectStore.Get<IfcConstraint>(refRelatingConstraint); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcConstraint>(this, "RelatingConstraint", value); refRelatingConstraint = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingConstraintID = row.Field<long?>("RelatingConstraint");
			if (RelatingConstraintID.HasValue)
			{
				refRelatingConstraint = new Unknown((int)RelatingConstraintID);
			}
		}
	}
}
