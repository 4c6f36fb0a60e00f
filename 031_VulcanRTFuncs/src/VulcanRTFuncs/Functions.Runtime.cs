/*
 * Runtime functions of the VO dialect, working on __Usual values: type tests, 1-based arrays,
 * late-bound member access by reflection, strings, numbers, dates, settings, console output, raw
 * memory, Win32 file handles and work areas where no table is ever open. The settings sit in the
 * shared State object. The Set functions write them, and Str, CToD, __StringEquals and Unformat
 * read them, so a setting changed anywhere affects every later call; InitSettings gives them their
 * starting values. Array positions are 1-based at this surface and are turned into 0-based __Array
 * indices inside. Late-bound calls find members by case-insensitive name and fall back to
 * NoIVarGet, NoIVarPut or NoMethod on the object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Vulcan;
using Vulcan.Runtime;

namespace VulcanRTFuncs
{
	/// <summary>Texts of the runtime's messages.</summary>
	internal static class SR
	{
		/// <summary>
		/// Only "InvalidArgType" has a text of its own; any other name is returned as its own
		/// message.
		/// </summary>
		internal static string GetString(string name) => name == "InvalidArgType" ? "Invalid argument type" : name;
	}

	// The runtime library functions that the program and the files of this folder call and that
	// Functions.cs / Functions.Conversion.cs don't hold: arrays (1-based), late-bound calls, strings,
	// numbers, dates, settings and the low-level file functions.
	public sealed partial class Functions
	{
		private static NumberFormatInfo enUsNumberFormat;
		private static readonly char[] blankChars = { ' ' };
		private static Regex _ValRegex;

		/// <summary>The runtime's start hook: resets the settings to VO's defaults.</summary>
		internal static void InitSettings()
		{
			// Exact off makes string = a prefix test (see __StringEquals); Digits and Decimals are
			// the widths Str uses when no length or decimals are given.
			State.Exact = false;
			State.Digits = 10;
			State.Decimals = 2;
		}

		#region NIL, Empty and types

		public static bool Empty(__Usual u) => u.IsEmpty;
		/// <summary>Any object is a usual in the language: an object argument is taken as one (a usual argument keeps the usual form).</summary>
		public static bool Empty(object o) => new __Usual(o).IsEmpty;
		public static bool IsNil(__Usual u) => u.IsNil;
		public static bool IsString(__Usual u) => u.IsString;
		public static bool IsNumeric(__Usual u) => u.IsNumeric;
		public static bool IsArray(__Usual u) => u.IsArray;
		public static bool IsObject(__Usual u) => u.IsObject;
		public static bool IsLogic(__Usual u) => u.IsLogic;
		public static bool IsDate(__Usual u) => u.IsDate;
		public static bool IsFloat(__Usual u) => u.IsFloat;
		public static bool IsLong(__Usual u) => u.IsLong;
		public static bool IsSymbol(__Usual u) => u.IsSymbol;
		public static bool IsPtr(__Usual u) => u.IsPtr;
		/// <summary>
		/// The UsualType enum value cast to uint.
		/// </summary>
		public static uint UsualType(__Usual u) => (uint)u.UsualType;

		/// <summary>VO's one-letter type: A, B, C, D, L, N, O, U (NIL), # (symbol), - (pointer).</summary>
		public static string ValType(__Usual u)
		{
			// LONG, INT64 and FLOAT all read as N, and any type not listed, objects included,
			// falls to the default and reads as O.
			switch (u.UsualType)
			{
				case Vulcan.UsualType.NIL: return "U";
				case Vulcan.UsualType.ARRAY: return "A";
				case Vulcan.UsualType.CODEBLOCK: return "B";
				case Vulcan.UsualType.STRING: return "C";
				case Vulcan.UsualType.DATE: return "D";
				case Vulcan.UsualType.LOGIC: return "L";
				case Vulcan.UsualType.LONG: case Vulcan.UsualType.INT64: case Vulcan.UsualType.FLOAT: return "N";
				case Vulcan.UsualType.SYMBOL: return "#";
				case Vulcan.UsualType.PTR: return "-";
				default: return "O";
			}
		}

		/// <summary>Gives a NIL variable its default value.</summary>
		public static void Default(ref __Usual u, __Usual uDefault)
		{
			// Only NIL is replaced: an empty string, 0 or FALSE is kept.
			if (u.IsNil) u = uDefault;
		}

		#endregion

		#region Arrays (1-based)

		public static __Array ArrayCreate(uint n) => new __Array(n);
		/// <summary>
		/// Builds one level per dimension argument: ArrayNew(2, 3) gives two elements, each a
		/// 3-element array.
		/// </summary>
		public static __Array ArrayNew(params __Usual[] dims)
		{
			// No dimensions gives an empty array.
			if (dims == null || dims.Length == 0) return new __Array();
			return NewDims(dims, 0);
		}
		private static __Array NewDims(__Usual[] dims, int i)
		{
			// Each dimension value is converted to uint as the element count of its level.
			var a = new __Array((uint)dims[i]);
			// Only levels above the last get sub-arrays; the last level's elements are whatever a
			// new __Array of that size holds.
			if (i + 1 < dims.Length)
				for (int k = 0; k < a.Length; k++) a[k] = NewDims(dims, i + 1);
			return a;
		}
		public static __Array ArrayBuild() => new __Array();
		/// <summary>
		/// Position 1 reads index 0.
		/// </summary>
		public static __Usual ArrayGet(__Array a, uint n) => a.__GetElement((int)n - 1);

		/// <summary>
		/// A null array counts as length 0.
		/// </summary>
		public static uint ALen(__Array a) => a == null ? 0u : a.Length;
		public static __Usual AAdd(__Array a, __Usual u)
		{
			a.Add(u);
			// Gives back the added value, not the array.
			return u;
		}
		public static __Usual AAdd(__Array a, object o) => AAdd(a, new __Usual(o));
		public static __Array ASize(__Array a, uint n)
		{
			// The array is resized in place, and the same array is returned.
			a.Resize((int)n);
			return a;
		}
		/// <summary>Inserts a NIL at position n; the last element falls off, the length stays.</summary>
		public static __Array AIns(__Array a, uint n)
		{
			a.InsertNil(n);
			return a;
		}
		/// <summary>Deletes element n; the rest move up and the last becomes NIL, the length stays.</summary>
		public static __Array ADel(__Array a, uint n)
		{
			a.Delete(n);
			return a;
		}
		/// <summary>
		/// Fills from position 1 for the whole length.
		/// </summary>
		public static __Array AFill(__Array a, __Usual u) => AFill(a, u, 1u, a.Length);
		/// <summary>Transform() of a .NET double (a FLOAT): without it the call is ambiguous between the FLOAT and USUAL forms.</summary>
		public static string Transform(double nValue, string cPicture) => Transform((__VOFloat)nValue, cPicture);
		/// <summary>The CLIPPER form: (array, value[, start[, count]]).</summary>
		public static __Array AFill(params __Usual[] a) => AFill((__Array)Arg(a, 0), Arg(a, 1), Arg(a, 2).IsNil ? 1u : (uint)Arg(a, 2), Arg(a, 3).IsNil ? ((__Array)Arg(a, 0)).Length : (uint)Arg(a, 3));
		/// <summary>
		/// The count is the whole length; the loop in the four-argument form stops at the array's
		/// end.
		/// </summary>
		public static __Array AFill(__Array a, __Usual u, uint start) => AFill(a, u, start, a.Length);
		public static __Array AFill(__Array a, __Usual u, uint start, uint count)
		{
			// The loop stops at whichever comes first, start + count or the last element: on a
			// 5-element array, start 4 and count 10 fill only positions 4 and 5.
			for (uint i = start; i < start + count && i <= a.Length; i++) a[(int)i - 1] = u;
			return a;
		}

		/// <summary>A deep copy: nested arrays are copied too.</summary>
		public static __Array AClone(__Array a)
		{
			// A null array gives null.
			if (a == null) return null;
			var c = new __Array();
			// Nested arrays are cloned recursively; every other value is added as the same usual,
			// so objects are shared with the source.
			foreach (__Usual u in a) c.Add(u.IsArray ? (__Usual)AClone((__Array)u) : u);
			return c;
		}
		/// <summary>
		/// Only the top level is copied: nested arrays are the same instances in both.
		/// </summary>
		public static __Array ACloneShallow(__Array a) => a == null ? null : new __Array(a.ToArray());

		/// <summary>Position (1-based) of the first element equal to u (VO's = on strings), or of the
		/// first for which a code block gives TRUE; 0 when none.</summary>
		public static uint AScan(__Array a, __Usual u) => Scan(a, u, 1, a?.Length ?? 0, false);
		/// <summary>
		/// A NIL start means 1; the count is the array's length, or 0 when the array is null.
		/// </summary>
		public static uint AScan(__Array a, __Usual u, __Usual start) => Scan(a, u, start.IsNil ? 1 : (uint)start, a?.Length ?? 0, false);
		public static uint AScan(__Array a, __Usual u, __Usual start, __Usual count) =>
			Scan(a, u, start.IsNil ? 1 : (uint)start, count.IsNil ? a?.Length ?? 0 : (uint)count, false);
		/// <summary>
		/// As AScan, but with the exact flag set for the comparison.
		/// </summary>
		public static uint AScanExact(__Array a, __Usual u) => Scan(a, u, 1, a?.Length ?? 0, true);
		public static uint AScanExact(__Array a, __Usual u, __Usual start) => Scan(a, u, start.IsNil ? 1 : (uint)start, a?.Length ?? 0, true);
		public static uint AScanExact(__Array a, __Usual u, __Usual start, __Usual count) =>
			Scan(a, u, start.IsNil ? 1 : (uint)start, count.IsNil ? a?.Length ?? 0 : (uint)count, true);

		/// <summary>The CLIPPER forms: (array, value or block [, start [, count]]).</summary>
		public static uint AScan(params __Usual[] a) => ScanArgs(a, false);
		public static uint AScanExact(params __Usual[] a) => ScanArgs(a, true);
		/// <summary>
		/// Arguments are read by position through Arg, so any missing trailing one is NIL and takes
		/// its default.
		/// </summary>
		private static uint ScanArgs(__Usual[] a, bool exact)
		{
			// The first argument is converted from a usual to an __Array.
			__Array arr = Arg(a, 0);
			__Usual start = Arg(a, 2), count = Arg(a, 3);
			return Scan(arr, Arg(a, 1), start.IsNil ? 1 : (uint)start, count.IsNil ? arr?.Length ?? 0 : (uint)count, exact);
		}
		/// <summary>
		/// A null list or a position past its end gives NIL, which is what makes the trailing
		/// arguments of the CLIPPER forms optional.
		/// </summary>
		private static __Usual Arg(__Usual[] a, int i) => a != null && i < a.Length ? a[i] : __Usual._NIL;

		/// <summary>
		/// A null array gives 0 without reaching __Array.Scan.
		/// </summary>
		private static uint Scan(__Array a, __Usual u, uint start, uint count, bool exact) => a == null ? 0u : a.Scan(u, start, count, exact);

		/// <summary>Binary search of a sorted array with exact comparison; 0 when not found.</summary>
		public static uint AScanBinExact(__Array a, __Usual u)
		{
			// The array must be sorted ascending by CompareTo. Searching 5 in {1,3,5,7}: mid 1
			// holds 3, which is less, so lo becomes 2; mid 2 holds 5, and 3 is returned.
			int lo = 0, hi = (int)a.Length - 1;
			while (lo <= hi)
			{
				int mid = (lo + hi) / 2;
				int c = a[mid].CompareTo(u);
				// mid + 1 turns the 0-based hit into VO's 1-based position; with duplicates this
				// is whichever equal element the halving lands on first.
				if (c == 0) return (uint)mid + 1;
				if (c < 0) lo = mid + 1; else hi = mid - 1;
			}
			return 0;
		}

		/// <summary>Sorts ascending, or by a code block {|a,b| ...} that is TRUE when a comes first.</summary>
		public static __Array ASort(__Array a) => ASort(a, __Usual._NIL, __Usual._NIL, __Usual._NIL);
		public static __Array ASort(__Array a, __Usual start, __Usual count, __Usual cb)
		{
			// A NIL block gives a null function, which selects the CompareTo order below; a
			// block's result is cast to bool.
			Codeblock block = cb.IsNil ? null : (Codeblock)cb;
			return ASort(a, start, count, block == null ? null : (Func<__Usual, __Usual, bool>)((x, y) => (bool)block.Eval(x, y)));
		}
		/// <summary>ASort as the Clipper calling convention passes it: array, start, count, code block.</summary>
		public static __Array ASort(params __Usual[] args)
			=> ASort((__Array)args[0], args.Length > 1 ? args[1] : __Usual._NIL, args.Length > 2 ? args[2] : __Usual._NIL, args.Length > 3 ? args[3] : __Usual._NIL);
		/// <summary>ASort with the order given as a function that is true when its first argument comes first.</summary>
		public static __Array ASort(__Array a, __Usual start, __Usual count, Func<__Usual, __Usual, bool> comesFirst)
		{
			// A null array gives null.
			if (a == null) return null;
			int s = start.IsNil ? 1 : (int)start;
			// The count is clipped to what remains from the start: length 10, start 4 and count 20
			// give n = 7.
			int n = count.IsNil ? (int)a.Length - s + 1 : Math.Min((int)count, (int)a.Length - s + 1);
			// With zero or one element there is nothing to order.
			if (n <= 1) return a;
			// From a comes-first function: -1 when x comes first, 1 when y does, 0 when neither,
			// which makes the pair a tie.
			Comparison<__Usual> cmp = comesFirst == null ? (Comparison<__Usual>)((x, y) => x.CompareTo(y))
				: (x, y) => comesFirst(x, y) ? -1 : comesFirst(y, x) ? 1 : 0;
			// A stable merge of the range, so that equal elements keep their order as in VO.
			var range = new List<__Usual>();
			for (int i = 0; i < n; i++) range.Add(a[s - 1 + i]);
			// Each element is paired with its position in the range, to break ties below.
			var sorted = range.Select((u, i) => new KeyValuePair<int, __Usual>(i, u)).ToList();
			// List.Sort is not stable by itself; falling back to the original positions on a tie
			// keeps equal elements in their input order.
			sorted.Sort((x, y) => { int c = cmp(x.Value, y.Value); return c != 0 ? c : x.Key.CompareTo(y.Key); });
			// The sorted values go back into the same positions, so elements outside the range
			// stay where they are.
			for (int i = 0; i < n; i++) a[s - 1 + i] = sorted[i].Value;
			return a;
		}

		/// <summary>
		/// Evaluates the block over the whole array.
		/// </summary>
		public static __Array AEval(__Array a, Codeblock cb) => AEval(a, cb, 1, a.Length);
		public static __Array AEval(__Array a, Codeblock cb, uint start, uint count)
		{
			// The block gets each element and its 1-based position; the range is clamped to the
			// array's end as in AFill.
			for (uint i = start; i < start + count && i <= a.Length; i++) cb.Eval(a[(int)i - 1], (int)i);
			return a;
		}
		/// <summary>Like AEval, but each element is replaced by the block's result.</summary>
		public static __Array AEvalA(__Array a, Codeblock cb)
		{
			// The block's result replaces the element at the same position.
			for (int i = 1; i <= a.Length; i++) a[i - 1] = cb.Eval(a[i - 1], i);
			return a;
		}
		/// <summary>Sends a message to each object of the array; gives the array.</summary>
		public static __Array ASend(__Array a, string method, params __Usual[] args)
		{
			// The loop runs over a copy, so a method that changes the array does not change which
			// elements are visited.
			foreach (__Usual u in a.ToArray()) Send(u, method, args);
			return a;
		}

		#endregion

		#region Late-bound access (by reflection)

		/// <summary>
		/// Lookups reach non-public members too and match names regardless of case.
		/// </summary>
		private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy;

		/// <summary>
		/// An object that is a boxed __Usual is unwrapped to its content; anything else passes
		/// through.
		/// </summary>
		private static object Target(object o) => o is __Usual u ? __Usual.ToObject(u) : o;

		/// <summary>Converts a __Usual to what a .NET parameter or property expects.</summary>
		internal static object ToType(__Usual u, Type t)
		{
			// A __Usual parameter gets the usual itself, with no conversion.
			if (t == typeof(__Usual)) return u;
			// A by-ref parameter is converted to its element type.
			if (t.IsByRef) t = t.GetElementType();
			object v = __Usual.ToObject(u);
			if (t == typeof(object)) return v;
			// NIL becomes the default of a value type (0, FALSE) and null for a reference type.
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			// A value that already fits the type is passed as it is.
			if (t.IsInstanceOfType(v)) return v;
			// Each known target type takes the matching explicit conversion of the usual.
			if (t == typeof(string)) return (string)u;
			if (t == typeof(bool)) return (bool)u;
			if (t == typeof(int)) return (int)u;
			if (t == typeof(uint)) return (uint)u;
			if (t == typeof(long)) return (long)u;
			if (t == typeof(short)) return (short)u;
			if (t == typeof(ushort)) return (ushort)u;
			if (t == typeof(byte)) return (byte)u;
			if (t == typeof(double)) return (double)u;
			if (t == typeof(float)) return (float)u;
			if (t == typeof(decimal)) return (decimal)u;
			if (t == typeof(__VOFloat)) return (__VOFloat)u;
			if (t == typeof(__VODate)) return (__VODate)u;
			if (t == typeof(DateTime)) return (DateTime)u;
			if (t == typeof(__Symbol)) return (__Symbol)u;
			if (t == typeof(IntPtr)) return (IntPtr)u;
			// Enums go through long: a usual of 2 becomes the enum member whose value is 2.
			if (t.IsEnum) return Enum.ToObject(t, (long)u);
			// Any other type gets the unwrapped object as it is.
			return v;
		}

		/// <summary>The property or field of that name, the most derived class's first (a class may
		/// hide its parent's member with a new one).</summary>
		private static MemberInfo FindIVar(Type t, string name)
		{
			// DeclaredOnly looks at one class at a time, so the loop can go from the most derived
			// class upward and stop at the first hit.
			const BindingFlags declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (Type x = t; x != null; x = x.BaseType)
			{
				// Within a class, properties are tried before fields, and indexers are skipped.
				MemberInfo m = x.GetProperties(declared).FirstOrDefault(p => p.GetIndexParameters().Length == 0 && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
					?? (MemberInfo)x.GetFields(declared).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>
		/// Counts the type and its ancestors (object alone gives 1); __InternalSend uses it to put
		/// the most derived methods first.
		/// </summary>
		private static int Depth(Type t)
		{
			int n = 0;
			for (; t != null; t = t.BaseType) n++;
			return n;
		}

		/// <summary>Reads an instance variable or ACCESS by name (case-insensitive); NoIVarGet when absent.</summary>
		public static __Usual IVarGet(object o, string name)
		{
			// The object is unwrapped from a usual first.
			o = Target(o);
			if (o == null) throw new Error("IVarGet: no object to read " + name + " from") { GenCode = 16u };
			Type t = o.GetType();
			switch (FindIVar(t, name))
			{
				// A property without a getter does not match here and falls through to NoIVarGet.
				case PropertyInfo p when p.CanRead: return new __Usual(p.GetValue(o, null));
				case FieldInfo f: return new __Usual(f.GetValue(o));
			}
			MethodInfo no = t.GetMethod("NoIVarGet", Members);
			// NoIVarGet receives the name as a symbol, converted to the type of its first
			// parameter.
			if (no != null) return new __Usual(no.Invoke(o, new object[] { ToType(new __Usual(new __Symbol(name)), no.GetParameters()[0].ParameterType) }));
			throw new Error("No exported variable " + name.ToUpperInvariant() + " in " + t.Name) { GenCode = 16u, MethodSelf = o };
		}
		public static __Usual IVarGet(object o, __Symbol name) => IVarGet(o, name.ToString());

		/// <summary>Writes an instance variable or ASSIGN by name; NoIVarPut when absent.</summary>
		public static __Usual IVarPut(object o, string name, __Usual value)
		{
			o = Target(o);
			if (o == null) throw new Error("IVarPut: no object to write " + name + " to") { GenCode = 16u };
			Type t = o.GetType();
			switch (FindIVar(t, name))
			{
				// A property without a setter does not match and goes on to NoIVarPut; the value
				// passed in is returned, not what the member holds afterwards.
				case PropertyInfo p when p.CanWrite: p.SetValue(o, ToType(value, p.PropertyType), null); return value;
				case FieldInfo f: f.SetValue(o, ToType(value, f.FieldType)); return value;
			}
			MethodInfo no = t.GetMethod("NoIVarPut", Members);
			// NoIVarPut receives the name as a symbol first and then the value, each converted to
			// its parameter's type.
			if (no != null) { no.Invoke(o, new object[] { ToType(new __Usual(new __Symbol(name)), no.GetParameters()[0].ParameterType), ToType(value, no.GetParameters()[1].ParameterType) }); return value; }
			throw new Error("No exported variable " + name.ToUpperInvariant() + " in " + t.Name) { GenCode = 16u, MethodSelf = o };
		}
		public static __Usual IVarPut(object o, __Symbol name, __Usual value) => IVarPut(o, name.ToString(), value);

		/// <summary>Calls a method by name (case-insensitive). A CLIPPER method (params __Usual[])
		/// gets the arguments as they are, others get them converted; a missing one goes to NoMethod.</summary>
		public static __Usual __InternalSend(__Usual o, string method, params __Usual[] args)
		{
			object target = __Usual.ToObject(o);
			if (target == null) throw new Error("Send " + method + " to NIL") { GenCode = 16u };
			// A null argument list is treated as empty.
			args = args ?? new __Usual[0];
			Type t = target.GetType();
			// Same-named methods are ordered with the most derived declaring class first, so an
			// override or a new method wins over its parent's.
			var candidates = t.GetMethods(Members).Where(m => string.Equals(m.Name, method, StringComparison.OrdinalIgnoreCase))
				.OrderByDescending(m => Depth(m.DeclaringType)).ToList();
			// The choice is made in this order: a non-CLIPPER method with exactly as many
			// parameters, then any CLIPPER method, then one with more parameters, whose extras
			// Invoke fills. With Foo(a, b) and Foo(params __Usual[] x), two arguments pick the
			// first and three pick the second.
			MethodInfo best = candidates.FirstOrDefault(m => m.GetParameters().Length == args.Length && !IsClipper(m))
				?? candidates.FirstOrDefault(IsClipper)
				?? candidates.FirstOrDefault(m => m.GetParameters().Length >= args.Length);
			if (best == null)
			{
				// NoMethod is used only in its CLIPPER form; it gets the method name as a symbol
				// ahead of the original arguments.
				MethodInfo no = t.GetMethod("NoMethod", Members);
				if (no != null && IsClipper(no))
					return new __Usual(Invoke(no, target, new[] { new __Usual(new __Symbol(method)) }.Concat(args).ToArray()));
				throw new Error("No exported method " + method.ToUpperInvariant() + " in " + t.Name) { GenCode = 16u, MethodSelf = target };
			}
			return new __Usual(Invoke(best, target, args));
		}

		private static bool IsClipper(MethodInfo m)
		{
			ParameterInfo[] ps = m.GetParameters();
			return ps.Length == 1 && ps[0].ParameterType == typeof(__Usual[]) && ps[0].IsDefined(typeof(ParamArrayAttribute), false);
		}

		private static object Invoke(MethodInfo m, object target, __Usual[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] values;
			// A CLIPPER method gets the whole argument array as its single parameter.
			if (IsClipper(m)) values = new object[] { args };
			else
			{
				values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					values[i] = i < args.Length ? ToType(args[i], ps[i].ParameterType)
						: ps[i].HasDefaultValue ? ps[i].DefaultValue : ToType(__Usual._NIL, ps[i].ParameterType);
			}
			try
			{
				return m.Invoke(target, values);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				// The exception thrown by the called method is rethrown in place of the reflection
				// wrapper, so callers see the method's own error.
				throw e.InnerException;
			}
		}

		public static __Usual Send(__Usual o, string method, params __Usual[] args) => __InternalSend(o, method, args);
		/// <summary>The CLIPPER form: (object, method name, arguments...).</summary>
		public static __Usual Send(params __Usual[] a) => __InternalSend(Arg(a, 0), (string)Arg(a, 1), (a ?? new __Usual[0]).Skip(2).ToArray());
		public static __Usual Send(__Usual o, __Symbol method, params __Usual[] args) => __InternalSend(o, method.ToString(), args);
		public static __Usual Send(__Usual o, __Usual method, params __Usual[] args) => __InternalSend(o, (string)method, args);

		public static bool IsMethod(object o, string method)
		{
			o = Target(o);
			// TRUE for a method of that name with any number of parameters.
			return o != null && o.GetType().GetMethods(Members).Any(m => string.Equals(m.Name, method, StringComparison.OrdinalIgnoreCase));
		}
		public static bool IsMethod(object o, __Symbol method) => IsMethod(o, method.ToString());
		public static bool IsAccess(object o, string name)
		{
			o = Target(o);
			// Only a property with a getter counts; a field that IVarGet could read gives FALSE
			// here.
			return o != null && o.GetType().GetProperty(name, Members)?.CanRead == true;
		}
		public static bool IsAccess(object o, __Symbol name) => IsAccess(o, name.ToString());
		public static bool IsAssign(object o, string name)
		{
			o = Target(o);
			// Only a property with a setter counts; fields are not considered.
			return o != null && o.GetType().GetProperty(name, Members)?.CanWrite == true;
		}
		public static bool IsAssign(object o, __Symbol name) => IsAssign(o, name.ToString());

		/// <summary>TRUE when the object's class or one of its ancestors has the given name.</summary>
		public static bool IsInstanceOf(object o, string className)
		{
			o = Target(o);
			// Compares the simple class name, without namespace, up the whole base chain; a null
			// object gives FALSE.
			for (Type t = o?.GetType(); t != null; t = t.BaseType)
				if (string.Equals(t.Name, className, StringComparison.OrdinalIgnoreCase)) return true;
			return false;
		}
		public static bool IsInstanceOf(object o, __Symbol className) => IsInstanceOf(o, className.ToString());
		/// <summary>
		/// A usual that is not an object gives FALSE.
		/// </summary>
		public static bool IsInstanceOfUsual(__Usual u, string className) => u.IsObject && IsInstanceOf(__Usual.ToObject(u), className);
		public static bool IsInstanceOfUsual(__Usual u, __Symbol className) => IsInstanceOfUsual(u, className.ToString());

		public static __Symbol ClassName(object o)
		{
			o = Target(o);
			// A null object gives an empty symbol.
			return new __Symbol(o == null ? "" : o.GetType().Name);
		}

		/// <summary>Creates an object of the class with this name, found in the loaded assemblies.</summary>
		public static object CreateInstance(__Usual className, params __Usual[] args)
		{
			string name = (string)className;
			// Searches every loaded assembly. One whose types load only in part still contributes
			// those that did load, and the first non-abstract class with the name, in any case, is
			// taken.
			Type t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.IsClass && !x.IsAbstract && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
			if (t == null) throw new Error("Class not found: " + name) { GenCode = 16u };
			// A public constructor taking __Usual[] is preferred and gets the arguments as they
			// are.
			ConstructorInfo clipper = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == typeof(__Usual[]));
			if (clipper != null) return clipper.Invoke(new object[] { args ?? new __Usual[0] });
			// Otherwise the arguments are unwrapped to objects and Activator picks a constructor
			// that fits them.
			return Activator.CreateInstance(t, (args ?? new __Usual[0]).Select(__Usual.ToObject).ToArray());
		}

		#endregion

		#region Strings

		/// <summary>
		/// Only blanks are trimmed; tabs and line breaks stay.
		/// </summary>
		public static string AllTrim(string s) => s?.Trim(' ');
		public static string LTrim(string s) => s?.TrimStart(' ');
		public static string RTrim(string s) => Trim(s);
		/// <summary>
		/// Lower-cases by the current culture's rules.
		/// </summary>
		public static string Lower(string s) => s?.ToLower();
		public static uint Len(string s) => (uint)(s?.Length ?? 0);
		/// <summary>
		/// The length as __Usual.Length gives it.
		/// </summary>
		public static uint Len(__Usual u) => (uint)u.Length;
		public static uint SLen(string s) => (uint)(s?.Length ?? 0);
		/// <summary>
		/// Repeats the string n times: Replicate("ab", 3) is "ababab". An n of 0 or a null string
		/// gives "".
		/// </summary>
		public static string Replicate(string s, long n) => n == 0 || s == null ? "" : new StringBuilder(s.Length * (int)n).Insert(0, s, (int)n).ToString();
		public static string Space(long n) => new string(' ', (int)n);

		/// <summary>Part of a string from the 1-based start; a negative start counts from the end.</summary>
		public static string SubStr(string s, long start) => SubStr(s, start, long.MaxValue);
		public static string SubStr(string s, long start, long count)
		{
			if (s == null) return null;
			// A negative start counts from the end: for "hello", -2 becomes 5 - 2 + 1 = 4, and the
			// result is "lo". A start of 0 is read as 1.
			if (start < 0) start = s.Length + start + 1;
			else if (start == 0) start = 1;
			// A start past the end or a count of 0 or less gives an empty string.
			if (start < 1 || start > s.Length || count <= 0) return "";
			// The count is clipped to what remains: "hello" from 2 with count 10 takes min(10, 4)
			// = 4 characters, "ello".
			return s.Substring((int)start - 1, (int)Math.Min(count, s.Length - start + 1));
		}
		/// <summary>The CLIPPER form: (string, start [, count]).</summary>
		public static string SubStr(params __Usual[] a) => Arg(a, 2).IsNil ? SubStr((string)Arg(a, 0), (long)Arg(a, 1)) : SubStr((string)Arg(a, 0), (long)Arg(a, 1), (long)Arg(a, 2));
		public static string SubStr2(string s, uint start) => SubStr(s, start);
		public static string SubStr3(string s, uint start, uint count) => SubStr(s, start, count);
		/// <summary>
		/// An n at or past the length gives the whole string.
		/// </summary>
		public static string Left(string s, long n) => s == null ? null : n >= s.Length ? s : s.Substring(0, (int)n);
		/// <summary>
		/// An n at or past the length gives the whole string; otherwise the last n characters.
		/// </summary>
		public static string Right(string s, long n) => s == null ? null : n >= s.Length ? s : s.Substring(s.Length - (int)n);

		public static string PadR(__Usual u, long n) => Pad(u, n, " ");
		public static string PadR(__Usual u, long n, string fill) => Pad(u, n, fill);
		public static string Pad(__Usual u, long n) => Pad(u, n, " ");
		public static string Pad(__Usual u, long n, string fill)
		{
			string s = PadText(u);
			// Text longer than n is cut to its first n characters, and only the first character of
			// fill is used, with a blank when fill is empty: Pad(42, 5, "0") is "42" + "000" =
			// "42000".
			return s.Length >= n ? s.Substring(0, (int)n) : s + new string(string.IsNullOrEmpty(fill) ? ' ' : fill[0], (int)n - s.Length);
		}
		public static string PadL(__Usual u, long n) => PadL(u, n, " ");
		public static string PadL(__Usual u, long n, string fill)
		{
			string s = PadText(u);
			// Text longer than n keeps its last n characters: PadL("abcdef", 3) is "def". Padding
			// goes in front.
			return s.Length >= n ? s.Substring(s.Length - (int)n) : new string(string.IsNullOrEmpty(fill) ? ' ' : fill[0], (int)n - s.Length) + s;
		}
		/// <summary>
		/// Strings as they are, numbers through NTrim with no blanks, and anything else through
		/// AsString.
		/// </summary>
		private static string PadText(__Usual u) => u.IsString ? (string)u : u.IsNumeric ? NTrim(u) : AsString(u);

		/// <summary>1-based position of the search string, 0 when absent.</summary>
		public static uint At(string search, string target) => search == null || target == null || search.Length == 0 ? 0u : (uint)(target.IndexOf(search, StringComparison.Ordinal) + 1);
		public static uint At2(string search, string target) => At(search, target);
		/// <summary>1-based position of the last occurrence, 0 when absent.</summary>
		public static uint RAt(string search, string target) => search == null || target == null || search.Length == 0 ? 0u : (uint)(target.LastIndexOf(search, StringComparison.Ordinal) + 1);
		/// <summary>
		/// The offset is a 0-based index into target, but the result is the position in the whole
		/// string: At3("b", "abcb", 2) finds index 3 and gives 4.
		/// </summary>
		public static uint At3(string search, string target, uint offset)
		{
			// An offset at or past the end gives 0.
			if (search == null || target == null || search.Length == 0 || offset >= target.Length) return 0;
			return (uint)(target.IndexOf(search, (int)offset, StringComparison.Ordinal) + 1);
		}
		public static bool InStr(string search, string target) => search != null && target != null && target.IndexOf(search, StringComparison.Ordinal) >= 0;
		public static uint Occurs(string search, string target)
		{
			if (string.IsNullOrEmpty(search) || target == null) return 0;
			uint n = 0;
			// Counting resumes after each match, so matches do not overlap: "aa" occurs twice in
			// "aaaa".
			for (int i = target.IndexOf(search, StringComparison.Ordinal); i >= 0; i = target.IndexOf(search, i + search.Length, StringComparison.Ordinal)) n++;
			return n;
		}
		/// <summary>Replaces the occurrences from the start-th (1-based), at most count of them.</summary>
		private static string _StrTran(string s, string search, string replace, uint start, uint count)
		{
			// A null string or an empty search returns the string unchanged.
			if (s == null || string.IsNullOrEmpty(search)) return s;
			var sb = new StringBuilder();
			// pos is how far the source has been copied, n counts the matches seen and done counts
			// those replaced.
			int pos = 0, n = 0, done = 0;
			for (int i = s.IndexOf(search, StringComparison.Ordinal); i >= 0; i = s.IndexOf(search, pos, StringComparison.Ordinal))
			{
				n++;
				sb.Append(s, pos, i - pos);
				// A match is replaced only from the start-th on, and only while fewer than count
				// have been: "a-b-c-d" with "-" to "+", start 2 and count 1 gives "a-b+c-d".
				bool swap = n >= start && done < count;
				sb.Append(swap ? replace : search);
				if (swap) done++;
				// The next search starts after this match, so replacements never overlap.
				pos = i + search.Length;
			}
			return sb.Append(s, pos, s.Length - pos).ToString();
		}
		/// <summary>StrTran(string, search [, replace [, start [, count]]]): replaces the occurrences of
		/// search from the start-th on (1-based), at most count of them; without replace they are removed.</summary>
		public static string StrTran(params __Usual[] a)
		{
			// A NIL replacement removes the matches; start defaults to 1 and count to
			// uint.MaxValue, which means no limit.
			string s = Arg(a, 0), search = Arg(a, 1), replace = Arg(a, 2).IsNil ? "" : (string)Arg(a, 2);
			return _StrTran(s, search, replace, Arg(a, 3).IsNil ? 1u : (uint)Arg(a, 3), Arg(a, 4).IsNil ? uint.MaxValue : (uint)Arg(a, 4));
		}
		/// <summary>
		/// Lower-cased first, so that ToTitleCase capitalises every word, including words that were
		/// all capitals.
		/// </summary>
		public static string Proper(string s) => s == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s.ToLower());
		/// <summary>
		/// The UTF-16 code of the first character; 0 for an empty or null string.
		/// </summary>
		public static uint Asc(string s) => string.IsNullOrEmpty(s) ? 0u : s[0];
		/// <summary>
		/// The number is cast to a char, so only its low 16 bits count: Chr(65) is "A".
		/// </summary>
		public static string Chr(uint n) => ((char)n).ToString();
		/// <summary>
		/// These four tests look at the first character only; an empty or null string gives FALSE.
		/// </summary>
		public static bool IsUpper(string s) => !string.IsNullOrEmpty(s) && char.IsUpper(s[0]);
		public static bool IsLower(string s) => !string.IsNullOrEmpty(s) && char.IsLower(s[0]);
		public static bool IsDigit(string s) => !string.IsNullOrEmpty(s) && char.IsDigit(s[0]);
		public static bool IsAlNum(string s) => !string.IsNullOrEmpty(s) && char.IsLetterOrDigit(s[0]);
		public static bool IsBiDi() => false;

		/// <summary>VO's = on strings: without SetExact(TRUE), TRUE when the first starts with the second.</summary>
		public static bool __StringEquals(string a, string b)
		{
			// Two nulls are equal; a null and a string are not.
			if (a == null || b == null) return a == b;
			// Without exact, "abc" = "ab" is TRUE but "ab" = "abc" is FALSE, and any string = ""
			// is TRUE.
			return State.Exact ? a == b : a.StartsWith(b, StringComparison.Ordinal);
		}
		public static bool __StringNotEquals(string a, string b) => !__StringEquals(a, b);

		public static string Psz2String(__Psz p) => p.ToString();
		public static uint PszLen(__Psz p) => (uint)(p.ToString()?.Length ?? 0);
		/// <summary>
		/// Copies the string as ANSI into unmanaged memory from AllocHGlobal; a null string is
		/// copied as an empty one.
		/// </summary>
		public static __Psz StringAlloc(string s) => new __Psz(Marshal.StringToHGlobalAnsi(s ?? ""));
		/// <summary>
		/// Reads exactly n bytes as ANSI text; a null pointer gives "".
		/// </summary>
		public static unsafe string Mem2String(void* p, uint n) => p == null ? "" : Marshal.PtrToStringAnsi(new IntPtr(p), (int)n);

		/// <summary>Text of any value: strings as they are, numbers without leading blanks, dates by the date format.</summary>
		public static string AsString(__Usual u)
		{
			switch (u.UsualType)
			{
				case Vulcan.UsualType.NIL: return "NIL";
				case Vulcan.UsualType.STRING: case Vulcan.UsualType.SYMBOL: return (string)u;
				// Numbers without their leading blanks, through NTrim.
				case Vulcan.UsualType.LONG: case Vulcan.UsualType.INT64: case Vulcan.UsualType.FLOAT: return NTrim(u);
				case Vulcan.UsualType.DATE: return DToC((__VODate)u);
				case Vulcan.UsualType.LOGIC: return (bool)u ? ".T." : ".F.";
				case Vulcan.UsualType.ARRAY: return u.ToString();
				// An object shows as its class name in braces, for example "{Customer}".
				case Vulcan.UsualType.OBJECT: return "{" + ClassName(__Usual.ToObject(u)) + "}";
				default: return u.ToString();
			}
		}

		#endregion

		#region Numbers

		/// <summary>A number right-aligned in a field: a LONG is SetDigit() wide, a FLOAT also gets
		/// its decimals (or SetDecimal()); a given length without decimals means none. Too wide gives '*'.</summary>
		public static string Str(__Usual n) => Str(n, __Usual._NIL, __Usual._NIL);
		public static string Str(__Usual n, __Usual len) => Str(n, len, __Usual._NIL);
		public static string Str(__Usual n, __Usual len, __Usual dec)
		{
			// A value that is not numeric raises a data type error that carries the argument.
			if (!n.IsNumeric) throw Vulcan.Error.DataTypeError("STR", "n", 1, new __Array(new[] { n }));
			int decimals;
			// Explicit decimals win, and a negative count is raised to 0. A given length or a LONG
			// without decimals gets 0; a FLOAT otherwise uses its own decimals.
			if (!dec.IsNil) decimals = Math.Max(0, (int)dec);
			else if (!len.IsNil || n.IsLong) decimals = 0;
			else
			{
				__VOFloat f = (__VOFloat)n;
				// A FLOAT whose decimals are negative uses the SetDecimal() setting.
				decimals = f.Decimals >= 0 ? f.Decimals : State.Decimals;
			}
			int width;
			if (!len.IsNil) width = (int)len;
			else
			{
				__VOFloat f = n.IsFloat ? (__VOFloat)n : default(__VOFloat);
				// The width is the digits plus the decimals and one for the point: a FLOAT without
				// its own digits, with 10 digits and 2 decimals, is 13 wide; a LONG 42 is 10 wide,
				// "        42".
				width = (n.IsFloat && f.Digits > 0 ? f.Digits : State.Digits) + (decimals > 0 ? decimals + 1 : 0);
			}
			// A width of 0 or less gives an empty string.
			if (width <= 0) return "";
			// The field itself is written by the runtime's own formatters (FormatLong/FormatLongDecimals/FormatFloat in Functions.Conversion.cs).
			if (n.IsLong) return decimals == 0 ? FormatLong((long)n, width) : FormatLongDecimals((long)n, (uint)width, (uint)decimals);
			return FormatFloat((__VOFloat)n, (uint)width, (uint)decimals, width);
		}
		/// <summary>
		/// Str with the padding removed.
		/// </summary>
		public static string NTrim(__Usual n) => Str(n).Trim();
		public static string StrZero(__Usual n, __Usual len) => StrZero(n, len, 0);
		public static string StrZero(__Usual n, __Usual len, __Usual dec)
		{
			string s = Str(n, len, dec);
			// Text that overflowed into stars is returned as it is.
			if (s.IndexOf('*') >= 0) return s;
			bool neg = s.Contains("-");
			// Blanks and the minus sign become zeros, and the minus then replaces the first
			// character: Str(-5, 5) is "   -5", which becomes "00005" and then "-0005".
			s = s.Replace("-", " ").Replace(' ', '0');
			return neg ? "-" + s.Substring(1) : s;
		}
		public static __Usual Round(__Usual n, int dec)
		{
			// Midpoints round away from zero: 2.5 gives 3 and -2.5 gives -3.
			double v = Math.Round((double)n, Math.Max(dec, 0), MidpointRounding.AwayFromZero);
			// A negative dec rounds to tens, hundreds and so on: Round(1250, -2) divides by 100,
			// rounds 12.5 to 13 and gives 1300.
			if (dec < 0) { double p = Math.Pow(10, -dec); v = Math.Round(v / p, MidpointRounding.AwayFromZero) * p; }
			// A LONG with dec of 0 or more comes back unchanged; dec of 0 or less gives a LONG;
			// otherwise a FLOAT with dec decimals and digits of -1.
			return n.IsLong && dec >= 0 ? n : dec <= 0 ? (__Usual)(long)v : (__Usual)new __VOFloat(v, -1, dec);
		}
		/// <summary>
		/// Truncates toward zero: -2.7 gives -2.
		/// </summary>
		public static __Usual Integer(__Usual n) => n.IsLong ? n : (__Usual)(long)Math.Truncate((double)n);
		/// <summary>
		/// Floor and Ceil always give a LONG, even for a FLOAT argument.
		/// </summary>
		public static __Usual Floor(__Usual n) => (long)Math.Floor((double)n);
		public static __Usual Ceil(__Usual n) => (long)Math.Ceiling((double)n);
		public static __VOFloat AbsFloat(__VOFloat f) => new __VOFloat(Math.Abs(f.Value), f.Digits, f.Decimals);
		/// <summary>VO's Abs: the absolute value, of the same type as the argument.</summary>
		public static __Usual Abs(__Usual n) => n.IsFloat ? (__Usual)AbsFloat((__VOFloat)n) : n.IsLong ? (__Usual)Math.Abs((long)n) : (__Usual)Math.Abs((double)n);
		/// <summary>VO's Mod: the result takes the sign of the divisor.</summary>
		public static __Usual Mod(__Usual a, __Usual b)
		{
			// r takes the dividend's sign from %; when it differs from the divisor's, the divisor
			// is added: Mod(-7, 3) is -1 + 3 = 2, and Mod(7, -3) is 1 - 3 = -2.
			__Usual r = a % b;
			// A remainder of 0 is kept as it is.
			return (double)r != 0 && ((double)r < 0) != ((double)b < 0) ? r + b : r;
		}
		/// <summary>
		/// On a tie, Max and Min both return a.
		/// </summary>
		public static __Usual Max(__Usual a, __Usual b) => a >= b ? a : b;
		public static __Usual Min(__Usual a, __Usual b) => a <= b ? a : b;
		public static __VOFloat FloatFormat(__Usual f, int digits, int decimals) => new __VOFloat((double)f, digits, decimals);
		public static ushort LoWord(uint n) => (ushort)(n & 0xFFFF);
		public static ushort HiWord(uint n) => (ushort)(n >> 16);
		/// <summary>
		/// high goes in the upper 16 bits: MakeLong(1, 2) is 0x00020001, that is 131073.
		/// </summary>
		public static int MakeLong(ushort low, ushort high) => (int)((uint)high << 16 | low);

		#endregion

		#region Dates

		public static __VODate Today() => new __VODate(DateTime.Today);
		/// <summary>
		/// 24-hour time, in the same form for every culture.
		/// </summary>
		public static string Time() => DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
		/// <summary>Takes a value back out of its formatted text: N gives the number (template
		/// characters and thousands separators dropped), L a logic (T/Y), D a date, C the text.</summary>
		public static __Usual Unformat(string c, string picture, string type)
		{
			// A null text is read as an empty one.
			c = c ?? "";
			switch ((type ?? "C").ToUpperInvariant())
			{
				case "N":
					var sb = new StringBuilder();
					foreach (char ch in c)
						if (char.IsDigit(ch) || ch == '-' || ch == (char)State.DecimalSep) sb.Append(ch == (char)State.DecimalSep ? '.' : ch);
					// The rewritten text uses '.', so the separator setting is '.' for the Val
					// call and is restored in the finally block even if Val throws.
					uint old = SetDecimalSep('.');
					// A text with no digits left gives 0.
					try { return sb.Length == 0 ? (__Usual)0 : Val(sb.ToString()); }
					finally { SetDecimalSep(old); }
				case "L":
					string t = c.Trim().ToUpperInvariant();
					// TRUE when the trimmed text starts with T or Y, in either case; any other
					// text gives FALSE.
					return t.StartsWith("T") || t.StartsWith("Y");
				case "D":
					return CToD(c);
				default:
					return c;
			}
		}

		public static uint Year(__VODate d) => (uint)d.Year;
		public static uint Month(__VODate d) => (uint)d.Month;
		public static uint Day(__VODate d) => (uint)d.Day;
		/// <summary>
		/// English month names, whatever the current culture; the null date gives "".
		/// </summary>
		public static string CMonth(__VODate d) => d.IsEmpty ? "" : CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(d.Month);
		public static string DToC(__VODate d) => State.FormatDate(d);
		/// <summary>YYYYMMDD, eight blanks for the null date.</summary>
		public static string DToS(__VODate d) => d.IsEmpty ? "        " : d.Year.ToString("0000") + d.Month.ToString("00") + d.Day.ToString("00");
		public static __VODate SToD(string s)
		{
			// A null text, or one whose trimmed length is not 8, gives the null date. Since the
			// untrimmed text is parsed, any blanks around the digits also end in the null date.
			if (s == null || s.Trim().Length != 8) return default(__VODate);
			return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t) ? new __VODate(t) : default(__VODate);
		}
		/// <summary>Reads a date written in the date format (SetDateFormat); invalid gives the null date.</summary>
		public static __VODate CToD(string s)
		{
			if (string.IsNullOrWhiteSpace(s)) return default(__VODate);
			string fmt = State.DateFormat.ToUpperInvariant();
			// The digit runs of the text and the order of the D, M and Y groups in the format:
			// "DD.MM.YYYY" gives D, M, Y, and "31.12.99" gives 31, 12, 99.
			var parts = Regex.Matches(s, @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
			var order = Regex.Matches(fmt, "D+|M+|Y+").Cast<Match>().Select(m => m.Value[0]).ToArray();
			// Anything other than exactly three numbers or three groups gives the null date.
			if (parts.Length != 3 || order.Length != 3) return default(__VODate);
			int y = 0, mo = 0, d = 0;
			for (int i = 0; i < 3; i++)
				if (order[i] == 'Y') y = parts[i]; else if (order[i] == 'M') mo = parts[i]; else d = parts[i];
			// Two-digit years are placed by the Epoch: with an Epoch of 1950, 99 becomes 1999 and
			// 20 becomes 2020.
			if (y < 100) y += y >= State.Epoch % 100 ? State.Epoch / 100 * 100 : State.Epoch / 100 * 100 + 100;
			// An out-of-range month or day ends in the catch and gives the null date.
			try { return new __VODate(y, mo, d); } catch (ArgumentOutOfRangeException) { return default(__VODate); }
		}
		public static __VODate CToDAnsi(string s)
		{
			if (string.IsNullOrWhiteSpace(s)) return default(__VODate);
			// Only year.month.day, with four or two year digits; two-digit years follow the
			// invariant calendar, not the Epoch.
			return DateTime.TryParseExact(s.Trim(), new[] { "yyyy.MM.dd", "yy.MM.dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t) ? new __VODate(t) : default(__VODate);
		}
		public static string GetDateFormat() => State.DateFormat;
		public static string SetDateFormat(string fmt)
		{
			// Returns the previous format, as the other Set functions do.
			string old = State.DateFormat;
			State.DateFormat = fmt;
			return old;
		}

		#endregion

		#region Settings

		/// <summary>
		/// Each Set form stores the new value and returns the old one; the form without an argument
		/// only reads.
		/// </summary>
		public static bool SetExact(bool l) { bool old = State.Exact; State.Exact = l; return old; }
		public static bool SetExact() => State.Exact;
		public static uint SetDigit(uint n) { uint old = (uint)State.Digits; State.Digits = (int)n; return old; }
		public static uint SetDigit() => (uint)State.Digits;
		public static uint SetDecimal(uint n) { uint old = (uint)State.Decimals; State.Decimals = (int)n; return old; }
		public static uint SetDecimal() => (uint)State.Decimals;
		public static uint SetDecimalSep(uint c) { uint old = State.DecimalSep; State.DecimalSep = c; return old; }
		public static uint SetDecimalSep() => State.DecimalSep;
		public static uint SetThousandSep(uint c) { uint old = State.ThousandSep; State.ThousandSep = c; return old; }
		public static uint SetThousandSep() => State.ThousandSep;
		public static bool SetCentury(bool l) { bool old = State.Century; State.Century = l; return old; }
		public static bool SetCentury() => State.Century;
		/// <summary>"WINDOWS" takes the date format and the separators from the regional settings
		/// (the current culture); "CLIPPER" sets the American ones (MM/DD/YY, '.' and ',').</summary>
		public static bool SetInternational(string mode)
		{
			bool old = State.International;
			// Any mode other than "Clipper", in any case, null included, selects the regional
			// settings.
			State.International = !string.Equals(mode, "Clipper", StringComparison.OrdinalIgnoreCase);
			if (State.International)
			{
				CultureInfo c = CultureInfo.CurrentCulture;
				// The culture's short date pattern is normalised: "dd.MM.yyyy" becomes
				// "DD.MM.YYYY" and "M/d/yyyy" becomes "MM/DD/YYYY".
				string fmt = c.DateTimeFormat.ShortDatePattern.ToUpperInvariant();
				fmt = Regex.Replace(fmt, "D+", "DD");
				fmt = Regex.Replace(fmt, "M+", "MM");
				// Century follows whether the pattern had four year digits; the format then always
				// stores YYYY.
				State.Century = fmt.Contains("YYYY");
				State.DateFormat = Regex.Replace(fmt, "Y+", "YYYY");
				// Only the first character of the culture's separators is taken.
				State.DecimalSep = c.NumberFormat.NumberDecimalSeparator[0];
				// An empty group separator falls back to ','.
				State.ThousandSep = c.NumberFormat.NumberGroupSeparator.Length > 0 ? c.NumberFormat.NumberGroupSeparator[0] : ',';
			}
			else
			{
				State.DateFormat = "MM/DD/YYYY";
				State.Century = false;
				State.DecimalSep = '.';
				State.ThousandSep = ',';
			}
			return old;
		}
		public static bool SetAnsi() => true;
		/// <summary>
		/// The type needs a parameterless constructor and must implement IMacroCompiler, or the
		/// creation or the cast throws.
		/// </summary>
		public static void SetMacroCompiler(Type t) => State.MacroCompiler = (IMacroCompiler)Activator.CreateInstance(t);

		#endregion

		#region Errors, call stack, memory

		/// <summary>Writes the values on a new line of the console (VO's ? command).</summary>
		public static void QOut(params __Usual[] values) => Console.Write(Environment.NewLine + QText(values));
		/// <summary>Writes the values on the current line (VO's ?? command).</summary>
		public static void QQOut(params __Usual[] values) => Console.Write(QText(values));
		/// <summary>
		/// Each value goes through AsString, joined by single blanks; a null list gives an empty
		/// line.
		/// </summary>
		private static string QText(__Usual[] values) => string.Join(" ", (values ?? new __Usual[0]).Select(AsString));

		/// <summary>Shows an error (no window here: written to the trace output).</summary>
		public static void ErrorDialog(Exception e) => Trace.WriteLine("Error: " + e);
		/// <summary>
		/// The usual is unwrapped, and the error object's own text is written.
		/// </summary>
		public static void ErrorDialog(__Usual e) => Trace.WriteLine("Error: " + __Usual.ToObject(e));
		public static int ErrorLevel() => Environment.ExitCode;
		/// <summary>
		/// ErrorLevel is the process's exit code; the setter returns the old one.
		/// </summary>
		public static int ErrorLevel(int n) { int old = Environment.ExitCode; Environment.ExitCode = n; return old; }
		/// <summary>
		/// The system's message text for the Win32 error code.
		/// </summary>
		public static string DosErrString(uint n) => new System.ComponentModel.Win32Exception((int)n).Message;
		/// <summary>
		/// Always throws, building the error from the function name, argument and argument list.
		/// </summary>
		internal static void ArgumentError(string funcName, uint subCode, string argName, uint argNum, __Array args) =>
			throw new Vulcan.Error("Argument error") { GenCode = 1u, SubCode = subCode, FuncSym = funcName, Arg = argName, ArgNum = (int)argNum, Args = args, Severity = 2u };
		/// <summary>
		/// Always throws; the table functions below rely on this for every call.
		/// </summary>
		internal static void NoTableError(string funcName) =>
			throw new Vulcan.Error("No table is open") { SubSystem = "DBCMD", GenCode = 35u, SubCode = 1003u, FuncSym = funcName, Severity = 2u };

		/// <summary>
		/// Skips Frame and the ProcName or ProcLine form that called it, then n more frames; a
		/// depth past the stack gives a null frame, which comes out as "" or 0.
		/// </summary>
		private static StackFrame Frame(uint n) => new StackTrace(2 + (int)n, true).GetFrame(0);
		public static string ProcName() => ProcName(0);
		/// <summary>
		/// CLASS:METHOD in capitals, for example "FUNCTIONS:MAIN".
		/// </summary>
		public static string ProcName(uint n) { MethodBase m = Frame(n)?.GetMethod(); return m == null ? "" : (m.DeclaringType?.Name + ":" + m.Name).ToUpperInvariant(); }
		public static uint ProcLine() => ProcLine(0);
		/// <summary>
		/// The line is 0 when the stack trace has no file information.
		/// </summary>
		public static uint ProcLine(uint n) => (uint)(Frame(n)?.GetFileLineNumber() ?? 0);

		// The buffer comes zeroed: the VO hash tables read a 0 key as an empty bucket and a 0 link as a chain's end.
		public static unsafe void* MemAlloc(uint n) => MemSet(Marshal.AllocHGlobal((int)Math.Max(n, 1)).ToPointer(), 0, n);
		/// <summary>
		/// Allocates count * size bytes, zeroed by MemAlloc.
		/// </summary>
		public static unsafe void* MemCAlloc(uint count, uint size) => MemAlloc(count * size);
		/// <summary>
		/// A null pointer is ignored, and 0 is always returned.
		/// </summary>
		public static unsafe uint MemFree(void* p) { if (p != null) Marshal.FreeHGlobal(new IntPtr(p)); return 0; }
		public static unsafe void* MemSet(void* p, byte b, uint n) { for (uint i = 0; i < n; i++) ((byte*)p)[i] = b; return p; }
		public static unsafe void* MemCopy(void* dest, void* src, uint n) { Buffer.MemoryCopy(src, dest, n, n); return dest; }
		/// <summary>
		/// Both copies use Buffer.MemoryCopy, which copies overlapping blocks as if through a
		/// temporary buffer, so MemCopy and MemMove behave alike.
		/// </summary>
		public static unsafe void* MemMove(void* dest, void* src, uint n) { Buffer.MemoryCopy(src, dest, n, n); return dest; }
		/// <summary>
		/// TRUE for any non-null pointer, whatever n is.
		/// </summary>
		public static unsafe bool MemCheckPtr(void* p, uint n) => p != null;
		/// <summary>
		/// Removes the object's finalizer call.
		/// </summary>
		public static void UnregisterAxit(object o) => GC.SuppressFinalize(o);

		#endregion

		#region Files

		public static uint FError() => State.FError;
		public static uint FError(uint n) { uint old = State.FError; State.FError = n; return old; }
		/// <summary>
		/// The import declarations below set SetLastError, which lets the last Win32 error be read
		/// here after a failed call.
		/// </summary>
		internal static void __SetFError() => State.FError = (uint)Marshal.GetLastWin32Error();
		public static bool File(string cFile)
		{
			// Cleared first, so a failed check leaves no path from an earlier call.
			State.FPathName = "";
			if (string.IsNullOrEmpty(cFile)) return false;
			if (System.IO.File.Exists(cFile)) { State.FPathName = Path.GetFullPath(cFile); return true; }
			return false;
		}
		/// <summary>VO's DirMake: makes the one directory (its parent must exist); 0 when made, else the DOS error,
		/// which FError() gives too (183 when it exists already).</summary>
		public static int DirMake(string cPath)
		{
			uint n = 0;
			// The checks run in order and the first that applies sets the code: no path, then an
			// existing directory or file, then a missing parent, and last the create itself.
			if (string.IsNullOrEmpty(cPath)) n = 3;
			else if (System.IO.Directory.Exists(cPath) || System.IO.File.Exists(cPath)) n = 183;
			else if (!System.IO.Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(cPath)))) n = 3;
			else
			{
				try { System.IO.Directory.CreateDirectory(cPath); }
				catch (UnauthorizedAccessException) { n = 5; }
				catch (IOException) { n = 82; }
			}
			// The result is stored for FError() as well as returned.
			FError(n);
			return (int)n;
		}
		public static bool FErase(string cFile)
		{
			// File.Delete does not throw for a missing file, so that case counts as deleted,
			// returns TRUE and clears FError.
			try { System.IO.File.Delete(cFile); FError(0); return true; }
			catch (IOException) { FError(32); return false; }
			catch (UnauthorizedAccessException) { FError(5); return false; }
		}
		public static bool MemoWrit(string cFile, string c)
		{
			// Written with the system's ANSI code page; a null text writes an empty file. Only an
			// IOException becomes FALSE, and other exceptions reach the caller.
			try { System.IO.File.WriteAllText(cFile, c ?? "", Encoding.Default); return true; }
			catch (IOException) { return false; }
		}
		/// <summary>{ {name, size, date, time, attributes}, ... } of the files matching the mask.</summary>
		public static __Array Directory(string mask) => Directory(mask, __Usual._NIL);
		public static __Array Directory(string mask, __Usual attributes)
		{
			var result = new __Array();
			// The directory part of the mask; without one, the current directory is used.
			string dir = Path.GetDirectoryName(mask);
			if (string.IsNullOrEmpty(dir)) dir = ".";
			// A directory that does not exist gives an empty array.
			if (!System.IO.Directory.Exists(dir)) return result;
			string pattern = Path.GetFileName(mask);
			// Directories are listed only when the attribute string contains a D.
			bool dirs = !attributes.IsNil && attributes.IsString && ((string)attributes).ToUpperInvariant().Contains("D");
			IEnumerable<FileSystemInfo> entries = new DirectoryInfo(dir).GetFiles(string.IsNullOrEmpty(pattern) ? "*" : pattern);
			if (dirs) entries = entries.Concat(new DirectoryInfo(dir).GetDirectories(string.IsNullOrEmpty(pattern) ? "*" : pattern));
			foreach (FileSystemInfo f in entries)
				result.Add(new __Array(new __Usual[] { f.Name, f is FileInfo fi ? (__Usual)fi.Length : 0, new __VODate(f.LastWriteTime),
					f.LastWriteTime.ToString("HH:mm:ss"), FAttr2String((uint)f.Attributes) }));
			return result;
		}
		public static unsafe bool FClose(void* h) => CloseHandle(new IntPtr(h));
		public static unsafe void* FCreate2(string cFile, uint attributes) => FCreate(cFile, attributes);
		public static unsafe uint FWrite3(void* h, void* p, uint n)
		{
			// Returns the bytes written, even on failure, in which case the Win32 error is stored
			// for FError().
			bool ok = WriteFile(new IntPtr(h), new IntPtr(p), n, out uint written, IntPtr.Zero);
			if (!ok) __SetFError();
			return written;
		}
		/// <summary>The forms taking the handle as a number (a rich edit stream's cookie).</summary>
		public static unsafe uint FWrite3(uint h, void* p, uint n) => FWrite3((void*)h, p, n);
		/// <summary>
		/// The number is taken as the handle's pointer value.
		/// </summary>
		public static unsafe uint FRead3(uint h, void* p, uint n) => FRead3((void*)h, p, n);
		public static unsafe uint FRead3(void* h, void* p, uint n)
		{
			// Returns the bytes read, 0 at the end of the file; a failure stores the Win32 error
			// for FError().
			bool ok = ReadFile(new IntPtr(h), new IntPtr(p), n, out uint read, IntPtr.Zero);
			if (!ok) __SetFError();
			return read;
		}
		private static unsafe uint _FWrite(void* h, string c, uint n, bool oem)
		{
			// Encoded with the system's ANSI code page, with null as empty.
			byte[] b = Encoding.Default.GetBytes(c ?? "");
			// n is a character count clipped to the encoded bytes, so no more than the buffer
			// holds is written.
			n = Math.Min(n, (uint)b.Length);
			// The array stays pinned while the native write reads from it.
			fixed (byte* p = b) return FWrite3(h, p, n);
		}
		private static unsafe uint _FRead(void* h, ref string c, uint n, bool oem)
		{
			byte[] b = new byte[n];
			uint read;
			fixed (byte* p = b) read = FRead3(h, p, n);
			// Only the bytes actually read are decoded.
			c = Encoding.Default.GetString(b, 0, (int)read);
			return read;
		}
		/// <summary>
		/// CR LF is appended, and its two characters are added to the count.
		/// </summary>
		public static unsafe uint FWriteLine(void* h, string c) => _FWrite(h, c + "\r\n", (uint)(c ?? "").Length + 2, false);
		public static unsafe uint FWriteLine(void* h, string c, uint n)
		{
			// The text is cut to n characters before CR LF is added.
			string s = (c ?? "").Length > n ? c.Substring(0, (int)n) : c ?? "";
			return _FWrite(h, s + "\r\n", (uint)s.Length + 2, false);
		}
		/// <summary>Reads one line (without its CR/LF), at most n characters (0: any length), and
		/// leaves the file pointer after the line end.</summary>
		public static unsafe string FReadLine(void* h, uint n)
		{
			var sb = new StringBuilder();
			byte b;
			// Reads one byte at a time, so the file pointer stops right after the line end.
			while (FRead3(h, &b, 1) == 1)
			{
				if (b == '\n') break;
				if (b == '\r')
				{
					// After a CR, the next byte is read. If it is not LF, the pointer steps back
					// one byte so that the byte starts the next line; a CR LF pair is consumed
					// whole.
					if (FRead3(h, &b, 1) == 1 && b != '\n') FSeek(h, -1, 1);
					break;
				}
				// Each byte becomes the char with the same code, not decoded through
				// Encoding.Default as _FRead does.
				sb.Append((char)b);
				// With n of 0 there is no limit; otherwise reading stops after n characters and
				// the rest of the line stays in the file.
				if (n > 0 && sb.Length >= n) break;
			}
			return sb.ToString();
		}
		public static unsafe string FGets(void* h, uint n) => FReadLine(h, n);

		/// <summary>
		/// CharSet.Auto takes the wide form of CreateFile on Windows NT-based systems.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern unsafe IntPtr CreateFile(string name, uint access, uint share, void* security, uint creation, uint flags, IntPtr template);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint SetFilePointer(IntPtr h, int distance, IntPtr distanceHigh, uint method);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool FlushFileBuffers(IntPtr h);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr h);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool ReadFile(IntPtr h, IntPtr buffer, uint n, out uint read, IntPtr overlapped);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool WriteFile(IntPtr h, IntPtr buffer, uint n, out uint written, IntPtr overlapped);

		#endregion

		#region Work areas (no DBF driver here: none is ever open)

		/// <summary>
		/// The number of the selected work area, shared by all callers and starting at 1.
		/// </summary>
		private static uint _select = 1;
		public static uint VODBGetSelect() => _select;
		/// <summary>
		/// A negative number is stored as 0; the old selection is returned.
		/// </summary>
		public static uint VODBSetSelect(int n) { uint old = _select; _select = (uint)Math.Max(n, 0); return old; }
		/// <summary>
		/// With no table open, these give fixed empty answers: no alias is found, the record count
		/// is 0 and no info is available.
		/// </summary>
		public static uint Select(string alias) => 0;
		public static uint VODBLastRec() => 0;
		public static bool NewIndexLock() => false;
		public static __Usual DBInfo(uint n) => __Usual._NIL;
		/// <summary>
		/// NoTableError always throws, so the return after it is never reached.
		/// </summary>
		public static uint FieldPosSym(__Symbol s) { NoTableError("FIELDPOS"); return 0; }
		public static __Usual FieldGet(uint n) { NoTableError("FIELDGET"); return __Usual._NIL; }
		public static bool VODBOrdSetFocus(string bag, __Usual order, ref string previous) { NoTableError("VODBORDSETFOCUS"); return false; }

		#endregion
	}
}
