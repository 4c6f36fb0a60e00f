/*
 * Dimension curve that loads an optional link to its terminator symbols from the data row and
 * exposes that link through ObjectStore.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDimensionCurve : IfcAnnotationCurveOccurrence
    {
        private EdmAggregate<IfcTerminatorSymbol> invAggAnnotatedBySymbols;

        public EdmAggregate<IfcTerminatorSymbol> AnnotatedBySymbols { get { return invAggAnnotatedBySymbols == null ? null : ObjectStore.Get<EdmAggregate<IfcTerminatorSymbol>>(invAggAnnotatedBySymbols); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggAnnotatedBySymbols_Id = row.Field<int?>("AnnotatedBySymbols");

            // A DBNull column gives null, so the field stays null and AnnotatedBySymbols returns
            // null without calling ObjectStore.
            if (aggAnnotatedBySymbols_Id.HasValue)
                invAggAnnotatedBySymbols = ObjectStore.Get<EdmAggregate<IfcTerminatorSymbol>>(aggAnnotatedBySymbols_Id.Value, false);
        }
    }
}
