/*
 * Project order control with an ID, a status label and a predefined order type, all stored in
 * Attributes.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	
	using static IfcConstants;
	
	public class IfcProjectOrder : IfcControl
	{
		public IfcIdentifier ID {
			get {
				return (IfcIdentifier)((string)Attributes["ID"]);
			}
			set
			{
				SetAttribute("ID", (string)value);
			}
		}
		
		public IfcProjectOrderTypeEnum PredefinedType {
			get {
				var attr = Attributes["PredefinedType"];
				// Exact member names parse and a stored enum is returned as is. Null, empty or
				// unmatched text such as "changeorder" reads as CHANGEORDER.
				if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcProjectOrderTypeEnum), attr)) {
					return (IfcProjectOrderTypeEnum)Enum.Parse(typeof(IfcProjectOrderTypeEnum), (string)attr);
				} else if (attr is IfcProjectOrderTypeEnum) {
					return (IfcProjectOrderTypeEnum)attr;
				}
				return IfcProjectOrderTypeEnum.CHANGEORDER;
			}
			set
			{
				SetAttribute("PredefinedType", value);
			}
		}
		
		public IfcLabel Status {
			get {
				return (IfcLabel)((string)Attributes["Status"]);
			}
			set
			{
				SetAttribute("Status", (string)value);
			}
		}
	}
}
