/*
 * Associates objects with profile properties and a section location. The profile properties are
 * kept as an Unknown id, taken from the row or from SetInstanceAttribute, and are resolved on each
 * read. The section location is kept as the IfcShapeAspect object itself.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociatesProfileProperties : IfcRelAssociates
	{
		private Unknown refRelatingProfileProperties;
		private IfcShapeAspect refProfileSectionLocation;

		public IfcProfileProperties RelatingProfileProperties
		{
			get { if (refRelatingProfileProperties == null) { return null; } else return ObjectStore.Get<IfcProfileProperties>(refRelatingProfileProperties); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcProfileProperties>(this, "RelatingProfileProperties", value); refRelatingProfileProperties = new Unknown((int)id); }
		}

		public IfcShapeAspect ProfileSectionLocation
		{
			get { if (refProfileSectionLocation == null) { return null; } else return ObjectStore.Get<IfcShapeAspect>(refProfileSectionLocation); }
			set { ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "ProfileSectionLocation", value); refProfileSectionLocation = value; }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingProfilePropertiesID = row.Field<long?>("RelatingProfileProperties");
			// Each column is checked on its own, so a null id in one column still lets the other
			// reference load, and a null column keeps that field's previous value.
			if (RelatingProfilePropertiesID.HasValue)
			{
				refRelatingProfileProperties = new Unknown((int)RelatingProfilePropertiesID);
			}
			var ProfileSectionLocationID = row.Field<long?>("ProfileSectionLocation");
			if (ProfileSectionLocationID.HasValue)
			{
				refProfileSectionLocation = ObjectStore.Get<IfcShapeAspect>((int)ProfileSectionLocationID, false);
			}
		}
	}
}
