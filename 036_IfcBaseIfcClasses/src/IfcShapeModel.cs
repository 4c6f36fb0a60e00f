/*
 * Abstract base for shape representations. It adds a read-only inverse aggregate of the shape
 * aspects, loaded after the base representation's values.
 */
using Ifc.Base;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public abstract class IfcShapeModel : IfcRepresentation
    {

		/// <summary>
		/// Only LoadValues assigns this field; the property has no setter.
		/// </summary>
		private Aggregate<IfcShapeAspect> invAggOfShapeAspect;
		public Aggregate<IfcShapeAspect> OfShapeAspect {
			get { if (invAggOfShapeAspect == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcShapeAspect>>((IInstance)invAggOfShapeAspect);
			}
		}

		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? OfShapeAspectId = row.Field<long?>("OfShapeAspect");
	        if (OfShapeAspectId.HasValue)
	        {
	            invAggOfShapeAspect = ObjectStore.Get<Aggregate<IfcShapeAspect>>((long)(int)OfShapeAspectId.Value, false);
	        }
    	}
    }
}
