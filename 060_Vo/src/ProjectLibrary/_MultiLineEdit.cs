/*
 * A multi-line edit that keeps Tab and other dialog keys for itself and inserts Tab as text. It
 * puts the caret at the start after focus changes. On F2 it opens an expand dialog whose accepted
 * text is copied back and announced to the owner as an EN_CHANGE notification. Dispatch handles
 * the key messages and KeyUp handles F2.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _MultiLineEdit : Vulcan.VO.MultiLineEdit
	{
		public _MultiLineEdit(params Vulcan.__Usual[] args) : base(args) { }
		private const uint WM_GETDLGCODE = 0x0087;
		private const uint WM_CHAR = 0x0102;
		private const uint WM_COMMAND = 0x0111;
		private const uint EM_SETSEL = 0x00B1;
		private const ushort EN_CHANGE = 0x0300;
		private const uint VK_TAB = 0x09;
		private const uint VK_F2 = 0x71;
		private const int DLGC_WANTALLKEYS = 0x0004;
		private const int GWL_ID = -12;

		public override __Usual Dispatch(params __Usual[] a)
		{
			__Usual oEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oEvent = a[0];
			}

			// Anything that is not an Event goes straight to the base handler.
			if (!RT.IsInstanceOfUsual(oEvent, "EVENT"))
			{
				return base.Dispatch(oEvent);
			}

			Event oEvt;
			oEvt = (Event)__Usual.ToObject(oEvent);
			if (oEvt.Message == WM_GETDLGCODE)
			{
				// DLGC_WANTALLKEYS makes the dialog deliver keys such as Tab to the control
				// instead of using them for navigation. Returning 1 marks the message handled,
				// with EventReturnValue as the reply.
				this.EventReturnValue = DLGC_WANTALLKEYS;
				return 1;
			}
			else if (oEvt.Message == WM_CHAR)
			{
				// A Tab character is pasted as a literal tab and swallowed, so the base never sees
				// it.
				if (oEvt.wParam == VK_TAB)
				{
					this.Paste("\t");
					return 1;
				}
			}

			return base.Dispatch(oEvt);
		}

		public override unsafe __Usual FocusChange(params __Usual[] a)
		{
			__Usual oFocusChangeEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oFocusChangeEvent = a[0];
			}
			base.FocusChange(oFocusChangeEvent);
			// EM_SETSEL with 0,0 leaves the caret at the start with no selection. It is posted, so
			// it is handled after the current focus processing.
			Win32.PostMessage(this.Handle(), EM_SETSEL, 0u, 0);
			return __Usual._NIL;
		}

		public override unsafe __Usual KeyUp(params __Usual[] a)
		{
			__Usual oKE = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oKE = a[0];
			}

			if (!RT.Empty(oKE) && RT.IVarGet(__Usual.ToObject(oKE), "KeyCode") == (__Usual)VK_F2)
			{
				MultiLineEditExpandTextDialog oMLE;
				Vulcan.VO.MultiLineEdit oNewEditCtrl;
				Selection oSelection;

				// The selection is saved before the dialog opens so that it can be restored when
				// the dialog's text is not taken.
				oSelection = (Selection)__Usual.ToObject(this.Selection);
				oMLE = new MultiLineEditExpandTextDialog(this.Owner, this, true);
				oMLE.Show(3);
				// Only a Result of 1 brings the dialog's text and selection back.
				if (((DialogWindow)oMLE).Result == (__Usual)1)
				{
					oNewEditCtrl = oMLE.MultiLineEdit;
					// Only differing text is copied, so unchanged text sends no change
					// notification.
					if (this.CurrentText != oNewEditCtrl.CurrentText)
					{
						this.CurrentText = oNewEditCtrl.CurrentText;
						int nCtrlID;
						// The ID is read from the edit's own handle, and the EN_CHANGE notification
						// goes to the owner's handle, as a real edit change would.
						nCtrlID = Win32.GetWindowLong(this.Handle(), GWL_ID);
						// wParam holds the ID in the low word and EN_CHANGE in the high word; for
						// ID 1001 (0x3E9) that is 0x030003E9. The checked cast throws if the ID
						// does not fit in 16 bits.
						Win32.SendMessage((void*)RT.__InternalSend(this.Owner, "Handle", new __Usual[0]), WM_COMMAND, Win32.MAKEWPARAM(checked((ushort)nCtrlID), EN_CHANGE), (int)(IntPtr)this.Handle());
					}
					oSelection = (Selection)__Usual.ToObject(oNewEditCtrl.Selection);
				}
				// Focus is returned before the selection is reapplied.
				this.SetFocus();
				this.Selection = oSelection;
			}

			return base.KeyUp(oKE);
		}
	}
}
