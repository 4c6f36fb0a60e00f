/*
 * Extends a planar action with a shape aspect marking where a varying load applies and an
 * aggregate of further loads. Both are held as cached references. Setters register the value with
 * ObjectStore before caching it, and getters resolve the cache through ObjectStore. LoadValues
 * fills the cache from row ids after the base class loads.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralPlanarActionVarying : IfcStructuralPlanarAction
	{
		private IfcShapeAspect refVaryingAppliedLoadLocation = null;
		private Aggregate<IfcStructuralLoad> aggSubsequentAppliedLoads = null;

		public IfcShapeAspect VaryingAppliedLoadLocation
		{
			get
			{
				if (refVaryingAppliedLoadLocation == null)
					return null;
					return ObjectStore.Get<IfcShapeAspect>(refVaryingAppliedLoadLocation);
			}
			set 
			{
				ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "VaryingAppliedLoadLocation", value);
				refVaryingAppliedLoadLocation = value;
			}
		}
		public Aggregate<IfcStructuralLoad> SubsequentAppliedLoads
		{
			get
			{
				if (aggSubsequentAppliedLoads == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcStructuralLoad>>(aggSubsequentAppliedLoads);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcStructuralLoad>(this, "SubsequentAppliedLoads", value);
				aggSubsequentAppliedLoads = value;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpVaryingAppliedLoadLocation = row.Field<long?>("VaryingAppliedLoadLocation");
			// A null column leaves the field unchanged, so the getter then returns null. Ids are
			// narrowed from long to int before the lookup.
			if (tmpVaryingAppliedLoadLocation.HasValue) refVaryingAppliedLoadLocation = ObjectStore.Get<IfcShapeAspect>((int)tmpVaryingAppliedLoadLocation.Value, false);
			long? tmpSubsequentAppliedLoads = row.Field<long?>("SubsequentAppliedLoads");
			if (tmpSubsequentAppliedLoads.HasValue) aggSubsequentAppliedLoads = ObjectStore.Get<Aggregate<IfcStructuralLoad>>((int)tmpSubsequentAppliedLoads.Value, false);
		}

	}
} // Namespace
