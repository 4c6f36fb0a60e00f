/*
 * Loads a construction resource after the IfcResource base loader has filled the inherited columns
 * and ResourceOf. It reads ResourceIdentifier and ResourceGroup as text and parses
 * ResourceConsumption into IfcResourceConsumptionEnum. BaseQuantity is resolved through
 * ObjectStore to an IfcMeasureWithUnit.
 */
#pragma warning disable 1591
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcConstructionResource : IfcResource
	{
		public IfcIdentifier ResourceIdentifier { get; private set; }
		public IfcLabel ResourceGroup { get; private set; }
		public IfcResourceConsumptionEnum ResourceConsumption { get; private set; }
		private IfcMeasureWithUnit refBaseQuantity;
		public IfcMeasureWithUnit BaseQuantity
		{
			get
			{
				if (this.refBaseQuantity == null) return null;
				return ObjectStore.Get<IfcMeasureWithUnit>(this.refBaseQuantity);
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.ResourceIdentifier = (IfcIdentifier)row.Field<string>("ResourceIdentifier");
			this.ResourceGroup = (IfcLabel)row.Field<string>("ResourceGroup");
			var _ResourceConsumption = row.Field<string>("ResourceConsumption");
			// Empty or DBNull text keeps the default value, while unknown text makes Enum.Parse
			// throw before BaseQuantity is read.
			if (!string.IsNullOrEmpty(_ResourceConsumption))
				this.ResourceConsumption = (IfcResourceConsumptionEnum)Enum.Parse(typeof(IfcResourceConsumptionEnum), _ResourceConsumption);
			var refBaseQuantity_Key = row.Field<int?>("BaseQuantity");
			if (refBaseQuantity_Key.HasValue)
				this.refBaseQuantity = ObjectStore.Get<IfcMeasureWithUnit>(refBaseQuantity_Key.Value);
		}
	}
}
