/*
 * Holds a list of vertex-based texture maps as an aggregate handle. The handle is restored after
 * the base load and resolved through ObjectStore on each read.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTextureMap : IfcTextureCoordinate
	{
		private Aggregate<IfcVertexBasedTextureMap> aggTextureMaps;

		//nested list
		public Aggregate<IfcVertexBasedTextureMap> TextureMaps
		{
			get 
			{
				// Null here means no list was loaded or set, and no store lookup happens.
				if (this.aggTextureMaps == null) return null;
				return ObjectStore.Get<Aggregate<IfcVertexBasedTextureMap>>((IInstance)this.aggTextureMaps);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcVertexBasedTextureMap>(this, "TextureMaps", value);
				this.aggTextureMaps = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? test;
            test = row.Field<long?>("TextureMaps");
            if (test.HasValue)
			{
				this.aggTextureMaps = ObjectStore.Get<Aggregate<IfcVertexBasedTextureMap>>((int)test.Value, false, null);
			}
		}
	}
}
