// Stand-in for the Vulcan runtime (VulcanRT.dll), which can't be had here: the runtime's settings
// (SetExact, SetDigit, SetDecimal, SetDateFormat, SetCentury, SetEpoch, separators...).
using System;
using System.Runtime.InteropServices;

namespace Vulcan.Runtime
{
	public static class State
	{
		[ThreadStatic] private static ErrorInfo _errInfo;

		public static bool Exact;
		public static int Digits = 10;
		public static int Decimals = 2;
		public static bool DigitsFixed;
		public static bool Science;
		public static uint DecimalSep = '.';
		public static uint ThousandSep = ',';
		public static string DateFormat = "MM/DD/YYYY";
		public static bool Century = true;
		public static int Epoch = 1900;
		public static bool International = true;
		public static bool NetErr;
		public static uint FError;
		public static string FPathName = "";
		public static string DefaultDir = "";
		public static IMacroCompiler MacroCompiler;
		public static ErrorInfo ErrInfo => _errInfo ?? (_errInfo = new ErrorInfo());

		private static IntPtr _scratch = IntPtr.Zero;
		private static int _scratchSize;
		/// <summary>Setting a size makes ScratchData at least that large.</summary>
		public static int ScratchDataSize
		{
			get => _scratchSize;
			set
			{
				if (value <= _scratchSize) return;
				_scratch = _scratch == IntPtr.Zero ? Marshal.AllocHGlobal(value) : Marshal.ReAllocHGlobal(_scratch, (IntPtr)value);
				_scratchSize = value;
			}
		}
		public static unsafe void* ScratchData => _scratch.ToPointer();

		/// <summary>A date in the DateFormat setting (DD, MM, YY/YYYY), blanks for the null date.</summary>
		public static string FormatDate(__VODate d)
		{
			string fmt = DateFormat.ToUpperInvariant();
			if (!Century) fmt = fmt.Replace("YYYY", "YY");
			if (d.IsEmpty)
			{
				char[] c = fmt.ToCharArray();
				for (int i = 0; i < c.Length; i++) if (c[i] == 'D' || c[i] == 'M' || c[i] == 'Y') c[i] = ' ';
				return new string(c);
			}
			return fmt.Replace("YYYY", d.Year.ToString("0000")).Replace("YY", (d.Year % 100).ToString("00"))
				.Replace("MM", d.Month.ToString("00")).Replace("DD", d.Day.ToString("00"));
		}
	}
}
