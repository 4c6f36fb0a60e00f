/*
 * Describes a space. Its interior or exterior kind and its flooring elevation are attributes. Two
 * read-only aggregates hold IfcRelCoversSpaces and IfcRelSpaceBoundary objects. Those aggregates
 * have no setters: LoadValues fills them through ObjectStore after the base spatial element loads,
 * and reads pass them back to ObjectStore.Get.
 */
using Ifc.Base;
using System.Data;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSpace : IfcSpatialStructureElement
    {
	public IfcInternalOrExternalEnum InteriorOrExteriorSpace {
        	get{
        		object e = this.Attributes["InteriorOrExteriorSpace"];
        		// A string counts only if it names a defined member. Otherwise, unless the value
        		// is already the enum, INTERNAL is returned.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcInternalOrExternalEnum), e))
        		{
        			return (IfcInternalOrExternalEnum) System.Enum.Parse(typeof(IfcInternalOrExternalEnum), (string)e);
        		}
        		if (e is IfcInternalOrExternalEnum)
        		{
        			return (IfcInternalOrExternalEnum)e;
        		}
        		return IfcInternalOrExternalEnum.INTERNAL;
        	}
        	set{
        	    this.SetAttribute<IfcInternalOrExternalEnum>("InteriorOrExteriorSpace", value);
        	}
        }
	public IfcLengthMeasure ElevationWithFlooring {
        	get{
        		return (IfcLengthMeasure) (double?) this.Attributes["ElevationWithFlooring"];
        	}
        	set{
        	    this.SetAttribute<double?>("ElevationWithFlooring", (double?)value);
        	}
        }

		private Aggregate<IfcRelCoversSpaces> invAggHasCoverings;
		public Aggregate<IfcRelCoversSpaces> HasCoverings {
			get { if (invAggHasCoverings == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcRelCoversSpaces>>((IInstance)invAggHasCoverings);
			}
		}

		private Aggregate<IfcRelSpaceBoundary> invAggBoundedBy;
		public Aggregate<IfcRelSpaceBoundary> BoundedBy {
			get { if (invAggBoundedBy == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcRelSpaceBoundary>>((IInstance)invAggBoundedBy);
			}
		}

		/// <summary>
		/// A null column leaves the matching aggregate as it was, so a freshly created space loaded
		/// without these columns returns null from both getters.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? HasCoveringsId = row.Field<long?>("HasCoverings");
	        if (HasCoveringsId.HasValue)
	        {
	            invAggHasCoverings = ObjectStore.Get<Aggregate<IfcRelCoversSpaces>>((long)(int)HasCoveringsId.Value, false);
	        }
	        long? BoundedById = row.Field<long?>("BoundedBy");
	        if (BoundedById.HasValue)
	        {
	            invAggBoundedBy = ObjectStore.Get<Aggregate<IfcRelSpaceBoundary>>((long)(int)BoundedById.Value, false);
	        }
    	}
    }
}
