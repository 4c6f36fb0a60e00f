using VulcanRTFuncs;

namespace Vulcan
{
	/// <summary>The runtime functions as methods of a value, as the program's C# code calls them
	/// (u.IVarGet("X"), u.AsString(), o.Empty()).</summary>
	public static class UsualExtensions
	{
		public static __Usual IVarGet(this __Usual u, string name) => Functions.IVarGet(__Usual.ToObject(u), name);
		public static string AsString(this __Usual u) => Functions.AsString(u);
		public static string AsString(this object o) => Functions.AsString(new __Usual(o));
		public static bool IsInstanceOf(this __Usual u, string className) => Functions.IsInstanceOfUsual(u, className);
		public static uint Len(this string s) => Functions.Len(s);
		/// <summary>VO's Empty() of any value; a null object is empty.</summary>
		public static bool Empty(this object o) => o is __Usual u ? u.IsEmpty : new __Usual(o).IsEmpty;
	}
}
