/*
 * Adds an identifier, a procedure-type enum and a user-defined type label to a process, all kept
 * in Attributes.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	
	using static IfcConstants;
	
	public class IfcProcedure : IfcProcess
	{
		public IfcIdentifier ProcedureID {
			get {
				return (IfcIdentifier)((string)Attributes["ProcedureID"]);
			}
			set
			{
				SetAttribute("ProcedureID", (string)value);
			}
		}
		
		public IfcProcedureTypeEnum ProcedureType {
			get {
				var attr = Attributes["ProcedureType"];
				// A string parses only if it exactly names a member, since IsDefined is
				// case-sensitive: "ADVICE_CAUTION" parses, while "advice_caution" does not.
				if (attr is string && !string.IsNullOrEmpty((string)attr) && Enum.IsDefined(typeof(IfcProcedureTypeEnum), attr)) {
					return (IfcProcedureTypeEnum)Enum.Parse(typeof(IfcProcedureTypeEnum), (string)attr);
				} else if (attr is IfcProcedureTypeEnum) {
					return (IfcProcedureTypeEnum)attr;
				}
				// Null, empty, unmatched or other-typed values all read as ADVICE_CAUTION.
				return IfcProcedureTypeEnum.ADVICE_CAUTION;
			}
			set
			{
				SetAttribute("ProcedureType", value);
			}
		}
		
		public IfcLabel UserDefinedProcedureType {
			get {
				return (IfcLabel)((string)Attributes["UserDefinedProcedureType"]);
			}
			set
			{
				SetAttribute("UserDefinedProcedureType", (string)value);
			}
		}
	}
}
