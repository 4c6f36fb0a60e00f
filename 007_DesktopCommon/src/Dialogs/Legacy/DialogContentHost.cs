/*
 * Embeds a dialog built by a caller-supplied factory into WPF and forwards its closing code
 * through a weak event. BuildVulcanDialog must run before WPF builds the host window, because
 * BuildWindowCore returns that dialog's handle. Key-down messages go to dialog processing on the
 * nearest dialog window.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.Legacy
{
  public sealed class DialogContentHost : LegacyHwndHostBase
  {
    private readonly Func<IntPtr, IEnumerable<object>, IVulcanDialog> buildDialogFunc;
    private readonly IEnumerable<object> dialogParams;
    /// <summary>
    /// Set while IsDialogMessage runs, so a nested call into TranslateAcceleratorCore returns false
    /// instead of processing the message a second time.
    /// </summary>
    private bool isHandling;
    private IVulcanDialog dialog;

    public DialogContentHost(Func<IntPtr, IEnumerable<object>, IVulcanDialog> buildDialogFunc, IEnumerable<object> dialogParams)
    {
      this.buildDialogFunc = buildDialogFunc;
      this.dialogParams = dialogParams;
      DialogClosingEvent = new WeakEvent<int>();
    }

    public WeakEvent<int> DialogClosingEvent { get; set; }

    public IVulcanDialog VulcanDialog { get { return dialog; } }

    public void BuildVulcanDialog(IntPtr parentHwnd)
    {
      dialog = buildDialogFunc(parentHwnd, dialogParams);
      dialog.DialogClosingEvent += OnDialogClosingEvent;
    }

    private void OnDialogClosingEvent(object sender, int i) //leitet einfach nur weiter
    {
      DialogClosingEvent.Fire(i);
      // Unsubscribing after the first fire means at most one closing code is forwarded per built
      // dialog.
      dialog.DialogClosingEvent -= OnDialogClosingEvent;
    }

    public void SetFocus()
    {
      dialog.Focus();
    }

    protected override bool TranslateAcceleratorCore(ref MSG msg, ModifierKeys modifiers) //WPF interoperability
    {
      var handled = false;
      if (isHandling) return false;
      if (IsKeyboardMessage(msg.message))
      {
        // The host's own window is used when it is a dialog. Otherwise the search walks up from
        // the message target, and zero means no dialog ancestor, so the message is left to WPF.
        var parentHwnd = IsDialogWindow(Handle) ? Handle : GetDialogParent(msg.hwnd);
        if (parentHwnd == IntPtr.Zero) return false;
        isHandling = true;
        handled = NativeMethods.IsDialogMessage(parentHwnd, ref msg);
        isHandling = false;
      }
      return handled;
    }

    protected override HandleRef BuildWindowCore(HandleRef hwndParent)
    {
      return new HandleRef(this, dialog.GetHandle());
    }

    protected override void DestroyWindowCore(HandleRef hwnd)
    {
    }
  }
}
