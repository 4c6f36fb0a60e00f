/*
 * Wraps Win32 control messages and packing macros as static methods on a partial Functions class.
 * Most methods pass a window handle and their arguments to SendMessage with a fixed message
 * number, then cast the Int32 reply to the return type; a bool result means the reply was nonzero.
 * Other methods pack or unpack the bytes and words of 32-bit values with shifts and masks, for
 * example MCI time values and FOURCC codes. Methods marked with the Clipper calling-convention
 * attribute take a params __Usual array and copy positional arguments into locals. Several
 * wrappers call one another, and one helper reopens a file when network errors occur.
 */
using System;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;


using Microsoft.Win32;

#pragma warning disable 1591

namespace VulcanVOWin32APILibrary
{
	public sealed partial class Functions
	{
		/// <summary>
		/// The constructor is private, so no instance can be made and every member shown is called
		/// through the class name.
		/// </summary>
		private Functions
		(
		) 
		
		{ }
		
		
		/// <summary>
		/// Sends message 4911 with wParam and lParam both 0 and returns the control's Int32 reply
		/// unchanged.
		/// </summary>
		public unsafe static Int32 TabCtrl_GetCurFocus(void* hwnd)
		{
			return SendMessage(hwnd, 4911, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// fCancel is passed through as wParam without change; any nonzero reply is reported as
		/// true.
		/// </summary>
		public unsafe static bool TreeView_EndEditLabelNow(void* hwnd, UInt32 fCancel)
		{
			return SendMessage(hwnd, 4374, fCancel, 0) != 0;
		}
		
		
		public static UInt32 SECURITY_SET_MASK()
		{
			return (UInt32)61440;
		}
		
		
		/// <summary>
		/// MakeLong puts l in the low 16 bits and h in the high 16 bits. For example, l = 1 and h =
		/// 2 give 0x00020001, which is 131073.
		/// </summary>
		public static UInt32 MAKEWPARAM(UInt16 l, UInt16 h)
		{
			return (UInt32)VulcanRTFuncs.Functions.MakeLong(l, h);
		}
		
		
		/// <summary>
		/// The layout structure address goes in lParam with wParam 0; any nonzero reply maps to
		/// true.
		/// </summary>
		public unsafe static bool Header_Layout(void* hwndHD, _winHD_LAYOUT* playout)
		{
			return SendMessage(hwndHD, 4613, 0U, (Int32)playout) != 0;
		}
		
		
		/// <summary>
		/// Returns the raw reply, so the caller receives whatever Int32 the control sends back.
		/// </summary>
		public unsafe static Int32 ListView_InsertItem(void* hwnd, _winLV_ITEM* pitem)
		{
			return SendMessage(hwnd, 4103, 0U, (Int32)pitem);
		}
		
		
		/// <summary>
		/// TreeView_GetNextItem sends the message; this method only supplies TVGN_PREVIOUS as the
		/// relation code.
		/// </summary>
		public unsafe static void* TreeView_GetPrevSibling(void* hwnd, void* hitem)
		{
			return TreeView_GetNextItem(hwnd, hitem, TVGN_PREVIOUS);
		}
		
		
		public unsafe static Int32 MCIWndGetSpeed(void* hwnd)
		{
			return SendMessage(hwnd, 1137, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// Each of a and b is read from Args only if that position exists; otherwise it stays
		/// default(__Usual). Both are converted to UInt32 and multiplied as Double, so the product
		/// never wraps at 32 bits. Results up to 2^53 are exact. Larger ones, such as 4294967295
		/// squared, come back rounded to the nearest Double.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "a", "b" })]
		public static Double UInt32x32To64(params __Usual[] Args)
		{
			__Usual a = default(__Usual);
			__Usual b = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				a = Args[0];
				if (Args.Length > 1)
				{
					b = Args[1];
				}
			}
			UInt32 x = (UInt32)a;
			UInt32 y = (UInt32)b;
			return (Double)x * (Double)y;
		}
		
		
		/// <summary>
		/// The pointer lp goes in lParam. The reply is wrapped in a __Usual instead of being
		/// returned as Int32.
		/// </summary>
		public unsafe static __Usual MCIWndNew(void* hwnd, void* lp)
		{
			return (__Usual)SendMessage(hwnd, 1158, (UInt32)0, (Int32)lp);
		}
		
		
		/// <summary>
		/// Keeps only the low 16 bits, so 0x12345678 gives 0x5678.
		/// </summary>
		public static UInt16 WHashValOfLHashVal(UInt32 lhashval)
		{
			return (UInt16)((UInt32)65535 & lhashval);
		}
		
		
		/// <summary>
		/// The seek is sent first so that the play-to message starts from lStart. The seek's reply
		/// is discarded and only MCIWndPlayTo's reply is returned. The __Usual handle is cast to
		/// void* for both calls.
		/// </summary>
		public unsafe static Int32 MCIWndPlayFromTo(__Usual hwnd, Int32 lStart, Int32 lEnd)
		{
			MCIWndSeek((void*)hwnd, lStart);
			return MCIWndPlayTo((void*)hwnd, lEnd);
		}
		
		
		/// <summary>
		/// The order is swapped: _cbmax goes in wParam and the buffer address _psz in lParam, the
		/// reverse of the parameter order. The Int32 reply is reinterpreted as UInt32.
		/// </summary>
		public unsafe static UInt32 CommDlg_OpenSave_GetFolderPath(void* _hdlg, Int32 _psz, UInt32 _cbmax)
		{
			return (UInt32)SendMessage(_hdlg, 1126, _cbmax, _psz);
		}
		
		
		/// <summary>
		/// The control id goes in wParam and the text address in lParam; the reply is discarded.
		/// </summary>
		public unsafe static void CommDlg_OpenSave_SetControlText(void* _hdlg, UInt32 _id, Int32 _text)
		{
			SendMessage(_hdlg, 1128, _id, _text);
		}
		
		
		/// <summary>
		/// iCol goes in wParam and the column structure address in lParam; any nonzero reply maps
		/// to true.
		/// </summary>
		public unsafe static bool ListView_GetColumn(void* hwnd, Int32 iCol, _winLV_COLUMN* pcol)
		{
			return SendMessage(hwnd, 4121, (UInt32)iCol, (Int32)pcol) != 0;
		}
		
		
		public unsafe static Int32 MCIWndGetLength(void* hwnd)
		{
			return SendMessage(hwnd, 1128, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// Uses the same wParam/lParam order as CommDlg_OpenSave_GetFolderPath; only the message
		/// number differs.
		/// </summary>
		public unsafe static UInt32 CommDlg_OpenSave_GetSpec(void* _hdlg, Int32 _psz, UInt32 _cbmax)
		{
			return (UInt32)SendMessage(_hdlg, 1124, _cbmax, _psz);
		}
		
		
		/// <summary>
		/// The Int32 reply is reinterpreted as UInt32, so a reply of -1 comes back as 4294967295.
		/// </summary>
		public unsafe static UInt32 ListView_GetBkColor(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 4096, 0U, 0);
		}
		
		
		/// <summary>
		/// iItem goes in wParam and the item structure in lParam; the reply is returned unchanged.
		/// </summary>
		public unsafe static Int32 TabCtrl_InsertItem(void* hwnd, Int32 iItem, _winTC_ITEM* pitem)
		{
			return SendMessage(hwnd, 4871, (UInt32)iItem, (Int32)pitem);
		}
		
		
		/// <summary>
		/// Passing -1 to ImageList_Remove is the only difference from removing a single image; the
		/// bool result is passed through.
		/// </summary>
		public unsafe static bool ImageList_RemoveAll(void* himl)
		{
			return ImageList_Remove(himl, -1);
		}
		
		
		/// <summary>
		/// The item handle goes in lParam with wParam 0; any nonzero reply maps to true.
		/// </summary>
		public unsafe static bool TreeView_EnsureVisible(void* hwnd, void* hitem)
		{
			return SendMessage(hwnd, 4372, 0U, (Int32)hitem) != 0;
		}
		
		
		/// <summary>
		/// Reads a as UInt32, shifts it left by n through __Usual's &lt;&lt; operator, and casts
		/// the result back to UInt32. A missing argument stays at default(__Usual).
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "a", "b" })]
		public static UInt32 Int64ShllMod32(params __Usual[] Args)
		{
			__Usual a = default(__Usual);
			__Usual n = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				a = Args[0];
				if (Args.Length > 1)
				{
					n = Args[1];
				}
			}
			UInt32 ul = (UInt32)a;
			return (UInt32)((__Usual)ul << n);
		}
		
		
		public unsafe static bool ListView_DeleteAllItems(void* hwnd)
		{
			return SendMessage(hwnd, 4105, 0U, 0) != 0;
		}
		
		
		public unsafe static bool Header_DeleteItem(void* hwndHD, Int32 i)
		{
			return SendMessage(hwndHD, 4610, (UInt32)i, 0) != 0;
		}
		
		
		/// <summary>
		/// fSmall goes straight into wParam; the reply is reinterpreted as UInt32.
		/// </summary>
		public unsafe static UInt32 ListView_GetItemSpacing(void* hwndLV, UInt32 fSmall)
		{
			return (UInt32)SendMessage(hwndLV, 4147, fSmall, 0);
		}
		
		
		public unsafe static UInt32 CommDlg_OpenSave_GetFilePath(void* _hdlg, Int32 _psz, UInt32 _cbmax)
		{
			return (UInt32)SendMessage(_hdlg, 1125, _cbmax, _psz);
		}
		
		
		/// <summary>
		/// Ignores lpExcepInfo and returns 0 on every call without touching the structure.
		/// </summary>
		internal unsafe static Int32 DeferredFillIn(_winEXCEPINFO* lpExcepInfo)
		{
			return 0;
		}
		
		
		/// <summary>
		/// Forwards to LHashValOfNameSys with 1U fixed as the first argument; lcid and szName are
		/// passed through.
		/// </summary>
		public unsafe static Int32 LHashValOfName(UInt32 lcid, void* szName)
		{
			return LHashValOfNameSys(1U, lcid, szName);
		}
		
		
		/// <summary>
		/// Shifts i left by 8 and truncates to 16 bits. i = 3 gives 768, while i = 256 gives 65536,
		/// which the UInt16 cast cuts to 0.
		/// </summary>
		public static UInt16 INDEXTOOVERLAYMASK(UInt16 i)
		{
			return (UInt16)((UInt32)i << 8);
		}
		
		
		/// <summary>
		/// The insert position i goes in wParam and the item structure in lParam.
		/// </summary>
		public unsafe static Int32 Header_InsertItem(void* hwndHD, Int32 i, _winHD_ITEM* phdi)
		{
			return SendMessage(hwndHD, 4609, (UInt32)i, (Int32)phdi);
		}
		
		
		/// <summary>
		/// The buffer size goes in wParam and the pointer in lParam, as in the other
		/// CommDlg_OpenSave getters.
		/// </summary>
		public unsafe static UInt32 CommDlg_OpenSave_GetFolderIDList(void* _hdlg, Int32 _pidl, UInt32 _cbmax)
		{
			return (UInt32)SendMessage(_hdlg, 1127, _cbmax, _pidl);
		}
		
		
		/// <summary>
		/// The control id goes in wParam with lParam 0; the reply is discarded.
		/// </summary>
		public unsafe static void CommDlg_OpenSave_HideControl(void* _hdlg, UInt32 _id)
		{
			SendMessage(_hdlg, 1129, _id, 0);
		}
		
		
		/// <summary>
		/// The extension pointer goes in lParam with wParam 0.
		/// </summary>
		public unsafe static void CommDlg_OpenSave_SetDefExt(void* _hdlg, Int32 _pszext)
		{
			SendMessage(_hdlg, 1130, 0U, _pszext);
		}
		
		
		/// <summary>
		/// Converts msf straight to Byte, which matches the layout MCI_MAKE_MSF builds: minutes in
		/// bits 0 to 7. If no argument is given, msf stays default(__Usual) before the conversion.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "msf" })]
		public static Byte MCI_MSF_MINUTE(params __Usual[] Args)
		{
			__Usual msf = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				msf = Args[0];
			}
			return (Byte)msf;
		}
		
		
		/// <summary>
		/// Calls SQLSetPos with SQL_DELETE as the operation and 0 as the last argument, and returns
		/// its Int16 result.
		/// </summary>
		public unsafe static Int16 SQL_DELETE_RECORD(void* hstmt, UInt16 irow)
		{
			return SQLSetPos(hstmt, irow, SQL_DELETE, (UInt16)0U);
		}
		
		
		/// <summary>
		/// Narrows the UInt32 result of Get_Device_lParam to UInt16, keeping its low 16 bits.
		/// </summary>
		public static UInt16 Get_MouseOrKey_lParam(UInt32 lParam)
		{
			return (UInt16)Get_Device_lParam(lParam);
		}
		
		
		public unsafe static Int32 ListView_GetTopIndex(void* hwndLV)
		{
			return SendMessage(hwndLV, 4135, 0U, 0);
		}
		
		
		public unsafe static void* TreeView_GetNextSibling(void* hwnd, void* hitem)
		{
			return TreeView_GetNextItem(hwnd, hitem, TVGN_NEXT);
		}
		
		
		/// <summary>
		/// Casts to UInt16 first and then shifts right by 8, which yields bits 8 to 15: the minute
		/// byte that MCI_MAKE_HMS places there.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "hms" })]
		public static Byte MCI_HMS_MINUTE(params __Usual[] Args)
		{
			__Usual hms = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				hms = Args[0];
			}
			return (Byte)((UInt16)hms >> 8);
		}
		
		
		/// <summary>
		/// n becomes the low word and 4351 the high word. For n = 5 the result is 4351 * 65536 + 5
		/// = 285147141.
		/// </summary>
		public static Int32 DIBINDEX(UInt16 n)
		{
			return VulcanRTFuncs.Functions.MakeLong(n, (UInt16)4351);
		}
		
		
		/// <summary>
		/// _code goes in wParam and the item handle in lParam, and the reply is returned as a
		/// pointer. TreeView_SelectItem calls this method with TVGN_CARET.
		/// </summary>
		public unsafe static void* TreeView_Select(void* hwnd, void* hitem, UInt32 _code)
		{
			return (void*)SendMessage(hwnd, 4363, _code, (Int32)hitem);
		}
		
		
		public unsafe static bool TreeView_DeleteItem(void* hwnd, void* hitem)
		{
			return SendMessage(hwnd, 4353, 0U, (Int32)hitem) != 0;
		}
		
		
		public unsafe static Int32 MCIWndEject(void* hwnd)
		{
			return SendMessage(hwnd, 1131, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// The reply is cast to a pointer handle.
		/// </summary>
		public unsafe static void* TabCtrl_GetToolTips(void* hwnd)
		{
			return (void*)SendMessage(hwnd, 4909, 0U, 0);
		}
		
		
		/// <summary>
		/// nFile starts at the all-ones 32-bit value that FOpen results are compared against as the
		/// failure mark. Because of this, the check at the top of the loop cannot exit before the
		/// first FOpen call. On success the handle is returned at once.
		/// </summary>
		internal unsafe static void* FOpenWithRetry(String cName, UInt32 nMode)
		{
			void* nFile = (void*)unchecked(4294967295UL);
			UInt32 RetryCount = 10U;
			while (true)
			{
				if ((UInt64)nFile != 4294967295UL)
				{
					break;
				}
				nFile = VulcanRTFuncs.Functions.FOpen(cName, nMode);
				if ((UInt64)nFile == 4294967295UL)
				{
					// Only network errors are retried: each one uses up one attempt and pauses
					// with Sleep(1U). Any other failure sets RetryCount to 0, which ends the loop
					// after a single attempt.
					if (VulcanRTFuncs.Functions.NetErr())
					{
						RetryCount--;
						Sleep(1U);
					}
					else
					{
						RetryCount = 0U;
					}
				}
				else
				{
					break;
				}
				// With RetryCount starting at 10, the tenth network failure brings it to 0 here.
				// FOpen therefore runs at most ten times, and the failure value is returned if
				// every attempt fails.
				if (RetryCount == 0)
				{
					break;
				}
			}
			return (void*)nFile;
		}
		
		
		/// <summary>
		/// MCIWndCanRecord and the other MCIWndCan* wrappers, together with MCIWndPaletteKick, each
		/// send their own message with zero parameters and report a nonzero reply as true.
		/// </summary>
		public unsafe static bool MCIWndCanRecord(void* hwnd)
		{
			return SendMessage(hwnd, 1170, 0U, 0) != 0;
		}
		
		
		public unsafe static bool MCIWndCanSave(void* hwnd)
		{
			return SendMessage(hwnd, 1171, 0U, 0) != 0;
		}
		
		
		public unsafe static bool MCIWndCanWindow(void* hwnd)
		{
			return SendMessage(hwnd, 1169, 0U, 0) != 0;
		}
		
		
		/// <summary>
		/// Converts cmyk to Byte with no shift or mask.
		/// </summary>
		public static Byte GetCValue(__Usual cmyk)
		{
			return (Byte)cmyk;
		}
		
		
		public unsafe static bool MCIWndCanEject(void* hwnd)
		{
			return SendMessage(hwnd, 1172, 0U, 0) != 0;
		}
		
		
		public unsafe static bool MCIWndCanConfig(void* hwnd)
		{
			return SendMessage(hwnd, 1173, 0U, 0) != 0;
		}
		
		
		public unsafe static bool MCIWndPaletteKick(void* hwnd)
		{
			return SendMessage(hwnd, 1174, 0U, 0) != 0;
		}
		
		
		/// <summary>
		/// The Int32 reply is reinterpreted as UInt32, as in the other UInt32 MCIWnd getters below.
		/// </summary>
		public unsafe static UInt32 MCIWndGetDeviceID(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 1124, (UInt32)0, 0);
		}
		
		
		public unsafe static UInt32 MCIWndGetAlias(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 1161, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// Sends message 16 with zero parameters and discards the reply.
		/// </summary>
		public unsafe static void MCIWndDestroy(void* hwnd)
		{
			SendMessage(hwnd, 16, (UInt32)0, 0);
		}
		
		
		public unsafe static UInt32 MCIWndGetZoom(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 1133, (UInt32)0, 0);
		}
		
		
		public unsafe static void MCIWndValidateMedia(void* hwnd)
		{
			SendMessage(hwnd, 1145, (UInt32)0, 0);
		}
		
		
		public unsafe static bool MCIWndGetRepeat(void* hwnd)
		{
			return SendMessage(hwnd, 1139, (UInt32)0, 0) != 0;
		}
		
		
		/// <summary>
		/// active goes in wParam. MCIWndSetInactiveTimer has the same shape with its own message
		/// number.
		/// </summary>
		public unsafe static void MCIWndSetActiveTimer(void* hwnd, UInt32 active)
		{
			SendMessage(hwnd, 1154, active, 0);
		}
		
		
		/// <summary>
		/// i is narrowed to UInt16 and then added to 16777216, which is 2^24. For example, i = 3
		/// gives 16777219. Because ul is at most 65535, the sum stays below 2^24 + 2^16.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "i" })]
		public static UInt32 PALETTEINDEX(params __Usual[] Args)
		{
			__Usual i = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				i = Args[0];
			}
			UInt32 ul = (UInt16)i;
			return (UInt32)16777216 + ul;
		}
		
		
		public unsafe static void MCIWndSetInactiveTimer(void* hwnd, UInt32 inactive)
		{
			SendMessage(hwnd, 1155, inactive, 0);
		}
		
		
		public unsafe static UInt32 MCIWndGetActiveTimer(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 1156, (UInt32)0, 0);
		}
		
		
		public unsafe static UInt32 MCIWndGetInactiveTimer(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 1157, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// The Int32 reply is cast to a pointer handle.
		/// </summary>
		public unsafe static void* MCIWndGetPalette(void* hwnd)
		{
			return (void*)SendMessage(hwnd, 1150, (UInt32)0, 0);
		}
		
		
		public unsafe static UInt32 MCIWndGetStyles(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 1160, (UInt32)0, 0);
		}
		
		
		public unsafe static bool MCIWndCanPlay(void* hwnd)
		{
			return SendMessage(hwnd, 1168, 0U, 0) != 0;
		}

		
		/// <summary>
		/// hwnd from Args[0] is cast to void*, and szFile from Args[1] is converted to Int32 for
		/// lParam. MCIWndSaveDialog routes through this method.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "hwnd", "szFile" })]
		public unsafe static Int32 MCIWndSave(params __Usual[] Args)
		{
			__Usual hwnd = default(__Usual);
			__Usual szFile = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				hwnd = Args[0];
				if (Args.Length > 1)
				{
					szFile = Args[1];
				}
			}
			return SendMessage((void*)hwnd, 2067, (UInt32)0, (Int32)szFile);
		}
		
		
		/// <summary>
		/// Wraps the handle in a __Usual through IntPtr and passes a __Psz built from -1 instead of
		/// a real file name. MCIWndSave then sends that value as lParam.
		/// </summary>
		public unsafe static Int32 MCIWndSaveDialog(void* hwnd)
		{
			return MCIWndSave((__Usual)(IntPtr)hwnd, (__Usual)(__Psz)(-1));
		}
		
		
		public unsafe static Int32 MCIWndRecord(void* hwnd)
		{
			return SendMessage(hwnd, 2063, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// Works like UInt32x32To64 but with signed operands: -3 and 4 give -12.0. Results are
		/// exact up to a magnitude of 2^53.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "a", "b" })]
		public static Double Int32x32To64(params __Usual[] Args)
		{
			__Usual a = default(__Usual);
			__Usual b = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				a = Args[0];
				if (Args.Length > 1)
				{
					b = Args[1];
				}
			}
			Int32 l = (Int32)a;
			Int32 m = (Int32)b;
			return (Double)l * (Double)m;
		}
		
		
		/// <summary>
		/// f goes in wParam and the name pointer in lParam; the __Usual handle is cast to void*.
		/// </summary>
		public unsafe static Int32 MCIWndOpen(__Usual hwnd, __Psz sz, UInt32 f)
		{
			return SendMessage((void*)hwnd, 1177, f, (Int32)sz);
		}
		
		
		/// <summary>
		/// Uses the same -1 pattern as MCIWndSaveDialog, with flags 0.
		/// </summary>
		public unsafe static Int32 MCIWndOpenDialog(void* hwnd)
		{
			return MCIWndOpen((__Usual)(IntPtr)hwnd, (__Psz)(-1), 0U);
		}
		
		
		public unsafe static Int32 MCIWndClose(void* hwnd)
		{
			return SendMessage(hwnd, 2052, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndPlay(void* hwnd)
		{
			return SendMessage(hwnd, 2054, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndStop(void* hwnd)
		{
			return SendMessage(hwnd, 2056, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndPause(void* hwnd)
		{
			return SendMessage(hwnd, 2057, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndResume(void* hwnd)
		{
			return SendMessage(hwnd, 2133, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// lPos goes in lParam with wParam 0. MCIWndHome, MCIWndEnd and MCIWndPlayFromTo all reuse
		/// this method.
		/// </summary>
		public unsafe static Int32 MCIWndSeek(void* hwnd, Int32 lPos)
		{
			return SendMessage(hwnd, 2055, (UInt32)0, lPos);
		}
		
		
		/// <summary>
		/// Seeks with -1 in place of a position.
		/// </summary>
		public unsafe static Int32 MCIWndHome(void* hwnd)
		{
			return MCIWndSeek(hwnd, -1);
		}
		
		
		/// <summary>
		/// Seeks with -2 in place of a position.
		/// </summary>
		public unsafe static Int32 MCIWndEnd(void* hwnd)
		{
			return MCIWndSeek(hwnd, -2);
		}
		
		
		/// <summary>
		/// This method and the three rectangle wrappers after it take a __Usual handle, cast it to
		/// void*, and pass the rectangle pointer in lParam.
		/// </summary>
		public unsafe static Int32 MCIWndGetSource(__Usual hwnd, _winRECT* prc)
		{
			return SendMessage((void*)hwnd, 1164, (UInt32)0, (Int32)prc);
		}
		
		
		public unsafe static Int32 MCIWndPutSource(__Usual hwnd, _winRECT* prc)
		{
			return SendMessage((void*)hwnd, 1165, (UInt32)0, (Int32)prc);
		}
		
		
		public unsafe static Int32 MCIWndGetDest(__Usual hwnd, _winRECT* prc)
		{
			return SendMessage((void*)hwnd, 1166, (UInt32)0, (Int32)prc);
		}
		
		
		public unsafe static Int32 MCIWndPutDest(__Usual hwnd, _winRECT* prc)
		{
			return SendMessage((void*)hwnd, 1167, (UInt32)0, (Int32)prc);
		}
		
		
		public unsafe static Int32 MCIWndPlayReverse(void* hwnd)
		{
			return SendMessage(hwnd, 1163, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndPlayFrom(void* hwnd, Int32 lPos)
		{
			return SendMessage(hwnd, 1146, (UInt32)0, lPos);
		}
		
		
		public unsafe static Int32 MCIWndPlayTo(void* hwnd, Int32 lPos)
		{
			return SendMessage(hwnd, 1147, (UInt32)0, lPos);
		}
		
		
		/// <summary>
		/// The buffer length goes in wParam and the buffer pointer in lParam.
		/// </summary>
		public unsafe static Int32 MCIWndGetMode(void* hwnd, __Psz lp, UInt32 len)
		{
			return SendMessage(hwnd, 1130, len, (Int32)lp);
		}

		
		/// <summary>
		/// Forwards to DialogBoxIndirectParam with 0 as its last argument; the other arguments are
		/// passed unchanged.
		/// </summary>
		public unsafe static Int32 DialogBoxIndirect(void* hInstance, _winDLGTEMPLATE* hDialogTemplate, void* hwndParent, void* lpDialogFunc)
		{
			return DialogBoxIndirectParam(hInstance, (_winDLGTEMPLATE*)hDialogTemplate, hwndParent, lpDialogFunc, 0);
		}

		
		public unsafe static Int32 MCIWndGetPosition(void* hwnd)
		{
			return SendMessage(hwnd, 1126, (UInt32)0, 0);
		}
		
		
		/// <summary>
		/// Sends the same message number as MCIWndGetPosition, but supplies a buffer length in
		/// wParam and a buffer pointer in lParam.
		/// </summary>
		public unsafe static Int32 MCIWndGetPositionString(void* hwnd, __Psz lp, UInt32 len)
		{
			return SendMessage(hwnd, 1126, len, (Int32)lp);
		}
		
		
		public unsafe static Int32 MCIWndGetStart(void* hwnd)
		{
			return SendMessage(hwnd, 1127, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndGetEnd(void* hwnd)
		{
			return SendMessage(hwnd, 1129, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndStep(void* hwnd, Int32 n)
		{
			return SendMessage(hwnd, 2062, (UInt32)0, n);
		}
		
		
		public unsafe static void MCIWndSetZoom(void* hwnd, Int32 iZoom)
		{
			SendMessage(hwnd, 1132, (UInt32)0, iZoom);
		}
		
		
		public unsafe static Int32 MCIWndSetVolume(void* hwnd, Int32 iVol)
		{
			return SendMessage(hwnd, 1134, (UInt32)0, iVol);
		}
		
		
		public unsafe static Int32 MCIWndGetVolume(void* hwnd)
		{
			return SendMessage(hwnd, 1135, (UInt32)0, 0);
		}
		
		
		public unsafe static Int32 MCIWndSetSpeed(void* hwnd, Int32 iSpeed)
		{
			return SendMessage(hwnd, 1136, (UInt32)0, iSpeed);
		}
		
		
		public unsafe static Int32 MCIWndSetTimeFormat(void* hwnd, __Psz lp)
		{
			return SendMessage(hwnd, 1143, (UInt32)0, (Int32)lp);
		}
		
		
		public unsafe static Int32 MCIWndGetTimeFormat(void* hwnd, __Psz lp, Int32 len)
		{
			return SendMessage(hwnd, 1144, (UInt32)len, (Int32)lp);
		}
		
		
		/// <summary>
		/// f becomes 1 or 0 and goes in lParam.
		/// </summary>
		public unsafe static void MCIWndSetRepeat(void* hwnd, bool f)
		{
			SendMessage(hwnd, 1138, (UInt32)0, f ? 1 : 0);
		}
		
		
		/// <summary>
		/// active goes in wParam and inactive in lParam, cast to Int32.
		/// </summary>
		public unsafe static void MCIWndSetTimers(void* hwnd, UInt32 active, UInt32 inactive)
		{
			SendMessage(hwnd, 1153, active, (Int32)inactive);
		}
		
		
		/// <summary>
		/// fBkgnd becomes 1 or 0 in wParam, whereas MCIWndSetRepeat puts its flag in lParam.
		/// </summary>
		public unsafe static Int32 MCIWndRealize(void* hwnd, bool fBkgnd)
		{
			return SendMessage(hwnd, 1142, (UInt32)(fBkgnd ? 1 : 0), 0);
		}
		
		
		public unsafe static Int32 MCIWndSendString(void* hwnd, __Psz sz)
		{
			return SendMessage(hwnd, 1125, (UInt32)0, (Int32)sz);
		}
		
		
		public unsafe static Int32 MCIWndReturnString(void* hwnd, __Psz lp, Int32 len)
		{
			return SendMessage(hwnd, 1162, (UInt32)len, (Int32)lp);
		}
		
		
		public unsafe static Int32 MCIWndGetError(void* hwnd, __Psz lp, Int32 len)
		{
			return SendMessage(hwnd, 1152, (UInt32)len, (Int32)lp);
		}
		
		
		/// <summary>
		/// The palette handle is cast to UInt32 and goes in wParam, with lParam 0.
		/// </summary>
		public unsafe static Int32 MCIWndSetPalette(void* hwnd, void* hpal)
		{
			return SendMessage(hwnd, 1151, (UInt32)hpal, 0);
		}
		
		
		public unsafe static Int32 MCIWndGetFileName(void* hwnd, void* lp, Int32 len)
		{
			return SendMessage(hwnd, 1148, (UInt32)len, (Int32)lp);
		}
		
		
		public unsafe static Int32 MCIWndGetDevice(void* hwnd, void* lp, UInt32 len)
		{
			return SendMessage(hwnd, 1149, len, (Int32)lp);
		}
		
		
		/// <summary>
		/// mask goes in wParam and value in lParam.
		/// </summary>
		public unsafe static Int32 MCIWndChangeStyles(void* hwnd, UInt32 mask, Int32 value)
		{
			return SendMessage(hwnd, 1159, mask, value);
		}
		
		
		public unsafe static Int32 MCIWndOpenInterface(void* hwnd, void* pUnk)
		{
			return SendMessage(hwnd, 1175, 0U, (Int32)pUnk);
		}
		
		
		/// <summary>
		/// The owner handle goes in wParam.
		/// </summary>
		public unsafe static Int32 MCIWndSetOwner(void* hwnd, void* hwndP)
		{
			return SendMessage(hwnd, 1176, (UInt32)hwndP, 0);
		}
		
		
		/// <summary>
		/// Puts ch0 in the low byte and ch1 in the next byte, so ch0 = 1 and ch1 = 2 give 513.
		/// </summary>
		public static UInt32 sndAlias(Byte ch0, Byte ch1)
		{
			return 0U + ch0 + ((UInt32)ch1 << 8);
		}
		
		
		/// <summary>
		/// Ignores any arguments and returns 0.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { })]
		public static UInt32 RASSECURITYPROC(params __Usual[] Args)
		{
			return 0U;
		}
		
		
		public unsafe static UInt32 ListView_GetTextColor(void* hwnd)
		{
			return (UInt32)SendMessage(hwnd, 4131, 0U, 0);
		}
		
		
		public unsafe static void* TreeView_GetFirstVisible(void* hwnd, void* hitem)
		{
			return TreeView_GetNextItem(hwnd, hitem, TVGN_FIRSTVISIBLE);
		}
		
		
		/// <summary>
		/// event becomes the low word and error the high word, so event 1 and error 2 give 131073.
		/// </summary>
		public static Int32 WSAMAKESELECTREPLY(UInt16 @event, UInt16 error)
		{
			return VulcanRTFuncs.Functions.MakeLong((UInt16)@event, error);
		}
		
		
		/// <summary>
		/// Takes the top byte: 0x12345678 gives 0x12. The mask with 255 keeps the result within a
		/// byte before the cast.
		/// </summary>
		public static Byte MEVT_EVENTTYPE(UInt32 x)
		{
			UInt32 _ret = x >> 24 & 255U;
			return (Byte)_ret;
		}
		
		
		/// <summary>
		/// Forwards to MemMove with the same argument order and casts its result through IntPtr
		/// back to a pointer.
		/// </summary>
		public unsafe static void* RtlMoveMemory(void* Destination, void* Source, UInt32 Length)
		{
			return (void*)(IntPtr)VulcanRTFuncs.Functions.MemMove(Destination, Source, Length);
		}
		
		
		public unsafe static void* TreeView_SelectItem(void* hwnd, void* hitem)
		{
			return TreeView_Select(hwnd, hitem, TVGN_CARET);
		}
		
		
		/// <summary>
		/// Each of up to four arguments is read if present, converted to Byte, and packed by
		/// MAKEFOURCC with ch0 in the lowest byte.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "ch0", "ch1", "ch2", "ch3" })]
		public static UInt32 mmioFOURCC(params __Usual[] Args)
		{
			__Usual ch0 = default(__Usual);
			__Usual ch1 = default(__Usual);
			__Usual ch2 = default(__Usual);
			__Usual ch3 = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				ch0 = Args[0];
				if (Args.Length > 1)
				{
					ch1 = Args[1];
					if (Args.Length > 2)
					{
						ch2 = Args[2];
						if (Args.Length > 3)
						{
							ch3 = Args[3];
						}
					}
				}
			}
			return MAKEFOURCC((Byte)ch0, (Byte)ch1, (Byte)ch2, (Byte)ch3);
		}
		
		
		/// <summary>
		/// Reads byte 2. For example, MCI_MAKE_MSF(1, 2, 3) gives 197121, from which this method
		/// returns 3 and MCI_MSF_SECOND returns 2.
		/// </summary>
		public static Byte MCI_MSF_FRAME(UInt32 msf)
		{
			return (Byte)(msf >> 16);
		}
		
		
		public static Byte MCI_MSF_SECOND(UInt32 msf)
		{
			return (Byte)(msf >> 8);
		}
		
		
		/// <summary>
		/// The fields are combined with OR and no masking, so m = 256 sets bit 8, which
		/// MCI_MSF_SECOND would then read as 1 second.
		/// </summary>
		public static UInt32 MCI_MAKE_MSF(Int32 m, Int32 s, Int32 f)
		{
			return (UInt32)(m | (s << 8) | (f << 16));
		}
		

		/// <summary>
		/// The track is the low byte, matching MCI_MAKE_TMSF.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "tmsf" })]
		public static Byte MCI_TMSF_TRACK(params __Usual[] Args)
		{
			__Usual tmsf = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				tmsf = Args[0];
			}
			return (Byte)tmsf;
		}
		
		
		public static Byte MCI_TMSF_MINUTE(UInt32 tmsf)
		{
			return (Byte)(tmsf >> 8);
		}
		
		
		public unsafe static Int32 ListView_GetItemCount(void* hwnd)
		{
			return SendMessage(hwnd, 4100, 0U, 0);
		}
		
		
		public static Byte MCI_TMSF_SECOND(UInt32 tmsf)
		{
			return (Byte)(tmsf >> 16);
		}
		
		
		public static Byte MCI_TMSF_FRAME(UInt32 tmsf)
		{
			return (Byte)(tmsf >> 24);
		}
		
		
		/// <summary>
		/// MCI_MAKE_TMSF(1, 2, 3, 4) gives 0x04030201. The readers pick out bytes 0 to 3 in the
		/// order track, minute, second, frame.
		/// </summary>
		public static UInt32 MCI_MAKE_TMSF(Int32 t, Int32 m, Int32 s, Int32 f)
		{
			return (UInt32)(t | (m << 8) | (s << 16) | (f << 24));
		}

		
		/// <summary>
		/// The hour is the low byte. MCI_MAKE_HMS(1, 2, 3) gives 0x030201, and the hour, minute and
		/// second readers return 1, 2 and 3.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "hms" })]
		public static Byte MCI_HMS_HOUR(params __Usual[] Args)
		{
			__Usual hms = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				hms = Args[0];
			}
			return (Byte)hms;
		}
		
		
		public static Byte MCI_HMS_SECOND(UInt32 hms)
		{
			return (Byte)(hms >> 16);
		}
		
		
		public static UInt32 MCI_MAKE_HMS(Int32 h, Int32 m, Int32 s)
		{
			return (UInt32)(h | (m << 8) | (s << 16));
		}
		
		
		/// <summary>
		/// ch0 ends up in the lowest byte, so bytes 1, 2, 3 and 4 give 0x04030201, which is
		/// 67305985.
		/// </summary>
		public static UInt32 MAKEFOURCC(Byte ch0, Byte ch1, Byte ch2, Byte ch3)
		{
			return (UInt32)ch0 | ((UInt32)ch1 << 8) | ((UInt32)ch2 << 16) | ((UInt32)ch3 << 24);
		}
		
		
		/// <summary>
		/// Keeps the low 24 bits of x (mask 0xFFFFFF). For example, 0x12345678 gives 0x345678.
		/// </summary>
		public static UInt32 MEVT_EVENTPARM(UInt32 x)
		{
			return x & 16777215U;
		}
		
		
		/// <summary>
		/// The hit-test structure pointer goes in lParam.
		/// </summary>
		public unsafe static Int32 TabCtrl_HitTest(void* hwndTC, _winTC_HITTESTINFO* pinfo)
		{
			return SendMessage(hwndTC, 4877, (UInt32)0, (Int32)pinfo);
		}
		
		
		public unsafe static bool ListView_SetCallbackMask(void* hwnd, UInt32 mask)
		{
			return SendMessage(hwnd, 4107, mask, 0) != 0;
		}
		
		
		/// <summary>
		/// Ignores any arguments and returns GetTickCount().
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { })]
		public static UInt32 GetCurrentTime(params __Usual[] Args)
		{
			return GetTickCount();
		}
		
		
		public unsafe static UInt32 ListView_GetSelectedCount(void* hwndLV)
		{
			return (UInt32)SendMessage(hwndLV, 4146, 0U, 0);
		}
		
		
		public unsafe static Int32 Header_GetItemCount(void* hwndHD)
		{
			return SendMessage(hwndHD, 4608, 0U, 0);
		}
		
		
		public unsafe static void* TreeView_GetImageList(void* hwnd, UInt32 iImage)
		{
			return (void*)SendMessage(hwnd, 4360, iImage, 0);
		}
		
		
		/// <summary>
		/// Ignores all four parameters and returns false; RASPBDLGFUNC below has an empty body.
		/// </summary>
		public unsafe static bool RASADFUNC(__Psz P1, __Psz P2, _winRASADPARAMS* P3, UInt32* P4)
		{
			return false;
		}
		
		
		public unsafe static void RASPBDLGFUNC(UInt32 P1, UInt32 P2, __Psz P3, void* P4)
		{
		}
		
		
		/// <summary>
		/// Negates its argument, so 5 gives -5.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { "x" })]
		public static Int32 EIRESID(params __Usual[] Args)
		{
			__Usual x = default(__Usual);
			if (Args != null && Args.Length > 0)
			{
				x = Args[0];
			}
			return (Int32)x * (-1);
		}
		
		
		/// <summary>
		/// Creates a new WinDLLVersion on every call and returns its MajorVersion; nothing is
		/// cached.
		/// </summary>
		public static UInt32 GetDLLMajorVersion(String cDLL)
		{
			WinDLLVersion aVersion = new WinDLLVersion((__Usual)cDLL);
			return aVersion.MajorVersion;
		}
		
		
		[ClipperCallingConventionAttribute(new string[] { })]
		public static UInt32 GetShellMajorVersion(params __Usual[] Args)
		{
			return GetDLLMajorVersion((String)"SHELL32.DLL");
		}
		
		
		public unsafe static bool ListView_SetItem(void* hwnd, _winLV_ITEM* pitem)
		{
			return SendMessage(hwnd, 4102, 0U, (Int32)pitem) != 0;
		}
		
		
		/// <summary>
		/// Asks for the shell's major version on each call. Version 5 gives 488 and version 6 gives
		/// 504; every other version, including 4 and 7, gives 88.
		/// </summary>
		[ClipperCallingConventionAttribute(new string[] { })]
		public static UInt32 SizeOfNotifyIconData(params __Usual[] Args)
		{
			UInt32 nDll = GetShellMajorVersion(new __Usual[0]);
			UInt32 size;
			if (nDll == 5)
			{
				size = 488U;
			}
			else if (nDll == 6)
			{
				size = 504U;
			}
			else
			{
				size = 88U;
			}
			return size;
		}
		
		
		public unsafe static void* TreeView_GetPrevVisible(void* hwnd, void* hitem)
		{
			return TreeView_GetNextItem(hwnd, hitem, TVGN_PREVIOUSVISIBLE);
		}
		
		
		/// <summary>
		/// The tree-view navigation helpers share this method: _code goes in wParam, the item
		/// handle in lParam, and the reply is cast to a pointer. TreeView_GetPrevSibling,
		/// GetNextSibling, GetFirstVisible and GetPrevVisible only supply the code.
		/// </summary>
		public unsafe static void* TreeView_GetNextItem(void* hwnd, void* hitem, UInt32 _code)
		{
			return (void*)SendMessage(hwnd, 4362, _code, (Int32)hitem);
		}
		
		
		/// <summary>
		/// Moves phhk from the last parameter to the first argument of CallNextHookEx; the other
		/// arguments keep their order.
		/// </summary>
		public unsafe static Int32 DefHookProc(Int32 nCode, UInt32 wParam, Int32 lParam, void* phhk)
		{
			return CallNextHookEx(phhk, nCode, wParam, lParam);
		}
		
		
		/// <summary>
		/// The index i goes in wParam; any nonzero reply maps to true.
		/// </summary>
		public unsafe static bool TabCtrl_DeleteItem(void* hwnd, Int32 i)
		{
			return SendMessage(hwnd, 4872, (UInt32)i, 0) != 0;
		}


		/// <summary>
		/// The buffer pointer goes in lParam; any nonzero reply maps to true.
		/// </summary>
		public unsafe static bool TreeView_GetISearchString(void* hwndTV, __Psz lpsz)
		{
			return SendMessage(hwndTV, 4375, 0U, (Int32)lpsz) != 0;
		}

	}
}
