// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's FLOAT, a double
// that remembers its display width (Digits) and decimals.
using System;
using System.Globalization;

namespace Vulcan
{
	public struct __VOFloat : IComparable
	{
		public readonly double Value;
		public readonly int Digits;
		public readonly int Decimals;

		public __VOFloat(double value) : this(value, -1, -1) { }
		public __VOFloat(double value, int digits, int decimals) { Value = value; Digits = digits; Decimals = decimals; }

		public __VOFloat(double value, int decimals) : this(value, -1, decimals) { }
		/// <summary>The value cut to a whole number (towards zero).</summary>
		public long CastToInt64() => (long)Value;

		public static implicit operator double(__VOFloat f) => f.Value;
		public static implicit operator __VOFloat(double d) => new __VOFloat(d);
		public static explicit operator int(__VOFloat f) => (int)Math.Round(f.Value, MidpointRounding.AwayFromZero);
		public static explicit operator long(__VOFloat f) => (long)Math.Round(f.Value, MidpointRounding.AwayFromZero);
		public static explicit operator uint(__VOFloat f) => (uint)Math.Round(f.Value, MidpointRounding.AwayFromZero);
		public static explicit operator decimal(__VOFloat f) => (decimal)f.Value;
		public static explicit operator float(__VOFloat f) => (float)f.Value;

		public int CompareTo(object obj) => Value.CompareTo(obj is __VOFloat f ? f.Value : Convert.ToDouble(obj));
		public override bool Equals(object obj) => obj is __VOFloat f && f.Value == Value;
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString(Decimals >= 0 ? "F" + Decimals : "R", CultureInfo.InvariantCulture);
	}
}
