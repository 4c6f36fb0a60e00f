/*
 * Multi-line edit control that changes three behaviours of its base. Dispatch answers message 135
 * itself, and turns message 258 with wParam 9 into a pasted tab. Other events, and arguments that
 * are not Event objects, go to the base. KeyUp on key code 113 opens a larger editing dialog on
 * this control, copies back changed text, notifies the owner window, and restores focus and
 * selection. FocusChange posts message 177 to the control after the base has handled the change.
 */
using System;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanVOWin32APILibrary;
using Torvoza.Galtenix.Classes;
using Languages;
using Library;
using DeviceContext = System.IDisposable;
using CanvasArea = Vulcan.__Usual;
using BaseFilterTable = Vulcan.__Usual;
using Cloner = Vulcan.__Usual;
using DateArray = Vulcan.__Usual;
using InfoArray = Vulcan.__Usual;
using IntegerArray = Vulcan.__Usual;
using LongintArray = Vulcan.__Usual;
using PaintBrush = Vulcan.__Usual;
using QuicklistExpandableEditBrowser = Vulcan.__Usual;
using QuicklistFilterBrowser = Vulcan.__Usual;
using RichText = Vulcan.__Usual;
using StringArray = Vulcan.__Usual;
using SymbolArray = Vulcan.__Usual;
using TextBlock = Vulcan.__Usual;
using TextFile = Vulcan.__Usual;
using Usualm = Vulcan.__Usual;
using UsualRef = Vulcan.__Usual;
using Version = Vulcan.__Usual;
using ViewAttributes = Vulcan.__Usual;
using ViewAttributesScheme = Vulcan.__Usual;
using ViewAttributesSchemes = Vulcan.__Usual;
using ViewPort = Vulcan.__Usual;
using X = Vulcan.__Usual;

namespace Vo.ProjectLibrary
{
	public class _MultiLineEdit : Vulcan.VO.MultiLineEdit
	{
		public _MultiLineEdit(params Vulcan.__Usual[] args) : base(args) { }
		[ClipperCallingConvention(new string[1]
    {
      "oEvent"
    })]
		public override unsafe Vulcan.__Usual Dispatch(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oEvent = args.Length > 0 ? args[0] : Vulcan.__Usual._NIL;
			Vulcan.__Usual usualResult;
			if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oEvent, "EVENT"))
			{
				usualResult = base.Dispatch(new Vulcan.__Usual[1]
				{
					oEvent
				});
			}
			else
			{
				Vulcan.VO.Event oEventInfo = (Vulcan.VO.Event)Vulcan.__Usual.ToObject(oEvent);
				// Sets EventReturnValue to 4 and returns 1 without calling the base.
				if (oEventInfo.Message == 135U)
				{
					this.EventReturnValue = (Vulcan.__Usual)4;
					usualResult = (Vulcan.__Usual)1;
				}
				else
				{
					// Only this message and wParam pair is intercepted; the tab text is inserted
					// through Paste instead of reaching the base.
					if (oEventInfo.Message == 258U &&
					oEventInfo.wParam == 9U)
					{
						this.Paste(new Vulcan.__Usual[1]
						{
							(Vulcan.__Usual)"\t"
						});
						usualResult = (Vulcan.__Usual)1;
					}
					else
						usualResult = base.Dispatch(new Vulcan.__Usual[1]
						{
							Vulcan.__Usual.op_Implicit(oEventInfo)
						});
				}
			}
			return usualResult;
		}

		[ClipperCallingConvention(new string[1]
    {
      "oKE"
    })]
		public override unsafe Vulcan.__Usual KeyUp(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oKE = args.Length > 0 ? args[0] : Vulcan.__Usual._NIL;
			Vulcan.__Usual usualResult;
			if (!VulcanRTFuncs.Functions.Empty(oKE) && VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oKE), "KeyCode") == (Vulcan.__Usual)113U)
			{
				// The selection is saved first so it can be restored after the dialog closes, even
				// when the dialog is cancelled.
				Vulcan.VO.Selection oSelection = (Vulcan.VO.Selection)Vulcan.__Usual.ToObject(this.Selection);
				MultiLineEditExpandTextDialog expandTextDialog = new MultiLineEditExpandTextDialog(new Vulcan.__Usual[3]
				{
					this.Owner,
					Vulcan.__Usual.op_Implicit(this),
					(Vulcan.__Usual) true
				});
				expandTextDialog.Show(new Vulcan.__Usual[1]
				{
					(Vulcan.__Usual)3
				});
				// Only result 1 copies anything back; otherwise the control keeps its text and its
				// old selection.
				if (expandTextDialog.Result == (Vulcan.__Usual)1)
				{
					Vulcan.VO.MultiLineEdit oExpandedEdit = expandTextDialog.MultiLineEdit;
					// Equal text skips both the copy and the owner notification, so confirming
					// unchanged text sends no message.
					if (this.CurrentText != oExpandedEdit.CurrentText)
					{
						this.CurrentText = oExpandedEdit.CurrentText;
						// This control's window long (its ID) is read and its low 16 bits go into the message;
						// checked throws if it does not fit a ushort.
						int nControlId = VulcanVOWin32APILibrary.Functions.GetWindowLong((void*)this.Handle(new Vulcan.__Usual[0]), -12);
						// SendMessage is synchronous, so the owner has handled message 273 before
						// focus and selection are restored below.
						VulcanVOWin32APILibrary.Functions.SendMessage((void*)VulcanRTFuncs.Functions.__InternalSend(this.Owner, "Handle", new Vulcan.__Usual[0]), 273U, VulcanVOWin32APILibrary.Functions.MAKEWPARAM(checked ((ushort) nControlId), (ushort) 768), (int) (IntPtr) this.Handle(new Vulcan.__Usual[0]));
					}
					// The selection is taken from the dialog's edit, so the caret keeps the
					// position the user left it at there.
					oSelection = (Vulcan.VO.Selection)Vulcan.__Usual.ToObject(oExpandedEdit.Selection);
				}
				this.SetFocus(new Vulcan.__Usual[0]);
				this.Selection = Vulcan.__Usual.op_Implicit(oSelection);
			}
			// The base always receives the key, including key 113 after the dialog closes.
			usualResult = base.KeyUp(new Vulcan.__Usual[1]
			{
				oKE
			});
			return usualResult;
		}

		[ClipperCallingConvention(new string[1]
    {
      "oFocusChangeEvent"
    })]
		public override unsafe Vulcan.__Usual FocusChange(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oFocusChangeEvent = args.Length > 0 ? args[0] : Vulcan.__Usual._NIL;
			base.FocusChange(new Vulcan.__Usual[1]
			{
				oFocusChangeEvent
			});
			// Posted rather than sent, so it is processed after the focus change finishes; both
			// message parameters are zero.
			VulcanVOWin32APILibrary.Functions.PostMessage(this.Handle(new Vulcan.__Usual[0]), 177U, 0U, 0);
			return Vulcan.__Usual._NIL;
		}
	}
}
