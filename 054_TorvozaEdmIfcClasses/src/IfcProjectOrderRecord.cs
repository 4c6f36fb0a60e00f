/*
 * Reads a project order record's predefined type and the key of its Records aggregate from a
 * DataRow. The Records getter resolves that aggregate through ObjectStore on each call.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProjectOrderRecord : IfcControl
	{
		private EdmAggregate<IfcRelAssignsToProjectOrder> aggRecords;
		public IfcProjectOrderRecordTypeEnum PredefinedType
		{
			get;
			private set;
		}

		public EdmAggregate<IfcRelAssignsToProjectOrder> Records
		{
			get
			{
				if (this.aggRecords != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcRelAssignsToProjectOrder>>(this.aggRecords);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			string text = row.Field<string>("PredefinedType");
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcProjectOrderRecordTypeEnum)Enum.Parse(typeof(IfcProjectOrderRecordTypeEnum), text);
			}
			// Only a non-null key sets aggRecords, so Records returns null when the column is
			// DBNull.
			int? num = row.Field<int?>("Records");
			if (num.HasValue)
			{
				this.aggRecords = ObjectStore.Get<EdmAggregate<IfcRelAssignsToProjectOrder>>(num.Value, false);
			}
		}
	}
}
