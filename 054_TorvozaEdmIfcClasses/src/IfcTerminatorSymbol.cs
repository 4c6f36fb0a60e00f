/*
 * Terminator symbol that keeps its annotated curve at load only as an id wrapped in EdmUnknown. It
 * resolves that id to an IfcAnnotationCurveOccurrence through ObjectStore when read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcTerminatorSymbol : IfcAnnotationSymbolOccurrence
    {
        private EdmUnknown refAnnotatedCurve;

        public IfcAnnotationCurveOccurrence AnnotatedCurve { get { return refAnnotatedCurve == null ? null : ObjectStore.Get<IfcAnnotationCurveOccurrence>(refAnnotatedCurve); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var refAnnotatedCurve_Id = row.Field<int?>("AnnotatedCurve");

            // DBNull leaves AnnotatedCurve returning null.
            if (refAnnotatedCurve_Id.HasValue)
                refAnnotatedCurve = new EdmUnknown(refAnnotatedCurve_Id.Value);
        }
    }
}
