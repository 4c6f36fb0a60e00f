/*
 * Abstract profile property set holding a name in Attributes and a profile-definition reference.
 * The reference is kept as an Unknown key wrapper and resolved through ObjectStore on each read.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	using System.Data;
	
	using static IfcConstants;
	
	public abstract class IfcProfileProperties : Instance
	{
		Unknown refProfileDefinition = null;
		public IfcLabel ProfileName {
			get {
				return (IfcLabel)((string)Attributes["ProfileName"]);
			}
			set
			{
				SetAttribute("ProfileName", (string)value);
			}
		}
		
		public IfcProfileDef ProfileDefinition {
			get {
				if (refProfileDefinition == null) {
					return null;
				} else
					return ObjectStore.Get<IfcProfileDef>(refProfileDefinition);
			}
			set
			{
				Int64 key = ObjectStore.SetInstanceAttribute(this, "ProfileDefinition", value);
				refProfileDefinition = new Unknown((int)key);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			// Only the reference column is read here; a null column leaves ProfileDefinition
			// returning null.
			var attr = row.Field<long?>("ProfileDefinition");
			if (attr != null) {
				refProfileDefinition = new Unknown((int)attr);
			}
		}
	}
}
