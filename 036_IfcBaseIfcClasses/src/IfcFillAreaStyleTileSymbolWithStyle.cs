/*
 * Wraps a single annotation symbol reference for a tile shape. Unlike the typed references
 * elsewhere, it keeps only an id wrapped in Unknown and looks up the symbol through ObjectStore
 * when read.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcFillAreaStyleTileShapeSelect = SELECT (IfcFillAreaStyleTileSymbolWithStyle, IfcFillAreaStyleTilePatternWithStyle, IfcFillAreaStyleTileCircleWithStyle, IfcFillAreaStyleTileRectangleWithStyle);
	
	// ENTITY IfcFillAreaStyleTileSymbolWithStyle
	public class IfcFillAreaStyleTileSymbolWithStyle : IfcGeometricRepresentationItem, IfcFillAreaStyleTileShapeSelect
	{
		private Unknown refSymbol;

		public IfcAnnotationSymbolOccurrence Symbol
		{
			get	
			{
				if(refSymbol == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcAnnotationSymbolOccurrence>(refSymbol);
				}
			}
			set
			{
				// The id comes from the store's return value, not from the object passed in, so
				// the field always matches what was stored.
				long id = ObjectStore.SetInstanceAttribute<IfcAnnotationSymbolOccurrence>(this,"Symbol",value);
				refSymbol = new Unknown((int)id);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_Symbol = row.Field<long?>("Symbol");
			if(rowValue_Symbol != null)
				refSymbol = new Unknown((int)rowValue_Symbol);
		}

	}
}
