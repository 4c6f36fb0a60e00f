/*
 * Loads a property set's HasProperties aggregate from a key column. The getter returns null when
 * that column was DBNull; otherwise it resolves the stored aggregate through ObjectStore.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertySet : IfcPropertySetDefinition
	{
		private EdmAggregate<IfcProperty> aggHasProperties;
		public EdmAggregate<IfcProperty> HasProperties
		{
			get
			{
				if (this.aggHasProperties != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcProperty>>(this.aggHasProperties);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			int? num = row.Field<int?>("HasProperties");
			if (num.HasValue)
			{
				this.aggHasProperties = ObjectStore.Get<EdmAggregate<IfcProperty>>(num.Value, false);
			}
		}
	}
}
