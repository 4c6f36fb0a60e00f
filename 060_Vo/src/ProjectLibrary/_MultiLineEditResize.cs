/*
 * Extends the edit so that changes in its line count are reported to a GUIElementMultiLine. The
 * check runs after each key release and each TextValue assignment. GUIElement must be set first,
 * because the check calls the stored element.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _MultiLineEditResize : _MultiLineEdit
	{
		public _MultiLineEditResize(params Vulcan.__Usual[] args) : base(args) { }
		protected int nPrevLineCount;
		protected bool lValueAssigned;
		protected GUIElementMultiLine oMLE;

		public virtual void _CheckLineCountChange(params __Usual[] a)
		{
			int nLineCount;
			nLineCount = (int)this.LineCount;

			// A stored count of 0 counts as empty and is always reported. With a previous count of
			// 3 and a new count of 4, it stores 4 and calls LineCountChanged(4); a later check at
			// 4 does nothing.
			if (RT.Empty(nPrevLineCount) || nPrevLineCount != nLineCount)
			{
				nPrevLineCount = nLineCount;
				oMLE.LineCountChanged(nLineCount);
			}
		}

		public override __Usual KeyUp(params __Usual[] a)
		{
			__Usual oKE = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oKE = a[0];
			}
			__Usual oRet;
			oRet = base.KeyUp(oKE);
			this._CheckLineCountChange();
			return oRet;
		}

		public override __Usual Resize(params __Usual[] a)
		{
			__Usual oResizeEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				oResizeEvent = a[0];
			}
			__Usual oRet;
			oRet = base.Resize(oResizeEvent);
			return oRet;
		}

		public override __Usual TextValue
		{
			set
			{
				base.TextValue = value;
				this._CheckLineCountChange();
				this.lValueAssigned = true;
			}
		}

		public virtual GUIElementMultiLine GUIElement
		{
			set { oMLE = value; }
		}
	}
}
