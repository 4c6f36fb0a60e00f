/*
 * Describes a tiled fill by a scale, a repeat pattern and an untyped set of tiles. The scale sits
 * in Attributes. The pattern is kept as an id wrapped in Unknown. The tiles aggregate is fetched
 * from ObjectStore when the row loads. Getters return null until their backing field is set.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcOneDirectionRepeatFactor = IfcVector;
	
	// TYPE IfcNonNegativeLengthMeasure = IfcLengthMeasure(0.<=);
	
	// ENTITY IfcFillAreaStyleTiles
	public class IfcFillAreaStyleTiles : IfcGeometricRepresentationItem, IfcFillStyleSelect
	{
		public IfcPositiveRatioMeasure TilingScale
		{
			get	
			{
				// LoadValues does not handle TilingScale; it is read from Attributes under this
				// key, after a cast through double?.
				return (IfcPositiveRatioMeasure)(System.Nullable<double>)Attributes["TilingScale"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("TilingScale",(System.Nullable<double>)value);
			}
		}
		private Unknown refTilingPattern;

		public IfcOneDirectionRepeatFactor TilingPattern
		{
			get	
			{
				if(refTilingPattern == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcOneDirectionRepeatFactor>(refTilingPattern);
				}
			}
			set
			{
				// The setter keeps the id returned by SetInstanceAttribute rather than the passed
				// object; a cast to int is applied first.
				long id = ObjectStore.SetInstanceAttribute<IfcOneDirectionRepeatFactor>(this,"TilingPattern",value);
				refTilingPattern = new Unknown((int)id);
			}
		}
		private Aggregate<object> aggTiles;

		public Aggregate<object> Tiles
		{
			get	
			{
				if(aggTiles == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<Aggregate<object>>(aggTiles);
				}
			}
			set
			{
				ObjectStore.SetAggregateAttribute<object>(this,"Tiles",value);
				aggTiles = value;	
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_TilingPattern = row.Field<long?>("TilingPattern");
			if(rowValue_TilingPattern != null)
				refTilingPattern = new Unknown((int)rowValue_TilingPattern);

			long? rowValue_Tiles = row.Field<long?>("Tiles");
			if(rowValue_Tiles != null)
				aggTiles = ObjectStore.Get<Aggregate<object>>((long)(int)rowValue_Tiles);
		}

	}
}
