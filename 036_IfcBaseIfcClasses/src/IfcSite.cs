/*
 * Describes a site. The reference elevation and land title number sit in the Attributes map, while
 * latitude, longitude and postal address are cached objects. The angle measures are written as
 * int? aggregates through SetAggregateAttribute and read back as IfcCompoundPlaneAngleMeasure
 * through ObjectStore.Get. LoadValues fills all three cached references from the row after the
 * base spatial element has loaded.
 */
using Ifc.Base;
using System.Collections.Generic;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSite : IfcSpatialStructureElement
    {
	public IfcLengthMeasure RefElevation {
        	get{
        		return (IfcLengthMeasure) (double?) this.Attributes["RefElevation"];
        	}
        	set{
        	    this.SetAttribute<double?>("RefElevation", (double?)value);
        	}
        }
	public IfcLabel LandTitleNumber {
        	get{
        		return (IfcLabel) (string) this.Attributes["LandTitleNumber"];
        	}
        	set{
        	    this.SetAttribute<string>("LandTitleNumber", (string)value);
        	}
        }

		/// <summary>
		/// Caches the measure as set or loaded. When it is null, the getter returns null without
		/// asking ObjectStore.
		/// </summary>
		private IfcCompoundPlaneAngleMeasure refAggRefLatitude;
		public IfcCompoundPlaneAngleMeasure RefLatitude {
			get
			{
				if (refAggRefLatitude == null) { return null; }
				return ObjectStore.Get<IfcCompoundPlaneAngleMeasure>((IInstance)refAggRefLatitude);
			}
			set{
			    // The measure is passed as a sequence of nullable ints, so it has to be enumerable
			    // as int? for this cast to succeed.
			    int id = (int)ObjectStore.SetAggregateAttribute<int?>(this, "RefLatitude", (IEnumerable<int?>)value);
			    refAggRefLatitude = value;
			}
		}

		private IfcCompoundPlaneAngleMeasure refAggRefLongitude;
		public IfcCompoundPlaneAngleMeasure RefLongitude {
			get
			{
				if (refAggRefLongitude == null) { return null; }
				return ObjectStore.Get<IfcCompoundPlaneAngleMeasure>((IInstance)refAggRefLongitude);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<int?>(this, "RefLongitude", (IEnumerable<int?>)value);
			    refAggRefLongitude = value;
			}
		}

		private IfcPostalAddress refSiteAddress;
		public IfcPostalAddress SiteAddress {
			get
			{
				if (refSiteAddress == null) { return null; }
				return ObjectStore.Get<IfcPostalAddress>((IInstance)refSiteAddress);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcPostalAddress>(this, "SiteAddress", (IfcPostalAddress)value);
			    refSiteAddress = value;
			}
		}

		/// <summary>
		/// Runs the base loader first. A null column leaves the matching field as it was, and
		/// non-null ids pass through int before the lookup.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? RefLatitudeId = row.Field<long?>("RefLatitude");
	        if (RefLatitudeId.HasValue)
	        {
	            refAggRefLatitude = ObjectStore.Get<IfcCompoundPlaneAngleMeasure>((long)(int)RefLatitudeId.Value, false);
	        }
	        long? RefLongitudeId = row.Field<long?>("RefLongitude");
	        if (RefLongitudeId.HasValue)
	        {
	            refAggRefLongitude = ObjectStore.Get<IfcCompoundPlaneAngleMeasure>((long)(int)RefLongitudeId.Value, false);
	        }
	        long? SiteAddressId = row.Field<long?>("SiteAddress");
	        if (SiteAddressId.HasValue)
	        {
	            refSiteAddress = ObjectStore.Get<IfcPostalAddress>((long)(int)SiteAddressId.Value, false);
	        }
    	}
    }
}
