/*
 * Order-record control with a predefined record type in Attributes and a Records aggregate of
 * project-order assignments. The aggregate is cached in a field that LoadValues fills after the
 * base loader and that the setter replaces after handing the value to ObjectStore.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcProjectOrderRecord : IfcControl
	{
		Aggregate<IfcRelAssignsToProjectOrder> aggRecords = null;
		public IfcProjectOrderRecordTypeEnum PredefinedType {
			get {
				var attr = Attributes["PredefinedType"];
				// A stored string must exactly name a member to parse; otherwise a stored enum
				// value is returned. Any other value, including null or "change", reads as CHANGE.
				if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcProjectOrderRecordTypeEnum), attr)) {
					return (IfcProjectOrderRecordTypeEnum)Enum.Parse(typeof(IfcProjectOrderRecordTypeEnum), (string)attr);
				} else if (attr is IfcProjectOrderRecordTypeEnum) {
					return (IfcProjectOrderRecordTypeEnum)attr;
				}
				return IfcProjectOrderRecordTypeEnum.CHANGE;
			}
			set
			{
				SetAttribute("PredefinedType", value);
			}
		}
		
		public Aggregate<IfcRelAssignsToProjectOrder> Records {
			get {
				if (aggRecords == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRelAssignsToProjectOrder>>(aggRecords);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "Records", value);
				aggRecords = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var attr = row.Field<long?>("Records");
			if (attr != null) {
				aggRecords = ObjectStore.Get<Aggregate<IfcRelAssignsToProjectOrder>>((int)attr, false, null);
			}
		}
	}
}
