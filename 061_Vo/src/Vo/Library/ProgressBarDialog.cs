/*
 * Adds a progress bar below the status line of ProgressDialog and exposes it through IProgress.
 * Initialize sets the range and unit size, and position changes and advances also refresh the text
 * or run GUI.ApplicationExec(1).
 */
using System;
using Vulcan;
using Vulcan.VO;
using Integration.Concepts;
using GUI = VulcanVOGUIClasses.Functions;

namespace Vo.Library
{
	public partial class ProgressBarDialog: ProgressDialog, IProgress
	{
		/// <summary>VO's Init(oOwner): the progress dialog with its bar under the status text.</summary>
		public ProgressBarDialog(params __Usual[] args) : base(args)
		{
			// When called with no arguments, the bar is never created, so the progress members
			// cannot be used on that instance.
			if (args.Length == 0)
			{
				return;
			}
			oProgressBar = new ProgressBar(this, -1, new Point(10, 40), new Dimension((int)this.Size.Width - 20, 20));
			oProgressBar.Show();
		}

		protected ProgressBar oProgressBar;

		public override void AppendProgress(string cText)
		{
			base.AppendProgress(cText);
		}

		public virtual void AdvanceAndProgress(string cText)
		{
			oProgressBar.Advance();
			AppendProgress(cText);
		}

		public virtual int Position
		{
			get
			{
				return (int)oProgressBar.Position;
			}
			set
			{
				oProgressBar.Position = value;
				GUI.ApplicationExec(1);
			}
		}

		public virtual void IncrementProgressBy(int nDifference)
		{
			// Goes through the Position setter, so every increment also runs
			// GUI.ApplicationExec(1).
			Position = checked(Position + nDifference);
		}

		public virtual Vulcan.VO.Range Range
		{
			set { oProgressBar.Range = value; }
		}

		public virtual int UnitSize
		{
			set { oProgressBar.UnitSize = value; }
		}

		public virtual void Initialize(int nFrom, int nTo, int nUnitSize)
		{
			Range = new Vulcan.VO.Range(nFrom, nTo);
			UnitSize = nUnitSize;
		}
	}
}
