/*
 * Extends element connections with two connection-type enums and two integer priority aggregates.
 * The enums live in Attributes and fall back to ATPATH when they are missing or unrecognized. The
 * aggregates are cached in fields that LoadValues fills by id after the base class has loaded the
 * three element references.
 */
using System; 
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelConnectsPathElements : IfcRelConnectsElements
	{
		private Aggregate<int?> aggRelatingPriorities;
		private Aggregate<int?> aggRelatedPriorities;

		public IfcConnectionTypeEnum RelatedConnectionType
		{
			// A stored string that exactly matches a member name is parsed. A spelling that
			// differs only in case fails Enum.IsDefined, which is case-sensitive, and reads as
			// ATPATH, and so does null. As a result, a missing value cannot be told apart from a
			// stored ATPATH.
			get { var val = Attributes["RelatedConnectionType"]; if ((val is string) && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcConnectionTypeEnum), val)) { return (IfcConnectionTypeEnum)Enum.Parse(typeof(IfcConnectionTypeEnum), (string)val); } else if (val is IfcConnectionTypeEnum) { return (IfcConnectionTypeEnum)val; } else return IfcConnectionTypeEnum.ATPATH; }
			set { this.SetAttribute<IfcConnectionTypeEnum>("RelatedConnectionType", value); }
		}

		public IfcConnectionTypeEnum RelatingConnectionType
		{
			get { var val = Attributes["RelatingConnectionType"]; if ((val is string) && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcConnectionTypeEnum), val)) { return (IfcConnectionTypeEnum)Enum.Parse(typeof(IfcConnectionTypeEnum), (string)val); } else if (val is IfcConnectionTypeEnum) { return (IfcConnectionTypeEnum)val; } else return IfcConnectionTypeEnum.ATPATH; }
			set { this.SetAttribute<IfcConnectionTypeEnum>("RelatingConnectionType", value); }
		}

		public Aggregate<int?> RelatingPriorities
		{
			get { if (aggRelatingPriorities == null) { return null; } else return ObjectStore.Get<Aggregate<int?>>(aggRelatingPriorities); }
			set { ObjectStore.SetAggregateAttribute<int?>(this, "RelatingPriorities", value); aggRelatingPriorities = value; }
		}

		public Aggregate<int?> RelatedPriorities
		{
			get { if (aggRelatedPriorities == null) { return null; } else return ObjectStore.Get<Aggregate<int?>>(aggRelatedPriorities); }
			set { ObjectStore.SetAggregateAttribute<int?>(this, "RelatedPriorities", value); aggRelatedPriorities = value; }
		}
		/// <summary>
		/// Load the object's values(attributes/inverses) into memory from a database record.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Each priority aggregate is fetched only when its column holds an id. A null column
			// leaves the field unchanged, so on a fresh instance the getter keeps returning null.
			var RelatingPrioritiesID = row.Field<long?>("RelatingPriorities");
			if (RelatingPrioritiesID.HasValue)
			{
				aggRelatingPriorities = ObjectStore.Get<Aggregate<int?>>((int)RelatingPrioritiesID, false);
			}
			var RelatedPrioritiesID = row.Field<long?>("RelatedPriorities");
			if (RelatedPrioritiesID.HasValue)
			{
				aggRelatedPriorities = ObjectStore.Get<Aggregate<int?>>((int)RelatedPrioritiesID, false);
			}
		}
	}
}
