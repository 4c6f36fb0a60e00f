/*
 * Static helpers that connect the runtime's dynamic __Usual and __Array values with .NET types,
 * convert database and Excel cell values to typed results with zero or empty fallbacks, format
 * dates and numbers with the thread culture, and drive native windows, dialogs, list views and
 * tree views through Win32 messages and styles. Loops over __Array elements count from 1 and
 * subtract one when calling __GetElement or __SetElement. Entry points marked
 * ClipperCallingConvention take params __Usual[] and unpack arguments by position; missing ones
 * stay at their default. The dialog default-button helpers share the private ControlIDBlock
 * codeblock to find a child control by ID through AScan, and DialogWindow_ChangeDefaultPB calls
 * DialogWindow_RemoveDefaultPB first so the old default loses its style before the new one gains
 * it.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;

namespace Library
{
	public static partial class Functions
	{
		/// <summary>
		/// Process-wide counter starting at 2048; it is public, static and mutable, so any caller
		/// can read or advance it and all callers share the same value.
		/// </summary>
		public static int MenuIDCounter = 2048;

		/// <summary>
		/// Windows API constants for message-box types, SetWindowPos flags, window styles,
		/// window-long indexes, dialog default-button messages and the tree-view background
		/// message, combined bitwise by the helpers below.
		/// </summary>
		private static class Win32
		{
			public const uint MB_OKCANCEL = 0x0001;
			public const uint MB_YESNOCANCEL = 0x0003;
			public const uint MB_YESNO = 0x0004;
			public const uint MB_ICONQUESTION = 0x0020;
			public const uint MB_ICONEXCLAMATION = 0x0030;
			public const uint SWP_NOSIZE = 0x0001;
			public const uint SWP_NOMOVE = 0x0002;
			public const uint SWP_NOZORDER = 0x0004;
			public const uint SWP_FRAMECHANGED = 0x0020;
			public const int WS_DISABLED = 0x08000000;
			public const uint WS_SYSMENU = 0x00080000;
			public const int GWL_STYLE = -16;
			public const uint DM_GETDEFID = 0x0400;
			public const uint DM_SETDEFID = 0x0401;
			/// <summary>
			/// High word that DM_GETDEFID returns when the dialog has a default button;
			/// DialogWindow_RemoveDefaultPB tests for it before reading the ID from the low word.
			/// </summary>
			public const ushort DC_HASDEFID = 0x534B;
			public const uint BS_DEFPUSHBUTTON = 0x0001;
			public const uint TVM_SETBKCOLOR = 0x111D;
		}

		/// <summary>
		/// Looks up the localized text and then doubles each ampersand, so a literal &amp; is
		/// displayed rather than being taken as a mnemonic prefix.
		/// </summary>
		public static string GetLangEscapeAmpersand(string cString)
		{
			return EscapeAmpersand(Languages.Language.GetLang(cString));
		}

		/// <summary>
		/// Delegates to ToVoArray, so a null input gives null and an empty input gives an empty
		/// array.
		/// </summary>
		public static __Array StringArray2VoArray(string[] aOrg)
		{
			return ToVoArray(aOrg);
		}

		/// <summary>
		/// Sets the WPF override cursor for the whole application; it stays in effect until
		/// ShowNormalCursor sets it back to null.
		/// </summary>
		public static void ShowWaitCursor()
		{
			Mouse.OverrideCursor = Cursors.Wait;
		}
		/// <summary>
		/// Takes an array and an optional name, which defaults to "a", and passes one "name[n] =
		/// value (type)" line per scalar element to DebugOutput. For {1,"x"} it emits "a[1] = 1"
		/// and "a[2] = x", each followed by the ValType code in brackets. A nested array recurses
		/// with "   " as its name.
		/// </summary>
		[ClipperCallingConvention(new string[] { "aTest", "cName" })]
		public static __Usual DebugArray(params __Usual[] a)
		{
			__Usual aTest = default(__Usual);
			__Usual cName = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aTest = a[0];
				if (a.Length > 1)
				{
					cName = a[1];
				}
			}
			if (cName == __Usual._NIL)
			{
				cName = "a";
			}
			string cOutPut = "";
			uint nLen = VulcanRTFuncs.Functions.ALen((__Array)aTest);
			for (uint n = 1; n <= nLen; n += 1)
			{
				cOutPut = (string)(cName + "[" + VulcanRTFuncs.Functions.NTrim(n) + "]");
				cOutPut += " = ";
				__Usual toTest = ((__Array)aTest).__GetElement((int)n - 1);
				if (VulcanRTFuncs.Functions.UsualType(toTest) == 5) // Array
				{
					DebugOutput(cOutPut);
					// The returned text of the nested call is appended to this element's label;
					// that text is empty when the nested array ends with a scalar.
					cOutPut = (string)(cOutPut + VulcanRTFuncs.Functions.AsString(toTest) + " " + DebugArray(toTest, "   "));
				}
				else
				{
					cOutPut += VulcanRTFuncs.Functions.AsString(toTest);
					cOutPut += " (";
					cOutPut += VulcanRTFuncs.Functions.ValType(toTest);
					cOutPut += ")";
					DebugOutput(cOutPut);
					cOutPut = "";
				}
			}
			// Holds only what the last element left behind: empty after a scalar, a label plus
			// recursion result after an array.
			return cOutPut;
		}

		/// <summary>
		/// A null array and an empty array both give null rather than a zero-length string[]; each
		/// element is cast to string.
		/// </summary>
		public static string[] VoArray2StringArray(__Array aOrg)
		{
			string[] aRet = null;
			if ((object)aOrg == null)
				return null;

			int i = 0;
			int nLen = (int)VulcanRTFuncs.Functions.ALen(aOrg);

			if (nLen == 0)
				return aRet;

			aRet = new string[nLen];

			for (i = 1; i <= nLen; i++)
			{
				aRet[i - 1] = (string)aOrg.__GetElement(i - 1);
			}

			return aRet;
		}

		/// <summary>
		/// Grows aOrg in place with ASize to the combined length and copies aToAppend into the new
		/// tail. Example: aOrg of 3 plus 2 elements becomes size 5, with the appended values at
		/// 0-based slots 3 and 4.
		/// </summary>
		public static void AAppend(__Array aOrg, __Array aToAppend)
		{
			unsafe
			{
				uint i;
				uint iAppendCounter = VulcanRTFuncs.Functions.ALen(aToAppend);
				uint iOrgSize = VulcanRTFuncs.Functions.ALen(aOrg);
				VulcanRTFuncs.Functions.ASize(aOrg, iOrgSize + iAppendCounter);
				for (i = 1; i <= iAppendCounter; i += 1)
				{
					aOrg.__SetElement(aToAppend.__GetElement((int)i - 1), (int)(iOrgSize + i) - 1);
				}
			}
		}

		/// <summary>
		/// Any value that Empty accepts becomes ""; anything else becomes its AsString form trimmed
		/// at both ends.
		/// </summary>
		public static string FromUsualToDBString(__Usual uVal)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.Empty(uVal))
					return "";
				return VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uVal));
			}
		}
		/// <summary>
		/// Builds one string for the whole array, each element starting on a new "\r\n" line as
		/// name[n]. Nested arrays recurse with only one argument, so their entries use the default
		/// name "a". Example: {1,{2}} gives "\r\na[1] = 1 (N)\r\na[2]\r\na[1] = 2 (N)".
		/// </summary>
		[ClipperCallingConvention(new string[] { "aTest", "cName" })]
		public static __Usual ShowArray2(params __Usual[] a)
		{
			__Usual aTest = default(__Usual);
			__Usual cName = default(__Usual);
			if (a != null && a.Length > 0)
			{
				aTest = a[0];
				if (a.Length > 1)
				{
					cName = a[1];
				}
			}
			if (cName == __Usual._NIL)
			{
				cName = "a";
			}
			string cOutPut = "";
			uint nLen = VulcanRTFuncs.Functions.ALen((__Array)aTest);
			for (uint n = 1; n <= nLen; n += 1)
			{
				cOutPut = (string)(cOutPut + ("\r\n" + cName + "[" + VulcanRTFuncs.Functions.NTrim(n) + "]"));

				__Usual toTest = ((__Array)aTest).__GetElement((int)n - 1);
				if (VulcanRTFuncs.Functions.UsualType(toTest) == 5) // Array
				{
					cOutPut = (string)(cOutPut + ShowArray2(toTest));
				}
				else
				{
					cOutPut += " = ";
					cOutPut += VulcanRTFuncs.Functions.AsString(toTest);
					cOutPut += " (";
					cOutPut += VulcanRTFuncs.Functions.ValType(toTest);
					cOutPut += ")";
				}
			}
			return cOutPut;
		}

		/// <summary>
		/// Extension over any IEnumerable; null gives null. An element whose runtime type is
		/// exactly object[] becomes a nested array through recursion. Any other element, null
		/// included, is wrapped as a __Usual and added, so a string[] element is stored as a single
		/// value.
		/// </summary>
		public static __Array ToVoArray(this System.Collections.IEnumerable aOrg)
		{
			unsafe
			{
				if (aOrg == null)
					return null;
				__Array aRetNew = new __Array(new __Usual[] { });
				foreach (object oElement in aOrg)
				{
					if (oElement != null && VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(oElement), "GetType") == typeof(object[]))
					{
						VulcanRTFuncs.Functions.AAdd(aRetNew, ToVoArray((object[])oElement));
					}
					else
					{
						VulcanRTFuncs.Functions.AAdd(aRetNew, __Usual.op_Implicit(oElement));
					}
				}
				return aRetNew;
			}
		}

		/// <summary>
		/// Unlike VoArray2StringArray, an empty array gives a zero-length object[] rather than
		/// null; only a null array gives null. Each element is unwrapped with __Usual.ToObject.
		/// </summary>
		public static object[] ToDotNetArray(this __Array aOrg)
		{
			unsafe
			{
				if ((object)aOrg == null)
					return null;

				int i = 0;
				int nLen = (int)VulcanRTFuncs.Functions.ALen(aOrg);

				object[] aRet = new object[nLen];

				if (nLen == 0)
					return aRet;

				for (i = 1; i <= nLen; i++)
				{
					aRet[i - 1] = __Usual.ToObject(aOrg.__GetElement(i - 1));
				}

				return aRet;
			}
		}

		public static int YesNoCancelBox(string cCaption, string cText, Vulcan.VO.Window oWin)
		{
			unsafe
			{
				Vulcan.VO.WarningBox oBox = new Vulcan.VO.WarningBox(oWin, cCaption, cText);
				// Question icon combined with Yes, No and Cancel buttons.
				oBox.TYPE = Win32.MB_ICONQUESTION | Win32.MB_YESNOCANCEL;
				if (oBox != null)
				{
					// A Yes result (6) maps to 1 and No (7) maps to 2; every other result, Cancel (2)
					// included, maps to 3.
					switch ((int)oBox.Show())
					{
						case 6:
							return 1;

						case 7:
							return 2;

						default:
							return 3;
					}
				}
				return 2;
			}
		}

		/// <summary>
		/// Reads the system colour for the given element index, splits it into red, green and blue
		/// bytes, and builds a runtime Brush from that Color.
		/// </summary>
		public static Vulcan.VO.Brush GetSysBrush(uint dwElement)
		{
			uint dwColor = VulcanVOWin32APILibrary.Functions.GetSysColor((int)dwElement);
			return (new Vulcan.VO.Brush(new __Usual[] {
                    (new Vulcan.VO.Color(
                            VulcanVOWin32APILibrary.Functions.GetRValue(dwColor),
                            VulcanVOWin32APILibrary.Functions.GetGValue(dwColor),
                            VulcanVOWin32APILibrary.Functions.GetBValue(dwColor)))
                    }));
		}

		/// <summary>
		/// Returns the native handle of the client's current main WPF window as a pointer wrapped
		/// in a __Usual, for calls that need an owner HWND.
		/// </summary>
		public static unsafe __Usual GetWpfMainWindowHandler()
		{
			return (__Usual)(IntPtr)new System.Windows.Interop.WindowInteropHelper(
                    Frontend.Infrastructure.GaltenixClient.Current.MainWindow).Handle.ToPointer();
		}

		public static void ShowNormalCursor()
		{
			Mouse.OverrideCursor = null;
		}

		/// <summary>
		/// Logic values pass through unchanged. Any other value is true only when its AsString text
		/// equals "1", so "1" gives true and "0" or "Y" gives false.
		/// </summary>
		public static bool FromDBToLogic(this __Usual val)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.IsLogic(val))
				{
					return (bool)val;
				}
				string cVal = "";
				cVal = VulcanRTFuncs.Functions.AsString(val);
				if (VulcanRTFuncs.Functions.__StringEquals(cVal, "1"))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// NIL gives "". For strings, the lookbehind turns each bare LF into CRLF and leaves
		/// existing CRLF pairs alone, so "a\nb\r\nc" becomes "a\r\nb\r\nc". Non-strings go through
		/// AsString without this step.
		/// </summary>
		public static string FromDBToString(this __Usual val)
		{
			unsafe
			{
				if (val == __Usual._NIL)
					return "";
				string cStr = "";
				if (VulcanRTFuncs.Functions.IsString(val))
				{
					cStr = (string)val;
					cStr = System.Text.RegularExpressions.Regex.Replace(cStr, @"(?<!\r)\n", "\r\n");
				}
				else
					cStr = VulcanRTFuncs.Functions.AsString(val);
				return cStr;
			}
		}

		public static string TempFile(string cExtension)
		{
			return Infrastructure.FileSystemHelper.GetTempFileName(cExtension);
		}

		/// <summary>
		/// Serializes an array into brace-delimited text, with ", " between elements and none after
		/// the last. Nested arrays recurse, numerics are written with AsString, and every other
		/// value is trimmed, has double quotes replaced by single quotes, and is quoted with a
		/// space before the closing quote. Example: {1,"ab"} gives {1, "ab "}, and an empty array
		/// gives "{}".
		/// </summary>
		public static string FromArrayToDB(__Array a)
		{

			string cRet = "";
			cRet = "{";
			unsafe
			{

				uint nNow, nCount;
				nCount = VulcanRTFuncs.Functions.ALen(a);
				if (nCount == 0)
					return "{}";
				for (nNow = 1; nNow <= nCount; nNow += 1)
				{
					if (VulcanRTFuncs.Functions.UsualType(a.__GetElement((int)nNow - 1)) == 5)
					{
						cRet += FromArrayToDB((__Array)a.__GetElement((int)nNow - 1));
					}
					else if (VulcanRTFuncs.Functions.IsNumeric(a.__GetElement((int)nNow - 1)))
					{
						cRet = cRet + VulcanRTFuncs.Functions.AsString(a.__GetElement((int)nNow - 1));
					}
					else
					{
						cRet = cRet + "\"" + VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(a.__GetElement((int)nNow - 1))), "\"", "'") + " " + "\"";
					}
					if (nNow < nCount)
					{
						cRet += ", ";
					}
				}
				cRet += "}";
			}

			return cRet;
		}

		public static double FromDBToDouble(this __Usual val)
		{
			// NIL and DBNull both read as 0; a numeric value is returned as a double, and any other
			// value is cast to a string before Val parses it.
			if (val == __Usual._NIL || VulcanRTFuncs.Functions.__InternalSend(val, "GetType") == typeof(System.DBNull))
				return 0;
			if (VulcanRTFuncs.Functions.IsNumeric(val))
				return (double)val;
			return (double)VulcanRTFuncs.Functions.Val((string)val);
		}

		public static bool YesNoBox(string cCaption, string cText, Vulcan.VO.Window oWin)
		{
			var result = MessageBox.Show(cText, cCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
			return result == MessageBoxResult.Yes;
		}

		/// <summary>
		/// Uses string ==, which compares ordinally and is case-sensitive; two nulls count as
		/// equal, while a null and a non-null string do not.
		/// </summary>
		public static bool StrEquals(string a, string b)
		{
			if (a != b && b != a)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// When __StringEquals reports the caption equal to "", the localized LANG_ERROR text is
		/// used instead; the box shows an OK button and an error icon.
		/// </summary>
		public static void ErrorMsgBox(string cCaption, string cText, Vulcan.VO.Window oWin = null)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.__StringEquals(cCaption, ""))
				{
					cCaption = Languages.Language.GetLang("LANG_ERROR");
				}
			}
			MessageBox.Show(cText, cCaption, MessageBoxButton.OK, MessageBoxImage.Error);
		}
		/// <summary>
		/// Compares with the __Usual relational operators and returns 1 when cSearch is greater, -1
		/// when it is smaller and 0 otherwise. The sign follows the second argument: cElement "a"
		/// with cSearch "b" gives 1.
		/// </summary>
		[ClipperCallingConvention(new string[] { "cElement", "cSearch" })]
		public static short strComp(params __Usual[] a)
		{
			__Usual cElement = default(__Usual);
			__Usual cSearch = default(__Usual);
			if (a != null && a.Length > 0)
			{
				cElement = a[0];
				if (a.Length > 1)
				{
					cSearch = a[1];
				}
			}
			{
				short nReturn = 0;
				if (cSearch > cElement)
				{
					nReturn = 1;
				}
				else if (cSearch < cElement)
				{
					nReturn = -1;
				}
				return nReturn;
			}

		}

		/// <summary>
		/// Two values that Empty accepts count as equal, even if one is NIL and the other "".
		/// Exactly one empty value gives false. Otherwise both are cast to string and compared with
		/// StrEquals.
		/// </summary>
		public static bool StrEqualsNulls(__Usual a, __Usual b)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.Empty(a) && VulcanRTFuncs.Functions.Empty(b))
					return true;
				if ((!VulcanRTFuncs.Functions.Empty(a) && VulcanRTFuncs.Functions.Empty(b)) || (VulcanRTFuncs.Functions.Empty(a) && !VulcanRTFuncs.Functions.Empty(b)))
					return false;

				return StrEquals((string)a, (string)b);
			}
		}

		/// <summary>
		/// Replaces placeholder %n with the AsString text of element n, for n from 1 up to the
		/// array length. Example: "%1 of %2" with {"x",5} gives "x of 5". An array that Empty
		/// accepts leaves cStr unchanged.
		/// </summary>
		public static string StringMergeArray(string cStr, __Array aReplaceValues)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.Empty((__Usual)aReplaceValues))
					return cStr;

				uint nHow = VulcanRTFuncs.Functions.ALen(aReplaceValues);

				for (uint n = 1; n <= nHow; n += 1)
				{
					cStr = VulcanRTFuncs.Functions.StrTran(cStr, "%" + VulcanRTFuncs.Functions.AsString(n), VulcanRTFuncs.Functions.AsString(aReplaceValues.__GetElement((int)n - 1)));
				}
			}
			return cStr;
		}

		/// <summary>
		/// NIL gives 0; any other value is cast straight to uint.
		/// </summary>
		public static uint FromDBToDword(this __Usual val)
		{
			if (val == __Usual._NIL)
				return 0;
			return (uint)val;
		}

		/// <summary>
		/// Each non-empty element ends up single-quoted, because the delimiter closes one quote and
		/// opens the next: {"a","","b"} gives {'a', 'b'}, while an array with no non-empty element
		/// gives {''}.
		/// </summary>
		public static string Array2String(__Array a)
		{
			return "{'" + Array2String3(a, "', '") + "'}";
		}

		public static bool IsDir(string cDir)
		{
			return System.IO.Directory.Exists(cDir);
		}

		/// <summary>
		/// Passing oCon2 as the insert-after window puts oCon1 directly behind oCon2 in Z-order,
		/// which sets the tab order of dialog controls. NOSIZE and NOMOVE keep both controls'
		/// geometry.
		/// </summary>
		public static unsafe void SwapTabStopOrder(Vulcan.VO.Control oCon1, Vulcan.VO.Control oCon2)
		{
			unsafe
			{
				VulcanVOWin32APILibrary.Functions.SetWindowPos(
						 oCon1.Handle(),
						 oCon2.Handle(),
						 0, 0, 0, 0,
						 Win32.SWP_NOSIZE | Win32.SWP_NOMOVE);
			}
		}

		/// <summary>
		/// DateTime.MinValue stands for "no date" and gives "". Other values use a fixed
		/// year-month-day pattern with a 24-hour time, which ISOStringToDateTime can read back.
		/// </summary>
		public static string DateTimeToISOString(DateTime d)
		{
			if (d == DateTime.MinValue)
				return "";

			return d.ToString("yyyy-MM-dd HH:mm:ss");
		}

		/// <summary>
		/// NIL and any type other than date or string give an empty date (__VODate(0)). Dates pass
		/// through, and strings are parsed by SToD.
		/// </summary>
		[ClipperCallingConvention(new string[] { "d" })]
		public static __VODate FromDBToDate(params __Usual[] a)
		{
			__Usual d = default(__Usual);
			if (a != null && a.Length > 0)
			{
				d = a[0];
			}

			if (d == __Usual._NIL)
			{
				return new __VODate(0L);
			}
			if (VulcanRTFuncs.Functions.IsDate(d))
			{
				return (__VODate)d;
			}
			if (VulcanRTFuncs.Functions.IsString(d))
			{
				return VulcanRTFuncs.Functions.SToD((string)d);
			}
			return new __VODate(0L);
		}

		/// <summary>
		/// Reads the NMLISTVIEW notification at lParam and compares the LVIS_SELECTED bit (0x0002)
		/// of the old and new states. The result is true when an item became selected or became
		/// unselected, and false for other state changes.
		/// </summary>
		public static unsafe bool ListViewItemEvent_SelectionChanged(Vulcan.VO.Event oEvent)
		{
			unsafe
			{
				Vulcan.VO._winNM_LISTVIEW* p = (Vulcan.VO._winNM_LISTVIEW*)oEvent.lParam;
				return ((p->uOldState & 0x0002) != (p->uNewState & 0x0002));
			}
		}

		/// <summary>
		/// Only values whose runtime type is exactly __VOFloat are read; NIL, integers and every
		/// other type give 0. The double comes from the late-bound Value property.
		/// </summary>
		public static double FromFloatToSystemDouble(__Usual val)
		{
			unsafe
			{
				if (val == __Usual._NIL || VulcanRTFuncs.Functions.__InternalSend(val, "GetType") != typeof(__VOFloat))
				{
					return 0;
				}
				return (double)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(val), "Value");
			}
		}

		/// <summary>
		/// MinValue gives ""; other values are wrapped in a __Usual and formatted by AsString.
		/// </summary>
		public static string FromDBToTimestamp(this DateTime d)
		{
			if (d == DateTime.MinValue)
				return "";

			return VulcanRTFuncs.Functions.AsString((__Usual)d);
		}

		/// <summary>
		/// Same type test as FromFloatToSystemDouble. The double is then cast to decimal, which
		/// throws OverflowException for NaN, infinity or values outside decimal's range.
		/// </summary>
		public static decimal FromFloatToSystemDecimal(__Usual val)
		{
			unsafe
			{
				if (val == __Usual._NIL || VulcanRTFuncs.Functions.__InternalSend(val, "GetType") != typeof(__VOFloat))
				{
					return 0;
				}
				double cVal = (double)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(val), "Value");
				return (decimal)cVal;
			}
		}

		/// <summary>
		/// Lengths must match. Then each element of the first array is looked up with == anywhere
		/// in the second, so order does not matter: {1,2} against {2,1} gives true. The outer loop
		/// stops at the first element it cannot find.
		/// </summary>
		public static bool MatchTwoArrays(__Array aFirstArray, __Array aSecondArray)
		{
			unsafe
			{
				int nLen1 = (int)VulcanRTFuncs.Functions.ALen(aFirstArray);
				int nLen2 = (int)VulcanRTFuncs.Functions.ALen(aSecondArray);

				if (nLen1 != nLen2)
					return false;

				bool lFound = false;
				bool lMatch = true;
				int nOuter, nInner;

				for (nOuter = 1; nOuter <= nLen1 && lMatch; nOuter += 1)
				{
					lFound = false;
					for (nInner = 1; !lFound && nInner <= nLen2; nInner += 1)
					{
						if (aFirstArray.__GetElement(nOuter - 1) == aSecondArray.__GetElement(nInner - 1))
							lFound = true;
					}
					if (!lFound)
						lMatch = false;
				}

				return lMatch;
			}

		}

		/// <summary>
		/// Builds the path under the user's roaming application-data folder and creates the
		/// directory when it is missing, so callers can write to the returned path directly.
		/// </summary>
		public static string GetAppDataPath()
		{
			string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			appDataPath = System.IO.Path.Combine(appDataPath, "galtenix");

			if (!System.IO.Directory.Exists(appDataPath))
			{
				System.IO.Directory.CreateDirectory(appDataPath);
			}

			return appDataPath;
		}

		/// <summary>
		/// Empty input gives MinValue, the same "no date" value that DateTimeToISOString and the
		/// format helpers map to "". DateTime.Parse follows the current culture and throws
		/// FormatException on text it cannot read.
		/// </summary>
		public static DateTime ISOStringToDateTime(string s)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.Empty((__Usual)s))
					return DateTime.MinValue;
				DateTime d = DateTime.Parse(s);

				return d;
			}
		}

		/// <summary>
		/// Unlike AAppend and ArrayAdd, this returns a new array and leaves both inputs unchanged.
		/// Example: a1 of 2 and a2 of 3 give an array of 5, with a2's values at 0-based slots 2 to
		/// 4.
		/// </summary>
		public static __Array ArrayMerge(this __Array a1, __Array a2)
		{
			unsafe
			{
				__Array aRet;

				uint n1Len = VulcanRTFuncs.Functions.ALen(a1);
				uint n2Len = VulcanRTFuncs.Functions.ALen(a2);

				// Create the accumulator of space for the two arrays
				aRet = VulcanRTFuncs.Functions.ArrayCreate(n1Len + n2Len);

				uint n;

				// Copy the array1 values into the array (note that if
				//   array1 is empty it would not be attempted to be copied
				for (n = 1; n <= n1Len; n += 1)
				{
					aRet.__SetElement(a1.__GetElement((int)n - 1), (int)n - 1);
				}

				// Copy the array2 values onto the end of array1
				for (n = 1; n <= n2Len; n += 1)
				{
					aRet.__SetElement(a2.__GetElement((int)n - 1), (int)(n + n1Len) - 1);
				}

				return aRet;
			}
		}

		/// <summary>
		/// Empty values give "". The value is cast to __VODate and then to DateTime, and a MinValue
		/// result also gives "". The short date pattern comes from the current culture.
		/// </summary>
		public static string FormatDateString(__Usual uVal)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.Empty(uVal))
					return "";

				var d = (DateTime)(__VODate)uVal;

				if (d == DateTime.MinValue)
					return "";
				return d.ToShortDateString();
			}
		}
		public static string FormatDateString(DateTime d)
		{
			unsafe
			{
				if (d == DateTime.MinValue)
					return "";

				return d.ToShortDateString();
			}
		}

		/// <summary>
		/// Uses the short time form; call the overload with true to include seconds through the
		/// long time pattern.
		/// </summary>
		public static string FormatDateTimeString(this DateTime d)
		{
			return FormatDateTimeString(d, false);
		}

		public static string FormatDateTimeString(this DateTime d, bool lUseLongTime)
		{
			unsafe
			{
				if (d == DateTime.MinValue)
					return "";

				if (lUseLongTime)
					return d.ToShortDateString() + " " + d.ToLongTimeString();
				return d.ToShortDateString() + " " + d.ToShortTimeString();
			}
		}

		/// <summary>
		/// Converts with FromDBToInt and formats with "D" under the UI culture, so there are no
		/// group separators: 1234 gives "1234" and -5 gives "-5".
		/// </summary>
		public static string FormatIntegerString(__Usual uVal)
		{
			unsafe
			{
				var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				int val = FromDBToInt(uVal);
				string cRet = val.ToString("D", culture);
				if (VulcanRTFuncs.Functions.Empty((__Usual)cRet))
				{
					cRet = " ";
				}
				return cRet;
			}
		}

		/// <summary>
		/// Converts with FromDBToFloat and formats with "N" under the UI culture, which adds group
		/// separators and the culture's default decimal digits; under en-US, 1234.5 gives
		/// "1,234.50". A string that Empty accepts becomes a single space.
		/// </summary>
		public static string FormatNumberString(__Usual uVal)
		{
			unsafe
			{
				System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				double val = (double)FromDBToFloat(uVal);
				string cRet = val.ToString("N", culture);
				if (VulcanRTFuncs.Functions.Empty((__Usual)cRet))
				{
					cRet = " ";
				}
				return cRet;
			}
		}
		/// <summary>
		/// Sends a fixed label and the first argument to DebugOutput and always returns NIL.
		/// </summary>
		[ClipperCallingConvention(new string[] { "output" })]
		public static __Usual QQOut(params __Usual[] a)
		{
			__Usual output = default(__Usual);
			if (a != null && a.Length > 0)
			{
				output = a[0];
			}
			DebugOutput(new __Usual[]{
                "Output from ??",
                output
            });
			return __Usual._NIL;
		}

		/// <summary>
		/// "N0" rounds to whole units and keeps group separators; under en-US, 1234.6 gives
		/// "1,235".
		/// </summary>
		public static string FormatPriceString(__Usual uVal)
		{
			unsafe
			{
				var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				double val = (double)FromDBToFloat(uVal);
				string cRet = val.ToString("N0", culture);
				if (VulcanRTFuncs.Functions.Empty((__Usual)cRet))
				{
					cRet = " ";
				}
				return cRet;
			}
		}

		/// <summary>
		/// Uses CurrentCulture, while the number formatters above use CurrentUICulture, so the two
		/// can differ when those cultures differ.
		/// </summary>
		public static string DateTimePickerPattern()
		{
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			return culture.DateTimeFormat.ShortDatePattern;
		}

		/// <summary>
		/// Appends a2's elements to a1 one at a time with AAdd; a1 grows in place and a2 is not
		/// changed.
		/// </summary>
		public static void ArrayAdd(__Array a1, __Array a2)
		{
			unsafe
			{
				int i;
				int nLenArray2 = (int)VulcanRTFuncs.Functions.ALen(a2);

				for (i = 1; i <= nLenArray2; i += 1)
				{
					VulcanRTFuncs.Functions.AAdd(a1, a2.__GetElement(i - 1));
				}
			}
		}

		/// <summary>
		/// Splits on cSep and returns the trimmed pieces. A string that trims to a single character
		/// different from cSep is returned alone. An empty string gives an empty array.
		/// </summary>
		public static __Array SplitString(string cString, string cSep)
		{
			unsafe
			{
				__Array aRet = new __Array(new __Usual[] { });

				uint n = 1, nAt;
				uint nLen = (uint)cString.Length;

				if (VulcanRTFuncs.Functions.Trim(cString).Length == 1 && cString != cSep)
				{
					return new __Array(new __Usual[] { VulcanRTFuncs.Functions.Trim(cString) });
				}

				// Scanning is 1-based. Each piece is trimmed, and after the last separator the
				// remainder is taken whole.
				while (n <= nLen)
				{
					// Example with "a, b ,c" and ",": the pieces are "a", then " b " trimmed to
					// "b", then the remainder "c". A trailing separator ends the loop without
					// adding an empty piece.
					nAt = VulcanRTFuncs.Functions.At3(cSep, cString, n);
					if (nAt != 0)
					{
						VulcanRTFuncs.Functions.AAdd(aRet, VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.SubStr(cString, n, nAt - n)));
						n = nAt + (uint)cSep.Length;
					}
					else
					{
						VulcanRTFuncs.Functions.AAdd(aRet, VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.SubStr(cString, n)));
						n = nLen + 1;
					}
				}

				return aRet;
			}
		}

		/// <summary>
		/// Walks the call stack from activation level 2 outward, adding one "name (Line: n)" line
		/// per level until ProcLine reports 0; if level 2 has no line, the result is "".
		/// </summary>
		public static string _GetCallStack()
		{
			unsafe
			{
				string cRet = "";
				uint nLevel = 2;
				uint nLine = VulcanRTFuncs.Functions.ProcLine(nLevel);
				if (nLine != 0)
				{
					cRet = "\r\n";
					while (true)
					{
						if (nLine == 0)
						{
							break;
						}
						cRet = cRet + VulcanRTFuncs.Functions.ProcName(nLevel) + " (Line: " + VulcanRTFuncs.Functions.NTrim(nLine) + ")" + "\r\n";
						nLevel += 1;
						nLine = VulcanRTFuncs.Functions.ProcLine(nLevel);
					}
				}
				return cRet;
			}
		}
		/// <summary>
		/// Debug sink for DebugArray, QOut, QQOut, DebugCallStack and FromExcelToInt. Its body is
		/// empty, so calls through it do nothing beyond evaluating their arguments.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public static void DebugOutput(params __Usual[] a)
		{
		}

		public static string EscapeAmpersand(string cString)
		{
			return VulcanRTFuncs.Functions.StrTran(cString, "&", "&&");
		}

		/// <summary>
		/// Same walk as _GetCallStack, but each frame goes to DebugOutput and the walk stops after
		/// level 10, so at most nine frames (levels 2 to 10) are reported.
		/// </summary>
		public static void DebugCallStack()
		{
			unsafe
			{
				uint nLevel = 2;
				uint nLine = VulcanRTFuncs.Functions.ProcLine(nLevel);

				if (nLine != 0)
				{
					while (true)
					{
						if (nLine == 0)
						{
							break;
						}
						DebugOutput(VulcanRTFuncs.Functions.ProcName(nLevel) + " (Line: " + VulcanRTFuncs.Functions.NTrim(nLine) + ")");
						nLevel += 1;
						nLine = VulcanRTFuncs.Functions.ProcLine(nLevel);
						if (nLevel > 10)
							break;
					}
				}
			}
		}

		/// <summary>
		/// NIL gives 0. A string is first parsed with Val, so "12.5" becomes 12.5. A decimal is
		/// converted through double, and any other value is cast to __VOFloat directly.
		/// </summary>
		public static __VOFloat FromDBToFloat(this __Usual val)
		{
			unsafe
			{
				if (val == __Usual._NIL)
					return new __VOFloat(0d, 0, 0);
				if (VulcanRTFuncs.Functions.IsString(val))
				{
					val = VulcanRTFuncs.Functions.Val((string)val);
				}
				if (VulcanRTFuncs.Functions.__InternalSend(val, "GetType") == typeof(decimal))
				{
					return (__VOFloat)decimal.ToDouble((decimal)__Usual.ToObject(val));
				}
				return (__VOFloat)val;
			}
		}

		/// <summary>
		/// Replaces only the %1 placeholder; use StringMergeArray for more than one value.
		/// </summary>
		public static string StringMerge(string cStr, __Usual uP1)
		{
			unsafe
			{
				return VulcanRTFuncs.Functions.StrTran(cStr, "%1", VulcanRTFuncs.Functions.AsString(uP1));
			}
		}

		/// <summary>
		/// Only a value whose runtime type is decimal is returned. NIL and every other type,
		/// numeric ones included, give 0.
		/// </summary>
		public static decimal FromDBToDecimal(this __Usual val)
		{
			int nRetVal = 0;
			if (val == __Usual._NIL)
				return nRetVal;
			if (VulcanRTFuncs.Functions.__InternalSend(val, "GetType") == typeof(decimal))
			{
				return (decimal)__Usual.ToObject(val);
			}
			return nRetVal;
		}
		/// <summary>
		/// Same as QQOut except for the label sent to DebugOutput.
		/// </summary>
		[ClipperCallingConvention(new string[] { "output" })]
		public static __Usual QOut(params __Usual[] a)
		{
			__Usual output = default(__Usual);
			if (a != null && a.Length > 0)
			{
				output = a[0];
			}
			DebugOutput(new __Usual[]{
                "Output from ?",
                output
            });
			return __Usual._NIL;
		}

		/// <summary>
		/// Sends TVM_SETBKCOLOR with the colour in lParam; the message's return value is passed
		/// back as uint.
		/// </summary>
		public static unsafe uint TreeView_SetBkColor(void* hwnd, int clr)
		{
			return (uint)VulcanVOWin32APILibrary.Functions.SendMessage(hwnd, Win32.TVM_SETBKCOLOR, 0, clr);
		}

		/// <summary>
		/// Joins the non-empty elements with ", " and adds no quotes or braces.
		/// </summary>
		public static string Array2String2(__Array a)
		{
			return Array2String3(a, ", ");
		}

		/// <summary>
		/// NIL gives "". A float is trimmed, and when it is longer than three characters a trailing
		/// ",00" or ".00" is removed: "12.00" gives "12" and "0.00" gives "0", while "12.50" stays.
		/// Other types are trimmed AsString text.
		/// </summary>
		public static string FromExcelToString(__Usual uVal)
		{
			string cVal = "";
			if (uVal == __Usual._NIL)
			{
				cVal = "";
			}
			else if (VulcanRTFuncs.Functions.IsFloat(uVal))
			{
				cVal = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uVal));
				if (cVal.Length > 3)
				{
					if (VulcanRTFuncs.Functions.Right(cVal, 3) == ",00" || VulcanRTFuncs.Functions.Right(cVal, 3) == ".00")
					{
						cVal = VulcanRTFuncs.Functions.Left(cVal, VulcanRTFuncs.Functions.Len(cVal) - 3);
					}
				}
			}
			else
			{
				cVal = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uVal));
			}
			return cVal;
		}

		/// <summary>
		/// Elements whose AsString text Empty accepts are skipped, and the delimiter goes only
		/// between kept values: {"a","","b"} with "; " gives "a; b".
		/// </summary>
		public static string Array2String3(__Array a, string cDelimeter)
		{
			string cVal = "";
			cVal = "";
			uint n;
			uint nLen = VulcanRTFuncs.Functions.ALen(a);
			for (n = 1; n <= nLen; n++)
			{
				string cArrayVal = VulcanRTFuncs.Functions.AsString(a.__GetElement((int)n - 1));
				if (!VulcanRTFuncs.Functions.Empty((__Usual)cArrayVal))
				{
					if (!VulcanRTFuncs.Functions.Empty((__Usual)cVal))
					{
						cVal += cDelimeter;
					}
					cVal += cArrayVal;
				}
			}
			return cVal;
		}

		/// <summary>
		/// NIL gives 0, and numerics are rounded to whole units, so 2.6 gives 3. Strings have every
		/// space removed before Val, so "1 234" gives 1234. Any other type sends an error line to
		/// DebugOutput and gives 0.
		/// </summary>
		public static int FromExcelToInt(__Usual uVal)
		{
			int n;
			if (uVal == __Usual._NIL)
			{
				n = 0;
			}
			else if (VulcanRTFuncs.Functions.IsNumeric(uVal))
			{
				n = (int)VulcanRTFuncs.Functions.Round(uVal, 0);
			}
			else if (VulcanRTFuncs.Functions.IsLong(uVal))
			{
				n = (int)uVal;
			}
			else if (VulcanRTFuncs.Functions.IsString(uVal))
			{
				n = (int)VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.StrTran(uVal, " ", "")));
			}
			else
			{
				DebugOutput(new __Usual[]{
               "ERROR - unable to get numeric value from: ",
                uVal,
                " returning 0"
            });
				n = 0;
			}
			return n;
		}


		/// <summary>
		/// nDiff may be negative to shrink the array; ASize sets the new length.
		/// </summary>
		public static void AResize(__Array a, int nDiff)
		{
			unsafe
			{
				int nSize = (int)VulcanRTFuncs.Functions.ALen(a);
				VulcanRTFuncs.Functions.ASize(a, (uint)(nSize + nDiff));
			}
		}

		/// <summary>
		/// Inserts o at the front. The array first grows by one; AIns then shifts everything right,
		/// dropping the empty last slot. Example: {a,b} becomes {a,b,NIL}, then {NIL,a,b}, then
		/// {o,a,b}.
		/// </summary>
		public static void APUsh(__Array a, __Usual o)
		{
			AResize(a, 1);
			VulcanRTFuncs.Functions.AIns(a, 1u);
			a.__SetElement(o, 0);
		}

		/// <summary>
		/// iPos is 1-based. ADel shifts the later elements left and leaves NIL at the end, which
		/// the resize then drops: {a,b,c} at 2 becomes {a,c,NIL} and then {a,c}.
		/// </summary>
		public static void ARemove(__Array a, int iPos)
		{
			VulcanRTFuncs.Functions.ADel(a, (uint)iPos);
			AResize(a, -1);
		}

		/// <summary>
		/// Converts through the AsString text and Val, so "42" and 42 both give 42. Any exception
		/// in the conversion gives 0.
		/// </summary>
		public static int FromDBToInt(this __Usual val)
		{
			try
			{
				return (int)VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.AsString(val));
			}
			catch (Exception)
			{

			}
			return 0;
		}

		/// <summary>
		/// CRLF is reduced to LF first, so each line break is turned into one &lt;br/&gt;.
		/// SecurityElement.Escape encodes &amp;, &lt;, &gt;, quotes and apostrophes before the tags
		/// are added, and the &lt;br/&gt; replacement runs last so its markup is not escaped.
		/// Example: "a&lt;b\r\nc" gives
		/// &lt;html&gt;&lt;body&gt;&lt;p&gt;a&amp;lt;b&lt;br/&gt;c&lt;/p&gt;&lt;/body&gt;&lt;/html&gt;.
		/// </summary>
		public static string Text2Html(string cText)
		{
			cText = cText.Replace("\r\n", "\n");
			var sb = new System.Text.StringBuilder();
			sb.Append("<html><body><p>");
			sb.Append(System.Security.SecurityElement.Escape(cText));
			sb.Append("</p></body></html>");

			cText = sb.ToString();
			cText = cText.Replace("\n", "<br/>");
			return cText;
		}

		/// <summary>
		/// The separator is added only when both parts are non-empty: "a" and "b" give "a, b",
		/// while "" and "b" give "b".
		/// </summary>
		public static string AppendTextWithComma(this string cText, string cAppend)
		{
			unsafe
			{
				if (!VulcanRTFuncs.Functions.Empty((__Usual)cText) && !VulcanRTFuncs.Functions.Empty((__Usual)cAppend))
				{
					cText += ", ";
				}
				return cText + cAppend;
			}
		}

		/// <summary>
		/// Compares element by element in order after a length check, using the runtime's inexact
		/// inequality, so the result follows its non-exact comparison rules rather than exact
		/// equality.
		/// </summary>
		public static bool ArrayCompare(__Array a1, __Array a2)
		{
			unsafe
			{
				if (VulcanRTFuncs.Functions.ALen(a1) != VulcanRTFuncs.Functions.ALen(a2))
				{
					return false;
				}
				else
				{
					var nLen = (int)VulcanRTFuncs.Functions.ALen(a1);
					for (int i = 1; i <= nLen; i++)
					{
						if (__Usual.__InexactNotEquals(a1.__GetElement(i - 1), a2.__GetElement(i - 1)))
						{
							return false;
						}
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Returns true when the arrays match. Two nulls count as equal. One null, different
		/// lengths or the first pair that StrEquals rejects gives false. lRetVal records "differs"
		/// and is negated on return.
		/// </summary>
		public static bool CompareStringArrays(string[] oArray1, string[] oArray2)
		{
			unsafe
			{
				bool lRetVal = false;

				if (oArray1 == null && oArray2 == null)
				{
					lRetVal = false;
				}
				else if (oArray1 == null || oArray2 == null)
				{
					lRetVal = true;
				}
				else if (oArray1 != null && oArray2 == null)
				{
					lRetVal = true;
				}
				else if (oArray1.Length != oArray2.Length)
				{
					lRetVal = true;
				}
				else
				{
					for (int i = 1; i <= oArray1.Length; i++)
					{
						if (!StrEquals(oArray1[i - 1], oArray2[i - 1]))
						{
							lRetVal = true;
							break;
						}
					}
				}

				return !lRetVal;
			}
		}

		/// <summary>
		/// Matches with ordinal, case-sensitive string ==.
		/// </summary>
		public static bool StringArrayContains(string[] oArray, string cValue)
		{
			for (int i = 1; i <= oArray.Length; i++)
			{
				if (oArray[i - 1] == cValue)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects every item reachable from the root item, in the order that TreeViewItem_AsArray
		/// produces.
		/// </summary>
		public static __Array TreeView_AsArray(Vulcan.VO.TreeView oTreeView)
		{
			unsafe
			{
				Vulcan.VO.TreeViewItem oTVI = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetRootItem());
				__Array aItems = new __Array(new __Usual[] { });
				TreeViewItem_AsArray(oTVI, aItems);
				return aItems;
			}
		}


		/// <summary>
		/// Visits the first child's subtree, then the next sibling's chain, and adds the item
		/// itself last, so each item follows its descendants and its later siblings. Example: root
		/// R with children A and B gives {B, A, R}. Recursion depth grows with the number of
		/// siblings.
		/// </summary>
		public static void TreeViewItem_AsArray(Vulcan.VO.TreeViewItem oTVI, __Array aItems)
		{
			unsafe
			{
				Vulcan.VO.TreeViewItem oTmpTVI;
				if (oTVI.FirstChild != __Usual._NIL)
				{
					oTmpTVI = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTVI.FirstChild);
					TreeViewItem_AsArray(oTmpTVI, aItems);
				}

				if (oTVI.NextSibling != __Usual._NIL)
				{
					oTmpTVI = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTVI.NextSibling);
					TreeViewItem_AsArray(oTmpTVI, aItems);
				}

				VulcanRTFuncs.Functions.AAdd(aItems, oTVI);
			}
		}

		public static void TreeView_MoveItem(Vulcan.VO.TreeView oTV, __Symbol sMoveTo, Vulcan.VO.TreeViewItem oMoveItem)
		{
			unsafe
			{
				Vulcan.VO.TreeViewItem oChg;
				__Array aItems = new __Array(new __Usual[] { });
				__Array aReAdd = new __Array(new __Usual[] { });

				// Got to put the Entire array backwards
				TreeViewItem_AsArray(oMoveItem, aItems);
				uint nSize = VulcanRTFuncs.Functions.ALen(aItems);

				// We have the entire tree delete it and save the parentage of each
				for (uint n = 1; n <= nSize - 1; n += 1)
				{
					oChg = (Vulcan.VO.TreeViewItem)__Usual.ToObject(aItems.__GetElement((int)n - 1));
					VulcanRTFuncs.Functions.AAdd(aReAdd, new __Array(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oChg.Parent), "NameSym"), (__Usual)oChg }));
					oTV.DeleteItem(oChg.NameSym);
				}
				oTV.DeleteItem((__Usual)oMoveItem);

				// now re-add the item we want to move
				oTV.AddItem(new __Usual[] { sMoveTo, (__Usual)oMoveItem });

				// Walking backwards re-adds each parent before its children, since parents were
				// collected after their descendants. Each pair passes the stored parent symbol and
				// the item to AddItem.
				for (uint n = VulcanRTFuncs.Functions.ALen(aReAdd); n >= 1; n -= 1)
				{
					oTV.AddItem(
                        new __Usual[]{
                            aReAdd.__GetElement(new int[] { (int)n - 1, 0 }),
                            aReAdd.__GetElement(new int[] { (int)n - 1, 1 })
                        }
                    );
				}
			}
		}

		/// <summary>
		/// A symbol argument first selects that item. The check mark is then set on whatever item
		/// is selected, so a non-symbol argument checks the current selection.
		/// </summary>
		public static unsafe void TreeView_SetItemChecked(Vulcan.VO.TreeView oTV, __Symbol symItem)
		{
			unsafe
			{
				void* hWnd;
				if (VulcanRTFuncs.Functions.IsSymbol((__Usual)symItem))
				{
					oTV.SelectItem(symItem);
				}
				hWnd = oTV.Handle();
				void* hSelected = VulcanVOWin32APILibrary.Functions.TreeView_GetSelection(hWnd);
				VulcanVOWin32APILibrary.Functions.TreeView_SetCheckState(hWnd, hSelected, true);
			}
		}

		/// <summary>
		/// Depth-first, case-insensitive search for cString within item text, visiting the item,
		/// then its children, then its siblings. While oAfterTVI is set, matches are skipped. The
		/// walk clears oAfterTVI through the ref parameter when it reaches the item with the same
		/// NameSym, so the first match after that item is returned and not the item itself. Gives
		/// null when nothing matches.
		/// </summary>
		public static Vulcan.VO.TreeViewItem TreeViewItem_FindNext(Vulcan.VO.TreeViewItem oTVI,
                                                             string cString,
                                                            ref Vulcan.VO.TreeViewItem oAfterTVI)
		{
			unsafe
			{
				if ((VulcanRTFuncs.Functions.InStr(VulcanRTFuncs.Functions.Lower(cString), VulcanRTFuncs.Functions.Lower((string)oTVI.TextValue))
                        && VulcanRTFuncs.Functions.Empty((__Usual)oAfterTVI)))
				{
					return oTVI;
				}
				else
				{
					// INSERT INTO THE NEXT CHECK FOR IF A TVI ITEM IS DEFINED
					// IF SO CHECK IF IT'S THE ONE IS SAME AS THIS (IELSE SET AFTERTVI TO NIL
					if (!VulcanRTFuncs.Functions.Empty((__Usual)oAfterTVI))
					{
						if (oTVI.NameSym == oAfterTVI.NameSym)
						{
							oAfterTVI = null;
						}
					}
					if (oTVI.FirstChild != __Usual._NIL)
					{
						Vulcan.VO.TreeViewItem oNewTVI = TreeViewItem_FindNext((Vulcan.VO.TreeViewItem)__Usual.ToObject(oTVI.FirstChild), cString, ref oAfterTVI);
						if (oNewTVI != null)
						{
							return oNewTVI;
						}
					}
					if (oTVI.NextSibling != __Usual._NIL)
					{
						return TreeViewItem_FindNext((Vulcan.VO.TreeViewItem)__Usual.ToObject(oTVI.NextSibling), cString, ref oAfterTVI);
					}
					return null;
				}
			}
		}

		/// <summary>
		/// Reports whether the control's style includes WS_DISABLED.
		/// </summary>
		public static bool Control_IsDisabled(Vulcan.VO.Control oCon)
		{
			return (bool)oCon.HasStyle(Win32.WS_DISABLED);
		}

		public static bool Control_IsEnabled(Vulcan.VO.Control oCon)
		{
			return (!Control_IsDisabled(oCon));
		}

		/// <summary>
		/// List-view sort callback. lHandle identifies the FastSortListView, and lParam1 and
		/// lParam2 are 1-based indexes into the sort column's value list. An unknown handle gives
		/// 0, which means equal.
		/// </summary>
		internal static unsafe int ListViewSortCompare(int lParam1, int lParam2, int lHandle)
		{
			__Usual wParam1;
			__Usual wParam2;
			__Array aList;
			FastSortListView fListView = (FastSortListView)(object)VulcanVOGUIClasses.Functions.__WCGetControlByHandle((void*)lHandle);
			if (fListView != null)
			{
				aList = fListView.oSortColumn.__ValueList;
				wParam1 = aList.__GetElement(lParam1 - 1);
				wParam2 = aList.__GetElement(lParam2 - 1);
				// Left-padding strings to 50 characters makes shorter numeric text sort first: "9"
				// becomes 49 spaces plus "9" and "10" becomes 48 spaces plus "10", so the space
				// sorts below '1' and 9 orders before 10.
				if (fListView.oSortColumn.Alignment == (__Usual)1u) // Align right (if the same we assume number)
				{
					if (VulcanRTFuncs.Functions.IsString(wParam1))
					{
						wParam1 = VulcanRTFuncs.Functions.PadL(wParam1, 50, " ");
					}
					if (VulcanRTFuncs.Functions.IsString(wParam2))
					{
						wParam2 = VulcanRTFuncs.Functions.PadL(wParam2, 50, " ");
					}
				}

				int lRet;
				lRet = (int)fListView.SortRule(wParam1, wParam2);
				return lRet;
			}
			return 0;
		}
		/// <summary>
		/// When the key event's KEYCODE is 13 (Enter), copies the object's CurrentText into its
		/// Value; other keys leave it unchanged. Always returns NIL.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oE", "oObj" })]
		internal static __Usual CommitCurrentTextOnEnter(params __Usual[] a)
		{
			__Usual oE = default(__Usual);
			__Usual oObj = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oE = a[0];
				if (a.Length > 1)
				{
					oObj = a[1];
				}
			}
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oE), "KEYCODE") == (__Usual)13u)
			{
				VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(oObj), "Value", VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oObj), "CurrentText"));
			}
			return __Usual._NIL;
		}

		public static void InformationBox(string cCaption, string cText, Vulcan.VO.Window oWin)
		{
			MessageBox.Show(cText, cCaption, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		/// <summary>
		/// Finds the child with the given control ID through ControlIDBlock and acts only when it
		/// is a push button. It clears the old default, sets the dialog's default ID, gives the
		/// button the default-push style and invalidates it so it repaints. A missing ID or a
		/// non-button changes nothing.
		/// </summary>
		public static unsafe void DialogWindow_ChangeDefaultPB(Vulcan.VO.DialogWindow oDW, uint uCtlID)
		{
			// get ctrl by ctlid
			__Array aCtrl = (__Array)oDW.GetAllChildren();
			uint x = VulcanRTFuncs.Functions.AScan(aCtrl, (__Usual)new ControlIDBlock(uCtlID));
			if (x != 0)
			{
				if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(aCtrl.__GetElement((int)x - 1)), "PUSHBUTTON"))
				{
					DialogWindow_RemoveDefaultPB(oDW);
					VulcanVOWin32APILibrary.Functions.SendMessage(oDW.Handle(), Win32.DM_SETDEFID, uCtlID, 0);
					__Usual defaultButton = aCtrl.__GetElement((int)x - 1);
					VulcanRTFuncs.Functions.__InternalSend(defaultButton, "SetStyle", Win32.BS_DEFPUSHBUTTON, true);
					VulcanVOWin32APILibrary.Functions.InvalidateRect((void*)VulcanRTFuncs.Functions.__InternalSend(defaultButton, "Handle"), null, true);
				}
			}
		}

		/// <summary>
		/// DM_GETDEFID returns the default button's ID in the low word and DC_HASDEFID in the high
		/// word. When both are present and the control is a push button, SetStyle is called with a
		/// zero style and the button is invalidated so it repaints.
		/// </summary>
		public static unsafe void DialogWindow_RemoveDefaultPB(Vulcan.VO.DialogWindow oDW)
		{
			__Array aCtrl = (__Array)oDW.GetAllChildren();
			uint dwRet = (uint)VulcanVOWin32APILibrary.Functions.SendMessage(oDW.Handle(), Win32.DM_GETDEFID, 0, 0);
			if (VulcanRTFuncs.Functions.HiWord(dwRet) == Win32.DC_HASDEFID)
			{
				// get ctrl by ctlid
				uint dwThis = VulcanRTFuncs.Functions.LoWord(dwRet);
				uint x = VulcanRTFuncs.Functions.AScan(aCtrl, (__Usual)new ControlIDBlock(dwThis));
				if (x != 0 && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(aCtrl.__GetElement((int)x - 1)), "PUSHBUTTON"))
				{
					__Usual defaultButton = aCtrl.__GetElement((int)x - 1);
					VulcanRTFuncs.Functions.__InternalSend(defaultButton, "SetStyle", 0u, true);
					VulcanVOWin32APILibrary.Functions.InvalidateRect((void*)VulcanRTFuncs.Functions.__InternalSend(defaultButton, "Handle"), null, true);
				}
			}
		}
		/// <summary>
		/// Reads the window style and flips WS_SYSMENU (0x80000). SetWindowPos with FRAMECHANGED
		/// then makes the non-client frame redraw with the new style, while the NOMOVE, NOSIZE and
		/// NOZORDER flags keep position, size and order.
		/// </summary>
		public static unsafe void DialogWindow_ToggleSysMenu(Vulcan.VO.DialogWindow oDW)
		{
			var iRetVal = VulcanVOWin32APILibrary.Functions.GetWindowLong(oDW.Handle(), Win32.GWL_STYLE);
			if ((iRetVal & 0x80000) == 0x80000)
			{
				oDW.SetStyle(Win32.WS_SYSMENU, false);
			}
			else
			{
				oDW.SetStyle(Win32.WS_SYSMENU, true);
			}
			VulcanVOWin32APILibrary.Functions.SetWindowPos(oDW.Handle(), null, 0, 0, 0, 0, Win32.SWP_NOMOVE | Win32.SWP_NOSIZE | Win32.SWP_NOZORDER | Win32.SWP_FRAMECHANGED);
		}

		/// <summary>
		/// First centres oWin on the primary screen, using system metrics 0 and 1 for the screen
		/// width and height. With no owner it returns false at that point. Otherwise it positions
		/// the window inside uOwner's WindowArea when uOwner is a window, or inside the owner's
		/// CanvasArea. The horizontal and vertical percentages default to 50, and offsets are added
		/// in pixels.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oWin", "xPercentFromLeft", "yPercentFromBottom", "xOffset", "yOffset", "uOwner" })]
		public static __Usual CenterWin(params __Usual[] a)
		{
			__Usual oWin = default(__Usual);
			__Usual xPercentFromLeft = default(__Usual);
			__Usual yPercentFromBottom = default(__Usual);
			__Usual xOffset = default(__Usual);
			__Usual yOffset = default(__Usual);
			__Usual uOwner = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oWin = a[0];
				if (a.Length > 1)
				{
					xPercentFromLeft = a[1];
					if (a.Length > 2)
					{
						yPercentFromBottom = a[2];
						if (a.Length > 3)
						{
							xOffset = a[3];
							if (a.Length > 4)
							{
								yOffset = a[4];
								if (a.Length > 5)
								{
									uOwner = a[5];
								}
							}
						}
					}
				}
			}

			unsafe
			{
				__Usual owner = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oWin), "Owner");
				__Usual SW = VulcanVOWin32APILibrary.Functions.GetSystemMetrics(0);
				__Usual SH = VulcanVOWin32APILibrary.Functions.GetSystemMetrics(1);
				__Usual w = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oWin), "Size")), "Width");
				__Usual h = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oWin), "Size")), "Height");
				VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(oWin), "Origin", new Vulcan.VO.Point(((SW - w) / 2), ((SH - h) / 2)));
				// Without an owner, the window keeps the screen-centred origin set just above.
				if (owner == new __Usual((object)null))
				{
					return false;
				}

				Vulcan.VO.BoundingBox winArea;

				if (VulcanRTFuncs.Functions.IsObject(uOwner) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(uOwner), "WINDOW"))
				{
					owner = uOwner;
					winArea = (Vulcan.VO.BoundingBox)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(owner), "WindowArea"));
				}
				else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(owner), "WINDOW"))
				{
					winArea = (Vulcan.VO.BoundingBox)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(owner), "CanvasArea"));
					// uOwner now holds the BoundingBox, so the Origin read below comes from the
					// canvas area.
					uOwner = winArea;
				}
				else
				{
					return false;
				}

				__VOFloat x;
				__VOFloat y;
				__VOFloat remainingWidth = (__VOFloat)(winArea.Width - VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oWin), "Size")), "Width"));
				__VOFloat remainingHeight = (__VOFloat)(winArea.Height - VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oWin), "Size")), "Height"));

				x = (__VOFloat)(VulcanRTFuncs.Functions.IsNumeric(xPercentFromLeft) ? xPercentFromLeft : (__Usual)50);
				y = (__VOFloat)(VulcanRTFuncs.Functions.IsNumeric(yPercentFromBottom) ? yPercentFromBottom : (__Usual)50);

				// A logic x derives its percentage from y, scaled by the ratio of remaining space:
				// with remainingWidth 600, remainingHeight 300 and y 50, x becomes |300/600*50| =
				// 25. False negates x, and a zero result becomes 100.
				if (VulcanRTFuncs.Functions.IsLogic(xPercentFromLeft) && !VulcanRTFuncs.Functions.IsLogic(yPercentFromBottom) && remainingWidth != new __VOFloat(0d, 0, 0))
				{
					x = VulcanRTFuncs.Functions.AbsFloat(remainingHeight / remainingWidth * y);
					if (!(bool)xPercentFromLeft)
					{
						x = x == new __VOFloat(0d, 0, 0) ? new __VOFloat(100d, 0, 1) : -x;
					}
				}

				if (VulcanRTFuncs.Functions.IsLogic(yPercentFromBottom) && !VulcanRTFuncs.Functions.IsLogic(xPercentFromLeft) && remainingHeight != new __VOFloat(0d, 0, 0))
				{
					y = VulcanRTFuncs.Functions.AbsFloat(remainingWidth / remainingHeight * x);
					if (!(bool)yPercentFromBottom)
					{
						y = y == new __VOFloat(0d, 0, 0) ? new __VOFloat(100d, 0, 1) : -y;
					}
				}

				// Negative percentages count from the far side after limiting to -100, so -25
				// becomes 75; positive ones are capped at 100. Example: owner area width 800,
				// window width 200 and x 50 leave 600 of remaining space, giving the owner's X
				// plus 300, plus any xOffset.
				VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(oWin), "Origin", new Vulcan.VO.Point(
                                                    VulcanRTFuncs.Functions.Integer(
                                                        VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(uOwner), "Origin")), "X")
                                                            + (__Usual)remainingWidth
                                                            * (x < new __VOFloat(0d, 0, 0) ? VulcanRTFuncs.Functions.Max((__Usual)(-100), (__Usual)x) + 100 : VulcanRTFuncs.Functions.Min((__Usual)x, (__Usual)100))
                                                            / 100 + (VulcanRTFuncs.Functions.IsNumeric(xOffset) ? xOffset : (__Usual)0)
                                                        ),
                                                    VulcanRTFuncs.Functions.Integer(
                                                        VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(uOwner), "Origin")), "Y")
                                                            + (__Usual)remainingHeight
                                                                * (y < new __VOFloat(0d, 0, 0) ? VulcanRTFuncs.Functions.Max((__Usual)(-100), (__Usual)y) + 100 : VulcanRTFuncs.Functions.Min((__Usual)y, (__Usual)100))
                                                            / 100 + (VulcanRTFuncs.Functions.IsNumeric(yOffset) ? yOffset : (__Usual)0)
                                                        )
                                                    )
                                            );
				return true;
			}
		}

		/// <summary>
		/// An empty caption is replaced by the localized LANG_ERROR text, as in ErrorMsgBox. The
		/// box shows a question icon with OK and Cancel buttons.
		/// </summary>
		public static bool OkCancelBox(string cCaption, string cText, Vulcan.VO.Window oWin)
		{
			if (VulcanRTFuncs.Functions.__StringEquals(cCaption, ""))
			{
				cCaption = Languages.Language.GetLang("LANG_ERROR");
			}
			Vulcan.VO.TextBox oBox = new Vulcan.VO.TextBox(oWin, cCaption, cText);
			oBox.TYPE = Win32.MB_ICONQUESTION | Win32.MB_OKCANCEL;
			// Only an OK result (1) returns true; every other result returns false.
			if (oBox.Show() == (__Usual)1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows an exclamation icon with Yes and No buttons; only a Yes result (6) gives true.
		/// </summary>
		public static bool YesNoWarningBox(string cCaption, string cText, Vulcan.VO.Window oWin)
		{
			Vulcan.VO.WarningBox oBox = new Vulcan.VO.WarningBox(oWin, cCaption, cText);
			oBox.TYPE = Win32.MB_ICONEXCLAMATION
                         | Win32.MB_YESNO;
			if (oBox.Show() == (__Usual)6)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// One-argument codeblock for AScan. It yields true for a CONTROL instance whose ControlID
		/// equals the captured ID, and AScan returns the 1-based position of the first match, or 0
		/// when there is none.
		/// </summary>
		private sealed class ControlIDBlock : Vulcan.Codeblock
		{
			private readonly uint nControlID;

			internal ControlIDBlock(uint nControlID) : base(1)
			{
				this.nControlID = nControlID;
			}

			public override __Usual Eval(params __Usual[] a)
			{
				__Usual oControl = Vulcan.Codeblock._BlockArg(a, 0);
				return VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oControl), "CONTROL")
					&& VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControl), "ControlID") == (__Usual)nControlID;
			}
		}
	}

	/// <summary>The Excel cell conversions with the cell as receiver (aRowData.__ArrayElement(n).FromExcelToString()),
	/// as the importers call them; Functions' own are also called by simple name (using static), so they stay plain.</summary>
	public static class ExcelValueExtensions
	{
		public static string FromExcelToString(this object oVal) => Functions.FromExcelToString(new __Usual(oVal));
		public static int FromExcelToInt(this object oVal) => Functions.FromExcelToInt(new __Usual(oVal));
	}
}
