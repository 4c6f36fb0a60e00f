using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Rt = VulcanRTFuncs.Functions;
using Win = VulcanVOWin32APILibrary.Functions;

#pragma warning disable RS0016 // Add public types and members to the declared API
namespace VulcanVOGUIClasses
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [System.Runtime.CompilerServices.CompilerGlobalScope]
    public sealed partial class Functions
    {
        /// <summary>
        /// Win32 stock-object indices; __ConvertBrush returns these indices, not brush handles.
        /// </summary>
        private const int WHITE_BRUSH = 0;
        private const int LTGRAY_BRUSH = 1;
        private const int GRAY_BRUSH = 2;
        private const int DKGRAY_BRUSH = 3;
        private const int BLACK_BRUSH = 4;
        private const int NULL_BRUSH = 5;

        /// <summary>
        /// Win32 hatch-style codes; __ConvertHatch maps the framework numbering onto them in a
        /// different order, e.g. input 1 yields HS_BDIAGONAL (3).
        /// </summary>
        private const int HS_HORIZONTAL = 0;
        private const int HS_VERTICAL = 1;
        private const int HS_FDIAGONAL = 2;
        private const int HS_BDIAGONAL = 3;
        private const int HS_CROSS = 4;
        private const int HS_DIAGCROSS = 5;

        /// <summary>
        /// Binary raster modes chosen by __WCSetROP; R2_COPYPEN is the fallback for every rop code
        /// other than 2 and 3.
        /// </summary>
        private const int R2_NOT = 6;
        private const int R2_XORPEN = 7;
        private const int R2_COPYPEN = 13;

        private const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Virtual-key codes read with GetKeyState; VK_MENU is the Alt key that IsAltPressed tests.
        /// </summary>
        private const int VK_SHIFT = 16;
        private const int VK_CONTROL = 17;
        private const int VK_MENU = 18;

        /// <summary>
        /// Messages handled here: WM_DESTROY ends a control's registration, WM_INITDIALOG binds a
        /// dialog object, WM_CHAR and WM_MOUSEWHEEL are intercepted for data-browser children,
        /// WM_VSCROLL is posted back, and WM_QUERYENDSESSION is sent by the close enumeration
        /// callback.
        /// </summary>
        private const uint WM_DESTROY = 0x0002;
        private const uint WM_QUERYENDSESSION = 0x0011;
        private const uint WM_CHAR = 0x0102;
        private const uint WM_INITDIALOG = 0x0110;
        private const uint WM_VSCROLL = 0x0115;
        private const uint WM_MOUSEWHEEL = 0x020A;

        /// <summary>
        /// Scroll codes posted as the wParam of WM_VSCROLL by __WCGBChildProc; one message is
        /// posted per line, WheelScrollLines times per wheel message.
        /// </summary>
        private const uint SB_LINEUP = 0;
        private const uint SB_LINEDOWN = 1;
        private const int WheelScrollLines = 5;

        /// <summary>
        /// Dialog window-long offsets: DWL_USER holds the dialog's SelfPtr stored at WM_INITDIALOG
        /// and read by __WCGetWindowByHandle, and DWL_MSGRESULT carries the dialog's
        /// EventReturnValue back to Windows.
        /// </summary>
        private const int DWL_MSGRESULT = 0;
        private const int DWL_USER = 8;

        /// <summary>
        /// GCL_STYLE is the negative class-long offset that SetClassStyle reads and writes.
        /// </summary>
        private const int GCL_STYLE = -26;
        private const int SM_DBCSENABLED = 42;

        /// <summary>
        /// Device-capability indices that __WCGetPictureCoordinates uses to convert screen pixels
        /// to printer pixels and to find the printable area.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;
        private const int PHYSICALWIDTH = 110;
        private const int PHYSICALHEIGHT = 111;
        private const int PHYSICALOFFSETX = 112;
        private const int PHYSICALOFFSETY = 113;

        /// <summary>
        /// Stock icon ids; __WCConvertIcon returns them cast to pointers, the integer-resource
        /// (MAKEINTRESOURCE) form, not loaded handles.
        /// </summary>
        private const int IDI_APPLICATION = 32512;
        private const int IDI_HAND = 32513;
        private const int IDI_QUESTION = 32514;
        private const int IDI_EXCLAMATION = 32515;
        private const int IDI_ASTERISK = 32516;

        /// <summary>
        /// Cursor ids overlap the icon ids numerically; which set applies depends only on which
        /// converter returns the value.
        /// </summary>
        private const int IDC_ARROW = 32512;
        private const int IDC_IBEAM = 32513;
        private const int IDC_WAIT = 32514;
        private const int IDC_CROSS = 32515;
        private const int IDC_UPARROW = 32516;
        private const int IDC_ICON = 32641;
        private const int IDC_SIZEALL = 32646;
        private const int IDC_APPSTARTING = 32650;

        /// <summary>
        /// Used by AllocUnicodeString to convert from the ANSI code page with precomposed output.
        /// </summary>
        private const uint CP_ACP = 0;
        private const uint MB_PRECOMPOSED = 1;

        /// <summary>
        /// Theme property flags: EnableAppVisualTheme sets all three or only STAP_ALLOW_NONCLIENT,
        /// and VerifyThemeState tests STAP_ALLOW_CONTROLS.
        /// </summary>
        private const uint STAP_ALLOW_NONCLIENT = 1;
        private const uint STAP_ALLOW_CONTROLS = 2;
        private const uint STAP_ALLOW_WEBCONTENT = 4;

        /// <summary>
        /// Solid styles that __WCLogicalPen and __WCLogicalBrush write when no Pen or Brush object
        /// is given.
        /// </summary>
        private const uint PS_SOLID = 0;
        private const uint BS_SOLID = 0;

        /// <summary>
        /// Values compared with a FieldSpec's UsualType in __GetFSDefaultLength to pick the
        /// logical, date and memo rules.
        /// </summary>
        private const int UsualTypeDate = 2;
        private const int UsualTypeString = 7;
        private const int UsualTypeLogic = 8;

        /// <summary>
        /// CAPaintIsLoaded calls InitializeCAPaint while this is false and then reports it.
        /// </summary>
        protected internal static bool CAPaintLoaded;
        protected internal static unsafe void* ToolTipHandle;
        protected internal static IntPtr MessageBoxProcPtr;
        protected internal static IntPtr ShellNotifyProcPtr;
        protected internal static IntPtr ImageListHandle;
        protected internal static IntPtr CommonDialogProcPtr;
        protected internal static IntPtr PrintDialogHandle;
        protected internal static IntPtr DragAcceptProcPtr;
        protected internal static IntPtr TimerProcPtr;
        protected internal static IntPtr OleMessageProcPtr;
        protected internal static IntPtr HelpProcPtr;
        protected internal static IntPtr ClassPointerHandle;
        /// <summary>
        /// Atom used as the window-property name under which a control's SelfPtr is stored; every
        /// property helper here passes it as the name argument.
        /// </summary>
        protected internal static uint gatomVOObjPtr;
        /// <summary>
        /// Message id that __WCDragListDialogProc treats as a drag-list notification; it is
        /// compared at run time, so it must hold its value before such a dialog receives messages.
        /// </summary>
        protected internal static uint gdwDragListMsg;
        protected internal static bool glCAPaintInit;
        /// <summary>
        /// WCNewControlsAvailable reports exactly whether this pointer is non-zero.
        /// </summary>
        protected internal static IntPtr gpfnInitCommonControlsEx;
        protected internal static __Symbol gsymBrowserDef;
        /// <summary>
        /// Application object, written under __WCCSApp by __SetAppObject and read under the same
        /// lock by GetAppObject; the other helpers here read it directly and skip their work when
        /// it is null.
        /// </summary>
        protected internal static App oApp;
        /// <summary>
        /// Allocated as 11 rows of 2 columns by the static constructor, zero-filled.
        /// </summary>
        protected internal static uint[,] LBMessages;
        protected internal static bool glShellDllLoaded;
        protected internal static IntPtr gpfnDragAcceptFiles;
        protected internal static IntPtr gpfnDragFinish;
        protected internal static IntPtr gpfnDragQueryFile;
        protected internal static IntPtr gpfnSHBrowseForFolder;
        protected internal static IntPtr gpfnShell_NotifyIcon;
        protected internal static IntPtr gpfnSHGetPathFromIDList;
        protected internal static bool ProcessInitialized;
        protected internal static unsafe void* ProcessHandle;
        protected internal static IntPtr ColorDialogPtr;
        protected internal static IntPtr FontDialogPtr;
        protected internal static IntPtr OpenFileDialogPtr;
        protected internal static IntPtr SaveFileDialogPtr;
        protected internal static IntPtr FindReplacePtr;
        protected internal static IntPtr ComboBoxExPtr;
        protected internal static IntPtr StatusBarPtr;
        protected internal static IntPtr ToolBarPtr;
        protected internal static IntPtr TabControlPtr;
        protected internal static IntPtr ListViewPtr;
        protected internal static IntPtr TreeViewPtr;
        protected internal static IntPtr RichEditPtr;
        protected internal static IntPtr ProgressBarPtr;
        protected internal static IntPtr TrackBarPtr;
        protected internal static IntPtr UpDownPtr;
        protected internal static IntPtr HotKeyPtr;
        protected internal static IntPtr AnimatePtr;
        protected internal static IntPtr DatePickerPtr;
        protected internal static IntPtr MonthCalendarPtr;
        protected internal static IntPtr PageSetupPtr;
        protected internal static IntPtr PrinterSetupPtr;
        protected internal static IntPtr TooltipCreatePtr;
        protected internal static IntPtr MdiClientPtr;
        protected internal static IntPtr SplitterPtr;
        protected internal static IntPtr GridPtr;
        protected internal static IntPtr OutlinePtr;
        protected internal static IntPtr PopupMenuPtr;
        protected internal static IntPtr SysMenuPtr;
        protected internal static IntPtr SubclassPtr;
        protected internal static IntPtr HookPtr;
        protected internal static IntPtr FocusHookPtr;
        protected internal static IntPtr KeyboardHookPtr;
        protected internal static IntPtr MouseHookPtr;
        protected internal static IntPtr MessageHookPtr;
        protected internal static IntPtr CallWndHookPtr;
        protected internal static IntPtr GetMessageHookPtr;
        protected internal static IntPtr ShellHookPtr;
        protected internal static IntPtr CbtHookPtr;
        protected internal static IntPtr DebugHookPtr;
        protected internal static IntPtr JournalHookPtr;
        protected internal static IntPtr ForegroundHookPtr;
        protected internal static IntPtr WindowDestroyPtr;
        protected internal static IntPtr WindowMovePtr;
        protected internal static IntPtr WindowSizePtr;
        protected internal static IntPtr ScrollPtr;
        protected internal static IntPtr CaretPtr;
        protected internal static IntPtr CursorPtr;
        protected internal static IntPtr IconPtr;
        protected internal static IntPtr BitmapPtr;
        protected internal static IntPtr PaletteHandle;
        protected internal static IntPtr RegionPtr;
        protected internal static IntPtr BrushPtr;
        protected internal static IntPtr PenPtr;
        protected internal static IntPtr FontPtr;
        protected internal static IntPtr StockObjectPtr;
        protected internal static IntPtr MetafilePtr;
        protected internal static IntPtr EnhMetafilePtr;
        protected internal static IntPtr ClipboardPtr;
        protected internal static IntPtr DropTargetPtr;
        protected internal static IntPtr DataObjectPtr;
        protected internal static IntPtr OleEventPtr;
        protected internal static IntPtr OleLinkPtr;
        protected internal static IntPtr OleServerPtr;
        protected internal static IntPtr OleContainerPtr;
        protected internal static IntPtr OleDocPtr;
        protected internal static IntPtr OleFrameTopPtr;
        protected internal static IntPtr OleViewPtr;
        protected internal static IntPtr OleSiteHandle;
        protected internal static IntPtr OleUnknownPtr;
        protected internal static IntPtr ThemeHandlePtr;
        protected internal static IntPtr ThemeDrawPtr;
        protected internal static IntPtr ThemeMetricPtr;
        protected internal static IntPtr ThemePropertyPtr;
        protected internal static IntPtr ThemeTextPtr;
        protected internal static IntPtr ThemeRegionPtr;
        protected internal static IntPtr ThemeBackgroundPtr;
        protected internal static IntPtr ThemeBorderPtr;
        protected internal static IntPtr ThemeFontPtr;
        protected internal static IntPtr ThemeColorPtr;
        protected internal static IntPtr ThemeSizePtr;
        protected internal static IntPtr ThemePositionPtr;
        protected internal static IntPtr ThemeEdgePtr;
        protected internal static IntPtr ThemeFillPtr;
        protected internal static IntPtr ThemeDefaultPtr;
        /// <summary>
        /// Window procedure that __WCGBChildProc forwards every message to after its own handling.
        /// </summary>
        protected internal static unsafe void* DefaultWindowProcPtr;
        /// <summary>
        /// Defaults to true; while set, __GetDFCaption adds a colon to each auto-layout caption.
        /// </summary>
        protected internal static bool UseColonInCaptions;
        /// <summary>
        /// Parallel 16-entry tables filled by the static constructor; entries pair up by position.
        /// </summary>
        protected internal static __Array DefaultLayoutCharacters;
        protected internal static __Array DefaultLayoutWidths;
        /// <summary>
        /// DDE conversation table: each element is a two-element row {conversation handle, IPC
        /// object}, kept unique by handle through __WCAddIpcObjectToConv.
        /// </summary>
        protected internal static __Array aDdeConv;
        /// <summary>
        /// DDE server table: rows {string handle, IpcServer}, kept unique by handle through
        /// __WCAddServerToHsz.
        /// </summary>
        protected internal static __Array aDdeServer;
        protected internal static bool DdeInitialized;
        protected internal static IntPtr MciWindowCreatePtr;
        /// <summary>
        /// Printer table: rows {printer DC handle, Printer}; __PrinterAbortProc searches it to find
        /// the printer being spooled.
        /// </summary>
        protected internal static __Array PrinterEntries;
        protected internal static bool PrinterActive;
        protected internal static IntPtr PrinterAbortPtr;
        protected internal static IntPtr PrinterStartPtr;
        protected internal static IntPtr PrinterEndPagePtr;
        protected internal static IntPtr PrinterEndDocPtr;
        protected internal static bool ControlsInitialized;
        protected internal static IntPtr ControlFontPtr;
        protected internal static IntPtr ControlBrushPtr;
        protected internal static IntPtr ControlPenPtr;
        protected internal static IntPtr ControlCursorPtr;
        protected internal static IntPtr ControlIconPtr;
        protected internal static IntPtr ControlMenuPtr;
        protected internal static IntPtr ControlTimerPtr;
        protected internal static IntPtr ControlFocusPtr;
        protected internal static IntPtr ControlScrollPtr;
        protected internal static IntPtr ControlSizePtr;
        protected internal static bool ThemeAppliedFlag;
        protected internal static IntPtr ControlDrawPtr;
        protected internal static IntPtr ControlEditPtr;
        protected internal static IntPtr ControlListPtr;
        protected internal static IntPtr ControlComboPtr;
        protected internal static IntPtr ControlTabPtr;
        protected internal static IntPtr PrintDialogPtr;
        /// <summary>
        /// True by default; while logical, a control's Origin is its bottom-left corner and
        /// __WCGetTopLeftPoint converts it to the top.
        /// </summary>
        protected internal static bool CoordinateSystemIsLogical;
        /// <summary>
        /// Guards CurrentDcWindow in WCDCAdd, WCDCClear and WCDCDelete.
        /// </summary>
        protected internal static object DcLock;
        /// <summary>
        /// Lock object for oApp in GetAppObject and __SetAppObject.
        /// </summary>
        protected internal static object __WCCSApp;
        /// <summary>
        /// The single window whose DC is held through WCDCAdd; adding another window releases this
        /// one's DC first.
        /// </summary>
        protected internal static Window CurrentDcWindow;
        /// <summary>
        /// Menu table: rows {pointer to a MemAlloc'd slot holding a GCHandle to the Menu, menu
        /// handle}; the GCHandle keeps the Menu reachable while its row exists.
        /// </summary>
        protected internal static __Array MenuRegistry;
        protected internal static uint ClipboardFormat;
        /// <summary>
        /// Timer subscribers; __WCUnregisterTimer replaces an entry with NIL instead of removing
        /// it, and __WCTimerProc skips such entries.
        /// </summary>
        protected internal static __Array __WCTimerObjects;
        protected internal static bool Ctl3dEnabled;
        protected internal static IntPtr ObjectPtrA;
        protected internal static IntPtr ObjectPtrB;
        protected internal static IntPtr ObjectPtrC;
        protected internal static IntPtr ObjectPtrD;
        protected internal static IntPtr ObjectPtrE;
        protected internal static IntPtr ObjectPtrF;
        protected internal static IntPtr ObjectPtrG;
        protected internal static IntPtr ObjectPtrH;
        protected internal static IntPtr ObjectPtrI;
        protected internal static IntPtr ObjectPtrJ;
        protected internal static IntPtr ObjectPtrK;
        protected internal static IntPtr ObjectPtrL;
        /// <summary>
        /// ThemeSupported is returned by IsThemeSupported; ThemeStateVerified is recomputed by
        /// VerifyThemeState and returned by IsThemeEnabled.
        /// </summary>
        protected internal static bool ThemeSupported;
        protected internal static bool ThemeStateVerified;

        /// <summary>
        /// Delegates handed to native code are kept in these static fields so the garbage collector
        /// cannot reclaim them while Windows still holds the function pointer made from them.
        /// </summary>
        internal static __WCControlProcDelegate WCControlProcDelegate;
        internal static bool ThemeEnabledFlag;
        internal static __WCDocAppWndProcDelegate DocAppWndProc;
        internal static bool ShellFlag;
        internal static __WCGBNotifyProcDelegate GbNotifyProc;
        internal static ListView_CompareDelegate ListViewCompare;
        internal static bool ListViewFlag;
        internal static __WCShellWndProcDelegate ShellWndProc;
        internal static bool TopAppFlag;
        internal static __WCTopAppWndProcDelegate TopAppWndProc;
        internal static TreeView_CompareDelegate TreeViewCompare;
        internal static bool WndAppFlag;
        internal static __WCWndAppWndProcDelegate WndAppWndProc;

        /// <summary>
        /// dwInitParam arrives as the lParam of WM_INITDIALOG, where __WCDialogProc treats it as
        /// the dialog's SelfPtr.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateDialogParamW", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern unsafe void* CreateDialogParamW(void* hInstance, [ActualType(typeof(__Psz))] IntPtr lpTemplateName, void* hWndParent, void* lpDialogFunc, int dwInitParam);

        /// <summary>
        /// Win32 DlgDirSelectEx: copies the current selection of list box nIDListBox into lpString,
        /// up to nCOunt characters, and returns true when the selection is a directory or drive.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DlgDirSelectExA", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern unsafe bool __DlgDirSelectEx(void* hDlg, [ActualType(typeof(__Psz))] IntPtr lpString, int nCOunt, int nIDListBox);

        [DllImport("user32.dll", EntryPoint = "DragObject", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern unsafe uint DragObject(void* hDesktop, void* hWnd, uint uFlags, uint dw, void* hCursor);

        /// <summary>
        /// AnimateWindow plays a show or hide effect; dwTime is the duration in milliseconds and
        /// dwFlags selects the effect.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "AnimateWindow", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern unsafe bool AnimateWindow(void* HWND, uint dwTime, uint dwFlags);

        /// <summary>
        /// Private constructor: the class only hosts static members.
        /// </summary>
        private Functions()
        {
        }

        internal static unsafe uint GetColorRef(void* hWnd, uint iColor)
        {
            return 0u;
        }

        internal static unsafe void* GetRecordUserData(_winRECORDCORE* lpRec)
        {
            return null;
        }

        public static unsafe void TDragFinish(void* hDrop)
        {
        }

        internal static unsafe bool IsFieldVisible(void* hCntWnd, _winFIELDINFO* lpFld)
        {
            return false;
        }

        internal static unsafe void* AssociateWindow(void* hWnd, void* hWndAssociate)
        {
            return null;
        }

        /// <summary>
        /// Maps a framework brush code to a Win32 stock-object index. Both 5 and 6 give NULL_BRUSH,
        /// 7 gives BLACK_BRUSH, and 0, 4 and every code below 1 or above 7 fall to WHITE_BRUSH; for
        /// example __ConvertBrush(4) returns 0.
        /// </summary>
        public static int __ConvertBrush(int brushType)
        {
            int result;
            if (brushType == 7)
            {
                result = BLACK_BRUSH;
            }
            else if (brushType == 1)
            {
                result = DKGRAY_BRUSH;
            }
            else if (brushType == 2)
            {
                result = GRAY_BRUSH;
            }
            else if (brushType == 3)
            {
                result = LTGRAY_BRUSH;
            }
            else if (brushType == 5)
            {
                result = NULL_BRUSH;
            }
            else if (brushType == 6)
            {
                result = NULL_BRUSH;
            }
            else
            {
                result = WHITE_BRUSH;
            }
            return result;
        }

        /// <summary>
        /// Sets the DC's binary raster mode from a framework code and returns the mode active
        /// before, so the caller can restore it: rop 2 gives R2_NOT, 3 gives R2_XORPEN, and
        /// anything else gives R2_COPYPEN.
        /// </summary>
        public static unsafe void* __WCSetROP(void* hDC, uint rop)
        {
            // Read before any SetROP2 call; afterwards the old mode could no longer be returned.
            void* hOldPtr = Win.GetROP2(hDC);
            if (rop == 2u)
            {
                Win.SetROP2(hDC, R2_NOT);
            }
            else if (rop == 3u)
            {
                Win.SetROP2(hDC, R2_XORPEN);
            }
            else
            {
                Win.SetROP2(hDC, R2_COPYPEN);
            }
            return hOldPtr;
        }

        /// <summary>
        /// Makes hWnd the application's accelerator window and hAccel its accelerator table; with
        /// no application object it does nothing, and it reports true either way.
        /// </summary>
        public static unsafe bool SetAccelerator(void* hWnd, void* hAccel)
        {
            if (oApp != null)
            {
                oApp.SetAccelWindow(new __Usual[] { (__Usual)(IntPtr)hWnd });
                oApp.SetAccel(new __Usual[] { (__Usual)(IntPtr)hAccel });
            }
            return true;
        }

        /// <summary>
        /// Turns the 3-D controls flag on and returns the previous setting; args are accepted for
        /// the calling convention and ignored, so this call cannot turn the flag off.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static bool Enable3dControls(params __Usual[] args)
        {
            bool lTemp = Ctl3dEnabled;
            Ctl3dEnabled = true;
            return lTemp;
        }

        /// <summary>
        /// Calls InitializeCAPaint on the first call, and on later calls while loading has not
        /// succeeded; the result is the flag after that attempt.
        /// </summary>
        public static bool CAPaintIsLoaded()
        {
            if (!CAPaintLoaded)
            {
                InitializeCAPaint();
            }
            return CAPaintLoaded;
        }

        internal static unsafe int GetCntRecordCount(void* hCntWnd)
        {
            return 0;
        }

        /// <summary>
        /// Shows hWnd only when its direct parent equals the handle carried in lParam, so deeper
        /// descendants are skipped. It returns true in every case, so an enumeration using it does
        /// not stop early.
        /// </summary>
        public static unsafe bool __ShowControlProc(void* hWnd, int lParam)
        {
            if ((IntPtr)Win.GetParent(hWnd) == (IntPtr)lParam)
            {
                Win.ShowWindow(hWnd, SW_SHOWNORMAL);
            }
            return true;
        }

        /// <summary>
        /// GetKeyState sets the high bit (0x8000) while the key is down; the low toggle bit is
        /// ignored.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static __Usual IsControlPressed(params __Usual[] args)
        {
            return (__Usual)((Win.GetKeyState(VK_CONTROL) & 0x8000) != 0);
        }

        internal static unsafe void ScrollCntHorizontal(void* hCntWnd, int lDeltaPos)
        {
        }

        internal static unsafe _winRECORDCORE* GetCntFirstRecord(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe int GetCntFieldCount(void* hCntWnd)
        {
            return 0;
        }

        /// <summary>
        /// Maps framework hatch codes to Win32 HS_ values in a different order: 1 gives
        /// HS_BDIAGONAL (3), 4 gives HS_HORIZONTAL (0), and 0, 6 or any other unlisted code gives
        /// HS_DIAGCROSS (5).
        /// </summary>
        public static int __ConvertHatch(int hatchStyle)
        {
            int result;
            if (hatchStyle == 1)
            {
                result = HS_BDIAGONAL;
            }
            else if (hatchStyle == 2)
            {
                result = HS_VERTICAL;
            }
            else if (hatchStyle == 3)
            {
                result = HS_FDIAGONAL;
            }
            else if (hatchStyle == 4)
            {
                result = HS_HORIZONTAL;
            }
            else if (hatchStyle == 5)
            {
                result = HS_CROSS;
            }
            else
            {
                result = HS_DIAGCROSS;
            }
            return result;
        }

        internal static unsafe void* GetCntFieldHandle(void* hCntWnd, int lParam)
        {
            return null;
        }

        internal static unsafe void* GetSubAppHandle(void* hWnd, void* SubAppName, void* SubIdList)
        {
            return null;
        }

        public static unsafe void* TSHBrowseForFolder(void* bi)
        {
            return null;
        }

        /// <summary>
        /// Passes the optional first argument to App.Exec, or a default __Usual when there is none.
        /// It returns NIL in every case, and with no application object nothing else happens.
        /// </summary>
        [ClipperCallingConvention(new string[] { "kExecType" })]
        public static __Usual ApplicationExec(params __Usual[] args)
        {
            __Usual kExecType = default(__Usual);
            if (args != null && args.Length > 0)
            {
                kExecType = args[0];
            }
            if (oApp != null)
            {
                oApp.Exec(new __Usual[] { kExecType });
            }
            return __Usual._NIL;
        }

        public static unsafe bool InitCommonControlsEx(void* lpicex)
        {
            return false;
        }

        public static unsafe bool TSHGetPathFromIDList(void* pidl, __Psz pszDisplayName)
        {
            return false;
        }

        internal static unsafe bool AttachDocWindow(void* hFrameWnd, void* hDocWnd, void* pCallBackFunc)
        {
            return false;
        }

        internal static unsafe void ScrollCntVertical(void* hCntWnd, int lDelta)
        {
        }

        internal static unsafe _winRECORDCORE* GetCntFocusRecord(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe _winRECORDCORE* GetCntRecordAt(void* hCntWnd, int nIncrement)
        {
            return null;
        }

        internal static unsafe bool IsRecordSelected(void* hCntWnd, _winRECORDCORE* lpRec)
        {
            return false;
        }

        /// <summary>
        /// Builds the delegate once and caches it in WCControlProcDelegate, so every call returns a
        /// pointer to the same delegate, and that delegate stays reachable for as long as Windows
        /// may call through it.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static unsafe void* Get__WCControlProcPtr(params __Usual[] args)
        {
            if (WCControlProcDelegate == null)
            {
                WCControlProcDelegate = new __WCControlProcDelegate(__WCControlProc);
            }
            return (void*)Marshal.GetFunctionPointerForDelegate(WCControlProcDelegate);
        }

        /// <summary>
        /// Subclass procedure for framework controls. It finds the control through its window
        /// property and wraps the message in an Event. The Event goes to the control's
        /// ControlWindow when there is one, otherwise to the control itself. A non-zero Dispatch
        /// result means handled, and the EventReturnValue of the object that dispatched is
        /// returned; zero passes the message to the saved __lpfnDefaultProc. A handle with no
        /// registered control gets 0 back.
        /// </summary>
        public static unsafe int __WCControlProc(void* hWnd, uint umsg, uint wParam, int lParam)
        {
            Control oControl = __WCGetControlByHandle(hWnd);
            int result = 0;
            if (oControl != null)
            {
                int eventReturn;
                __Usual oEvent = (__Usual)new Event(new __Usual[] { (__Usual)(IntPtr)hWnd, (__Usual)umsg, (__Usual)wParam, (__Usual)lParam, (__Usual)oControl });
                if (oControl.__ControlWindow != null)
                {
                    ControlWindow oControlWindow = oControl.__ControlWindow;
                    result = (int)oControlWindow.Dispatch(new __Usual[] { oEvent });
                    eventReturn = oControlWindow.EventReturnValue;
                }
                else
                {
                    result = (int)oControl.Dispatch(new __Usual[] { oEvent });
                    eventReturn = oControl.EventReturnValue;
                }
                if (result != 0)
                {
                    result = eventReturn;
                }
                else
                {
                    result = Win.CallWindowProc(oControl.__lpfnDefaultProc, hWnd, umsg, wParam, lParam);
                }
                // Unregistering comes after dispatch and default processing of WM_DESTROY, so the
                // control can still be found while its destruction is handled; afterwards the
                // property and its GCHandle are freed.
                if (umsg == WM_DESTROY)
                {
                    __WCUnRegisterControl(hWnd);
                }
            }
            return result;
        }

        internal static int GetStandardFontSize(int kStandardFont)
        {
            return 10;
        }

        internal static unsafe int GetCntScrollPos(void* hCntWnd)
        {
            return 0;
        }

        /// <summary>
        /// Dialog procedure. On WM_INITDIALOG the lParam passed at creation is the dialog's
        /// SelfPtr; it is stored in DWL_USER, resolved to the DialogWindow, and the dialog gets its
        /// handle. Any other message is resolved through DWL_USER and dispatched as an Event. The
        /// dialog's EventReturnValue goes to DWL_MSGRESULT, and the Dispatch result is returned as
        /// handled or not. WM_INITDIALOG itself returns 0, so Windows does not set the default
        /// focus.
        /// </summary>
        public static unsafe int __WCDialogProc(void* hWnd, uint uMsg, uint wParam, int lParam)
        {
            int result = 0;
            DialogWindow oDialog;
            if (uMsg == WM_INITDIALOG)
            {
                // Stored first so that __WCGetWindowByHandle, which reads DWL_USER, can resolve
                // the dialog from here on; messages arriving before WM_INITDIALOG find no object
                // and return 0.
                Win.SetWindowLong(hWnd, DWL_USER, lParam);
                oDialog = (DialogWindow)__WCSelfPtr2Object((SelfPtr*)lParam);
                if (oDialog != null)
                {
                    ((Window)oDialog).SetHandle(new __Usual[] { (__Usual)(IntPtr)hWnd });
                    // Dialogs that are instances of __DDIMP are not made the application's dialog
                    // window.
                    if (!Rt.IsInstanceOf(oDialog, "__DDIMP"))
                    {
                        WCAppSetDialogWindow(hWnd);
                    }
                }
            }
            else
            {
                oDialog = (DialogWindow)__WCGetWindowByHandle(hWnd);
                if (oDialog != null)
                {
                    __Usual oEvent = (__Usual)new Event(new __Usual[] { (__Usual)(IntPtr)hWnd, (__Usual)uMsg, (__Usual)wParam, (__Usual)lParam, (__Usual)oDialog });
                    result = (int)((Window)oDialog).Dispatch(new __Usual[] { oEvent });
                    // Windows reads a dialog's message result from DWL_MSGRESULT, not from the
                    // procedure's return value, so the return value only says whether the message
                    // was handled.
                    Win.SetWindowLong(hWnd, DWL_MSGRESULT, oDialog.EventReturnValue);
                }
            }
            return result;
        }

        internal static unsafe bool IsCntEditing(void* hCntWnd)
        {
            return false;
        }

        /// <summary>
        /// Dialog subclass for drag lists. The drag-list message goes to the dialog's
        /// __HandleListItemDrag, which returns its EventReturnValue, and other messages go to the
        /// saved __lpfnOldDlgProc. With no dialog object or no saved procedure, DefWindowProc
        /// handles everything.
        /// </summary>
        public static unsafe int __WCDragListDialogProc(void* hWnd, uint uMsg, uint wParam, int lParam)
        {
            DialogWindow oDialog = (DialogWindow)__WCGetWindowByHandle(hWnd);
            if (oDialog != null && oDialog.__lpfnOldDlgProc != null)
            {
                if (uMsg == gdwDragListMsg)
                {
                    ((Window)oDialog).__HandleListItemDrag(new Event(new __Usual[] { (__Usual)(IntPtr)hWnd, (__Usual)uMsg, (__Usual)wParam, (__Usual)lParam, (__Usual)oDialog }));
                    return oDialog.EventReturnValue;
                }
                return Win.CallWindowProc(oDialog.__lpfnOldDlgProc, hWnd, uMsg, wParam, lParam);
            }
            return Win.DefWindowProc(hWnd, uMsg, wParam, lParam);
        }

        internal static unsafe bool ClosePrinterHandle(void* hPrinter)
        {
            return false;
        }

        /// <summary>
        /// WM_MENUCHAR handler. The lParam holds the menu handle, so the owning object is looked up
        /// from it. If that object has an ODMENUCHAR method returning 0 or more, that value becomes
        /// the window's EventReturnvalue and 1 reports handled. A negative value, a missing object
        /// or a missing method leads to the window's Default method and a return of 0.
        /// </summary>
        public static unsafe int __Dispatch_MenuChar(Event oEvent, object oWindow)
        {
            object oObject = __WCGetObjectByHandle((void*)oEvent.lParam);
            if (oObject != null && Rt.IsMethod(oObject, "ODMENUCHAR"))
            {
                __Usual target = __Usual.op_Implicit(oObject);
                int retVal = (int)Rt.Send(new __Usual[] { target, (__Usual)new __Symbol("ODMENUCHAR"), (__Usual)oEvent });
                if (retVal >= 0)
                {
                    Rt.IVarPut(oWindow, "EventReturnvalue", (__Usual)retVal);
                    return 1;
                }
            }
            if (Rt.IsInstanceOf(oWindow, "WINDOW"))
            {
                __Usual window = __Usual.op_Implicit(oWindow);
                Rt.__InternalSend(window, "Default", new __Usual[] { (__Usual)oEvent });
            }
            return 0;
        }

        internal static unsafe int GetCntFieldOffset(void* hCntWnd, int lParam)
        {
            return 0;
        }

        /// <summary>
        /// Returns the application's current dialog window handle, or null when no application
        /// object exists.
        /// </summary>
        public static unsafe void* WCAppGetDialogWindow()
        {
            void* hDlg = null;
            if (oApp != null)
            {
                hDlg = (void*)(IntPtr)oApp.GetDialogWindow(new __Usual[0]);
            }
            return hDlg;
        }

        public static unsafe void TDragAcceptFiles(void* hWnd, bool fAccept)
        {
        }

        public static unsafe uint TDragQueryFile(void* hDrop, uint iFile, __Psz lpszFile, uint cch)
        {
            return 0u;
        }

        public static unsafe bool TShell_NotifyIcon(uint dwMessage, _winNOTIFYICONDATA* lpData)
        {
            return false;
        }

        internal static unsafe bool IsFieldHidden(void* hCntWnd, _winFIELDINFO* lpFld)
        {
            return false;
        }

        internal static unsafe bool OpenFileNameStruct(_WINOPENFILENAME* lpofn)
        {
            return false;
        }

        internal static unsafe bool InsertRecord(void* hCntWnd, _winRECORDCORE* lpNew)
        {
            return false;
        }

        internal static unsafe bool AppendRecord(void* hCntWnd, _winRECORDCORE* lpNew)
        {
            return false;
        }

        internal static unsafe bool UpdateRecordField(void* hCntWnd, _winRECORDCORE* lpRec, _winFIELDINFO* lpFld)
        {
            return false;
        }

        internal static unsafe void ShowWindowAttrib(void* hWnd, uint dwAttrib)
        {
        }

        internal static unsafe void HideWindowAttrib(void* hWnd, uint dwAttrib)
        {
        }

        internal static unsafe uint GetCntRecordColor(void* hCntWnd, int lParam)
        {
            return 0u;
        }

        internal static unsafe _winFIELDINFO* GetCntFieldInfo(void* hCntWnd, int lParam)
        {
            return null;
        }

        /// <summary>
        /// Reverse lookup over aDdeConv: returns the conversation handle of the first row whose IPC
        /// object equals oIpc, or null. The counter runs from 1 to count and subtracts one for the
        /// zero-based row index of __GetElement; the second index selects the column.
        /// </summary>
        public static unsafe void* __WCGetHConvFromConv(object oIpc)
        {
            __Usual ipc = __Usual.op_Implicit(oIpc);
            uint count = Rt.ALen(aDdeConv);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeConv.__GetElement(new int[] { (int)i - 1, 1 }) == ipc)
                {
                    return (void*)(IntPtr)aDdeConv.__GetElement(new int[] { (int)i - 1, 0 });
                }
            }
            return null;
        }

        internal static unsafe _winRECORDCORE* GetCntRecordByIndex(void* hCntWnd, int lParam)
        {
            return null;
        }

        internal static unsafe bool IsCntRecordValid(void* hCntWnd, int lParam)
        {
            return false;
        }

        internal static unsafe uint GetCntBackColor(void* hWnd, uint iColor, uint cr)
        {
            return 0u;
        }

        internal static unsafe bool SetFieldUserData(_winFIELDINFO* lpFld, void* lpUserData, uint wUserBytes)
        {
            return false;
        }

        internal static unsafe int GetWindowMode(void* hWnd)
        {
            return 0;
        }

        internal static unsafe int SetCntPosition(void* hWnd, int lPos)
        {
            return 0;
        }

        internal static unsafe void SetRecordAttrib(_winRECORDCORE* lpRec, uint dwAttrib)
        {
        }

        internal static unsafe bool SetCursorArea(void* hWnd, void* hCursor, uint iArea)
        {
            return false;
        }

        internal static unsafe void SetCntUpdate(void* hWnd, bool bUpdate)
        {
        }

        internal static unsafe void SetFieldAttrib(_winFIELDINFO* lpFld, uint dwAttrib)
        {
        }

        internal static unsafe void SetFieldFlags(_winFIELDINFO* lpFld, uint dwAttrib)
        {
        }

        internal static unsafe uint GetFieldColor(void* hWnd, _winFIELDINFO* lpFld, uint iColor, uint cr)
        {
            return 0u;
        }

        internal static unsafe void SetFieldAlign(void* hWnd, _winFIELDINFO* lpFld, uint dwAlign)
        {
        }

        internal static unsafe bool SetFieldDrawProc(_winFIELDINFO* lpFld, void* lpfnDrawProc)
        {
            return false;
        }

        internal static unsafe _winFIELDINFO* GetFirstField(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe _winFIELDINFO* GetLastField(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe bool SetGridSize(void* hWnd, int nRows, int nCols)
        {
            return false;
        }

        internal static unsafe int SetCntRowHeight(void* hCntWnd, int nHeight)
        {
            return 0;
        }

        internal static unsafe void RefreshCnt(void* hWnd)
        {
        }

        internal static unsafe bool SetFieldTitle(void* hWnd, _winFIELDINFO* lpFld, __Psz lpszColTitle, uint wTitleLen)
        {
            return false;
        }

        internal static unsafe void* GetFieldUserData(_winFIELDINFO* lpFld)
        {
            return null;
        }

        internal static unsafe short GetFieldWidth(void* hCntWnd, _winFIELDINFO* lpFld, uint nWidth)
        {
            return 0;
        }

        internal static unsafe uint GetCntScrollWidth(void* hCntWnd)
        {
            return 0u;
        }

        internal static unsafe _winFIELDINFO* GetFieldAtPoint(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe int DrawThemeBackground(void* hTheme, void* hDC, int iPartId, int iStateId, void* pRect, void* pClipRect)
        {
            return 0;
        }

        internal static unsafe int GetCntTopIndex(void* hCntWnd)
        {
            return 0;
        }

        internal static unsafe int GetCntBottomIndex(void* hCntWnd)
        {
            return 0;
        }

        internal static unsafe bool MoveCntCursor(void* hCntWnd, uint wDir)
        {
            return false;
        }

        internal static unsafe uint GetCntCursorPos(void* hCntWnd, bool bScreen)
        {
            return 0u;
        }

        internal static unsafe _winRECORDCORE* GetCntCurrentRecord(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe bool IsCntVisible(void* hCntWnd)
        {
            return false;
        }

        internal static unsafe int GetCntHeight(void* hCntWnd)
        {
            return 0;
        }

        internal static unsafe bool IsRecordInField(void* hCntWnd, _winRECORDCORE* lpRec, _winFIELDINFO* lpFld)
        {
            return false;
        }

        internal static unsafe bool SetCntFont(void* hWnd, void* hFont, uint iFont)
        {
            return false;
        }

        internal static unsafe bool IsRecordEmpty(_winRECORDCORE* lpRec)
        {
            return false;
        }

        internal static unsafe bool ReplaceField(void* hCntWnd, _winFIELDINFO* lpFld, _winFIELDINFO* lpNew)
        {
            return false;
        }

        internal static unsafe bool ReplaceRecord(void* hCntWnd, _winRECORDCORE* lpRec)
        {
            return false;
        }

        /// <summary>
        /// Resolves the window with keyboard focus through the same precedence as
        /// __WCGetObjectByHandle.
        /// </summary>
        public static unsafe object GetFocusedObject()
        {
            return __WCGetObjectByHandle(Win.GetFocus());
        }

        internal static unsafe _winFIELDINFO* CreateFieldInfo()
        {
            return null;
        }

        internal static unsafe _winRECORDCORE* CreateRecordCore(uint dwRecSize)
        {
            return null;
        }

        public static void __InitClassPointer()
        {
        }

        internal static unsafe _winRECORDCORE* DuplicateRecord(_winRECORDCORE* lpRec)
        {
            return null;
        }

        /// <summary>
        /// Allocates a SelfPtr block with MemAlloc and stores a normal GCHandle to oObject in it.
        /// The handle keeps the object alive until __WCSelfPtrFree releases it, and the block fits
        /// wherever only a native pointer can be stored, such as a window property or DWL_USER.
        /// </summary>
        public static unsafe SelfPtr* __WCSelfPtrAlloc(object oObject)
        {
            SelfPtr* p = (SelfPtr*)Rt.MemAlloc((uint)sizeof(SelfPtr));
            p->ptrSelf = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(oObject));
            return p;
        }

        internal static unsafe void SendCntEvent(void* hWnd, uint wEvent, uint wOemCharVal, _winRECORDCORE* lpRec, _winFIELDINFO* lpFld, int nInc, bool bShiftKey, bool bCtrlKey, void* lpUserData)
        {
        }

        internal static unsafe bool SetCntRange(void* hWnd, int lMin, int lMax)
        {
            return false;
        }

        internal static unsafe uint SetCntRangeUnsigned(void* hWnd, uint iMin, uint iMax)
        {
            return 0u;
        }

        internal static unsafe void SetRecordAttribs(_winRECORDCORE* lpRec, uint dwAttrib)
        {
        }

        internal static unsafe bool SetRecordData(_winRECORDCORE* lpRec, void* lpData)
        {
            return false;
        }

        /// <summary>
        /// Public entry point with the same lookup precedence as __WCGetObjectByHandle.
        /// </summary>
        public static unsafe object GetObjectByHandle(void* hwnd)
        {
            return __WCGetObjectByHandle(hwnd);
        }

        internal static unsafe _winRECORDCORE* GetCntRecordHandle(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe _winRECORDCORE* GetCntPrevRecord(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe bool SetRecordUserData(_winRECORDCORE* lpRec, void* lpUserData, uint wUserBytes)
        {
            return false;
        }

        internal static unsafe _winFIELDINFO* GetNextField(void* hCntWnd, _winFIELDINFO* lpFld)
        {
            return null;
        }

        internal static unsafe _winRECORDCORE* GetNextRecord(void* hCntWnd, _winRECORDCORE* lpRec)
        {
            return null;
        }

        internal static unsafe _winRECORDCORE* GetCntLastRecord(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe int SetCntRowSpacing(void* hCntWnd, int nHeight, uint wLineSpace)
        {
            return 0;
        }

        internal static unsafe void ScrollCntPage(void* hCntWnd, int nIncrement)
        {
        }

        internal static unsafe _winRECORDCORE* GetCntRecordOffset(void* hCntWnd, int lIncrement)
        {
            return null;
        }

        /// <summary>
        /// Subclass procedure for a data browser's child window. WM_CHAR records the typed
        /// character in the parent DATABROWSER's __LASTCHAR, and WM_MOUSEWHEEL becomes
        /// WheelScrollLines posted WM_VSCROLL line messages. Every message, these two included, is
        /// then passed to DefaultWindowProcPtr.
        /// </summary>
        public static unsafe int __WCGBChildProc(void* hWnd, uint uMsg, uint wParam, int lParam)
        {
            if (uMsg == WM_CHAR)
            {
                // The control lookup is done on the parent, so the character is recorded only when
                // this window's direct parent is a registered DATABROWSER.
                object dbWindow = __WCGetControlByHandle(Win.GetParent(hWnd));
                if (Rt.IsInstanceOf(dbWindow, "DATABROWSER"))
                {
                    Rt.IVarPut(dbWindow, "__LASTCHAR", (__Usual)wParam);
                }
            }
            else if (uMsg == WM_MOUSEWHEEL)
            {
                for (int i = 1; i <= WheelScrollLines; i++)
                {
                    // The high word of wParam, cast to short, is the signed wheel delta, and only
                    // its sign is used. A delta of -120 and one of -480 both post five SB_LINEDOWN
                    // messages; a positive delta posts five SB_LINEUP messages.
                    if ((short)Rt.HiWord(wParam) < 0)
                    {
                        // PostMessage queues the scroll messages, so they are handled after this
                        // procedure returns rather than inside it.
                        Win.PostMessage(hWnd, WM_VSCROLL, SB_LINEDOWN, 0);
                    }
                    else
                    {
                        Win.PostMessage(hWnd, WM_VSCROLL, SB_LINEUP, 0);
                    }
                }
            }
            return Win.CallWindowProc(DefaultWindowProcPtr, hWnd, uMsg, wParam, lParam);
        }

        internal static unsafe void SetCntMode(void* hCntWnd, uint wMode, int xCoord)
        {
        }

        internal static unsafe void SetCntModeAlt(void* hCntWnd, uint wMode, int xCoord)
        {
        }

        internal static unsafe void SetWindowStyleFlag(void* hWnd, uint dwStyle)
        {
        }

        internal static unsafe void ClearWindowStyleFlag(void* hWnd, uint dwStyle)
        {
        }

        internal static unsafe _winRECORDCORE* GetCntSelectedRecord(void* hCntWnd)
        {
            return null;
        }

        internal static unsafe bool IsRecordFocused(void* hCntWnd, _winRECORDCORE* lpRec)
        {
            return false;
        }

        /// <summary>
        /// Records hDlg as the application's current dialog window; does nothing when there is no
        /// application object.
        /// </summary>
        public static unsafe void WCAppSetDialogWindow(void* hDlg)
        {
            if (oApp != null)
            {
                oApp.SetDialogWindow(new __Usual[] { (__Usual)(IntPtr)hDlg });
            }
        }

        internal static unsafe void SetWindowAlign(void* hWnd, uint dwAlign)
        {
        }

        internal static unsafe int SetCntHeight(void* hCntWnd, int nHeight)
        {
            return 0;
        }

        internal static unsafe void ResetWindow(void* hWnd)
        {
        }

        internal static unsafe bool SetWindowTitle(void* hWnd, __Psz lpszTitle)
        {
            return false;
        }

        internal static unsafe bool IsRecordVisible(void* hCntWnd, _winRECORDCORE* lpRec)
        {
            return false;
        }

        internal static unsafe int GetWindowFlags(void* hwnd, uint dwFlags)
        {
            return 0;
        }

        internal static unsafe uint GetViewMode(void* hWnd, uint iView)
        {
            return 0u;
        }

        /// <summary>
        /// Static initializer: creates the shared tables empty and sets the defaults the helpers
        /// rely on, such as colons in captions and the logical coordinate system.
        /// </summary>
        static Functions()
        {
            glCAPaintInit = false;
            // Allocated as 11 rows of 2 columns, zero-filled.
            LBMessages = new uint[11, 2];
            glShellDllLoaded = false;
            ProcessInitialized = false;
            UseColonInCaptions = true;
            DefaultLayoutCharacters = new __Array(new __Usual[] { (__Usual)48, (__Usual)48, (__Usual)48, (__Usual)16, (__Usual)16, (__Usual)16, (__Usual)16, (__Usual)16, (__Usual)16, (__Usual)32, (__Usual)32, (__Usual)32, (__Usual)32, (__Usual)32, (__Usual)32, (__Usual)0 });
            DefaultLayoutWidths = new __Array(new __Usual[] { (__Usual)8, (__Usual)10, (__Usual)12, (__Usual)8, (__Usual)10, (__Usual)12, (__Usual)14, (__Usual)18, (__Usual)24, (__Usual)8, (__Usual)10, (__Usual)12, (__Usual)14, (__Usual)18, (__Usual)24, (__Usual)8 });
            aDdeConv = new __Array(new __Usual[0]);
            aDdeServer = new __Array(new __Usual[0]);
            DdeInitialized = false;
            PrinterActive = false;
            ControlsInitialized = false;
            ThemeAppliedFlag = false;
            CoordinateSystemIsLogical = true;
            // The lock objects must exist before any lock statement uses them, because locking on
            // a null reference throws.
            DcLock = new object();
            __WCCSApp = new object();
            MenuRegistry = new __Array(new __Usual[0]);
            __WCTimerObjects = new __Array(new __Usual[0]);
        }

        internal static unsafe void SetCntPositionLong(void* hCntWnd, int lPosition)
        {
        }

        internal static unsafe void SetCntPositionShort(void* hCntWnd, short nPosition)
        {
        }

        /// <summary>
        /// Attaches a new SelfPtr for oControl to its window handle as a property; this is how
        /// __WCControlProc and __WCGetControlByHandle find the control later.
        /// </summary>
        public static unsafe void __WCRegisterControl(Control oControl)
        {
            SelfPtr* pPtr = __WCSelfPtrAlloc(oControl);
            __WCRegisterProperty(oControl.Handle(new __Usual[0]), pPtr);
        }

        /// <summary>
        /// Field-draw callback. The field's lpUserData is read as a SelfPtr whose ptrSelf is in
        /// turn read as a second SelfPtr, and that one resolves to the DataColumn that draws the
        /// cell text. Returns 0 when a column drew the cell and 1 when no column was found.
        /// </summary>
        public static unsafe int __DrawFldData(void* hWnd, _winFIELDINFO* strucFieldInfo, _winRECORDCORE* strucRecordCore, void* ptrData, void* hDC, int iX, int iY, uint dwOptions, _winRECT* ptrRect, void* pszData, uint dwLength)
        {
            SelfPtr* pPtr = (SelfPtr*)strucFieldInfo->lpUserData;
            pPtr = (SelfPtr*)pPtr->ptrSelf;
            DataColumn oColumn = (DataColumn)__WCSelfPtr2Object(pPtr);
            if (oColumn != null)
            {
                oColumn.__DrawCellData(hDC, iX, iY, dwOptions, (void*)ptrRect, new __Psz((IntPtr)pszData), dwLength);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Frees the SelfPtr stored under the property atom, which releases its GCHandle, and then
        /// removes the property. Returns true only when a property existed and RemoveProp returned
        /// its value; null handles and windows without the property return false.
        /// </summary>
        public static unsafe bool __WCUnRegisterProperty(void* hWnd)
        {
            if (hWnd != null)
            {
                SelfPtr* pPtr = (SelfPtr*)Win.GetProp(hWnd, (__Psz)gatomVOObjPtr);
                if (pPtr != null)
                {
                    __WCSelfPtrFree(pPtr);
                    return Win.RemoveProp(hWnd, (__Psz)gatomVOObjPtr) != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Subclass procedure for the in-cell edit control of a DATABROWSER. Messages go first to
        /// the owner's __EditDispatch, and a true result means consumed, returning 1. Otherwise the
        /// owner's ptrControlDefaultProc handles them when it is set. Controls with another kind of
        /// owner, unknown handles and a missing default procedure all return 1 without default
        /// processing.
        /// </summary>
        public static unsafe int __CellEditProc(void* hWnd, uint uMsg, uint wParam, int lParam)
        {
            Control oControl = __WCGetControlByHandle(hWnd);
            if (oControl != null)
            {
                object oOwner = __Usual.ToObject(oControl.Owner);
                if (Rt.IsInstanceOf(oOwner, "DATABROWSER"))
                {
                    // Read before __EditDispatch runs, so the procedure used is the one that was
                    // set when the message arrived.
                    void* pDefaultProc = (void*)(IntPtr)Rt.IVarGet(oOwner, "ptrControlDefaultProc");
                    __Usual owner = __Usual.op_Implicit(oOwner);
                    if ((bool)Rt.__InternalSend(owner, "__EditDispatch", new __Usual[] { (__Usual)uMsg, (__Usual)wParam, (__Usual)lParam }))
                    {
                        return 1;
                    }
                    if (pDefaultProc != null)
                    {
                        return Win.CallWindowProc(pDefaultProc, hWnd, uMsg, wParam, lParam);
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Switches the trailing colon (the leading one for right-to-left layouts) that
        /// __GetDFCaption adds, for every later caption.
        /// </summary>
        public static void UseColonInAutoLayoutCaptions(bool lUse)
        {
            UseColonInCaptions = lUse;
        }

        /// <summary>
        /// Resets the flag first so each call recomputes it: it becomes true only when the
        /// application is themed and STAP_ALLOW_CONTROLS is among its theme properties.
        /// IsThemeEnabled returns the cached result.
        /// </summary>
        public static bool VerifyThemeState()
        {
            ThemeStateVerified = false;
            if (IsAppThemed())
            {
                if ((GetThemeAppProperties() & STAP_ALLOW_CONTROLS) != 0u)
                {
                    ThemeStateVerified = true;
                }
            }
            return ThemeStateVerified;
        }

        /// <summary>
        /// Builds an auto-layout caption for a DataField: the HyperLabel caption if there is one,
        /// otherwise resource string 4031, passed through Proper. When arUsedKeys is non-empty, the
        /// first character not yet in it is marked with &amp; and added to it, so captions built
        /// with the same array get distinct accelerator keys. Last, a colon is added when enabled
        /// and not already present.
        /// </summary>
        public static string __GetDFCaption(DataField oDF, __Array arUsedKeys)
        {
            string cCaption;
            if (!Rt.IsNil(oDF.HyperLabel))
            {
                cCaption = (string)Rt.IVarGet(__Usual.ToObject(oDF.HyperLabel), "Caption");
            }
            else
            {
                cCaption = (string)new ResourceString(new __Usual[] { (__Usual)4031 }).Value;
            }
            cCaption = Rt.Proper(cCaption);

            uint usedCount = Rt.ALen(arUsedKeys);
            // An empty arUsedKeys turns accelerator marking off entirely: no & is inserted and the
            // array stays empty, so marking needs at least one entry in the array.
            if (usedCount != 0u)
            {
                // Example: caption "Name" with arUsedKeys {"n"}. Position 1 gives "n", which is
                // already used; position 2 gives "a", which is not found, so "a" is added and the
                // caption becomes "N&ame", then "N&ame:" after the colon step. If every character
                // is taken, the caption gets no &.
                for (uint pos = 1u; pos <= (uint)cCaption.Length; pos++)
                {
                    string cKey = Rt.Lower(Rt.SubStr(new __Usual[] { (__Usual)cCaption, (__Usual)pos, (__Usual)1 }));
                    uint i;
                    for (i = 1u; i <= usedCount; i++)
                    {
                        // Keys are lower-cased before they are compared and before they are added,
                        // so a letter counts as used whatever its case in the caption.
                        if (__Usual.__InexactEquals(arUsedKeys.__GetElement((int)i - 1), cKey))
                        {
                            break;
                        }
                    }
                    if (i > usedCount)
                    {
                        Rt.AAdd(arUsedKeys, (__Usual)cKey);
                        // Left takes pos - 1 characters and SubStr from pos takes the rest, so the
                        // & lands immediately before the chosen character.
                        cCaption = Rt.Left(cCaption, pos - 1u) + "&" + Rt.SubStr(new __Usual[] { (__Usual)cCaption, (__Usual)pos });
                        break;
                    }
                }
            }

            // The check looks at the last character (the first for BiDi), so a caption that
            // already ends in ':' gets no second colon.
            if (UseColonInCaptions)
            {
                if (!Rt.IsBiDi())
                {
                    if (Rt.Right(cCaption, 1u) != ":")
                    {
                        cCaption += ":";
                    }
                }
                else if (Rt.Left(cCaption, 1u) != ":")
                {
                    cCaption = ":" + cCaption;
                }
            }
            return cCaption;
        }

        /// <summary>
        /// Default display width for a FieldSpec; input that is not a FieldSpec gives 10. Otherwise
        /// the width starts from Length and widens by type: a logical is at least 3, a date is
        /// exactly 10 with SetCentury on or at least 8 without, and a memo string (ValType "M") is
        /// clamped to 40..120. A picture then overrides the width, and the final step returns no
        /// less than the FieldSpec's Length.
        /// </summary>
        public static int __GetFSDefaultLength(__Usual oFS)
        {
            int nLength;
            int nExtra = 0;
            object oFieldSpec = null;
            if (!Rt.IsInstanceOfUsual(oFS, "FIELDSPEC"))
            {
                nLength = 10;
            }
            else
            {
                oFieldSpec = __Usual.ToObject(oFS);
                nLength = (int)Rt.IVarGet(oFieldSpec, "Length");
                __Usual usualType = Rt.IVarGet(oFieldSpec, "UsualType");
                if (usualType == (__Usual)UsualTypeLogic)
                {
                    nLength = Math.Max(nLength, 3);
                }
                else if (usualType == (__Usual)UsualTypeDate)
                {
                    if (Rt.SetCentury() == true)
                    {
                        nLength = 10;
                    }
                    else
                    {
                        nLength = Math.Max(nLength, 8);
                    }
                }
                else if (usualType == (__Usual)UsualTypeString && Rt.IVarGet(oFieldSpec, "ValType") == (__Usual)"M")
                {
                    nLength = Math.Max(nLength, 40);
                    nLength = Math.Min(nLength, 120);
                }

                string cPicture = (string)Rt.IVarGet(oFieldSpec, "Picture");
                // A picture without a leading @ is a template, so its whole length is the width;
                // for example "999.99" gives 6.
                if (cPicture.Length != 0)
                {
                    if (Rt.SubStr(new __Usual[] { (__Usual)cPicture, (__Usual)1, (__Usual)1 }) != "@")
                    {
                        nLength = cPicture.Length;
                    }
                    else
                    {
                        // For function pictures, @C or @X adds 3, and the width becomes the length
                        // of the template after the first space. Example: "@C 999.99" has its
                        // space at 3 and the rest "999.99" is 6 long, so the width is 6 + 3 = 9.
                        // With no space, the type-based width is kept and the extra is added to
                        // it.
                        string cFunction = Rt.SubStr(new __Usual[] { (__Usual)cPicture, (__Usual)2, (__Usual)1 });
                        if (cFunction == "C" || cFunction == "X")
                        {
                            nExtra = 3;
                        }
                        uint spacePos = Rt.At(" ", cPicture);
                        if (spacePos != 0u)
                        {
                            nLength = Rt.SubStr(new __Usual[] { (__Usual)cPicture, (__Usual)(spacePos + 1u) }).Length;
                        }
                        nLength += nExtra;
                    }
                }
            }

            // Example: a character field with Length 12 and picture "@!" keeps 12; with picture
            // "99" the picture gives 2, and this check raises it back to 12.
            if (oFieldSpec != null && Rt.IVarGet(oFieldSpec, "Length") > (__Usual)nLength)
            {
                return (int)Rt.IVarGet(oFieldSpec, "Length");
            }
            return nLength;
        }

        /// <summary>
        /// Maps framework family codes to fixed values: 0 gives 80, 2 gives 48, 3 gives 16, 4 gives
        /// 64, 5 gives 32, and 1 or any unlisted code gives 0.
        /// </summary>
        internal static ushort ConvertFamily(ushort family)
        {
            ushort result;
            if (family == 0)
            {
                result = 80;
            }
            else if (family == 2)
            {
                result = 48;
            }
            else if (family == 3)
            {
                result = 16;
            }
            else if (family == 4)
            {
                result = 64;
            }
            else if (family == 5)
            {
                result = 32;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Removes a timer subscriber by overwriting its slot with NIL rather than shrinking the
        /// array. This runs under the lock __WCTimerProc holds while iterating, so this call cannot
        /// change the length that loop is walking. Only the first matching entry is cleared, and an
        /// object not in the list leaves the array unchanged.
        /// </summary>
        public static void __WCUnregisterTimer(object oDel)
        {
            lock (__WCTimerObjects)
            {
                __Usual target = __Usual.op_Implicit(oDel);
                uint count = Rt.ALen(__WCTimerObjects);
                uint i;
                for (i = 1u; i <= count; i++)
                {
                    if (__WCTimerObjects.__GetElement((int)i - 1) == target)
                    {
                        break;
                    }
                }
                // A loop that ends without a break leaves i at count + 1, the not-found marker.
                if (i != count + 1u)
                {
                    __WCTimerObjects.__SetElement(__Usual._NIL, (int)i - 1);
                }
            }
        }

        public static bool IsThemeSupported()
        {
            return ThemeSupported;
        }

        /// <summary>
        /// True when At2 finds cTest within the literal "ANX9!YL#"; for example "X" gives true and
        /// "Z" gives false.
        /// </summary>
        internal static bool HasTextPattern(string cTest)
        {
            return Rt.At2(cTest, "ANX9!YL#") != 0u;
        }

        public static unsafe int THTMLHelp(void* hwndCaller, __Psz pszFile, uint uCommand, uint dwData)
        {
            return 0;
        }

        /// <summary>
        /// Returns a stock icon id as a pointer: 1 gives IDI_HAND, 2 IDI_QUESTION, 3
        /// IDI_EXCLAMATION, 4 IDI_ASTERISK, and any other code IDI_APPLICATION. The value is an
        /// integer resource id, not a loaded icon handle.
        /// </summary>
        public static unsafe void* __WCConvertIcon(int iconType)
        {
            int iconId;
            if (iconType == 4)
            {
                iconId = IDI_ASTERISK;
            }
            else if (iconType == 3)
            {
                iconId = IDI_EXCLAMATION;
            }
            else if (iconType == 1)
            {
                iconId = IDI_HAND;
            }
            else if (iconType == 2)
            {
                iconId = IDI_QUESTION;
            }
            else
            {
                iconId = IDI_APPLICATION;
            }
            return (void*)(IntPtr)iconId;
        }

        /// <summary>
        /// Binds an IPC object to a DDE conversation handle. An existing row for hConv has its
        /// object replaced, otherwise a new {hConv, oIpc} row is appended, so adding through this
        /// method keeps each handle in at most one row.
        /// </summary>
        public static unsafe void __WCAddIpcObjectToConv(void* hConv, object oIpc)
        {
            uint count = Rt.ALen(aDdeConv);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeConv.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)hConv)
                {
                    aDdeConv.__SetElement(__Usual.op_Implicit(oIpc), new int[] { (int)i - 1, 1 });
                    return;
                }
            }
            Rt.AAdd(aDdeConv, (__Usual)new __Array(new __Usual[] { (__Usual)(IntPtr)hConv, __Usual.op_Implicit(oIpc) }));
        }

        /// <summary>
        /// Same replace-or-append step as __WCAddIpcObjectToConv, for string handles and servers in
        /// aDdeServer.
        /// </summary>
        public static unsafe void __WCAddServerToHsz(void* dwHsz, IpcServer oServer)
        {
            uint count = Rt.ALen(aDdeServer);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeServer.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)dwHsz)
                {
                    aDdeServer.__SetElement((__Usual)oServer, new int[] { (int)i - 1, 1 });
                    return;
                }
            }
            Rt.AAdd(aDdeServer, (__Usual)new __Array(new __Usual[] { (__Usual)(IntPtr)dwHsz, (__Usual)oServer }));
        }

        /// <summary>
        /// Deletes the first row for hConv. ADel keeps the array length and leaves an empty last
        /// slot, so ASize then shrinks aDdeConv by one. An unknown handle leaves the table
        /// unchanged.
        /// </summary>
        public static unsafe void __WCDelIpcObjectFromConv(void* hConv)
        {
            uint count = Rt.ALen(aDdeConv);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeConv.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)hConv)
                {
                    Rt.ADel(aDdeConv, i);
                    Rt.ASize(aDdeConv, count - 1u);
                    break;
                }
            }
        }

        /// <summary>
        /// Same removal for aDdeServer, keyed by string handle.
        /// </summary>
        public static unsafe void __WCDelServerFromHsz(void* dwHsz)
        {
            uint count = Rt.ALen(aDdeServer);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeServer.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)dwHsz)
                {
                    Rt.ADel(aDdeServer, i);
                    Rt.ASize(aDdeServer, count - 1u);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the Printer registered for a printer DC, or returns null; the abort procedure
        /// relies on this lookup to reach the Printer object.
        /// </summary>
        public static unsafe object __WCGetPrinterFromArray(void* hDCPrinter)
        {
            uint count = Rt.ALen(PrinterEntries);
            for (uint i = 1u; i <= count; i++)
            {
                if (PrinterEntries.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)hDCPrinter)
                {
                    return __Usual.ToObject(PrinterEntries.__GetElement(new int[] { (int)i - 1, 1 }));
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse lookup on aDdeServer: returns the string handle of the first row whose server
        /// equals oIpc, or null.
        /// </summary>
        public static unsafe void* __WCGetHszFromHsz(object oIpc)
        {
            __Usual ipc = __Usual.op_Implicit(oIpc);
            uint count = Rt.ALen(aDdeServer);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeServer.__GetElement(new int[] { (int)i - 1, 1 }) == ipc)
                {
                    return (void*)(IntPtr)aDdeServer.__GetElement(new int[] { (int)i - 1, 0 });
                }
            }
            return null;
        }

        [ClipperCallingConvention(new string[] { })]
        public static bool IsCtl3dEnabled(params __Usual[] args)
        {
            return Ctl3dEnabled;
        }

        /// <summary>
        /// Maps a conversation handle to its IPC object, or returns null when the handle is not in
        /// aDdeConv.
        /// </summary>
        public static unsafe object __WCGetIpcObjectFromConv(void* hConv)
        {
            uint count = Rt.ALen(aDdeConv);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeConv.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)hConv)
                {
                    return __Usual.ToObject(aDdeConv.__GetElement(new int[] { (int)i - 1, 1 }));
                }
            }
            return null;
        }

        internal static unsafe void* GetNullHandle(void* hWnd)
        {
            return null;
        }

        /// <summary>
        /// Maps a string handle to its server object, or returns null when the handle is not in
        /// aDdeServer.
        /// </summary>
        public static unsafe object __WCGetServerFromHsz(void* dwHsz)
        {
            uint count = Rt.ALen(aDdeServer);
            for (uint i = 1u; i <= count; i++)
            {
                if (aDdeServer.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)dwHsz)
                {
                    return __Usual.ToObject(aDdeServer.__GetElement(new int[] { (int)i - 1, 1 }));
                }
            }
            return null;
        }

        /// <summary>
        /// DDE callback: all eight arguments are packed into an IpcEvent, which supplies the IPC
        /// object. That object's DISPATCH method receives the event, and its result is returned;
        /// with no object the callback returns 0.
        /// </summary>
        public static unsafe int __DdecallbackProc(ushort wType, ushort wFmt, void* hConv, void* hsz1, void* hsz2, void* hData, uint dwData1, uint dwData2)
        {
            IpcEvent oIPCEvent = new IpcEvent(new __Usual[] { (__Usual)wType, (__Usual)wFmt, (__Usual)(IntPtr)hConv, (__Usual)(IntPtr)hsz1, (__Usual)(IntPtr)hsz2, (__Usual)(IntPtr)hData, (__Usual)dwData1, (__Usual)dwData2 });
            object oIPCObject = oIPCEvent.oIPCObject;
            if (oIPCObject != null)
            {
                __Usual target = __Usual.op_Implicit(oIPCObject);
                return (int)Rt.Send(new __Usual[] { target, (__Usual)new __Symbol("DISPATCH"), (__Usual)oIPCEvent });
            }
            return 0;
        }

        /// <summary>
        /// Forwards an OLE status text to a SHELLWINDOW that has OnOleStatusMessage. Returns 0 when
        /// the text was delivered, and 1 when the window is unknown, of another class, or lacks the
        /// method.
        /// </summary>
        public static unsafe uint __OleStatusCallback(void* hwnd, __Psz StatusMsg)
        {
            object oObject = __WCGetWindowByHandle(hwnd);
            if (oObject != null && Rt.IsInstanceOf(oObject, "SHELLWINDOW"))
            {
                if (Rt.IsMethod(oObject, "ONOLESTATUSMESSAGE"))
                {
                    __Usual target = __Usual.op_Implicit(oObject);
                    Rt.__InternalSend(target, "OnOleStatusMessage", new __Usual[] { (__Usual)Rt.Psz2String(StatusMsg) });
                    return 0u;
                }
            }
            return 1u;
        }

        /// <summary>
        /// Releases the DC of the current DC window, if there is one, under DcLock; GUIExit calls
        /// this at process exit.
        /// </summary>
        public static void WCDCClear()
        {
            lock (DcLock)
            {
                if (CurrentDcWindow != null)
                {
                    CurrentDcWindow.__ReleaseDC();
                }
            }
        }

        public static unsafe void* TMCIWndCreate(void* hwndParent, void* hInstance, uint dwStyle, __Psz szFile)
        {
            return null;
        }

        /// <summary>
        /// Creates the list-view compare delegate once and returns a native pointer to it; the
        /// static field keeps the delegate alive for native callers.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        internal static unsafe void* GetListViewCompareProc(params __Usual[] args)
        {
            if (ListViewCompare == null)
            {
                ListViewCompare = new ListView_CompareDelegate(ListViewCompareRoutine);
            }
            return (void*)Marshal.GetFunctionPointerForDelegate(ListViewCompare);
        }

        /// <summary>
        /// Returns a system cursor id as a __Psz: 0 gives IDC_CROSS, 1 IDC_IBEAM, 2 IDC_ICON, 3
        /// IDC_SIZEALL, 4 IDC_UPARROW, 5 IDC_WAIT, 7 IDC_APPSTARTING, and 6 or any other code
        /// IDC_ARROW. The __Psz wraps the integer id, not string memory.
        /// </summary>
        public static unsafe __Psz __WCConvertPointer(int pointerType)
        {
            int cursorId;
            if (pointerType == 0)
            {
                cursorId = IDC_CROSS;
            }
            else if (pointerType == 1)
            {
                cursorId = IDC_IBEAM;
            }
            else if (pointerType == 2)
            {
                cursorId = IDC_ICON;
            }
            else if (pointerType == 3)
            {
                cursorId = IDC_SIZEALL;
            }
            else if (pointerType == 4)
            {
                cursorId = IDC_UPARROW;
            }
            else if (pointerType == 5)
            {
                cursorId = IDC_WAIT;
            }
            else if (pointerType == 7)
            {
                cursorId = IDC_APPSTARTING;
            }
            else
            {
                cursorId = IDC_ARROW;
            }
            return new __Psz((IntPtr)cursorId);
        }

        /// <summary>
        /// Printer abort procedure: returning true lets spooling continue, and false cancels it. A
        /// registered Printer gets an Idle call while it is not aborted, and the inverse of
        /// lprAbort is returned. For an unknown DC, App.Exec is called with 1 and printing
        /// continues; with no application object either, the job is cancelled.
        /// </summary>
        public static unsafe bool __PrinterAbortProc(void* hDCPrinter, int _Code)
        {
            Printer oPrinter = (Printer)__WCGetPrinterFromArray(hDCPrinter);
            if (oPrinter != null)
            {
                if (!oPrinter.lprAbort)
                {
                    oPrinter.Idle(new __Usual[0]);
                }
                // lprAbort is read again after Idle, so a flag set while idling cancels the job on
                // this same call.
                return !oPrinter.lprAbort;
            }
            else if (oApp != null)
            {
                oApp.Exec(new __Usual[] { (__Usual)1 });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replace-or-append of a {printer DC, Printer} row, as the DDE tables do.
        /// </summary>
        public static unsafe void __WCAddPrinterToArray(void* hDCPrinter, Printer oPrinter)
        {
            uint count = Rt.ALen(PrinterEntries);
            for (uint i = 1u; i <= count; i++)
            {
                if (PrinterEntries.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)hDCPrinter)
                {
                    PrinterEntries.__SetElement((__Usual)oPrinter, new int[] { (int)i - 1, 1 });
                    return;
                }
            }
            Rt.AAdd(PrinterEntries, (__Usual)new __Array(new __Usual[] { (__Usual)(IntPtr)hDCPrinter, (__Usual)oPrinter }));
        }

        /// <summary>
        /// Removes the row for a printer DC; ADel followed by ASize shrinks PrinterEntries by one.
        /// </summary>
        public static unsafe void __WCDelPrinterFromArray(void* hDCPrinter)
        {
            uint count = Rt.ALen(PrinterEntries);
            for (uint i = 1u; i <= count; i++)
            {
                if (PrinterEntries.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)(IntPtr)hDCPrinter)
                {
                    Rt.ADel(PrinterEntries, i);
                    Rt.ASize(PrinterEntries, count - 1u);
                    break;
                }
            }
        }

        internal static unsafe uint GetDeviceCapability(__Psz lpszDevice, __Psz lpszPort, ushort wCapability, void* lpszOutput, void* pDevMode)
        {
            return 0u;
        }

        internal static unsafe int OpenPrinterDevice(void* hWnd, void* pPrinter, __Psz pDevicename, _WINDEVMODE* pDevModeOutput, _WINDEVMODE* pDevModeInput, uint fMode)
        {
            return 0;
        }

        internal static unsafe bool OpenPrinterWithDefaults(__Psz pPrinterName, void* phPrinter, _winPRINTER_DEFAULTS* pDefault)
        {
            return false;
        }

        /// <summary>
        /// Looks up the Menu for hMenu and returns its GetAutoUpdate value as an int, or -1 when
        /// the menu is not registered.
        /// </summary>
        public static unsafe int __WCGetWindowMenuPosition(void* hMenu)
        {
            Menu oMenu = __WCGetMenuByHandle(hMenu);
            if (oMenu != null)
            {
                return (int)oMenu.GetAutoUpdate(new __Usual[0]);
            }
            return -1;
        }

        internal static unsafe bool IsCallbackRegistered(void* pCallBackFunc)
        {
            return false;
        }

        /// <summary>
        /// Returns the window's answer to WM_QUERYENDSESSION. Used with EnumWindows, which stops
        /// when a callback returns 0, the first window that refuses ends the enumeration.
        /// </summary>
        public static unsafe int __WCQueryCloseEnumFunc(void* hWnd, int lParam)
        {
            return Win.SendMessage(hWnd, WM_QUERYENDSESSION, 0u, 0);
        }

        /// <summary>
        /// RichEdit stream-out callback: dwCookie is a GCHandle to the RichEdit, whose __StreamPos
        /// is the write cursor into memory. Each call appends the cb bytes the control offers,
        /// advances the cursor and reports all cb as taken; returning 0 tells the control to keep
        /// streaming.
        /// </summary>
        public static unsafe uint __GetRTFValue(uint dwCookie, byte* pbBuff, int cb, int* pcb)
        {
            // The handle value travels in the 32-bit cookie, so it is cast through int before
            // becoming an IntPtr.
            RichEdit oRE = (RichEdit)GCHandle.FromIntPtr((IntPtr)(int)dwCookie).Target;
            byte* pbPos = (byte*)oRE.__StreamPos;
            Rt.MemCopy((void*)pbPos, (void*)pbBuff, (uint)cb);
            pbPos += cb;
            // After the cursor has moved past the cb copied bytes, a zero is written at the new
            // position, so the text stays terminated and the buffer needs at least cb + 1 bytes
            // free past the old position.
            pbPos[0] = 0; // NULL
            *pcb = cb;
            oRE.__StreamPos = (void*)pbPos;
            return 0u;
        }

        /// <summary>
        /// Releases the GCHandle, clears ptrSelf and frees the MemAlloc block; returns false only
        /// for a null pointer. Each block from __WCSelfPtrAlloc has to pass through here exactly
        /// once, otherwise its object stays reachable through the handle.
        /// </summary>
        public static unsafe bool __WCSelfPtrFree(SelfPtr* ptrSelfPtr)
        {
            bool lResult = false;
            if (ptrSelfPtr != null)
            {
                GCHandle.FromIntPtr((IntPtr)ptrSelfPtr->ptrSelf).Free();
                ptrSelfPtr->ptrSelf = null;
                Rt.MemFree((void*)ptrSelfPtr);
                lResult = true;
            }
            return lResult;
        }

        /// <summary>
        /// RichEdit stream-in callback that reads from the file handle in dwCookie: FRead3 fills up
        /// to cb bytes, and the count read is reported through pcb. A non-positive count is forced
        /// to 0, which tells the control the stream has ended; the return value 0 means continue.
        /// </summary>
        public static unsafe uint __LoadCallback(uint dwCookie, byte* pbBuff, int cb, int* pcb)
        {
            *pcb = (int)Rt.FRead3(dwCookie, (void*)pbBuff, (uint)cb);
            if (*pcb <= 0)
            {
                *pcb = 0;
            }
            return 0u;
        }

        /// <summary>
        /// Stream-out counterpart: writes the cb bytes the control offers to the file handle in
        /// dwCookie and reports the count written.
        /// </summary>
        public static unsafe uint __SaveCallBack(uint dwCookie, byte* pbBuff, int cb, int* pcb)
        {
            *pcb = (int)Rt.FWrite3(dwCookie, (void*)pbBuff, (uint)cb);
            return 0u;
        }

        /// <summary>
        /// Reads oApp under the same lock that __SetAppObject writes it with.
        /// </summary>
        public static App GetAppObject()
        {
            App oResult;
            lock (__WCCSApp)
            {
                oResult = oApp;
            }
            return oResult;
        }

        /// <summary>
        /// RichEdit stream-in callback from memory: __StreamPos points at zero-terminated text, and
        /// each call copies min(remaining length, cb) bytes and advances the cursor. Example: with
        /// 5000 bytes left and cb 4096, the calls give 4096, then 904, then 0, which ends the
        /// stream because the cursor then sits on the terminator.
        /// </summary>
        public static unsafe uint __SetRTFValue(uint dwCookie, byte* pbBuff, int cb, int* pcb)
        {
            RichEdit oRE = (RichEdit)GCHandle.FromIntPtr((IntPtr)(int)dwCookie).Target;
            byte* pbPos = (byte*)oRE.__StreamPos;
            int byteCount = (int)Rt.PszLen(new __Psz((IntPtr)pbPos));
            byteCount = Math.Min(byteCount, cb);
            Rt.MemCopy((void*)pbBuff, (void*)pbPos, (uint)byteCount);
            pbPos += byteCount;
            *pcb = byteCount;
            oRE.__StreamPos = (void*)pbPos;
            return 0u;
        }

        internal static unsafe int SetTextColor(void* hWnd, uint iColor, int cr)
        {
            return 0;
        }

        internal static unsafe void ClearCntFlags(void* hWnd)
        {
        }

        internal static unsafe void SetCntUpdateFlag(void* hWnd, bool bUpdate)
        {
        }

        internal static unsafe void* GetPaneHandle(void* hWnd, int iPane)
        {
            return null;
        }

        internal static unsafe void* GetPaneAssociated(void* hWnd, void* hWndAssoc, int iPane)
        {
            return null;
        }

        internal static unsafe bool GetPaneExtent(void* hWnd, int iPane, _winSIZE* lpExt)
        {
            return false;
        }

        internal static unsafe bool SetPaneExtent(void* hWnd, int iPane, _winSIZE* lpExt)
        {
            return false;
        }

        internal static unsafe bool SetPaneCode(void* hWnd, int iPane, uint uCode)
        {
            return false;
        }

        internal static unsafe uint GetPaneState(void* hWnd)
        {
            return 0u;
        }

        /// <summary>
        /// Browse-for-folder callback: lpData carries the StandardFolderDialog's SelfPtr, and every
        /// message is forwarded with its raw arguments to DialogCallBack. It returns 0 for every
        /// message.
        /// </summary>
        public static unsafe int FolderDialogCallBack(void* hWnd, uint uMsg, int lParam, int lpData)
        {
            StandardFolderDialog oDialog = (StandardFolderDialog)__WCSelfPtr2Object((SelfPtr*)lpData);
            if (oDialog != null)
            {
                oDialog.DialogCallBack(new __Usual[] { (__Usual)(IntPtr)hWnd, (__Usual)uMsg, (__Usual)lParam, (__Usual)lpData });
            }
            return 0;
        }

        internal static unsafe bool ChooseColorStruct(_winCHOOSECOLOR* lpcc)
        {
            return false;
        }

        internal static unsafe bool ChooseFontStruct(_winCHOOSEFONT* lpcf)
        {
            return false;
        }

        internal static uint GetDialogFlags()
        {
            return 0u;
        }

        internal static unsafe bool OpenFileNameStructAlt(_WINOPENFILENAME* lpofn)
        {
            return false;
        }

        public static unsafe bool TPrintDlg(void* lppd)
        {
            return false;
        }

        /// <summary>
        /// SM_DBCSENABLED is non-zero when the system supports double-byte character sets.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static bool __DBCSEnabled(params __Usual[] args)
        {
            return Win.GetSystemMetrics(SM_DBCSENABLED) != 0;
        }

        /// <summary>
        /// Same high-bit test as IsControlPressed, for the Shift key.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static __Usual IsShiftPressed(params __Usual[] args)
        {
            return (__Usual)((Win.GetKeyState(VK_SHIFT) & 0x8000) != 0);
        }

        /// <summary>
        /// Same high-bit test, for the Alt key.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static __Usual IsAltPressed(params __Usual[] args)
        {
            return (__Usual)((Win.GetKeyState(VK_MENU) & 0x8000) != 0);
        }

        /// <summary>
        /// Creates the tree-view compare delegate once and returns a native pointer to it; the
        /// cached delegate stays alive for every native sort.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        internal static unsafe void* GetTreeViewCompareProc(params __Usual[] args)
        {
            if (TreeViewCompare == null)
            {
                TreeViewCompare = new TreeView_CompareDelegate(TreeViewCompareRoutine);
            }
            return (void*)Marshal.GetFunctionPointerForDelegate(TreeViewCompare);
        }

        public static void WCDCTop(object oObject)
        {
        }

        /// <summary>
        /// Tree-view sort callback: lHandle is the tree view's window handle, and lParam1 and
        /// lParam2 are the item values. Both items are turned into TreeViewItem objects and sent to
        /// the method named by __SortRoutineName, whose int result orders them. An unregistered
        /// tree view or a missing routine name returns 0, which treats the items as equal.
        /// </summary>
        internal static unsafe int TreeViewCompareRoutine(int lParam1, int lParam2, int lHandle)
        {
            TreeView oTreeView = (TreeView)__WCGetControlByHandle((void*)lHandle);
            if (oTreeView != null)
            {
                TreeViewItem oItem1 = (TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(new __Usual[] { (__Usual)(IntPtr)lParam1 }));
                TreeViewItem oItem2 = (TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(new __Usual[] { (__Usual)(IntPtr)lParam2 }));
                __Symbol symSortRoutine = oTreeView.__SortRoutineName;
                if (symSortRoutine != new __Symbol((string)null))
                {
                    return (int)Rt.Send(new __Usual[] { (__Usual)oTreeView, (__Usual)symSortRoutine, (__Usual)oItem1, (__Usual)oItem2 });
                }
            }
            return 0;
        }

        /// <summary>
        /// Replaces the application object under __WCCSApp and returns the value now stored.
        /// </summary>
        public static App __SetAppObject(App oNewApp)
        {
            lock (__WCCSApp)
            {
                oApp = oNewApp;
            }
            return oApp;
        }

        /// <summary>
        /// Fills a LOGPEN. With no Pen it describes a solid pen 1 unit wide in the ColorRef of
        /// Color(0); otherwise GetObject copies the pen handle's own description into strucLogPen.
        /// </summary>
        public static unsafe void __WCLogicalPen(Pen oPen, _winLOGPEN* strucLogPen)
        {
            if (oPen == null)
            {
                strucLogPen->lopnStyle = PS_SOLID;
                strucLogPen->lopnColor = (uint)new Color(new __Usual[] { (__Usual)0 }).ColorRef;
                strucLogPen->lopnWidth.x = 1;
            }
            else
            {
                Win.GetObject((void*)(IntPtr)oPen.Handle(new __Usual[0]), sizeof(_winLOGPEN), (void*)strucLogPen);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public static __Usual __WCDeleteCriticalSections(params __Usual[] args)
        {
            return __Usual._NIL;
        }

        /// <summary>
        /// Maps a window handle to its object through the property: reads the SelfPtr stored under
        /// gatomVOObjPtr and resolves its GCHandle. Returns null for a null handle or a missing
        /// property.
        /// </summary>
        public static unsafe object __WCGetObjectByProperty(void* hWnd)
        {
            object oResult = null;
            if (hWnd != null)
            {
                SelfPtr* pPtr = __WCGetProperty(hWnd);
                oResult = __WCSelfPtr2Object(pPtr);
            }
            return oResult;
        }

        /// <summary>
        /// Property lookup restricted to CONTROL instances; any other object gives null.
        /// </summary>
        public static unsafe Control __WCGetControlByHandle(void* hWnd)
        {
            object obj = __WCGetObjectByProperty(hWnd);
            if (obj != null && Rt.IsInstanceOf(obj, "CONTROL"))
            {
                return (Control)obj;
            }
            return null;
        }

        /// <summary>
        /// Linear search of MenuRegistry by menu handle in the second column. The matching row's
        /// first column points to a slot holding a GCHandle, which is dereferenced to reach the
        /// Menu. Returns null for a null or unregistered handle.
        /// </summary>
        public static unsafe Menu __WCGetMenuByHandle(void* hMenu)
        {
            object oObject = null;
            if (hMenu != null)
            {
                uint count = Rt.ALen(MenuRegistry);
                uint i;
                for (i = 1u; i <= count; i++)
                {
                    if (MenuRegistry.__GetElement(new int[] { (int)i - 1, 1 }) == (__Usual)(IntPtr)hMenu)
                    {
                        break;
                    }
                }
                if (i != count + 1u)
                {
                    void** pPtr = (void**)(void*)(IntPtr)MenuRegistry.__GetElement(new int[] { (int)i - 1, 0 });
                    oObject = GCHandle.FromIntPtr((IntPtr)(*pPtr)).Target;
                }
            }
            return (Menu)oObject;
        }

        /// <summary>
        /// Sizes and places a window's picture on a printer page. The window rectangle is moved to
        /// origin 0,0 and scaled from screen DPI to printer DPI. It is then either shrunk to fit
        /// the printable area with its aspect ratio kept, or centred on the page, in coordinates
        /// relative to the printable origin, which lies PHYSICALOFFSET pixels inside the physical
        /// page.
        /// </summary>
        public static unsafe void __WCGetPictureCoordinates(void* hWnd, void* hDCPrinter, _winRECT* lpRC)
        {
            void* hDC = Win.GetDC(hWnd);
            int dwHorzRes = 0;
            int dwVertRes = 0;

            Win.GetWindowRect(hWnd, lpRC);
            // After this the rectangle is {0, 0, width, height}, so right and bottom hold the
            // size.
            Win.OffsetRect(lpRC, -lpRC->left, -lpRC->top);

            if (hDC != null)
            {
                dwHorzRes = Win.GetDeviceCaps(hDC, LOGPIXELSX);
                dwVertRes = Win.GetDeviceCaps(hDC, LOGPIXELSY);
                Win.ReleaseDC(hWnd, hDC);
            }

            // If the screen DC could not be read, the rectangle stays in screen pixels; the check
            // also keeps MulDiv from dividing by zero.
            if (dwHorzRes == 0 || dwVertRes == 0)
            {
                return;
            }

            // MulDiv computes right * printerDpi / screenDpi with a 64-bit intermediate: 400
            // pixels at 96 dpi on a 600-dpi printer become 2500.
            lpRC->right = Win.MulDiv(lpRC->right, Win.GetDeviceCaps(hDCPrinter, LOGPIXELSX), dwHorzRes);
            lpRC->bottom = Win.MulDiv(lpRC->bottom, Win.GetDeviceCaps(hDCPrinter, LOGPIXELSY), dwVertRes);

            int dwPageWidth = Win.GetDeviceCaps(hDCPrinter, PHYSICALWIDTH);
            int dwPageHeight = Win.GetDeviceCaps(hDCPrinter, PHYSICALHEIGHT);
            int dwHorzExt = Win.GetDeviceCaps(hDCPrinter, PHYSICALOFFSETX);
            int dwVertExt = Win.GetDeviceCaps(hDCPrinter, PHYSICALOFFSETY);

            // True when the picture is too large for the printable area (page size minus physical
            // offset) in either direction.
            if (lpRC->right > dwPageWidth - dwHorzExt || lpRC->bottom > dwPageHeight - dwVertExt)
            {
                // Both ratios are computed and the smaller one is applied to both sides, which
                // keeps the aspect ratio. Example: 6000 by 3000 on a 5100 by 6600 page with
                // offsets of 150 gives ratios 4950/6000 = 0.825 and 6300/3000 = 2.1, so 0.825
                // scales the picture to 4950 by 2475.
                double fScaleWidth = (double)(dwPageWidth - dwHorzExt) / (double)lpRC->right;
                double fScaleHeight = (double)(dwPageHeight - dwVertExt) / (double)lpRC->bottom;

                if (fScaleHeight < fScaleWidth)
                {
                    lpRC->right = (int)(lpRC->right * fScaleHeight);
                    lpRC->bottom = (int)(lpRC->bottom * fScaleHeight);
                }
                else
                {
                    lpRC->right = (int)(lpRC->right * fScaleWidth);
                    lpRC->bottom = (int)(lpRC->bottom * fScaleWidth);
                }

                // Left and top are set to the physical offsets, while right and bottom keep the
                // scaled values computed above.
                lpRC->left = dwHorzExt;
                lpRC->top = dwVertExt;
            }
            else
            {
                // The picture fits: it is centred on the physical page, then shifted by the
                // physical offsets into printable coordinates. Example: width 2500 on a 5100-wide
                // page with offset 150 gives left 2550 - 1250 = 1300, then 1150.
                Win.OffsetRect(lpRC, dwPageWidth / 2 - lpRC->right / 2, dwPageHeight / 2 - lpRC->bottom / 2);
                Win.OffsetRect(lpRC, -dwHorzExt, -dwVertExt);
            }
        }

        /// <summary>
        /// Returns the control's top-left point. In the logical system Origin is the bottom-left
        /// corner, so the top is Y + Height - 1: Origin (10, 100) with height 20 gives (10, 119).
        /// Otherwise Origin is returned as it is.
        /// </summary>
        public static Point __WCGetTopLeftPoint(object oControl)
        {
            if (CoordinateSystemIsLogical)
            {
                // in cartesian coordinate system top will be bottom
                Point oPointBottomLeft = (Point)__Usual.ToObject(Rt.IVarGet(oControl, "Origin"));
                __Usual height = Rt.IVarGet(__Usual.ToObject(Rt.IVarGet(oControl, "Size")), "Height");
                return new Point(new __Usual[] { (__Usual)oPointBottomLeft.X, (__Usual)oPointBottomLeft.Y + height - (__Usual)1 });
            }
            return (Point)__Usual.ToObject(Rt.IVarGet(oControl, "Origin"));
        }

        /// <summary>
        /// Reads the SelfPtr that __WCDialogProc stored in DWL_USER; IsWindow rejects stale or null
        /// handles before that read.
        /// </summary>
        public static unsafe Window __WCGetWindowByHandle(void* hWnd)
        {
            if (Win.IsWindow(hWnd))
            {
                SelfPtr* p = (SelfPtr*)Win.GetWindowLong(hWnd, DWL_USER);
                return (Window)__WCSelfPtr2Object(p);
            }
            return null;
        }

        /// <summary>
        /// Calls __WCGetControlByHandle, so only CONTROL objects found through the window property
        /// are returned.
        /// </summary>
        public static unsafe object __WCGetWindowObjectByHandle(void* hWnd)
        {
            return __WCGetControlByHandle(hWnd);
        }

        /// <summary>
        /// Subscribes GUIExit to AppDomain.ProcessExit, so the DC, critical sections and window
        /// classes are cleaned up when the process ends.
        /// </summary>
        public static void __WCInitCriticalSections()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(GUIExit);
        }

        /// <summary>
        /// LOGBRUSH counterpart of __WCLogicalPen: a solid brush in the ColorRef of Color(0) with
        /// hatch 0 when no Brush is given, otherwise the brush handle's own description.
        /// </summary>
        public static unsafe void __WCLogicalBrush(Brush oBrush, _winLOGBRUSH* strucLogBrush)
        {
            if (oBrush == null)
            {
                strucLogBrush->lbColor = (uint)new Color(new __Usual[] { (__Usual)0 }).ColorRef;
                strucLogBrush->lbHatch = 0;
                strucLogBrush->lbStyle = BS_SOLID;
            }
            else
            {
                Win.GetObject(oBrush.Handle(new __Usual[0]), sizeof(_winLOGBRUSH), (void*)strucLogBrush);
            }
        }

        /// <summary>
        /// Adds a menu under MenuRegistry's lock unless a row for hMenu already exists; for a
        /// duplicate handle the first Menu stays registered. The new row stores a MemAlloc'd
        /// pointer-sized slot holding a GCHandle to the Menu, together with the menu handle.
        /// </summary>
        public static unsafe void __WCRegisterMenu(Menu oObject, void* hMenu)
        {
            lock (MenuRegistry)
            {
                uint dwLength = Rt.ALen(MenuRegistry);
                bool lMenuExists = false;
                for (uint i = 1u; i <= dwLength; i++)
                {
                    if (MenuRegistry.__GetElement(new int[] { (int)i - 1, 1 }) == (__Usual)(IntPtr)hMenu)
                    {
                        lMenuExists = true;
                        break;
                    }
                }

                if (!lMenuExists)
                {
                    void** pPtr = (void**)Rt.MemAlloc((uint)IntPtr.Size);
                    *pPtr = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(oObject));
                    Rt.AAdd(MenuRegistry, (__Usual)new __Array(new __Usual[] { (__Usual)(IntPtr)pPtr, (__Usual)(IntPtr)hMenu }));
                }
            }
        }

        /// <summary>
        /// Timer callback that calls __Timer on each registered object that has that method, under
        /// the same lock the timer list's writers use. NIL slots left by __WCUnregisterTimer fail
        /// the IsObject test and are skipped. Nothing is sent while ErrorLevel is non-zero.
        /// </summary>
        public static unsafe void __WCTimerProc(void* hWnd, uint uMsg, uint idEvent, uint dwTime)
        {
            if (Rt.ErrorLevel() != 0u)
            {
                return;
            }
            lock (__WCTimerObjects)
            {
                int count = (int)Rt.ALen(__WCTimerObjects);
                for (int i = 1; i <= count; i++)
                {
                    if (Rt.IsObject(__WCTimerObjects.__GetElement(i - 1)))
                    {
                        object oObject = __Usual.ToObject(__WCTimerObjects.__GetElement(i - 1));
                        if (Rt.IsMethod(oObject, "__TIMER"))
                        {
                            __Usual target = __Usual.op_Implicit(oObject);
                            Rt.__InternalSend(target, "__Timer", new __Usual[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Frees the control's property SelfPtr and removes the property; __WCControlProc calls
        /// this on WM_DESTROY.
        /// </summary>
        public static unsafe void __WCUnRegisterControl(void* hwndCtl)
        {
            __WCUnRegisterProperty(hwndCtl);
        }

        /// <summary>
        /// Maps a handle to an object in a fixed order: a Window from DWL_USER first, then a
        /// Control from the property (its ControlWindow when it has one), then a Menu from
        /// MenuRegistry, else null. A menu handle therefore reaches its Menu only after both window
        /// lookups fail.
        /// </summary>
        public static unsafe object __WCGetObjectByHandle(void* hWnd)
        {
            object oResult;
            Window oWindow = __WCGetWindowByHandle(hWnd);
            if (oWindow != null)
            {
                oResult = oWindow;
            }
            else
            {
                Control oControl = __WCGetControlByHandle(hWnd);
                if (oControl != null)
                {
                    oWindow = oControl.__ControlWindow;
                    if (oWindow != null)
                    {
                        oResult = oWindow;
                    }
                    else
                    {
                        oResult = oControl;
                    }
                }
                else
                {
                    oResult = __WCGetMenuByHandle(hWnd);
                }
            }
            return oResult;
        }

        [ClipperCallingConvention(new string[] { })]
        public static bool WCGetCoordinateSystem(params __Usual[] args)
        {
            return CoordinateSystemIsLogical;
        }

        /// <summary>
        /// Process-exit handler: releases the held DC before critical sections are deleted and
        /// window classes are unregistered.
        /// </summary>
        public static void GUIExit(object o, EventArgs args)
        {
            WCDCClear();
            __WCDeleteCriticalSections(new __Usual[0]);
            __WCUnregisterClasses(new __Usual[0]);
        }

        /// <summary>
        /// Makes oObject the current DC window under DcLock, releasing the previous window's DC
        /// first, so at most one window holds a DC through these calls. A non-null oObject that is
        /// not a Window makes the cast throw.
        /// </summary>
        public static void WCDCAdd(object oObject)
        {
            lock (DcLock)
            {
                if (CurrentDcWindow != null)
                {
                    CurrentDcWindow.__ReleaseDC();
                }
                CurrentDcWindow = (Window)oObject;
            }
        }

        /// <summary>
        /// Clears CurrentDcWindow only when oObject is that same window by reference; the DC is not
        /// released here.
        /// </summary>
        public static void WCDCDelete(object oObject)
        {
            lock (DcLock)
            {
                if (oObject == (object)CurrentDcWindow)
                {
                    CurrentDcWindow = null;
                }
            }
        }

        /// <summary>
        /// True only when the common-controls initializer pointer was found.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static bool WCNewControlsAvailable(params __Usual[] args)
        {
            return gpfnInitCommonControlsEx != IntPtr.Zero;
        }

        /// <summary>
        /// Sets the coordinate-system flag and returns the new value (the value of the assignment),
        /// not the previous one.
        /// </summary>
        public static bool WCSetCoordinateSystem(bool system)
        {
            return CoordinateSystemIsLogical = system;
        }

        /// <summary>
        /// Sets or clears bits in a window class's style. Example: old style 0x0008 and dwSetStyle
        /// 0x0003 with lEnable true give 0x000B; lEnable false with 0x0008 gives 0x0000.
        /// SetClassLong runs only when the style changes, and the change applies to the class, so
        /// it reaches every window of that class. Returns the new style; for a null hWnd,
        /// dwSetStyle comes back unchanged.
        /// </summary>
        public static unsafe uint SetClassStyle(void* hWnd, uint dwSetStyle, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lEnable = true)
        {
            if (hWnd != null)
            {
                uint dwOldStyle = Win.GetClassLong(hWnd, GCL_STYLE);
                if (lEnable)
                {
                    dwSetStyle = dwOldStyle | dwSetStyle;
                }
                else
                {
                    dwSetStyle = dwOldStyle & ~dwSetStyle;
                }
                if (dwOldStyle != dwSetStyle)
                {
                    Win.SetClassLong(hWnd, GCL_STYLE, (int)dwSetStyle);
                }
            }
            return dwSetStyle;
        }

        /// <summary>
        /// Resolves a SelfPtr to its object. Returns null for a null pointer, for a block that
        /// MemCheckPtr rejects, or for a cleared ptrSelf; otherwise returns the GCHandle's Target.
        /// </summary>
        public static unsafe object __WCSelfPtr2Object(SelfPtr* p)
        {
            if (p != null && Rt.MemCheckPtr((void*)p, (uint)sizeof(SelfPtr)))
            {
                if (p->ptrSelf != null)
                {
                    return GCHandle.FromIntPtr((IntPtr)p->ptrSelf).Target;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Stores hSelf under the gatomVOObjPtr atom; the atom is passed in the name parameter as
        /// an integer cast, the Win32 form for atom-named properties. Returns false for a null
        /// handle.
        /// </summary>
        public static unsafe bool __WCRegisterProperty(void* hWnd, SelfPtr* hSelf)
        {
            if (hWnd != null)
            {
                return Win.SetProp(hWnd, (__Psz)gatomVOObjPtr, (void*)hSelf);
            }
            return false;
        }

        public static unsafe SelfPtr* __WCGetProperty(void* hwnd)
        {
            if (hwnd != null)
            {
                return (SelfPtr*)Win.GetProp(hwnd, (__Psz)gatomVOObjPtr);
            }
            return null;
        }

        public static void __InitTheme()
        {
            __LoadThemeDll();
        }

        /// <summary>
        /// Allocates (length + 1) * 2 bytes and converts cValue through a temporary ANSI copy into
        /// UTF-16 at pbBuff; "abc" gets 8 bytes. The ANSI copy is released in finally even if
        /// conversion throws. The returned buffer belongs to the caller, and null comes back if
        /// allocation failed.
        /// </summary>
        public static unsafe void* AllocUnicodeString(string cValue)
        {
            List<IntPtr> aPointers = null;
            void* pbBuff;
            try
            {
                aPointers = new List<IntPtr>();
                uint dwLen = (uint)cValue.Length;
                pbBuff = Rt.MemAlloc((dwLen + 1u) * 2u); // Now dwLen IS Wchars
                if (pbBuff != null)
                {
                    Win.MultiByteToWideChar(CP_ACP, MB_PRECOMPOSED, new __Psz(CompilerServices.String2Psz(cValue, aPointers)), (int)dwLen, new __Psz((IntPtr)pbBuff), (int)dwLen);
                }
            }
            finally
            {
                CompilerServices.String2PszRelease(aPointers);
            }
            return pbBuff;
        }

        /// <summary>
        /// Enabling allows themes for non-client areas, controls and web content; disabling keeps
        /// only non-client theming. VerifyThemeState then reports the effective state, so a call
        /// that disables returns false because STAP_ALLOW_CONTROLS is clear.
        /// </summary>
        public static bool EnableAppVisualTheme([Vulcan.Internal.DefaultParameterValue(true, 0)] bool lEnable = true)
        {
            uint dwFlags;
            if (lEnable)
            {
                dwFlags = STAP_ALLOW_NONCLIENT | STAP_ALLOW_CONTROLS | STAP_ALLOW_WEBCONTENT;
            }
            else
            {
                dwFlags = STAP_ALLOW_NONCLIENT;
            }
            SetThemeAppProperties(dwFlags);
            return VerifyThemeState();
        }

        internal static unsafe int CloseThemeHandle(void* hTheme)
        {
            return 0;
        }

        internal static unsafe int DrawThemeEdge(void* hTheme, void* hDC, int iPartId, int iStateId, void* pDestRect, uint uEdge, uint uFlags, void* pContentRect)
        {
            return 0;
        }

        internal static unsafe int DrawThemeRect(void* hTheme, void* hDC, void* prc)
        {
            return 0;
        }

        internal static uint GetThemeFlags()
        {
            return 0u;
        }

        internal static unsafe int GetThemeInt(void* hTheme, int iPartId, int iStateId, int iPropId, void* pColor)
        {
            return 0;
        }

        internal static unsafe void* OpenThemeHandle(void* hWnd, void* lpcwstr)
        {
            return null;
        }

        internal static void SetThemeFlags(uint dwFlags)
        {
        }

        internal static bool IsThemeFlagSet()
        {
            return false;
        }

        /// <summary>
        /// Returns the value cached by the last VerifyThemeState call, not a fresh check.
        /// </summary>
        public static bool IsThemeEnabled()
        {
            return ThemeStateVerified;
        }

        /// <summary>
        /// Startup hook that installs the process-exit cleanup.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static void InitOnStartup()
        {
            __WCInitCriticalSections();
        }

        /// <summary>
        /// Load-time setup in a fixed order: function pointers, custom control registration, class
        /// pointer, __WCRegisterMMContWindow, then the theme DLL through __InitTheme.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static void InitOnLoad()
        {
            __InitFunctionPointer();
            __WCRegisterCustomControl();
            __InitClassPointer();
            __WCRegisterMMContWindow();
            __InitTheme();
        }
    }
}
#pragma warning restore RS0016 // Add public types and members to the declared API
