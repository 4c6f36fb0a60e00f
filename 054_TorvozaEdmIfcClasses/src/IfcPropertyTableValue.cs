/*
 * Extends a simple property with an expression and two value aggregates, DefiningValues and
 * DefinedValues, each located by its own key column. The keys are resolved through ObjectStore at
 * load time and again by the getters. The expression text is taken as is.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyTableValue : IfcSimpleProperty
	{
		private EdmAggregate<IfcValue> aggDefiningValues;
		private EdmAggregate<IfcValue> aggDefinedValues;
		public IfcText Expression
		{
			get;
			private set;
		}

		public EdmAggregate<IfcValue> DefiningValues
		{
			get
			{
				if (this.aggDefiningValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcValue>>(this.aggDefiningValues);
				}
				return null;
			}
		}
		public EdmAggregate<IfcValue> DefinedValues
		{
			get
			{
				if (this.aggDefinedValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcValue>>(this.aggDefinedValues);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.Expression = (IfcText)row.Field<string>("Expression");
			// The two aggregates come from separate columns, so one may be loaded while the other
			// stays null.
			int? definingValuesKey = row.Field<int?>("DefiningValues");
			if (definingValuesKey.HasValue)
			{
				this.aggDefiningValues = ObjectStore.Get<EdmAggregate<IfcValue>>(definingValuesKey.Value, false);
			}
			int? definedValuesKey = row.Field<int?>("DefinedValues");
			if (definedValuesKey.HasValue)
			{
				this.aggDefinedValues = ObjectStore.Get<EdmAggregate<IfcValue>>(definedValuesKey.Value, false);
			}
		}
	}
}
