// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's Error object (an
// exception carrying the VO error fields) and the runtime's shared error information.
using System;

namespace Vulcan
{
	public class Error : Exception
	{
		public Error() { }
		public Error(Exception inner) : base(inner?.Message, inner) { Description = inner?.Message; }
		public Error(string description) : base(description) { Description = description; }

		public string SubSystem { get; set; } = "";
		public uint GenCode { get; set; }
		public uint SubCode { get; set; }
		public uint Severity { get; set; }
		public string Description { get; set; } = "";
		public string FuncSym { get; set; } = "";
		public string CallFuncSym { get; set; } = "";
		public object MethodSelf { get; set; }
		public __Array Args { get; set; }
		public string Arg { get; set; } = "";
		public int ArgNum { get; set; }
		public string FileName { get; set; } = "";
		public uint OsCode { get; set; }
		public override string Message => string.IsNullOrEmpty(Description) ? base.Message : Description;

		public static Error ArgumentError(string funcName, string argName, uint argNum, string description, __Array args) =>
			new Error(description) { GenCode = 1u, FuncSym = funcName, Arg = argName, ArgNum = (int)argNum, Args = args, Severity = 2u };
		public static Error ArgumentError(string funcName, string argName, string description) =>
			new Error(description) { GenCode = 1u, FuncSym = funcName, Arg = argName, Severity = 2u };
		public static Error ArgumentError(string funcName, string argName, uint argNum, __Array args) =>
			new Error("Argument error") { GenCode = 1u, FuncSym = funcName, Arg = argName, ArgNum = (int)argNum, Args = args, Severity = 2u };
		public static Error DataTypeError(string funcName, string argName, uint argNum, __Array args) =>
			new Error("Data type error") { GenCode = 33u, FuncSym = funcName, Arg = argName, ArgNum = (int)argNum, Args = args, Severity = 2u };
		public static Error VODBError(uint genCode, uint subCode, __Array args) =>
			new Error("Database error " + subCode) { SubSystem = "DBCMD", GenCode = genCode, SubCode = subCode, Args = args, Severity = 2u };
		public static Error VOError(uint genCode, string funcName, string argName, uint argNum, __Array args) =>
			new Error("Error " + genCode) { GenCode = genCode, FuncSym = funcName, Arg = argName, ArgNum = (int)argNum, Args = args, Severity = 2u };
	}
}

namespace Vulcan
{
	/// <summary>What BREAK throws: any value wrapped as an exception, for BEGIN SEQUENCE / RECOVER USING to take back.</summary>
	public class VulcanWrappedException : Exception
	{
		public object Value { get; }
		public VulcanWrappedException(object value) : base("BREAK") { Value = value; }
	}
}

namespace Vulcan.Runtime
{
	public class ErrorInfo
	{
		public string SubSystem;
		public uint Severity, GenCode, SubCode;
		public string FuncSym;
		public void Clear() { SubSystem = FuncSym = null; Severity = GenCode = SubCode = 0; }
	}
}
