namespace Desktop.Common
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Interop;

	/// <summary>
	/// Wraps the relevant external methods for interop with 32-bit and 64-bit Windows.
	/// </summary>
	internal static class NativeMethods
	{
		// window messages
		internal const int WM_KEYDOWN = 0x0100;
		/// <summary>
		/// The key-message values are the standard Win32 message identifiers and must not change,
		/// since they are compared with messages arriving from the system queue.
		/// </summary>
		internal const int WM_KEYUP = 0x0101;
		internal const int WM_SYSKEYDOWN = 0x0104;
		internal const int WM_SYSKEYUP = 0x0105;

		// Shell object flags
		internal const uint SHGFI_ICON = 0x000000100; // get icon
		/// <summary>
		/// The shell info flags are bit masks meant to be combined with OR into the flags argument
		/// of SHGetFileInfo.
		/// </summary>
		internal const uint SHGFI_DISPLAYNAME = 0x000000200; // get display name
		internal const uint SHGFI_TYPENAME = 0x000000400; // get type name
		internal const uint SHGFI_ATTRIBUTES = 0x000000800; // get attributes
		internal const uint SHGFI_ICONLOCATION = 0x000001000; // get icon location
		internal const uint SHGFI_EXETYPE = 0x000002000; // return exe type
		internal const uint SHGFI_SYSICONINDEX = 0x000004000; // get system icon index
		internal const uint SHGFI_LINKOVERLAY = 0x000008000; // put a link overlay on icon
		internal const uint SHGFI_SELECTED = 0x000010000; // show icon in selected state
		internal const uint SHGFI_ATTR_SPECIFIED = 0x000020000; // get only specified attributes
		/// <summary>
		/// Large icon is zero, so it is the default whenever the small-icon bit is not set.
		/// </summary>
		internal const uint SHGFI_LARGEICON = 0x000000000; // get large icon, 32 by 32 size
		internal const uint SHGFI_SMALLICON = 0x000000001; // get small icon, 16 by 16 size
		internal const uint SHGFI_OPENICON = 0x000000002; // get open icon
		internal const uint SHGFI_SHELLICONSIZE = 0x000000004; // get shell size icon
		internal const uint SHGFI_PIDL = 0x000000008; // pszPath is a pidl
		/// <summary>
		/// With this flag the shell uses the given file attributes instead of touching the file, so
		/// the path need not exist.
		/// </summary>
		internal const uint SHGFI_USEFILEATTRIBUTES = 0x000000010; // use passed dwFileAttribute

		// File attribute flags
		internal const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
		/// <summary>
		/// The attribute values are bit masks and can be combined, for example a hidden read-only
		/// file gives 0x1 | 0x2 = 0x3.
		/// </summary>
		internal const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;
		internal const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;
		internal const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
		internal const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;
		internal const uint FILE_ATTRIBUTE_DEVICE = 0x00000040;
		internal const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
		internal const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;
		internal const uint FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200;
		internal const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;
		internal const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;
		internal const uint FILE_ATTRIBUTE_OFFLINE = 0x00001000;
		internal const uint FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000;
		internal const uint FILE_ATTRIBUTE_ENCRYPTED = 0x00004000;
		internal const uint FILE_ATTRIBUTE_VIRTUAL = 0x00010000;

		/// <summary>
		/// The numbering matches the values GetAncestor expects, so the members must keep these
		/// exact numbers.
		/// </summary>
		internal enum GetAncestorFlags : uint
		{
			/// <summary>
			/// Retrieves the parent window. This does not include the owner, as it does with the GetParent function.
			/// </summary>
			GetParent = 1,
			/// <summary>
			/// Retrieves the root window by walking the chain of parent windows.
			/// </summary>
			GetRoot = 2,
			/// <summary>
			/// Retrieves the owned root window by walking the chain of parent and owner windows returned by GetParent.
			/// </summary>
			GetRootOwner = 3
		}

		/// <summary>
		/// Contains information about a file object.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct SHFILEINFO
		{
			/// <summary>
			/// Handle to the icon that represents the file. You are responsible for
			/// destroying this handle with DestroyIcon when you no longer need it.
			/// </summary>
			public IntPtr hIcon;

			/// <summary>
			/// Index of the icon image within the system image list.
			/// </summary>
			public int iIcon;

			/// <summary>
			/// Array of values that indicates the attributes of the file object.
			/// For information about these values, see the IShellFolder::GetAttributesOf
			/// method.
			/// </summary>
			public uint dwAttributes;

			/// <summary>
			/// String that contains the display name of the file as it appears in the
			/// Windows Shell.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;

			/// <summary>
			/// String that describes the type of file.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		/// <summary>
		/// See https://msdn.microsoft.com/en-gb/library/windows/desktop/ms633515(v=vs.85).aspx
		/// </summary>
		/// <param name="hWnd">The HWND of the window to switch to.</param>
		/// <param name="fAltTab">True if the window is being switched to using the Alt/Ctl-Tab key sequence, false otherwise. This parameter should always be TRUE when using this function to simulate Alt/Ctl-Tab.</param>
		[DllImport("user32.dll", SetLastError = true)]
		internal static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

		/// <summary>
		/// See https://msdn.microsoft.com/en-us/library/windows/desktop/ms644949(v=vs.85).aspx
		/// </summary>
		/// <param name="hWndDlg">The handle of the dialog box.</param>
		/// <param name="msg">The message to be checked.</param>
		/// <returns>Returns TRUE if the message was processed, and FALSE if the message was not processed.</returns>
		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = false)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool IsDialogMessage(IntPtr hWndDlg, [In] [Out] ref MSG msg);

		/// <summary>
		/// See https://msdn.microsoft.com/en-us/library/windows/desktop/ms633582(v=vs.85).aspx
		/// </summary>
		/// <return>The return value is the number of characters copied to the buffer.</return>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		/// <summary>
		/// Retrieves a handle to the desktop window. The desktop window covers the entire screen. The desktop window is the area on top of which other windows are painted.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern IntPtr GetDesktopWindow();

		/// <summary>
		/// Retrieves the handle to the ancestor of the specified window.
		/// </summary>
		/// <param name="hwnd">The handle to the window whose ancestor is to be retrieved. If this parameter is the desktop window, the function returns NULL.</param>
		/// <param name="flags">The ancestor to be retrieved.</param>
		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern IntPtr GetAncestor(IntPtr hwnd, GetAncestorFlags flags);

		/// <summary>
		/// The GetActiveWindow function retrieves the window handle of the active window attached to the calling thread's message queue.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern IntPtr GetActiveWindow();

		/// <summary>
		/// Passing SHGFI_ICON makes the returned structure hold an icon handle that the caller has
		/// to destroy.
		/// </summary>
		[DllImport("shell32", CharSet = CharSet.Unicode)]
		internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint flags);

		/// <summary>
		/// TranslateMessage and DispatchMessage are called in this order inside a message loop, so
		/// that key messages become character messages before they are dispatched.
		/// </summary>
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool TranslateMessage([In] ref MSG lpMsg);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr DispatchMessage([In] ref MSG msg);
	}
}
