/*
 * Exposes a section's type and its start and end profiles on top of an Instance's attribute store.
 * SectionType is read from and written to the Attributes map directly. The two profiles are kept
 * as Unknown ids, and ObjectStore resolves them on every read. LoadValues fills those ids from a
 * DataRow, and the setters refill them from the value ObjectStore returns after writing.
 */
using Ifc.Base;
using System.Data;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSectionProperties : Instance
    {
	public IfcSectionTypeEnum SectionType {
        	get{
        		object e = this.Attributes["SectionType"];
        		// A string becomes the enum only when it names a defined member. Any other stored
        		// value that is not already the enum yields UNIFORM.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcSectionTypeEnum), e))
        		{
        			return (IfcSectionTypeEnum) System.Enum.Parse(typeof(IfcSectionTypeEnum), (string)e);
        		}
        		if (e is IfcSectionTypeEnum)
        		{
        			return (IfcSectionTypeEnum)e;
        		}
        		return IfcSectionTypeEnum.UNIFORM;
        	}
        	set{
        	    this.SetAttribute<IfcSectionTypeEnum>("SectionType", value);
        	}
        }

		private Unknown refStartProfile;
		public IfcProfileDef StartProfile {
			get
			{
				if (refStartProfile == null) { return null; }
				return ObjectStore.Get<IfcProfileDef>(refStartProfile);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcProfileDef>(this, "StartProfile", (IfcProfileDef)value);
			    refStartProfile = new Unknown(id);
			}
		}

		private Unknown refEndProfile;
		public IfcProfileDef EndProfile {
			get
			{
				if (refEndProfile == null) { return null; }
				return ObjectStore.Get<IfcProfileDef>(refEndProfile);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcProfileDef>(this, "EndProfile", (IfcProfileDef)value);
			    refEndProfile = new Unknown(id);
			}
		}

		/// <summary>
		/// A null or DBNull column leaves the cached id untouched. Each id is narrowed to int, so
		/// it has to fit in the int range.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
	        long? StartProfileId = row.Field<long?>("StartProfile");
	        if (StartProfileId.HasValue)
	        {
	            refStartProfile = new Unknown((int)StartProfileId.Value);
	        }
	        long? EndProfileId = row.Field<long?>("EndProfile");
	        if (EndProfileId.HasValue)
	        {
	            refEndProfile = new Unknown((int)EndProfileId.Value);
	        }
    	}
    }
}
