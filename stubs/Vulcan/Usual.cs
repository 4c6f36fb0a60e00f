// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: a small working
// replacement written from the project's callers. __Usual is the language's variant: NIL is the
// empty value, numbers, strings, logics, dates, symbols, arrays, code blocks and objects are held
// as they are, and it converts implicitly to and from the types the code converts.
using System;
using System.Globalization;

namespace Vulcan
{
	/// <summary>VO's type numbers, as UsualType() returns them.</summary>
	public enum UsualType : uint
	{
		NIL = 0, LONG = 1, DATE = 2, FLOAT = 3, ARRAY = 5, OBJECT = 6, STRING = 7, LOGIC = 8,
		CODEBLOCK = 9, SYMBOL = 10, PSZ = 17, PTR = 18, INT64 = 22
	}

	public struct __Usual : IComparable
	{
		internal readonly object _value;

		public __Usual(object o) { _value = Normalize(o); }

		/// <summary>Holds .NET numbers as VO's LONG (int, or long when larger) or FLOAT, DateTime as DATE, and a
		/// database NULL (DBNull) as NIL, as the program's code reads the fields of its queries.</summary>
		private static object Normalize(object o)
		{
			switch (o)
			{
				case __Usual u: return u._value;
				case DBNull _: return null;
				case double d: return new __VOFloat(d);
				case float f: return new __VOFloat(f);
				case decimal m: return new __VOFloat((double)m);
				case uint ui: return ui <= int.MaxValue ? (object)(int)ui : (long)ui;
				case short sh: return (int)sh;
				case ushort us: return (int)us;
				case byte b: return (int)b;
				case sbyte sb: return (int)sb;
				case long l: return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
				case ulong ul: return (long)ul;
				case DateTime t: return new __VODate(t);
				case __Psz p: return p.ToString();
				default: return o;
			}
		}

		public static readonly __Usual _NIL = default(__Usual);
		public static readonly __Usual NIL = default(__Usual);
		public static readonly __Usual _UNDEF = default(__Usual);

		public object Value => _value;
		public bool IsNil => _value == null;
		public int Length => _value is string s ? s.Length : _value is __Array a ? (int)a.Length : 0;
		public bool IsNumeric => _value is int || _value is long || _value is __VOFloat;
		public bool IsString => _value is string;
		public bool IsObject => UsualType == UsualType.OBJECT;
		public bool IsLogic => _value is bool;
		public bool IsDate => _value is __VODate;
		public bool IsCodeBlock => _value is Codeblock;
		public bool IsArray => _value is __Array;
		public bool IsSymbol => _value is __Symbol;
		public bool IsFloat => _value is __VOFloat;
		public bool IsLong => _value is int || _value is long;
		public bool IsPtr => _value is IntPtr;

		public UsualType UsualType
		{
			get
			{
				switch (_value)
				{
					case null: return UsualType.NIL;
					case int _: return UsualType.LONG;
					case long _: return UsualType.INT64;
					case __VOFloat _: return UsualType.FLOAT;
					case string _: return UsualType.STRING;
					case bool _: return UsualType.LOGIC;
					case __VODate _: return UsualType.DATE;
					case __Array _: return UsualType.ARRAY;
					case __Symbol _: return UsualType.SYMBOL;
					case Codeblock _: return UsualType.CODEBLOCK;
					case IntPtr _: return UsualType.PTR;
					default: return UsualType.OBJECT;
				}
			}
		}

		/// <summary>Called by name in the compiled code (VO's implicit conversion of an object to USUAL).</summary>
		public static __Usual op_Implicit(object o) => new __Usual(o);

		public static object ToObject(__Usual u) => u._value;
		public object ToObject() => _value;
		public object GetObject() => _value;
		public static bool ToLogic(__Usual u) => (bool)u;
		public static bool ToLogical(__Usual u) => (bool)u;
		public static int ToInt(__Usual u) => (int)u;
		public static int ToInt32(__Usual u) => (int)u;
		/// <summary>The empty value (NIL).</summary>
		public static readonly __Usual Empty = default(__Usual);

