/*
 * Imports DeleteObject from gdi32, which frees a native GDI object handle and returns nonzero on
 * success.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Wpf {
	public static class NativeMethods {
		[DllImport("gdi32")]
		public static extern int DeleteObject(IntPtr hObject);
	}
}
