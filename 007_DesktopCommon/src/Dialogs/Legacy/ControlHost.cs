/*
 * Hosts a native window made by a caller-supplied delegate inside WPF. The delegate runs when WPF
 * builds the host window, and the dispose action runs when WPF destroys it. Key-down messages are
 * passed to dialog processing or dispatched directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace Desktop.Common.Dialogs.Legacy
{
  public sealed class ControlHost : LegacyHwndHostBase
  {
    private readonly BuildWindow buildWindow;
    private readonly Action disposeAction;

    public ControlHost(BuildWindow buildWindowFunc, Action disposeAction)
    {
      buildWindow = buildWindowFunc;
      this.disposeAction = disposeAction;
    }

    protected override bool TranslateAcceleratorCore(ref MSG msg, ModifierKeys modifiers)
    {
      if (!IsKeyboardMessage(msg.message)) return false;


      // If the target's parent is a dialog window, IsDialogMessage decides. Otherwise, a target
      // that has no WPF HwndSource is translated and dispatched here and reported as handled, so
      // WPF does not process it again.
      var parentHwnd = NativeMethods.GetAncestor(msg.hwnd, NativeMethods.GetAncestorFlags.GetParent);
      if (IsDialogWindow(parentHwnd)) return NativeMethods.IsDialogMessage(parentHwnd, ref msg);
      if (HwndSource.FromHwnd(msg.hwnd) == null)
      {
        NativeMethods.TranslateMessage(ref msg);
        NativeMethods.DispatchMessage(ref msg);
        return true;
      }

      return false;
    }

    protected override HandleRef BuildWindowCore(HandleRef hwndParent)
    {
      var win1Handle = buildWindow(hwndParent.Handle);
      return new HandleRef(this, win1Handle);
    }

    protected override void DestroyWindowCore(HandleRef hwnd)
    {
      disposeAction();
    }
  }
}
