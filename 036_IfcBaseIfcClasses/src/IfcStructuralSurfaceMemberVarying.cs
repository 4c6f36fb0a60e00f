/*
 * Extends a surface member with an aggregate of later thicknesses and a shape aspect locating
 * where the thickness varies. Each is a cached reference: the setter hands the value to
 * ObjectStore before caching it, and the getter resolves the cache or returns null when it is
 * empty. LoadValues fills both from row ids after the base fields.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralSurfaceMemberVarying : IfcStructuralSurfaceMember
	{
		private Aggregate<IfcPositiveLengthMeasure> aggSubsequentThickness = null;
		private IfcShapeAspect refVaryingThicknessLocation = null;

		public Aggregate<IfcPositiveLengthMeasure> SubsequentThickness
		{
			get
			{
				if (aggSubsequentThickness == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcPositiveLengthMeasure>>(aggSubsequentThickness);
			}
			set 
			{
				// Because registration comes first, if the ObjectStore call throws, the cached
				// field keeps its old value.
				ObjectStore.SetAggregateAttribute<IfcPositiveLengthMeasure>(this, "SubsequentThickness", value);
				aggSubsequentThickness = value;
			}
		}
		public IfcShapeAspect VaryingThicknessLocation
		{
			get
			{
				if (refVaryingThicknessLocation == null)
					return null;
					return ObjectStore.Get<IfcShapeAspect>(refVaryingThicknessLocation);
			}
			set 
			{
				ObjectStore.SetInstanceAttribute<IfcShapeAspect>(this, "VaryingThicknessLocation", value);
				refVaryingThicknessLocation = value;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpSubsequentThickness = row.Field<long?>("SubsequentThickness");
			if (tmpSubsequentThickness.HasValue) aggSubsequentThickness = ObjectStore.Get<Aggregate<IfcPositiveLengthMeasure>>((int)tmpSubsequentThickness.Value, false);
			long? tmpVaryingThicknessLocation = row.Field<long?>("VaryingThicknessLocation");
			if (tmpVaryingThicknessLocation.HasValue) refVaryingThicknessLocation = ObjectStore.Get<IfcShapeAspect>((int)tmpVaryingThicknessLocation.Value, false);
		}

	}
} // Namespace
