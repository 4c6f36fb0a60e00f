using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

public partial class ProgressBarDialog : ProgressDialog, IProgress
{
	public ProgressBarDialog(params __Usual[] args) : base(args) { }

	protected Vulcan.VO.ProgressBar oProgressBar;

	/// <summary>
	/// Move to the next step and display 'cText'
	/// The 'Position' property of the current 'ProgressBar' subobject
	/// is incremented by one and 'cText' is displayed in the window
	/// </summary>
	public virtual void AdvanceAndProgress(string cText)
	{
		// Advance moves the bar by its unit size, so the bar moves before the new text is shown.
		oProgressBar.Advance();

		AppendProgress(cText);
	}

	/// <summary>
	/// Set the adressed range and unit size
	/// </summary>
	public virtual void Initialize(int nFrom, int nTo, int nUnitSize)
	{
		// Range and UnitSize go through the overridden setters straight to the bar, so the bar
		// must already exist.
		this.Range = new Vulcan.VO.Range(nFrom, nTo);

		this.UnitSize = nUnitSize;
	}

	public override uint Position
	{
		get
		{
			uint uRetVal = (uint)oProgressBar.Position;

			return uRetVal;
		}
		set
		{
			// Each set pumps one round of messages so the bar repaints during a long loop.
			oProgressBar.Position = value;

			// Gib dem Fenster Zeit fuer ein Paint
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
		}
	}

	public virtual int UnitSize
	{
		set
		{
			oProgressBar.UnitSize = value;
		}
	}

	public virtual void IncrementProgressBy(int nDifference)
	{
		// Checked arithmetic throws on uint overflow; the sum is formed as long so a negative
		// nDifference moves the bar back and only a result below zero overflows.
		this.Position = checked((uint)((long)this.Position + nDifference));
	}

	public override Vulcan.VO.Range Range
	{
		set
		{
			oProgressBar.Range = value;
		}
	}
}
