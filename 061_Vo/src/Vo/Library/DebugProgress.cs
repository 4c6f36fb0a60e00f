/*
 * Keeps progress as plain integers with no window, so code that reports to an IProgress can run
 * without a dialog; any text passed in is ignored.
 */
using System;
using Integration.Concepts;

namespace Vo.Library
{
	public class DebugProgress: IProgress
	{
		private int nProgress;

		private int nTo;

		private int nUnitSize;

		public virtual int Capacity
		{
			get { return nTo; }
		}

		public virtual void Initialize(int nFrom, int nTo, int nUnitSize)
		{
			nProgress = nFrom;
			this.nTo = nTo;
			this.nUnitSize = nUnitSize;
		}

		public virtual int CurrentProgress
		{
			get { return nProgress; }
		}

		public virtual int Position
		{
			get
			{
				return nProgress;
			}
			set
			{
				nProgress = value;
			}
		}

		public virtual void IncrementProgressBy(int nDifference)
		{
			nProgress = checked(nProgress + nDifference);
		}

		public virtual void AdvanceAndProgress(string cText)
		{
			// Advances by the unit size given to Initialize (zero before Initialize is called);
			// checked arithmetic throws OverflowException instead of wrapping.
			nProgress = checked(nProgress + nUnitSize);
		}

		public virtual void AppendProgress(string cText)
		{
		}
	}
}
