/*
 * Extends a simple property with two links read from a DataRow: the aggregate of enumeration
 * values and the enumeration they are drawn from. Both are fetched from ObjectStore by key at load
 * time, and their getters pass them back through ObjectStore.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyEnumeratedValue : IfcSimpleProperty
	{
		private EdmAggregate<IfcValue> aggEnumerationValues;
		private IfcPropertyEnumeration refEnumerationReference;
		public EdmAggregate<IfcValue> EnumerationValues
		{
			get
			{
				if (this.aggEnumerationValues != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcValue>>(this.aggEnumerationValues);
				}
				return null;
			}
		}
		public IfcPropertyEnumeration EnumerationReference
		{
			get
			{
				if (this.refEnumerationReference != null)
				{
					return ObjectStore.Get<IfcPropertyEnumeration>(this.refEnumerationReference);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Each key column is optional. A DBNull column leaves its field null, and the matching
			// getter returns null.
			int? enumerationValuesKey = row.Field<int?>("EnumerationValues");
			if (enumerationValuesKey.HasValue)
			{
				this.aggEnumerationValues = ObjectStore.Get<EdmAggregate<IfcValue>>(enumerationValuesKey.Value, false);
			}
			int? enumerationReferenceKey = row.Field<int?>("EnumerationReference");
			if (enumerationReferenceKey.HasValue)
			{
				this.refEnumerationReference = ObjectStore.Get<IfcPropertyEnumeration>(enumerationReferenceKey.Value, false);
			}
		}
	}
}
