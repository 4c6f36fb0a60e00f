/*
 * Abstract base exposing a read-only inverse list of annotation surfaces. Only LoadValues sets the
 * list handle, and subclasses reach it by calling base.LoadValues. The handle stays null when the
 * column is DBNull, and the getter then returns null.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public abstract class IfcTextureCoordinate : Instance
	{
		private Aggregate<IfcAnnotationSurface> invAggAnnotatedSurface;

		//inverse attribute object property
		//IfcAnnotationSurface
		public Aggregate<IfcAnnotationSurface> AnnotatedSurface
		{
			get 
			{
				if (this.invAggAnnotatedSurface == null) return null;
				return ObjectStore.Get<Aggregate<IfcAnnotationSurface>>((IInstance)this.invAggAnnotatedSurface);
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    long? test;
            test = row.Field<long?>("AnnotatedSurface");
            if (test.HasValue)
			{
				this.invAggAnnotatedSurface = ObjectStore.Get<Aggregate<IfcAnnotationSurface>>((int)test.Value, false, null);
			}
		}

		protected IfcTextureCoordinate()
		{
		}
	}

}
