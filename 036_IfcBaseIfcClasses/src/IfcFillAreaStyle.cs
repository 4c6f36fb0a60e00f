/*
 * Holds the fill styles of an area style as an untyped aggregate that is kept in ObjectStore. It
 * can be set directly, or loaded by id from a data row after the base class loads.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcFillAreaStyleType = ENUMERATION OF(FIBROUS, GRAIN, PLANKS);
	
	// ENTITY IfcFillAreaStyle
	public class IfcFillAreaStyle : IfcPresentationStyle, IfcPresentationStyleSelect
	{
		private Aggregate<object> aggFillStyles;

		public Aggregate<object> FillStyles
		{
			get	
			{
				if(aggFillStyles == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<Aggregate<object>>(aggFillStyles);
				}
			}
			set
			{
				// The store is written before the field, so if SetAggregateAttribute throws, the
				// cached aggregate keeps its old value.
				ObjectStore.SetAggregateAttribute<object>(this,"FillStyles",value);
				aggFillStyles = value;	
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_FillStyles = row.Field<long?>("FillStyles");
			if(rowValue_FillStyles != null)
				aggFillStyles = ObjectStore.Get<Aggregate<object>>((long)(int)rowValue_FillStyles);
		}

	}
}
