/*
 * Shared helpers for hosts of native windows: a key-down test, and a search up the parent chain
 * for the nearest window whose class name equals the fixed dialog class string.
 */
using System;
using System.Text;
using System.Windows.Interop;
using Frontend.WPF;

namespace Desktop.Common.Dialogs.Legacy
{
  public abstract class LegacyHwndHostBase : HwndHost
  {
    protected bool IsKeyboardMessage(int wmMessage)
    {
      return wmMessage == NativeMethods.WM_KEYDOWN || wmMessage == NativeMethods.WM_SYSKEYDOWN;
    }

    /// <summary>
    /// Checks the given window first, then each parent. Reaching zero or the desktop window ends
    /// the walk with IntPtr.Zero.
    /// </summary>
    protected IntPtr GetDialogParent(IntPtr childHwnd)
    {
      var desktopHwnd = NativeMethods.GetDesktopWindow();
      while (true)
      {
        if (childHwnd == IntPtr.Zero || childHwnd == desktopHwnd) return IntPtr.Zero;
        if (IsDialogWindow(childHwnd)) return childHwnd;
        childHwnd = NativeMethods.GetAncestor(childHwnd, NativeMethods.GetAncestorFlags.GetParent);
      }
    }

    protected bool IsDialogWindow(IntPtr hwnd)
    {
      return GetClassName(hwnd) == "#32770";
    }

    private string GetClassName(IntPtr hwnd)
    {
      // The buffer holds 256 characters including the terminator, so a longer class name comes
      // back cut off.
      var className = new StringBuilder(256);
      NativeMethods.GetClassName(hwnd, className, className.Capacity);
      return className.ToString();
    }
  }
}