		/// <summary>VO's EMPTY(): NIL, 0, "" or blanks, .F., a null date, an empty array, a null object.</summary>
		public bool IsEmpty
		{
			get
			{
				switch (_value)
				{
					case null: return true;
					case string s: return s.Trim(' ', '\t', '\r', '\n').Length == 0;
					case bool b: return !b;
					case int i: return i == 0;
					case long l: return l == 0;
					case __VOFloat f: return f.Value == 0.0;
					case __VODate d: return d.IsEmpty;
					case __Array a: return a.Length == 0;
					case __Symbol sy: return sy.IsEmpty;
					case IntPtr p: return p == IntPtr.Zero;
					default: return false;
				}
			}
		}

		// ---- into __Usual
		public static implicit operator __Usual(int v) => new __Usual(v);
		public static implicit operator __Usual(uint v) => v <= int.MaxValue ? new __Usual((int)v) : new __Usual((long)v);
		public static implicit operator __Usual(short v) => new __Usual((int)v);
		public static implicit operator __Usual(ushort v) => new __Usual((int)v);
		public static implicit operator __Usual(byte v) => new __Usual((int)v);
		public static implicit operator __Usual(sbyte v) => new __Usual((int)v);
		public static implicit operator __Usual(long v) => v >= int.MinValue && v <= int.MaxValue ? new __Usual((int)v) : new __Usual(v);
		public static implicit operator __Usual(ulong v) => (__Usual)(long)v;
		public static implicit operator __Usual(double v) => new __Usual(new __VOFloat(v));
		public static implicit operator __Usual(float v) => new __Usual(new __VOFloat(v));
		public static implicit operator __Usual(decimal v) => new __Usual(new __VOFloat((double)v));
		public static implicit operator __Usual(bool v) => new __Usual(v);
		public static implicit operator __Usual(string v) => new __Usual(v);
		public static implicit operator __Usual(__Array v) => new __Usual(v);
		public static implicit operator __Usual(__Symbol v) => new __Usual(v);
		public static implicit operator __Usual(__VOFloat v) => new __Usual(v);
		public static implicit operator __Usual(__VODate v) => new __Usual(v);
		public static implicit operator __Usual(DateTime v) => new __Usual(new __VODate(v));
		public static implicit operator __Usual(__Psz v) => new __Usual(v.ToString());
		public static implicit operator __Usual(Codeblock v) => new __Usual(v);
		public static implicit operator __Usual(IntPtr v) => new __Usual(v);
		public static unsafe implicit operator __Usual(void* v) => new __Usual(new IntPtr(v));

		// ---- out of __Usual
		public static implicit operator string(__Usual u)
		{
			switch (u._value)
			{
				case null: return null;
				case string s: return s;
				case __Symbol sy: return sy.ToString();
				case __Psz p: return p.ToString();
				default: throw TypeError(u, "STRING");
			}
		}
		public static implicit operator bool(__Usual u)
		{
			switch (u._value)
			{
				case null: return false;
				case bool b: return b;
				case int i: return i != 0;
				case long l: return l != 0;
				default: throw TypeError(u, "LOGIC");
			}
		}
		public static implicit operator double(__Usual u)
		{
			switch (u._value)
			{
				case null: return 0;
				case int i: return i;
				case long l: return l;
				case __VOFloat f: return f.Value;
				case __VODate d: return d.JulianDay;
				case bool b: return b ? 1 : 0;
				case IntPtr p: return p.ToInt64();
				default: throw TypeError(u, "FLOAT");
			}
		}
		public static implicit operator long(__Usual u)
		{
			switch (u._value)
			{
				case null: return 0;
				case int i: return i;
				case long l: return l;
				case __VOFloat f: return (long)Math.Round(f.Value, MidpointRounding.AwayFromZero);
				default: return (long)(double)u;
			}
		}
		public static implicit operator int(__Usual u) => u._value is int i ? i : unchecked((int)(long)u);
		public static implicit operator uint(__Usual u) => unchecked((uint)(long)u);
		public static implicit operator short(__Usual u) => unchecked((short)(long)u);
		public static implicit operator ushort(__Usual u) => unchecked((ushort)(long)u);
		public static implicit operator byte(__Usual u) => unchecked((byte)(long)u);
		public static implicit operator sbyte(__Usual u) => unchecked((sbyte)(long)u);
		public static implicit operator ulong(__Usual u) => unchecked((ulong)(long)u);
		public static implicit operator float(__Usual u) => (float)(double)u;
		public static implicit operator decimal(__Usual u) => (decimal)(double)u;
		public static implicit operator __VOFloat(__Usual u) => u._value is __VOFloat f ? f : new __VOFloat((double)u);
		public static implicit operator __VODate(__Usual u)
		{
			switch (u._value)
			{
				case null: return default(__VODate);
				case __VODate d: return d;
				case DateTime t: return new __VODate(t);
				default: throw TypeError(u, "DATE");
			}
		}
		public static implicit operator DateTime(__Usual u) => ((__VODate)u).ToDateTime();
		public static implicit operator __Array(__Usual u)
		{
			if (u._value == null) return null;
			if (u._value is __Array a) return a;
			throw TypeError(u, "ARRAY");
		}
		public static implicit operator __Symbol(__Usual u)
		{
			switch (u._value)
			{
				case null: return default(__Symbol);
				case __Symbol s: return s;
				case string s: return new __Symbol(s);
				default: throw TypeError(u, "SYMBOL");
			}
		}
		public static implicit operator Codeblock(__Usual u)
		{
			if (u._value == null) return null;
			if (u._value is Codeblock c) return c;
			throw TypeError(u, "CODEBLOCK");
		}
		public static implicit operator IntPtr(__Usual u)
		{
			switch (u._value)
			{
				case null: return IntPtr.Zero;
				case IntPtr p: return p;
				case int i: return new IntPtr(i);
				case long l: return new IntPtr(l);
				default: throw TypeError(u, "PTR");
			}
		}
		public static unsafe implicit operator void*(__Usual u) => ((IntPtr)u).ToPointer();
		public static implicit operator __Psz(__Usual u) => new __Psz((string)u);

