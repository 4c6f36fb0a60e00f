/*
 * Describes a solid swept along a spine: a composite curve reference plus aggregates of
 * cross-section profiles and their 3D placements. The spine is held as an Unknown id that
 * ObjectStore resolves on each read. Both aggregates cache the aggregate object and pass it back
 * to ObjectStore.Get when read. LoadValues runs the base loader first and then fills these three
 * fields from the row.
 */
using Ifc.Base;
using System.Collections.Generic;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSectionedSpine : IfcGeometricRepresentationItem
    {

		/// <summary>
		/// Null until a setter or LoadValues supplies an id; while it is null, the getter returns
		/// null.
		/// </summary>
		private Unknown refSpineCurve;
		public IfcCompositeCurve SpineCurve {
			get
			{
				if (refSpineCurve == null) { return null; }
				return ObjectStore.Get<IfcCompositeCurve>(refSpineCurve);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcCompositeCurve>(this, "SpineCurve", (IfcCompositeCurve)value);
			    refSpineCurve = new Unknown(id);
			}
		}

		private Aggregate<IfcProfileDef> aggCrossSections;
		public Aggregate<IfcProfileDef> CrossSections {
			get
			{
				if (aggCrossSections == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcProfileDef>>((IInstance)aggCrossSections);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<IfcProfileDef>(this, "CrossSections", (IEnumerable<IfcProfileDef>)value);
			    aggCrossSections = value;
			}
		}

		private Aggregate<IfcAxis2Placement3D> aggCrossSectionPositions;
		public Aggregate<IfcAxis2Placement3D> CrossSectionPositions {
			get
			{
				if (aggCrossSectionPositions == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcAxis2Placement3D>>((IInstance)aggCrossSectionPositions);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<IfcAxis2Placement3D>(this, "CrossSectionPositions", (IEnumerable<IfcAxis2Placement3D>)value);
			    aggCrossSectionPositions = value;
			}
		}

		/// <summary>
		/// base.LoadValues runs first so inherited fields load from the same row. A null column
		/// leaves the matching field unchanged, and each non-null id is narrowed to int.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? SpineCurveId = row.Field<long?>("SpineCurve");
	        if (SpineCurveId.HasValue)
	        {
	            refSpineCurve = new Unknown((int)SpineCurveId.Value);
	        }
	        long? CrossSectionsId = row.Field<long?>("CrossSections");
	        if (CrossSectionsId.HasValue)
	        {
	            aggCrossSections = ObjectStore.Get<Aggregate<IfcProfileDef>>((long)(int)CrossSectionsId.Value, false);
	        }
	        long? CrossSectionPositionsId = row.Field<long?>("CrossSectionPositions");
	        if (CrossSectionPositionsId.HasValue)
	        {
	            aggCrossSectionPositions = ObjectStore.Get<Aggregate<IfcAxis2Placement3D>>((long)(int)CrossSectionPositionsId.Value, false);
	        }
    	}
    }
}
