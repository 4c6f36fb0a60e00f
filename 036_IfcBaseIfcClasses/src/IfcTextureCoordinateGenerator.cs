/*
 * Adds a mode label and a parameter list to texture coordinates. LoadValues runs the base load
 * first, which restores the inherited inverse list, and then restores the parameter handle from
 * its own column.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTextureCoordinateGenerator : IfcTextureCoordinate
	{
		private Aggregate<IfcSimpleValue> aggParameter;

		//attributes
		public IfcLabel Mode
		{
			get { return (IfcLabel)(string)Attributes["Mode"]; }
			set {  this.SetAttribute("Mode", (string)value); }
		}

		//nested list
		public Aggregate<IfcSimpleValue> Parameter
		{
			get 
			{
				if (this.aggParameter == null) return null;
				return ObjectStore.Get<Aggregate<IfcSimpleValue>>((IInstance)this.aggParameter);
			}
			set 
			{
				// The store is written first, so if SetAggregateAttribute fails, the old handle
				// stays cached and the getter keeps resolving it.
				ObjectStore.SetAggregateAttribute<IfcSimpleValue>(this, "Parameter", value);
				this.aggParameter = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? test;
            test = row.Field<long?>("Parameter");
            if (test.HasValue)
			{
				this.aggParameter = ObjectStore.Get<Aggregate<IfcSimpleValue>>((int)test.Value, false, null);
			}
		}
	}
}
