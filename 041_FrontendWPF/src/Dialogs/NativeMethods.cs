/*
 * Imports user32's IsWindow, which reports whether a handle still names an existing window.
 */
namespace Frontend.WPF.Dialogs
{
    using System;
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsWindow(IntPtr hWnd);
    }
}
