// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: VO's DATE, a day
// number (Julian day); 0 is the null date, which is Empty.
using System;

namespace Vulcan
{
	public struct __VODate : IComparable
	{
		private const long JulianOffset = 1721426; // Julian day of 0001-01-01
		public readonly long JulianDay;

		public __VODate(long julianDay) { JulianDay = julianDay; }
		public __VODate(int julianDay) { JulianDay = julianDay; }
		public __VODate(DateTime d) { JulianDay = d == DateTime.MinValue ? 0 : (long)(d.Date - DateTime.MinValue).TotalDays + JulianOffset; }
		public __VODate(int year, int month, int day) : this(new DateTime(year, month, day)) { }

		public bool IsEmpty => JulianDay == 0;
		public DateTime ToDateTime() => IsEmpty ? DateTime.MinValue : DateTime.MinValue.AddDays(JulianDay - JulianOffset);
		public int Year => IsEmpty ? 0 : ToDateTime().Year;
		public int Month => IsEmpty ? 0 : ToDateTime().Month;
		public int Day => IsEmpty ? 0 : ToDateTime().Day;
		public __VODate AddDays(int n) => IsEmpty ? this : new __VODate(JulianDay + n);

		public static implicit operator DateTime(__VODate d) => d.ToDateTime();
		public static implicit operator __VODate(DateTime d) => new __VODate(d);
		public static bool operator ==(__VODate a, __VODate b) => a.JulianDay == b.JulianDay;
		public static bool operator !=(__VODate a, __VODate b) => a.JulianDay != b.JulianDay;
		public static bool operator <(__VODate a, __VODate b) => a.JulianDay < b.JulianDay;
		public static bool operator >(__VODate a, __VODate b) => a.JulianDay > b.JulianDay;
		public static bool operator <=(__VODate a, __VODate b) => a.JulianDay <= b.JulianDay;
		public static bool operator >=(__VODate a, __VODate b) => a.JulianDay >= b.JulianDay;
		public static __VODate operator +(__VODate a, int n) => a.AddDays(n);
		public static __VODate operator -(__VODate a, int n) => a.AddDays(-n);
		public static int operator -(__VODate a, __VODate b) => (int)(a.JulianDay - b.JulianDay);

		public int CompareTo(object obj) => JulianDay.CompareTo(((__VODate)obj).JulianDay);
		public override bool Equals(object obj) => obj is __VODate d && d.JulianDay == JulianDay;
		public override int GetHashCode() => JulianDay.GetHashCode();
		public override string ToString() => Runtime.State.FormatDate(this);
	}
}
