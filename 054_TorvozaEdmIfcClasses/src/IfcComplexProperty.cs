/*
 * Loads a complex property. The base call reads Name, Description and the three aggregates
 * declared on IfcProperty. This class then adds UsageName and resolves the HasProperties key
 * through ObjectStore to an aggregate of child properties.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcComplexProperty : IfcProperty
	{
		private EdmAggregate<IfcProperty> aggHasProperties;
		public EdmAggregate<IfcProperty> HasProperties
		{
			get
			{
				if (this.aggHasProperties == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcProperty>>(this.aggHasProperties);
			}
		}
		public IfcIdentifier UsageName { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.UsageName = (IfcIdentifier)row.Field<string>("UsageName");
			var aggHasProperties_Key = row.Field<int?>("HasProperties");
			if (aggHasProperties_Key.HasValue)
				this.aggHasProperties = ObjectStore.Get<EdmAggregate<IfcProperty>>(aggHasProperties_Key.Value);
		}
	}
}