		internal static Exception TypeError(__Usual u, string target) =>
			new Error(new InvalidCastException("Conversion error from " + u.TypeName + " to " + target)) { GenCode = 33u, Description = "Data type error" };

		public string TypeName
		{
			get
			{
				switch (_value)
				{
					case null: return "NIL";
					case int _: case long _: return "LONGINT";
					case __VOFloat _: return "FLOAT";
					case string _: return "STRING";
					case bool _: return "LOGIC";
					case __VODate _: return "DATE";
					case __Array _: return "ARRAY";
					case __Symbol _: return "SYMBOL";
					case Codeblock _: return "CODEBLOCK";
					case IntPtr _: return "PTR";
					default: return "OBJECT";
				}
			}
		}

		// ---- comparison
		/// <summary>The = operator of VO: strings compare by the length of the right operand unless SetExact(true).</summary>
		public static bool __InexactEquals(__Usual a, __Usual b)
		{
			if (a._value is string sa && b._value is string sb)
				return Runtime.State.Exact ? sa == sb : sa.StartsWith(sb, StringComparison.Ordinal);
			return a.Equals(b);
		}
		public static bool __InexactNotEquals(__Usual a, __Usual b) => !__InexactEquals(a, b);

		public override bool Equals(object obj)
		{
			object o = obj is __Usual u ? u._value : obj;
			if (_value == null || o == null) return _value == null && o == null;
			if (IsNumber(_value) && IsNumber(o)) return ToDouble(_value) == ToDouble(o);
			return _value.Equals(o);
		}
		public override int GetHashCode() => _value == null ? 0 : IsNumber(_value) ? ToDouble(_value).GetHashCode() : _value.GetHashCode();
		public static bool operator ==(__Usual a, __Usual b) => a.Equals(b);
		public static bool operator !=(__Usual a, __Usual b) => !a.Equals(b);
		/// <summary>Compares with any object (null is NIL), e.g. u == typeof(X).</summary>
		public static bool operator ==(__Usual a, object b) => a.Equals(b);
		public static bool operator !=(__Usual a, object b) => !a.Equals(b);
		public static bool operator ==(object a, __Usual b) => b.Equals(a);
		public static bool operator !=(object a, __Usual b) => !b.Equals(a);

		internal static bool IsNumber(object o) => o is int || o is long || o is __VOFloat;
		internal static double ToDouble(object o) => o is int i ? i : o is long l ? l : ((__VOFloat)o).Value;

