/*
 * Keeps a coordinate list as an aggregate handle. LoadValues restores it from the row's id column,
 * the getter resolves it through ObjectStore, and the setter writes to the store before caching.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTextureVertex : Instance
	{
		private Aggregate<IfcParameterValue> aggCoordinates;

		//nested list
		public Aggregate<IfcParameterValue> Coordinates
		{
			get 
			{
				if (this.aggCoordinates == null) return null;
				return ObjectStore.Get<Aggregate<IfcParameterValue>>((IInstance)this.aggCoordinates);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcParameterValue>(this, "Coordinates", value);
				this.aggCoordinates = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    long? test;
            // A DBNull column leaves Coordinates null.
            test = row.Field<long?>("Coordinates");
            if (test.HasValue)
			{
				this.aggCoordinates = ObjectStore.Get<Aggregate<IfcParameterValue>>((int)test.Value, false, null);
			}
		}
	}
}
