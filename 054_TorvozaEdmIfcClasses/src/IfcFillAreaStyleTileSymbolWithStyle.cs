/*
 * Loads a tile shape that refers to an annotation symbol occurrence. The reference is kept as an
 * id wrapper and resolved through ObjectStore when Symbol is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFillAreaStyleTileSymbolWithStyle : IfcGeometricRepresentationItem, IfcFillAreaStyleTileShapeSelect
    {

        #region Attributes

        private EdmUnknown refSymbol;
        
        #endregion

        #region Properties
        
        public IfcAnnotationSymbolOccurrence Symbol => refSymbol == null ? null : ObjectStore.Get<IfcAnnotationSymbolOccurrence>(refSymbol);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iSymbol = row.Field<int?>("Symbol");
            // A null Symbol column leaves refSymbol null, so Symbol returns null.
            if (iSymbol.HasValue) refSymbol = new EdmUnknown(iSymbol.Value);
        }
    }
}
