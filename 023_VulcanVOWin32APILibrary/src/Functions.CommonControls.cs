/*
 * Static wrappers that turn Win32 macro-style calls into calls on other functions of the same
 * partial class. Most send a fixed message number through SendMessage, packing the caller's index,
 * flags or coordinates into wParam and lParam. The rest are pure bit-packing helpers for colours,
 * locale and language identifiers, raster-operation codes and address tests. Methods tagged
 * ClipperCallingConvention take a params array of __Usual, copy whichever positional arguments
 * were supplied and leave the rest at default before converting them. No state is kept between
 * calls, so each result comes straight from the wrapped call or expression.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
namespace VulcanVOWin32APILibrary
{
	public sealed unsafe partial class Functions
	{

		
		public static short SQL_POSITION_TO(void* hstmt, ushort irow)
		{
			// Each SQL_* helper calls SQLSetPos with the row, an operation code and a lock value:
			// operation 0 here and for locking, 1 for refresh, 2 for update and 4 for add.
			// Positioning, update and add always pass lock 0, while lock and refresh forward the
			// caller's value.
			return SQLSetPos(hstmt, irow, (ushort)(0), (ushort)(0));
		}
		public static short SQL_LOCK_RECORD(void* hstmt, ushort irow, ushort fLock)
		{
			return SQLSetPos(hstmt, irow, (ushort)(0), fLock);
		}
		public static short SQL_REFRESH_RECORD(void* hstmt, ushort irow, ushort fLock)
		{
			return SQLSetPos(hstmt, irow, (ushort)(1), fLock);
		}
		public static short SQL_UPDATE_RECORD(void* hstmt, ushort irow)
		{
			return SQLSetPos(hstmt, irow, (ushort)(2), (ushort)(0));
		}
		public static short SQL_ADD_RECORD(void* hstmt, ushort irow)
		{
			return SQLSetPos(hstmt, irow, (ushort)(4), (ushort)(0));
		}
		public static ushort Get_Device_lParam(uint lParam)
		{
			// 61440 is 0xF000, so only the top four bits of the high word survive; for lParam
			// 0x81230000 the high word 0x8123 masks to 0x8000.
			return (ushort)(VulcanRTFuncs.Functions.HiWord(lParam) & 61440);
		}
		public static ushort Get_Flags_lParam(uint lParam)
		{
			// Only the low word is kept, so lParam 0x81230012 gives 0x0012.
			return VulcanRTFuncs.Functions.LoWord(lParam);
		}
		public static ushort Get_KeyState_lParam(uint lParam)
		{
			// Key state and flags share the low word, so this just reuses Get_Flags_lParam.
			return Get_Flags_lParam(lParam);
		}
		public static uint Get_AppCommand_lParam(uint lParam)
		{
			// HiWord yields at most 0xFFFF, and the mask 4294905855 (0xFFFF0FFF) clears bits 12 to
			// 15 of it, so high word 0x8123 becomes 0x0123.
			return VulcanRTFuncs.Functions.HiWord(lParam) & 4294905855;
		}
		public static bool Header_SetItem(void* hwndHD, int i, _winHD_ITEM* phdi)
		{
			// The item index goes in wParam and the structure pointer is narrowed through nint to
			// int for lParam; any nonzero reply is reported as true, the same pattern every bool
			// wrapper below follows.
			return SendMessage(hwndHD, 4612, (uint)(i), (int)(void*)(nint)(phdi)) != 0;
		}
		public static bool TreeView_GetItem(void* hwnd, _winTV_ITEM* pitem)
		{
			return SendMessage(hwnd, 4364, 0, (int)(void*)(nint)(pitem)) != 0;
		}
		public static uint ListView_GetItemState(void* hwndLV, uint i, int mask)
		{
			// The mask travels in lParam and the int reply is reinterpreted as uint without a
			// range check.
			return (uint)SendMessage(hwndLV, 4140, i, mask);
		}
		public static ushort LANGIDFROMLCID(uint lcid)
		{
			// 1048575 is 0xFFFFF, and the ushort cast then keeps only the low 16 bits, so lcid
			// 0x00010409 gives 0x0409.
			return (ushort)(lcid & 1048575);
		}
		[ClipperCallingConvention("c", "m", "y", "k")]
		public static uint CMYK(params __Usual[] __args__)
		{
			// Arguments the caller leaves out stay at their default __Usual value before the byte
			// casts below.
			__Usual c=default; __Usual m=default; __Usual y=default; __Usual k=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {c = __args__[0]; }
				if (__args__.Length>1) {m = __args__[1]; }
				if (__args__.Length>2) {y = __args__[2]; }
				if (__args__.Length>3) {k = __args__[3]; }
			}
			// The first argument fills bits 0 to 7, the second bits 8 to 15, the third bits 16 to
			// 23 and the fourth bits 24 to 31; each is cast to byte first, so larger values keep
			// only their low byte. Arguments 1, 2, 3, 4 give 0x04030201.
			var mBits = (ushort)((uint)(byte)(m) << 8);
			var yBits = (uint)((byte)(y)) << 16;
			var kBits = (uint)((byte)(k)) << 24;
			var lowBytes = (uint)((byte)(c) | (uint)(mBits));
			var highBytes = yBits | kBits;
			return lowBytes | highBytes;
		}
		public static int MAKELPARAM(ushort l, ushort h)
		{
			// Packing is delegated to MakeLong, with l passed as the first argument and h as the
			// second.
			return VulcanRTFuncs.Functions.MakeLong(l, h);
		}
		public static bool ListView_Arrange(void* hwndLV, uint _code)
		{
			return SendMessage(hwndLV, 4118, _code, 0) != 0;
		}
		public static bool FreeModule(void* hLibModule)
		{
			return FreeLibrary(hLibModule);
		}
		public static void* GlobalDiscard(void* h)
		{
			// Both discard helpers call the matching ReAlloc with size 0 and flag value 2 and
			// return whatever handle it gives back.
			return GlobalReAlloc(h, 0, 2);
		}
		public static void* LocalDiscard(void* h)
		{
			return LocalReAlloc(h, 0, 2);
		}
		[ClipperCallingConvention("lgid", "srtid")]
		public static uint MAKELCID(params __Usual[] __args__)
		{
			__Usual lgid=default; __Usual srtid=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {lgid = __args__[0]; }
				if (__args__.Length>1) {srtid = __args__[1]; }
			}
			// The second argument lands in bits 16 to 31 and the first in bits 0 to 15, each
			// truncated to ushort first; 0x0409 with 0x0001 gives 0x00010409.
			var srtidBits = (uint)((ushort)(srtid)) << 16;
			var lgidBits = (uint)((ushort)(lgid));
			return srtidBits | lgidBits;
		}
		[ClipperCallingConvention()]
		public static uint GetLastError(params __Usual[] __args__)
		{
			// Any arguments are ignored; the value is the error code the marshaller recorded for
			// the last platform-invoke call on this thread that was declared to set it, so it must
			// be read right after that call.
			return (uint)Marshal.GetLastWin32Error();
		}
		public static int ListView_GetStringWidth(void* hwndLV, __Psz _psz)
		{
			return SendMessage(hwndLV, 4113, 0, (int)_psz);
		}
		public static void* TreeView_SetImageList(void* hwnd, void* himl, uint iImage)
		{
			return (void*)SendMessage(hwnd, 4361, iImage, (int)(void*)(nint)(himl));
		}
		public static void TabCtrl_RemoveImage(void* hwnd, uint i)
		{
			// The control's reply is discarded.
			SendMessage(hwnd, 4906, i, 0);
			return ;
		}
		public static int TabCtrl_AdjustRect(void* hwnd, bool bLarger, _winRECT* prc)
		{
			// The bool is mapped to 1 or 0 in wParam, and the rectangle is passed by pointer
			// rather than by value.
			return SendMessage(hwnd, 4904, (uint)(bLarger ? 1 : 0), (int)(void*)(nint)(prc));
		}
		public static bool TabCtrl_GetItem(void* hwnd, int iItem, _winTC_ITEM* pitem)
		{
			return SendMessage(hwnd, 4869, (uint)(iItem), (int)(void*)(nint)(pitem)) != 0;
		}
		public static int TabCtrl_GetRowCount(void* hwnd)
		{
			return SendMessage(hwnd, 4908, 0, 0);
		}
		public static bool TreeView_SortChildren(void* hwnd, void* hitem, uint recurse)
		{
			return SendMessage(hwnd, 4371, recurse, (int)(void*)(nint)(hitem)) != 0;
		}
		public static void* CreateDialogIndirect(void* hInstance, _winDLGTEMPLATE* lpTemplate, void* hwndParent, void* lpDialogFunc)
		{
			// Same as CreateDialogIndirectParam with an initialisation value of 0.
			return CreateDialogIndirectParam(hInstance, lpTemplate, hwndParent, lpDialogFunc, 0);
		}
		public static int TabCtrl_GetItemCount(void* hwnd)
		{
			return SendMessage(hwnd, 4868, 0, 0);
		}
		public static int WSAMAKEASYNCREPLY(ushort buflen, ushort error)
		{
			return VulcanRTFuncs.Functions.MakeLong(buflen, error);
		}
		public static bool ISTAG(uint x)
		{
			// True only for 10, 12 or 15; every other value, including 0, yields false.
			return x == 10 || x == 12 || x == 15;
		}
		public static uint SECURITY_INTERNET_MASK()
		{
			// 61440 is 0xF000, the top four bits of a 16-bit value.
			return 61440u;
		}
		public static bool Animate_Play(void* hwnd, ushort wFrom, ushort wTo, uint dwRep)
		{
			// The repeat count goes in wParam, the start frame in the low word of lParam and the
			// end frame in the high word; frames 2 to 5 pack to 0x00050002.
			return SendMessage(hwnd, 1125, dwRep, VulcanRTFuncs.Functions.MakeLong(wFrom, wTo)) != 0;
		}
		public static void LPSERVICE_MAIN_FUNCTION(uint dwNumServicesArgs, void* lpServiceArgVectors)
		{
			return ;
		}
		public static bool Animate_Open(void* hwnd, __Psz szName)
		{
			return SendMessage(hwnd, 1124, 0, (int)szName) != 0;
		}
		public static uint FTP_TRANSFER_TYPE_MASK()
		{
			return 3u;
		}
		public static int INTERNET_MAX_URL_LENGTH()
		{
			return 2083;
		}
		public static uint INTERNET_FLAGS_MASK()
		{
			// 4294967291 is 0xFFFFFFFB, a mask that clears only bit 2.
			return 4294967291u;
		}
		public static void InternetStatusCallback(void* hInternet, uint dwContext, uint dwInternetStatus, void* pStatusInformation, uint dwStatusInfoLength)
		{
			return ;
		}
		public static int ImageList_AddIcon(void* himl, void* hicon)
		{
			// An index of -1 makes ImageList_ReplaceIcon append the icon instead of replacing one,
			// and the index it returns is passed back.
			return ImageList_ReplaceIcon(himl, -1, hicon);
		}
		public static void* ImageList_ExtractIcon(void* hi, void* himl, int i)
		{
			// The icon is fetched with flags 0.
			return ImageList_GetIcon(himl, i, 0);
		}
		public static int TabCtrl_GetCurSel(void* hwnd)
		{
			return SendMessage(hwnd, 4875, 0, 0);
		}
		public static void* ImageList_LoadBitmap(void* hi, __Psz lpbmp, int cx, int cGrow, uint crMask)
		{
			// The two trailing arguments of ImageList_LoadImage are fixed at 0.
			return ImageList_LoadImage(hi, lpbmp, cx, cGrow, crMask, 0, 0);
		}
		public static bool Header_GetItem(void* hwndHD, int i, _winHD_ITEM* phdi)
		{
			return SendMessage(hwndHD, 4611, (uint)(i), (int)(void*)(nint)(phdi)) != 0;
		}
		public static void* ListView_GetImageList(void* hwnd, int iImageList)
		{
			return (void*)SendMessage(hwnd, 4098, (uint)(iImageList), 0);
		}
		public static uint INDEXTOSTATEIMAGEMASK(ushort i)
		{
			// Multiplying by 4096 is a left shift by 12, placing the index in bits 12 to 15 when
			// it is below 16; index 2 gives 0x2000.
			return (uint)(i) * (uint)(ushort)(4096);
		}
		public static bool ListView_DeleteItem(void* hwnd, int i)
		{
			return SendMessage(hwnd, 4104, (uint)(i), 0) != 0;
		}
		public static int ListView_GetNextItem(void* hwnd, int i, ushort flags)
		{
			// The flags sit in the low word of lParam with a zero high word; a start index of -1
			// reaches wParam as 0xFFFFFFFF through the uint cast.
			return SendMessage(hwnd, 4108, (uint)(i), MAKELPARAM(flags, (ushort)(0)));
		}
		public static int ListView_FindItem(void* hwnd, int iStart, _winLV_FINDINFO* plvfi)
		{
			return SendMessage(hwnd, 4109, (uint)(iStart), (int)(void*)(nint)(plvfi));
		}
		public static bool ListView_SetItemPosition(void* hwndLV, int i, ushort x, ushort y)
		{
			// x becomes the low word and y the high word of lParam, so each coordinate is limited
			// to the range 0 to 65535.
			return SendMessage(hwndLV, 4111, (uint)(i), MAKELPARAM(x, y)) != 0;
		}
		public static bool ListView_EnsureVisible(void* hwndLV, int i, ushort fPartialOK)
		{
			return SendMessage(hwndLV, 4115, (uint)(i), MAKELPARAM(fPartialOK, (ushort)(0))) != 0;
		}
		public static void* ListView_EditLabel(void* hwndLV, int i)
		{
			return (void*)SendMessage(hwndLV, 4119, (uint)(i), 0);
		}
		public static void* ListView_GetEditControl(void* hwndLV)
		{
			return (void*)SendMessage(hwndLV, 4120, 0, 0);
		}
		public static void* RtlZeroMemory(void* Destination, int Length)
		{
			// The destination is filled with zero bytes by MemSet, and its return value is passed
			// back.
			return VulcanRTFuncs.Functions.MemSet(Destination, 0, (uint)(Length));
		}
		public static int ListView_InsertColumn(void* hwnd, int iCol, _winLV_COLUMN* pcol)
		{
			return SendMessage(hwnd, 4123, (uint)(iCol), (int)(void*)(nint)(pcol));
		}
		public static bool ListView_DeleteColumn(void* hwnd, int iCol)
		{
			return SendMessage(hwnd, 4124, (uint)(iCol), 0) != 0;
		}
		public static int ListView_GetColumnWidth(void* hwnd, int iCol)
		{
			return SendMessage(hwnd, 4125, (uint)(iCol), 0);
		}
		public static uint ListView_GetTextBkColor(void* hwnd)
		{
			return (uint)SendMessage(hwnd, 4133, 0, 0);
		}
		public static bool ListView_SetTextBkColor(void* hwnd, uint clrTextBk)
		{
			return SendMessage(hwnd, 4134, 0, (int)clrTextBk) != 0;
		}
		public static int ListView_GetCountPerPage(void* hwndLV)
		{
			return SendMessage(hwndLV, 4136, 0, 0);
		}
		public static bool ListView_Update(void* hwndLV, uint i)
		{
			return SendMessage(hwndLV, 4138, i, 0) != 0;
		}
		public static void ListView_SetItemCount(void* hwndLV, uint cItems)
		{
			// The control's reply is discarded.
			SendMessage(hwndLV, 4143, cItems, 0);
			return ;
		}
		public static bool ListView_GetISearchString(void* hwndLV, __Psz lpsz)
		{
			return SendMessage(hwndLV, 4148, 0, (int)lpsz) != 0;
		}
		public static void* TreeView_InsertItem(void* hwnd, _winTV_INSERTSTRUCT* lpis)
		{
			return (void*)SendMessage(hwnd, 4352, 0, (int)(void*)(nint)(lpis));
		}
		public static bool TreeView_DeleteAllItems(void* hwnd)
		{
			// 4294901760 is 0xFFFF0000; it exceeds int.MaxValue, so the unchecked cast
			// reinterprets it as a negative int with the same bits.
			return SendMessage(hwnd, 4353, 0, unchecked((int)4294901760L)) != 0;
		}
		public static bool TreeView_Expand(void* hwnd, void* hitem, uint _code)
		{
			return SendMessage(hwnd, 4354, _code, (int)(void*)(nint)(hitem)) != 0;
		}
		public static uint TreeView_GetCount(void* hwnd)
		{
			return (uint)SendMessage(hwnd, 4357, 0, 0);
		}
		public static uint TreeView_GetIndent(void* hwnd)
		{
			return (uint)SendMessage(hwnd, 4358, 0, 0);
		}
		public static bool TreeView_SetIndent(void* hwnd, uint indent)
		{
			return SendMessage(hwnd, 4359, indent, 0) != 0;
		}
		public static void* TreeView_GetChild(void* hwnd, void* hitem)
		{
			// Getting the child, the parent or the next visible item differs only in the relation
			// code 4, 3 or 6 passed to TreeView_GetNextItem.
			return TreeView_GetNextItem(hwnd, hitem, 4);
		}
		public static void* TreeView_GetParent(void* hwnd, void* hitem)
		{
			return TreeView_GetNextItem(hwnd, hitem, 3);
		}
		public static void* TreeView_GetNextVisible(void* hwnd, void* hitem)
		{
			return TreeView_GetNextItem(hwnd, hitem, 6);
		}
		public static void* TreeView_SelectDropTarget(void* hwnd, void* hitem)
		{
			// Both select helpers forward to TreeView_Select and differ only in the action code.
			return TreeView_Select(hwnd, hitem, 8);
		}
		public static void* TreeView_SelectSetFirstVisible(void* hwnd, void* hitem)
		{
			return TreeView_Select(hwnd, hitem, TVGN_FIRSTVISIBLE);
		}
		public static void* TreeView_GetEditControl(void* hwnd)
		{
			return (void*)SendMessage(hwnd, 4367, 0, 0);
		}
		public static uint TreeView_GetVisibleCount(void* hwnd)
		{
			return (uint)SendMessage(hwnd, 4368, 0, 0);
		}
		public static void* TabCtrl_GetImageList(void* hwnd)
		{
			return (void*)SendMessage(hwnd, 4866, 0, 0);
		}
		public static bool TabCtrl_DeleteAllItems(void* hwnd)
		{
			return SendMessage(hwnd, 4873, 0, 0) != 0;
		}
		public static bool TabCtrl_GetItemRect(void* hwnd, int i, _winRECT* prc)
		{
			return SendMessage(hwnd, 4874, (uint)(i), (int)(void*)(nint)(prc)) != 0;
		}
		public static int TabCtrl_SetCurSel(void* hwnd, uint i)
		{
			return SendMessage(hwnd, 4876, i, 0);
		}
		public static bool TabCtrl_SetItemExtra(void* hwndTC, uint cb)
		{
			return SendMessage(hwndTC, 4878, cb, 0) != 0;
		}
		public static uint TabCtrl_SetItemSize(void* hwnd, ushort x, ushort y)
		{
			// The width goes in the low word and the height in the high word of lParam; the reply
			// is reinterpreted as uint.
			return (uint)SendMessage(hwnd, 4905, 0, MAKELPARAM(x, y));
		}
		public static void TabCtrl_SetPadding(void* hwnd, ushort cx, ushort cy)
		{
			SendMessage(hwnd, 4907, 0, MAKELPARAM(cx, cy));
			return ;
		}
		public static void TabCtrl_SetToolTips(void* hwnd, uint hwndTT)
		{
			// The tooltip window is passed as a uint in wParam, not as a pointer.
			SendMessage(hwnd, 4910, hwndTT, 0);
			return ;
		}
		public static void TabCtrl_SetCurFocus(void* hwnd, uint i)
		{
			SendMessage(hwnd, 4912, i, 0);
			return ;
		}
		public static bool Animate_Stop(void* hwnd)
		{
			return SendMessage(hwnd, 1126, 0, 0) != 0;
		}
		public static bool Animate_Close(void* hwnd)
		{
			// Closing reuses the open message with a null name.
			return Animate_Open(hwnd, new __Psz((string)null));
		}
		public static bool Animate_Seek(void* hwnd, ushort frame)
		{
			// Playing from a frame to that same frame once leaves the animation on it; frame 7
			// gives lParam 0x00070007 with a repeat count of 1.
			return Animate_Play(hwnd, frame, frame, 1);
		}
		public static bool ListView_SetBkColor(void* hwnd, uint clrBk)
		{
			return SendMessage(hwnd, 4097, 0, (int)clrBk) != 0;
		}
		public static void* ListView_SetImageList(void* hwnd, void* himl, uint iImageList)
		{
			return (void*)SendMessage(hwnd, 4099, iImageList, (int)(void*)(nint)(himl));
		}
		public static bool ListView_GetItem(void* hwnd, _winLV_ITEM* pitem)
		{
			return SendMessage(hwnd, 4101, 0, (int)(void*)(nint)(pitem)) != 0;
		}
		public static uint ListView_GetCallbackMask(void* hwnd)
		{
			return (uint)SendMessage(hwnd, 4106, 0, 0);
		}
		public static bool ListView_GetItemPosition(void* hwndLV, int i, _winPOINT* ppt)
		{
			return SendMessage(hwndLV, 4112, (uint)(i), (int)(void*)(nint)(ppt)) != 0;
		}
		public static int ListView_HitTest(void* hwndLV, _winLV_HITTESTINFO* pinfo)
		{
			return SendMessage(hwndLV, 4114, 0, (int)(void*)(nint)(pinfo));
		}
		public static bool ListView_Scroll(void* hwndLV, int dx, int dy)
		{
			// dx is reinterpreted as uint in wParam, while dy goes into lParam unchanged.
			return SendMessage(hwndLV, 4116, (uint)(dx), dy) != 0;
		}
		public static bool ListView_RedrawItems(void* hwndLV, int iFirst, int iLast)
		{
			return SendMessage(hwndLV, 4117, (uint)(iFirst), iLast) != 0;
		}
		public static bool ListView_SetColumn(void* hwnd, int iCol, _winLV_COLUMN* pcol)
		{
			return SendMessage(hwnd, 4122, (uint)(iCol), (int)(void*)(nint)(pcol)) != 0;
		}
		public static bool ListView_SetColumnWidth(void* hwnd, int iCol, short cx)
		{
			// A negative cx keeps its bit pattern through the ushort cast, so -1 reaches the
			// control as 0xFFFF in the low word.
			return SendMessage(hwnd, 4126, (uint)(iCol), MAKELPARAM((ushort)(cx), (ushort)(0))) != 0;
		}
		public static void* ListView_CreateDragImage(void* hwnd, int i, _winPOINT* lpptUpLeft)
		{
			return (void*)SendMessage(hwnd, 4129, (uint)(i), (int)(void*)(nint)(lpptUpLeft));
		}
		public static bool ListView_GetViewRect(void* hwnd, _winRECT* prc)
		{
			return SendMessage(hwnd, 4130, 0, (int)(void*)(nint)(prc)) != 0;
		}
		public static bool ListView_SetTextColor(void* hwnd, uint clrText)
		{
			return SendMessage(hwnd, 4132, 0, (int)clrText) != 0;
		}
		public static bool ListView_GetOrigin(void* hwndLV, _winPOINT* ppt)
		{
			return SendMessage(hwndLV, 4137, 0, (int)(void*)(nint)(ppt)) != 0;
		}
		public static bool TreeView_SetItem(void* hwnd, _winTV_ITEM* pitem)
		{
			return SendMessage(hwnd, 4365, 0, (int)(void*)(nint)(pitem)) != 0;
		}
		/// <summary>
		/// The SDK macro: sets the item's state image to 2 (checked) or 1 (unchecked) through
		/// TVM_SETITEM with mask TVIF_STATE and state mask TVIS_STATEIMAGEMASK.
		/// </summary>
		public static bool TreeView_SetCheckState(void* hwnd, void* hitem, bool fCheck)
		{
			_winTV_ITEM item;
			item = default(_winTV_ITEM);
			item.mask = 8;
			item.hItem = (System.IntPtr)hitem;
			// 61440 is 0xF000, so only bits 12 to 15 of state are applied, which is exactly where
			// the next line places the image index: checked gives 0x2000 and unchecked gives
			// 0x1000.
			item.stateMask = 61440;
			item.state = (uint)(fCheck ? 2 : 1) << 12;
			// The structure lives on this method's stack, so its address is valid only for the
			// duration of this synchronous send.
			return TreeView_SetItem(hwnd, &item);
		}
		public static void* TreeView_EditLabel(void* hwnd, void* hitem)
		{
			return (void*)SendMessage(hwnd, 4366, 0, (int)(void*)(nint)(hitem));
		}
		public static void* TreeView_HitTest(void* hwnd, _winTV_HITTESTINFO* lpht)
		{
			return (void*)SendMessage(hwnd, 4369, 0, (int)(void*)(nint)(lpht));
		}
		public static void* TreeView_CreateDragImage(void* hwnd, void* hitem)
		{
			return (void*)SendMessage(hwnd, 4370, 0, (int)(void*)(nint)(hitem));
		}
		public static bool TreeView_SortChildrenCB(void* hwnd, _winTV_SORTCB* psort, uint recurse)
		{
			return SendMessage(hwnd, 4373, recurse, (int)(void*)(nint)(psort)) != 0;
		}
		public static void* TabCtrl_SetImageList(void* hwnd, void* himl)
		{
			return (void*)SendMessage(hwnd, 4867, 0, (int)(void*)(nint)(himl));
		}
		public static bool TabCtrl_SetItem(void* hwnd, int iItem, _winTC_ITEM* pitem)
		{
			return SendMessage(hwnd, 4870, (uint)(iItem), (int)(void*)(nint)(pitem)) != 0;
		}
		[ClipperCallingConvention("fore", "back")]
		public static uint MAKEROP4(params __Usual[] __args__)
		{
			__Usual fore=default; __Usual back=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {fore = __args__[0]; }
				if (__args__.Length>1) {back = __args__[1]; }
			}
			// back is shifted left by 8 and masked with 0xFF000000, so only its bits 16 to 23
			// survive, moved into 24 to 31; fore is ORed in unmasked. With back 0x00AA0029, the
			// shift gives 0xAA002900 and the mask 0xAA000000.
			var backShifted = (uint)(back) << 8;
			var backBits = backShifted & 4278190080u;
			var foreBits = (uint)(fore);
			return backBits | foreBits;
		}
		[ClipperCallingConvention("cmyk")]
		public static byte GetMValue(params __Usual[] __args__)
		{
			__Usual cmyk=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {cmyk = __args__[0]; }
			}
			// Truncating to ushort and shifting right by 8 keeps bits 8 to 15, so 0x04030201 gives
			// 0x02.
			return (byte)((ushort)(cmyk) >> 8);
		}
		[ClipperCallingConvention("cmyk")]
		public static byte GetYValue(params __Usual[] __args__)
		{
			__Usual cmyk=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {cmyk = __args__[0]; }
			}
			// Shifting right by 16 and casting to byte keeps bits 16 to 23, so 0x04030201 gives
			// 0x03.
			return (byte)((uint)(cmyk) >> 16);
		}
		public static byte GetRValue(uint rgb)
		{
			// Only the low byte is kept, so 0x00123456 gives 0x56.
			return (byte)(rgb);
		}
		public static byte GetGValue(uint rgb)
		{
			// The ushort cast drops bits 16 and above before the shift, so 0x00123456 becomes
			// 0x3456 and then 0x34.
			var shifted = (ushort)((uint)(ushort)rgb >> 8);
			return unchecked((byte)(shifted));
		}
		public static byte GetBValue(uint rgb)
		{
			// 0x00123456 shifted right by 16 is 0x12, and the byte cast drops anything above bit
			// 7.
			var shifted = rgb >> 16;
			return unchecked((byte)(shifted));
		}
		[ClipperCallingConvention("a", "b")]
		public static double Int64ShraMod32(params __Usual[] __args__)
		{
			__Usual a=default; __Usual b=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {a = __args__[0]; }
				if (__args__.Length>1) {b = __args__[1]; }
			}
			// a is converted to double, rewrapped as a __Usual and shifted by b through __Usual's
			// shift operator, and the result is converted back to double.
			var aValue = (double)(a);
			return (double)((__Usual)(aValue) >> b);
		}
		[ClipperCallingConvention("a", "b")]
		public static double Int64ShrlMod32(params __Usual[] __args__)
		{
			__Usual a=default; __Usual b=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {a = __args__[0]; }
				if (__args__.Length>1) {b = __args__[1]; }
			}
			// Same steps as Int64ShraMod32: convert to double, shift as a __Usual, convert back.
			var aValue = (double)(a);
			return (double)((__Usual)(aValue) >> b);
		}
		[ClipperCallingConvention("p", "s")]
		public static ushort MAKELANGID(params __Usual[] __args__)
		{
			__Usual p=default; __Usual s=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {p = __args__[0]; }
				if (__args__.Length>1) {s = __args__[1]; }
			}
			// The second argument is shifted into bits 10 and above, and the first is ORed into
			// the low bits without masking; 0x09 with 0x01 gives 0x0409.
			return (ushort)((ushort)((ushort)(s) << 10) | (ushort)(p));
		}
		[ClipperCallingConvention("lgid")]
		public static ushort PRIMARYLANGID(params __Usual[] __args__)
		{
			__Usual lgid=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {lgid = __args__[0]; }
			}
			// 1023 is 0x3FF, keeping bits 0 to 9, so 0x0409 gives 0x009.
			return (ushort)((ushort)(lgid) & 1023);
		}
		[ClipperCallingConvention("lgid")]
		public static ushort SUBLANGID(params __Usual[] __args__)
		{
			__Usual lgid=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {lgid = __args__[0]; }
			}
			// Shifting right by 10 keeps the bits above the low ten, so 0x0409 gives 1.
			return (ushort)((ushort)(lgid) >> 10);
		}
		public static ushort SORTVERSIONFROMLCID(uint lcid)
		{
			// Bits 20 to 23 are extracted, so 0x00100409 gives 1.
			return (ushort)(lcid >> 20 & 15);
		}
		public static uint MAKESORTLCID(uint lgid, uint srtid, uint ver)
		{
			// After shifting left by 20, only the low 12 bits of ver remain inside 32 bits, and
			// the 0xFFFFF mask applied first does not change that.
			ver &= 1048575;
			// The uint arguments convert to __Usual for the params call; ver 1, lgid 0x0409 and
			// srtid 0 give 0x00100409.
			return ver << 20 | MAKELCID(lgid, srtid);
		}
		public static void* RtlCopyMemory(void* Destination, void* Source, uint Length)
		{
			return VulcanRTFuncs.Functions.MemCopy(Destination, Source, Length);
		}
		public static void* RtlFillMemory(void* Destination, int Length, uint Fill)
		{
			// Only the low byte of Fill is written into every byte of the range.
			return VulcanRTFuncs.Functions.MemSet(Destination, (byte)(Fill), (uint)(Length));
		}
		public static uint WorkItemFunc(void* pvContext)
		{
			return 0u;
		}
		public static void WaitOrTimerCallback(void* pvContext, bool lTimerOrWaitFired)
		{
			return ;
		}
		public static ushort SORTIDFROMLCID(uint lcid)
		{
			// Masking with 0xFFFFF and shifting right by 16 leaves bits 16 to 19, so 0x00010409
			// gives 1.
			var sortBits = 1048575 & lcid;
			return (ushort)(sortBits >> 16);
		}
		[ClipperCallingConvention("i")]
		public static uint IN_CLASSA(params __Usual[] __args__)
		{
			var RetVal=uint.MaxValue; __Usual i=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {i = __args__[0]; }
			}
			// The result is 1 when bit 31 is clear and 0 otherwise: 0x0A000001 gives 1 and
			// 0x80000000 gives 0.
			if (((uint)(i) & 2147483648u) == 0)
			{
				RetVal = 1;
			}
			else
			{
				RetVal = 0;
			}
			return RetVal;
		}
		[ClipperCallingConvention("i")]
		public static uint IN_CLASSB(params __Usual[] __args__)
		{
			var RetVal=uint.MaxValue; __Usual i=default;
			if (__args__ != null)
			{
				if (__args__.Length>0) {i = __args__[0]; }
			}
			// The top two bits must be binary 10: 0x80010203 gives 1, while 0xC0000000 and
			// 0x00000001 give 0.
			if (((uint)(i) & 3221225472u) == 2147483648u)
			{
				RetVal = 1;
			}
			else
			{
				RetVal = 0;
			}
			return RetVal;
		}
		public static void* CreateWindow(__Psz lpClassName, __Psz lpWindowName, uint dwStyle, int x, int y, int nWidth, int nHeight, void* hwndParent, void* hMenu, void* hInstance, void* lpParam)
		{
			return CreateWindowEx(0, lpClassName, lpWindowName, dwStyle, x, y, nWidth, nHeight, hwndParent, hMenu, hInstance, lpParam);
		}
		public static uint _IO(uint x, uint y)
		{
			// 536870912 is 0x20000000; x moves to bits 8 and above and y is ORed into the low
			// bits, so 0x66 and 0x7E give 0x2000667E.
			return 536870912u | (x << 8 | y);
		}
		public static uint IN_CLASSC(int i)
		{
			var RetVal = default(uint);
			// The int is reinterpreted as uint, so negative inputs keep their bits; the top three
			// bits must be binary 110, so 0xC0A80001 gives 1 and 0xE0000000 gives 0.
			if (((uint)(i) & 3758096384u) == 3221225472u)
			{
				RetVal = 1;
			}
			else
			{
				RetVal = 0;
			}
			return RetVal;
		}
		public static bool ExitWindows(uint dwReserved, uint _code)
		{
			return ExitWindowsEx(0, uint.MaxValue);
		}
		public static void* CreateDialog(void* hInstance, __Psz lpName, void* hwndParent, void* lpDialogFunc)
		{
			return CreateDialogParam(hInstance, lpName, hwndParent, lpDialogFunc, 0);
		}
		public static int DialogBox(void* hInstance, __Psz lpTemplate, void* hwndParent, void* lpDialogFunc)
		{
			return DialogBoxParam(hInstance, lpTemplate, hwndParent, lpDialogFunc, 0);
		}
		public static void* GetNextWindow(void* hwnd, uint cCmd)
		{
			return GetWindow(hwnd, cCmd);
		}
		public static void* GetWindowTask(void* hwnd)
		{
			// A null out pointer skips the process id, and the thread id that
			// GetWindowThreadProcessId returns is cast to a pointer.
			return (void*)GetWindowThreadProcessId(hwnd, null);
		}
		public static void* CopyCursor(void* pcur)
		{
			return CopyIcon(pcur);
		}
		public static int POINTTOPOINTS(_winPOINT* pt)
		{
			// Each coordinate is truncated to its low 16 bits, so -1 becomes 0xFFFF; the point (3,
			// -1) packs to 0xFFFF0003 with x in the low word.
			var x = unchecked((ushort)(pt->x));
			var y = unchecked((ushort)(pt->y));
			return VulcanRTFuncs.Functions.MakeLong(x, y);
		}
		public static bool PostAppMessage(uint idThread, uint wMsg, uint wParam, int lParam)
		{
			// The first argument is used directly as a thread id by PostThreadMessage.
			return PostThreadMessage(idThread, wMsg, wParam, lParam);
		}
		public static bool EnumTaskWindows(uint hTask, void* lpfn, int lParam)
		{
			// hTask is passed on as the thread id whose windows EnumThreadWindows walks, and the
			// callback and lParam are forwarded unchanged.
			return EnumThreadWindows(hTask, lpfn, lParam);
		}
	}
}