		public int CompareTo(object obj)
		{
			object o = obj is __Usual u ? u._value : obj;
			if (_value == null || o == null) return (_value == null ? 0 : 1) - (o == null ? 0 : 1);
			if (IsNumber(_value) && IsNumber(o)) return ToDouble(_value).CompareTo(ToDouble(o));
			if (_value is string s1 && o is string s2) return string.CompareOrdinal(s1, s2);
			if (_value is __VODate d1 && o is __VODate d2) return d1.JulianDay.CompareTo(d2.JulianDay);
			if (_value is bool b1 && o is bool b2) return b1.CompareTo(b2);
			if (_value is IComparable c) return c.CompareTo(o);
			throw TypeError(this, "comparable value");
		}
		public static bool operator <(__Usual a, __Usual b) => a.CompareTo(b) < 0;
		public static bool operator >(__Usual a, __Usual b) => a.CompareTo(b) > 0;
		public static bool operator <=(__Usual a, __Usual b) => a.CompareTo(b) <= 0;
		public static bool operator >=(__Usual a, __Usual b) => a.CompareTo(b) >= 0;

		// ---- arithmetic: integers stay integers, floats keep float, strings and dates add
		private static __Usual Arith(__Usual a, __Usual b, char op)
		{
			object x = a._value, y = b._value;
			if (op == '+' && x is string s1) return s1 + (y == null ? "" : (string)b);
			if (op == '-' && x is string s3 && y is string s4) return s3.TrimEnd() + s4 + new string(' ', s3.Length - s3.TrimEnd().Length);
			if (x is __VODate d)
			{
				if (y is __VODate dd && op == '-') return (int)(d.JulianDay - dd.JulianDay);
				int n = (int)b;
				return op == '+' ? d.AddDays(n) : d.AddDays(-n);
			}
			if (y is __VODate dy && op == '+') return dy.AddDays((int)a);
			if (x == null && y == null) return _NIL;
			if ((x is int || x is long || x == null) && (y is int || y is long || y == null) && op != '/')
			{
				long l1 = (long)a, l2 = (long)b;
				switch (op)
				{
					case '+': return l1 + l2;
					case '-': return l1 - l2;
					case '*': return l1 * l2;
					case '%': return l1 % l2;
				}
			}
			double f1 = (double)a, f2 = (double)b;
			if (op == '/' && (x is int || x is long) && (y is int || y is long) && f2 != 0 && ((long)f1) % ((long)f2) == 0)
				return (long)f1 / (long)f2;
			// A FLOAT result keeps decimals as VO gives them: the larger of the two for + and -,
			// their sum for *, the SetDecimal() setting for / (-1).
			int d1 = x is __VOFloat v1 ? v1.Decimals : 0, d2 = y is __VOFloat v2 ? v2.Decimals : 0;
			int dec = d1 < 0 || d2 < 0 ? -1 : Math.Max(d1, d2);
			switch (op)
			{
				case '+': return new __VOFloat(f1 + f2, dec);
				case '-': return new __VOFloat(f1 - f2, dec);
				case '*': return new __VOFloat(f1 * f2, d1 < 0 || d2 < 0 ? -1 : d1 + d2);
				case '/': return new __VOFloat(f1 / f2);
				default: return new __VOFloat(f1 % f2, dec);
			}
		}
		public static __Usual operator +(__Usual a, __Usual b) => Arith(a, b, '+');
		public static __Usual operator -(__Usual a, __Usual b) => Arith(a, b, '-');
		public static __Usual operator *(__Usual a, __Usual b) => Arith(a, b, '*');
		public static __Usual operator /(__Usual a, __Usual b) => Arith(a, b, '/');
		public static __Usual operator %(__Usual a, __Usual b) => Arith(a, b, '%');
		public static __Usual operator -(__Usual a) => Arith(0, a, '-');
		public static __Usual operator ++(__Usual a) => Arith(a, 1, '+');
		public static __Usual operator --(__Usual a) => Arith(a, 1, '-');
		public static bool operator !(__Usual a) => !(bool)a;

		public override string ToString()
		{
			switch (_value)
			{
				case null: return "NIL";
				case bool b: return b ? ".T." : ".F.";
				// A FLOAT with no decimals set (Decimals -1) prints in round-trip form here. Every
				// quotient from / that is not a whole number has no decimals set, so 1/3 prints as
				// 0.3333333333333333. VO instead pads such a FLOAT to the SetDecimal() setting.
				case __VOFloat f: return f.ToString();
				default: return Convert.ToString(_value, CultureInfo.InvariantCulture);
			}
		}
	}
}
