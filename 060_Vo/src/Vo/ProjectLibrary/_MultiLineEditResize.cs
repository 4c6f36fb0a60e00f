/*
 * Multi-line edit that reports line-count changes to a GUIElementMultiLine. After every KeyUp and
 * every TextValue assignment, _CheckLineCountChange compares LineCount with the last count it saw.
 * When they differ, it calls LineCountChanged on the element. The element must be assigned through
 * GUIElement before either path runs, because the check calls it without testing it.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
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
	public class _MultiLineEditResize : _MultiLineEdit
	{
		public _MultiLineEditResize(params Vulcan.__Usual[] args) : base(args) { }
		/// <summary>
		/// The last reported count. Its initial zero is treated as never reported.
		/// </summary>
		protected int nPrevLineCount;

		protected bool lValueAssigned;

		protected GUIElementMultiLine oMLE;

		[ClipperCallingConvention(new string[0] {})]
		public virtual void _CheckLineCountChange(params __Usual[] args)
		{
			int lineCount = (int)this.LineCount;
			// Empty treats 0 as empty, so a previous count of 0 always notifies: 0 then 0 calls
			// LineCountChanged(0), while 3 then 3 returns early.
			if (!VulcanRTFuncs.Functions.Empty((__Usual)nPrevLineCount) && nPrevLineCount == lineCount)
				return;
			nPrevLineCount = lineCount;
			this.oMLE.LineCountChanged(lineCount);
		}

		[ClipperCallingConvention(new string[1] {"oKE"})]
		public override Vulcan.__Usual KeyUp(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oKE = args.Length > 0 ? args[0] : Vulcan.__Usual._NIL;
			// The base runs first, including any text copied back from the key-113 dialog, so the
			// count is taken afterwards.
			Vulcan.__Usual uResult = base.KeyUp(new Vulcan.__Usual[1]
			{
				oKE
			});
			this._CheckLineCountChange(new Vulcan.__Usual[0]);
			return uResult;
		}

		public virtual GUIElementMultiLine GUIElement
		{
			set
			{
				this.oMLE = value;
			}
		}

		[ClipperCallingConvention(new string[1]
    {
      "oResizeEvent"
    })]
		public override Vulcan.__Usual Resize(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oResizeEvent = args.Length > 0 ? args[0] : Vulcan.__Usual._NIL;
			return base.Resize(new Vulcan.__Usual[1]
			{
				oResizeEvent
			});
		}

		public override Vulcan.__Usual TextValue
		{
			set
			{
				// The text is stored before counting so that LineCount reflects the new value.
				base.TextValue = value;
				this._CheckLineCountChange(new Vulcan.__Usual[0]);
				this.lValueAssigned = true;
			}
		}
	}
}
