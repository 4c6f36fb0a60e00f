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
		public static bool IsInstanceOf(this object o, string className) => Functions.IsInstanceOf(o, className);
		public static bool IsInstanceOfUsual(this __Usual u, string className) => Functions.IsInstanceOfUsual(u, className);
		public static __Usual IVarGet(this object o, string name) => Functions.IVarGet(o, name);
		public static __Usual Send(this __Usual o, string method, params __Usual[] args) => Functions.Send(o, method, args);
		/// <summary>The n-th (1-based) argument of a CLIPPER call, NIL when it was not passed.</summary>
		public static __Usual _Param(this __Usual[] args, int n) => args != null && n >= 1 && n <= args.Length ? args[n - 1] : __Usual._NIL;
		public static __Array AClone(this __Array a) => Functions.AClone(a);
		public static __Array AEvalA(this __Array a, System.Func<__Usual, __Usual> f) => Functions.AEvalA(a, new Codeblock(f));
		public static uint Len(this string s) => Functions.Len(s);

		// String functions with the string as receiver: s.At(x) is At(x, s), s.InStr(x) is InStr(x, s).
		public static string AllTrim(this string s) => Functions.AllTrim(s);
		public static string Lower(this string s) => Functions.Lower(s);
		public static uint At(this string target, string search) => Functions.At(search, target);
		public static uint RAt(this string target, string search) => Functions.RAt(search, target);
		public static bool InStr(this string target, string search) => Functions.InStr(search, target);
		public static string SubStr(this string s, long start) => Functions.SubStr(s, start);
		public static string SubStr(this string s, long start, long count) => Functions.SubStr(s, start, count);
		public static string StrTran(this string s, string search, string replace) => Functions.StrTran(s, search, replace);
		public static string StrTran(this string s, string search, string replace, __Usual start, __Usual count) => Functions.StrTran(s, search, replace, start, count);
		/// <summary>a.ASort(start, count, (x, y) => x comes first); null start/count are NIL.</summary>
		public static __Array ASort(this __Array a, object start, object count, System.Func<__Usual, __Usual, bool> comesFirst)
			=> Functions.ASort(a, new __Usual(start), new __Usual(count), comesFirst);
		/// <summary>VO's Empty() of any value; a null object is empty.</summary>
		public static bool Empty(this object o) => o is __Usual u ? u.IsEmpty : new __Usual(o).IsEmpty;
	}
}
