/*
 * Holds a surface model's boundary as an untyped aggregate. The aggregate is cached from the
 * setter or loaded from the row after the base geometry values.
 */
using Ifc.Base;
using System.Collections.Generic;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcShellBasedSurfaceModel : IfcGeometricRepresentationItem
    {

		/// <summary>
		/// Elements are typed as object, so the aggregate accepts entries of any type without a
		/// check here.
		/// </summary>
		private Aggregate<object> aggSbsmBoundary;
		public Aggregate<object> SbsmBoundary {
			get
			{
				if (aggSbsmBoundary == null) { return null; }
				return ObjectStore.Get<Aggregate<object>>((IInstance)aggSbsmBoundary);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<object>(this, "SbsmBoundary", (IEnumerable<object>)value);
			    aggSbsmBoundary = value;
			}
		}

		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? SbsmBoundaryId = row.Field<long?>("SbsmBoundary");
	        if (SbsmBoundaryId.HasValue)
	        {
	            aggSbsmBoundary = ObjectStore.Get<Aggregate<object>>((long)(int)SbsmBoundaryId.Value, false);
	        }
    	}
    }
}
