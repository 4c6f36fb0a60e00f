/*
 * Base for dialogs that run a long job through the abstract DoActions, with a Start/Stop button, a
 * Close button and an optional progress strip. StartStopActions starts the job and clears
 * lInProgress when pressed again during it. QueryClose reads the same flag to refuse or allow
 * closing mid-run. ShowProgress enlarges the window and docks a ProgressBarDialog in the new
 * space, and HideProgress undoes that resize, so the two are meant to be called in pairs.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Languages;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace Vo.Library
{
	public abstract partial class DialogWithProgressWindow: DialogWindow
	{
		public DialogWithProgressWindow(params __Usual[] args) : base(args) { }

		protected PushButton oStartStopButton;
		protected PushButton oCloseButton;
		protected bool lInProgress;
		protected ProgressBarDialog oProgress;
		protected bool lAllowStopDuringActions;

		public abstract void DoActions();

		public virtual void AddButtons(bool lEnableStart)
		{
			// Both buttons sit at the canvas's right edge, 240 and 120 pixels in and each 100
			// wide, which leaves a 20-pixel gap between them; the HyperLabel name STARTSTOPACTIONS
			// matches the StartStopActions method below.
			oStartStopButton = new PushButton(this, 1,
				new Point(RT.IVarGet(__Usual.ToObject(CanvasArea), "width") - 240, 5),
				new Dimension(100, 20), "", 65536u);
			oStartStopButton.HyperLabel = new HyperLabel(new __Symbol("STARTSTOPACTIONS"), Language.GetLang("LANG_START"));
			oStartStopButton.OwnerAlignment = 20608u;
			oStartStopButton.Show();
			if (!lEnableStart)
			{
				oStartStopButton.Disable();
			}
			oCloseButton = new PushButton(this, 2,
				new Point(RT.IVarGet(__Usual.ToObject(CanvasArea), "width") - 120, 5),
				new Dimension(100, 20), "", 65536u);
			oCloseButton.HyperLabel = new HyperLabel(new __Symbol("ENDDIALOG"), Language.GetLang("LANG_CLOSE"));
			oCloseButton.OwnerAlignment = 20608u;
			oCloseButton.Show();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe void HideProgress(params __Usual[] args)
		{
			if (!RT.Empty(oProgress))
			{
				// The height is read before EndDialog so the window shrinks by exactly what
				// ShowProgress added, and Origin.Y moves back by the same amount.
				int nHeight = (int)RT.IVarGet(__Usual.ToObject(oProgress.Size), "Height");
				Win32.LockWindowUpdate(this.Handle());
				oProgress.EndDialog(0);
				this.Size = new Dimension(RT.IVarGet(__Usual.ToObject(this.Size), "width"),
					RT.IVarGet(__Usual.ToObject(this.Size), "Height") - nHeight);
				this.Origin = new Point(RT.IVarGet(__Usual.ToObject(this.Origin), "X"),
					RT.IVarGet(__Usual.ToObject(this.Origin), "Y") + nHeight);
				Win32.LockWindowUpdate(null);
			}
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual oE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			bool lCanClose = (bool)base.QueryClose(oE);
			if (lInProgress && lCanClose)
			{
				// When stopping is allowed, closing doubles as a stop request: the flag is cleared
				// and the close proceeds; otherwise a running job blocks closing.
				if (lAllowStopDuringActions)
				{
					lInProgress = false;
					return true;
				}
				return false;
			}
			return lCanClose;
		}

		public virtual unsafe ProgressBarDialog ShowProgress(bool lMakeRoomForText, int nNoSteps)
		{
			// The progress dialog gets the canvas width and this extra height, which is also the
			// height HideProgress later removes.
			int nExtraHeight = lMakeRoomForText ? 70 : 50;
			Win32.LockWindowUpdate(this.Handle());
			this.Size = new Dimension(RT.IVarGet(__Usual.ToObject(this.Size), "width"),
				RT.IVarGet(__Usual.ToObject(this.Size), "Height") + nExtraHeight);
			this.Origin = new Point(RT.IVarGet(__Usual.ToObject(this.Origin), "X"),
				RT.IVarGet(__Usual.ToObject(this.Origin), "Y") - nExtraHeight);
			oProgress = new ProgressBarDialog(this, RT.IVarGet(__Usual.ToObject(CanvasArea), "width"), nExtraHeight, false);
			oProgress.Origin = new Point(0, 38);
			oProgress.OwnerAlignment = 1408u;
			oProgress.Show();
			// The range is one longer than the step count so that it can start at 1; for example,
			// nNoSteps 10 gives a range of 1 to 11. Checked arithmetic throws if nNoSteps is
			// int.MaxValue.
			oProgress.Range = new Vulcan.VO.Range(1, checked(nNoSteps + 1));
			oProgress.UnitSize = 1;
			Win32.LockWindowUpdate(null);
			return oProgress;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void StartStopActions(params __Usual[] args)
		{
			if (lInProgress)
			{
				// This branch runs when the button is pressed again while DoActions is still
				// running. Stopping only clears the flag and disables the button; the finally
				// block of the running call restores both.
				lInProgress = false;
				oStartStopButton.Disable();
			}
			else
			{
				lInProgress = true;
				// We are in the method triggered by the Start/Stop button:
				if (lAllowStopDuringActions)
				{
					// Stop ability, so relabel button:
					oStartStopButton.Caption = Language.GetLang("LANG_STOP");
				}
				else
				{
					// No Stop ability available; disable button:
					oStartStopButton.Disable();
				}
				oCloseButton.Disable();
				// Start long-wait actions:
				try
				{
					DoActions();
				}
				finally
				{
				if (lAllowStopDuringActions)
				{
					// Turn Stop button back into Start button
					oStartStopButton.Caption = Language.GetLang("LANG_START");
				}
				if (global::Library.Functions.Control_IsDisabled(oStartStopButton))
				{
					oStartStopButton.Enable();
				}
				oCloseButton.Enable();
				lInProgress = false;
				}
			}
		}
	}
}
