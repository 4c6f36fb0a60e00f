/*
 * Links this symbol to one annotated curve instance through a stored id. The setter registers the
 * value with ObjectStore and keeps the returned id wrapped in an Unknown. LoadValues restores that
 * id after the base load, but only when the column is non-null, and the getter resolves it again
 * on each read.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTerminatorSymbol : IfcAnnotationSymbolOccurrence
	{
		Unknown refAnnotatedCurve;

		//attributes
		public IfcAnnotationCurveOccurrence AnnotatedCurve
		{
			get 
			{
				if (this.refAnnotatedCurve == null) return null;
				return ObjectStore.Get<IfcAnnotationCurveOccurrence>(this.refAnnotatedCurve);
			}
			set 
			{
				int refValue = (int)ObjectStore.SetInstanceAttribute(this, "AnnotatedCurve", value);
				this.refAnnotatedCurve = new Unknown(refValue);
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? refValue;
            refValue = row.Field<long?>("AnnotatedCurve");
            if (refValue.HasValue) this.refAnnotatedCurve = new Unknown((int)refValue.Value);
		}
	}
} // namespace Ifc.Base.IfcClasses
