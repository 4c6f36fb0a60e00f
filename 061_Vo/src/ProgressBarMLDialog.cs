using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

public partial class ProgressBarMLDialog : Vulcan.VO.DialogWindow
{
	public ProgressBarMLDialog(params __Usual[] args) : base(args) { }

	protected Vulcan.VO.PushButton oCancelButton;

	protected bool lAborted;

	protected Vulcan.VO.ProgressBar oProgressBar;

	protected Vulcan.VO.MultiLineEdit oMLE;

	protected bool lApplyLineFeedInAppendProgress;

	/// <summary>
	/// Move to the next step (each unit)
	/// </summary>
	/// <remarks>
	/// Parameters: None
	/// </remarks>
	public override void AdvanceProgress(params Vulcan.__Usual[] args)
	{
		oProgressBar.Advance();
	}

	/// <summary>
	/// Move offward in 'nSteps'
	/// </summary>
	public override void AdvanceProgressSteps(int nSteps)
	{
		// Position moves by nSteps no matter what the unit size is; AdvanceProgress moves by one
		// unit.
		oProgressBar.Position = oProgressBar.Position + nSteps;
	}

	/// <summary>
	/// Display 'cText' in the window
	/// </summary>
	public override void AppendProgress(string cText)
	{
		// With line feeds on, only non-empty text gets a leading CR LF, so the box never starts
		// with an empty line.
		if (lApplyLineFeedInAppendProgress && !VulcanRTFuncs.Functions.Empty(oMLE.TextValue))
		{
			oMLE.TextValue = oMLE.TextValue + ("\r\n" + cText);
		}
		else
		{
			oMLE.TextValue = oMLE.TextValue + cText;
		}

		// Scrolling by the line count keeps the newest text in view.
		oMLE.ScrollVertical(oMLE.LineCount);
	}

	public override int Position
	{
		set
		{
			oProgressBar.Position = value;
		}
	}

	/// <summary>
	/// Abort operational mode - Internal use only
	/// </summary>
	/// <remarks>
	/// Parameters: None
	/// </remarks>
	public virtual void Cancel(params Vulcan.__Usual[] args)
	{
		// Cancel only sets the flag and disables the button; the running operation must poll
		// IsCanceled to stop.
		lAborted = true;

		oCancelButton.Disable();
	}

	/// <summary>
	/// Activate operating mode - Internal use only
	/// </summary>
	/// <remarks>
	/// Parameters: None
	/// </remarks>
	public override void EnableCancelButton(params Vulcan.__Usual[] args)
	{
		oCancelButton.Enable();
	}

	public override bool IsCanceled
	{
		get
		{
			return lAborted;
		}
	}

	/// <summary>
	/// Run the window model style - object has function only
	/// for compatibility to other windows in ModalWindows array of
	/// VOOffice reports.
	/// </summary>
	/// <remarks>
	/// Parameters: None
	/// </remarks>
	public override Vulcan.__Usual ExecModal(params Vulcan.__Usual[] args)
	{
		// Always returns NIL without showing the window modally.
		return Vulcan.__Usual._NIL;
	}

	public override string ProgressText
	{
		set
		{
			oMLE.TextValue = value;
		}
	}

	public override Vulcan.VO.Range Range
	{
		set
		{
			// The bar is shown only once a range is set, so a dialog that gets no range keeps it
			// hidden.
			if (!oProgressBar.IsVisible())
			{
				oProgressBar.Show();
			}

			oProgressBar.Range = value;
			// Every new range resets the step to one, so AdvanceProgress moves one position per
			// call.
			oProgressBar.UnitSize = 1;
		}
	}
}
