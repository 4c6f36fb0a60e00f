/*
 * Lays out and draws a multi-line text entry with an optional label above it, using either a plain
 * or a rich edit control. The constructor stores the size spec. CalculateSize turns that spec into
 * oSize, label band included, and Draw places the label and control from oSize, so CalculateSize
 * has to run before Draw. When the drawer properties ask for resizing on line change, the rich
 * edit reports its height to ControlSizeChanged, and LineCountChanged turns a line count into such
 * a height. ControlSizeChanged then resizes the element, shifts it with MoveY and asks the parent
 * window to adjust its row through _RESIZEROWHEIGHT.
 */
#pragma warning disable 1591

using MarkType = Infrastructure.DynGUI.MarkType;
namespace Vo.ProjectLibrary
{
	using System.Runtime.InteropServices;
	using Infrastructure.DynGUI;
	using Vulcan;
	using Vulcan.Internal;
	using Vulcan.VO;
	using Lib = global::Library.Functions;
	using RT = VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class GUIElementMultiLine : GUIElementAbstractText
	{
		/// <summary>
		/// VO's Init(aDim, nDimType, cLabelAbove, cToolTipText, oWin, nLabelOwnerAlignment): the size as {width, height}
		/// in percent of the owner (1), width and rows (2) or pixels (3), which CalculateSize reads against the window
		/// the drawer draws in (so oWin is not kept); the label above, the tool tip and the label's owner alignment.
		/// Without a size it is the one-row 140 by 20 box that CalculateSize falls back to.
		/// </summary>
		[ClipperCallingConvention(new string[] { "aDim", "nDimType", "cLabelAbove", "cToolTipText", "oWin", "nLabelOwnerAlignment" })]
		public GUIElementMultiLine(params Vulcan.__Usual[] args) : base(args)
		{
			// Arguments are read by position, and index 4 (oWin) is skipped. Missing or NIL
			// entries fall through to the defaults below.
			__Usual aDim = args != null && args.Length > 0 ? args[0] : default;
			__Usual nDimType = args != null && args.Length > 1 ? args[1] : default;
			__Usual cLabelAbove = args != null && args.Length > 2 ? args[2] : default;
			__Usual cToolTipText = args != null && args.Length > 3 ? args[3] : default;
			__Usual nLabelOwnerAlignment = args != null && args.Length > 5 ? args[5] : default;
			// The defaults give {140, 1} in width-and-rows mode, which CalculateSize turns into
			// 140 by 20 (one row of 20 and no spacing).
			RT.Default(ref aDim, new __Array(new __Usual[] { 140, 1 }));
			RT.Default(ref nDimType, 2);
			this.aDim = (__Array)aDim;
			this.nDimType = (int)nDimType;
			this.cLabelAbove = !RT.Empty(cLabelAbove) ? (string)cLabelAbove : "";
			this.cToolTipText = !RT.Empty(cToolTipText) ? (string)cToolTipText : "";
			// Read as int and then narrowed to uint. An empty value means no owner alignment (0),
			// which MoveY also treats as nothing to clear or restore.
			this.nLabelOwnerAlignment = !RT.Empty(nLabelOwnerAlignment) ? (uint)(int)nLabelOwnerAlignment : 0u;
			// MoveY carries the label along; ControlSizeChanged turns this off only for its own shift.
			this.lMoveLabel = true;
		}
		protected string cLabelAbove;
		protected __Array aDim;
		protected int nDimType;
		protected uint nLabelOwnerAlignment;
		/// <summary>
		/// Label control, created by Draw only when cLabelAbove is non-empty; Enable, Disable and
		/// MoveY skip it while it is null.
		/// </summary>
		protected _DisableEnableFixedText oFT;
		/// <summary>
		/// Read only by Draw, so it has to be set before drawing for horizontal scrolling to be
		/// added to the style.
		/// </summary>
		protected bool lAllowHorisontalScroll;
		/// <summary>
		/// Set by Draw only in resize-on-line-change mode; ControlSizeChanged sends
		/// _RESIZEROWHEIGHT to it.
		/// </summary>
		protected Window oParentWindowToResizeOn;
		protected bool lMoveLabel;
		/// <summary>
		/// Pixel height of one line in the control's font, measured by Draw for the plain resizing
		/// edit; LineCountChanged multiplies it by the line count.
		/// </summary>
		protected int nLineHeight;
		/// <summary>
		/// ControlSizeChanged clamps the total height, label band included, between this and
		/// nMaxHeight; it is also the starting height of a resizing rich edit.
		/// </summary>
		protected int nMinHeight;
		protected int nMaxHeight;
		/// <summary>
		/// Draw uses this to choose the control class, and GetPlainText, HasChanged and
		/// _MarkElement branch on it, so set it before Draw.
		/// </summary>
		protected bool lEnableRichText;

		public virtual void CalculateSize(Window oWin, DrawerProperties oProperties)
		{
			int nW = 0, nH = 0;
			if (nDimType == 3)
			{
				nW = (int)aDim.__GetElement(0);
				nH = (int)aDim.__GetElement(1);
			}
			else if (nDimType == 2)
			{
				nW = (int)aDim.__GetElement(0);
				// Rows mode gives each row 20 pixels plus the drawer's spacing between rows. For
				// example, {200, 3} with a spacing of 5 gives 3 × 20 + 2 × 5 = 70.
				nH = (int)((aDim.__GetElement(1) * 20) + ((aDim.__GetElement(1) - 1) * oProperties.VerticalSpacingBetweenRows));
			}
			else if (nDimType == 1)
			{
				if (oWin == null)
				{
					Lib.DebugOutput(new __Usual[] { "ERROR: Unable to draw percent size when owner not given - using default size." });
					nW = 140;
					nH = 20;
				}
				else if (RT.IsInstanceOfUsual(oWin, "FLATFLAGSUBWINDOW"))
				{
					nW = 140;
					nH = (int)(RT.Max(RT.Round(aDim.__GetElement(1) * new __VOFloat(0.1, 0, 1), 0), 1) * 20);
				}
				else
				{
					BoundingBox oBB = (BoundingBox)__Usual.ToObject(oWin.CanvasArea);
					// Percent of the canvas, less fixed margins. With an 800 by 500 canvas and
					// {50, 40}, nW = 400 − 35 = 365 and nHei = 200.
					nW = (int)(aDim.__GetElement(0) * oBB.Width / 100 - 20 - 15);
					__Usual nHei = aDim.__GetElement(1) * oBB.Height / 100;
					// The label band is taken off here and added back at the end, so the total
					// stays at the requested share. With a label, the example gives nH = 200 − 20
					// − 38 = 142, and then 162 after the addition below.
					int nLabel = !RT.Empty(cLabelAbove) ? 20 : 0;
					nH = (int)(nHei - nLabel - 20 - 3 - 7 - 8);
					// A canvas too small for the margins gives a negative result, which is
					// replaced by the default width or height.
					if (nW < 0)
					{
						Lib.DebugOutput(new __Usual[] { "ERROR: Negative width not allowed - is owner size set?" });
						nW = 140;
					}
					if (nH < 0)
					{
						Lib.DebugOutput(new __Usual[] { "ERROR: Negative height not allowed - is owner size set?" });
						nH = 20;
					}
				}
			}
			// oSize includes the 20-pixel label band whenever there is a label, whatever the size
			// mode; Draw and the Size setter subtract the band again for the edit control.
			if (!RT.Empty(cLabelAbove))
			{
				nH += 20;
			}
			this.oSize = new Dimension(new __Usual[] { nW, nH });
		}

		public virtual bool RichText
		{
			get
			{
				return lEnableRichText;
			}
			set
			{
				this.lEnableRichText = value;
			}
		}

		public virtual bool AllowHorisontalScroll
		{
			set
			{
				lAllowHorisontalScroll = value;
			}
		}

		public virtual string GetPlainText()
		{
			string result;
			if (lEnableRichText)
			{
				// The cast relies on Draw, which creates a _MultiLineRichEdit whenever
				// lEnableRichText is set.
				_MultiLineRichEdit oCon = (_MultiLineRichEdit)this.oCon;
				result = oCon.PlainTextValue;
			}
			else
			{
				result = "";
			}
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override void Disable(params __Usual[] args)
		{
			// The label is disabled together with the control.
			if (oFT != null)
			{
				oFT.Disable(new __Usual[0]);
			}
			base.Disable(new __Usual[0]);
		}

		public override bool HasChanged
		{
			get
			{
				if (lDeleted || lForceChanged)
				{
					return true;
				}
				else
				{
					bool lTextChanged = !Lib.StrEqualsNulls(oCon.TextValue, cOrgValue);
					if (lEnableRichText)
					{
						// For rich text, an empty original and an empty plain text count as
						// unchanged, even when the Html in TextValue differs from cOrgValue.
						bool lBothEmpty = (cOrgValue == string.Empty) && (this.GetPlainText() == string.Empty);
						return lTextChanged && !lBothEmpty;
					}
					else
					{
						return lTextChanged;
					}
				}
			}
		}

		public override void _MarkElement(MarkType nType)
		{
			// The base marking runs first. For rich text, the background is then set on the hosted
			// editor through its mark brush.
			base._MarkElement(nType);

			if (lEnableRichText)
			{
				_MultiLineRichEdit oCon = (_MultiLineRichEdit)this.oCon;
				// Error tints red and the cleared mark (NoExternalValue) restores white; other mark types leave
				// the colour as it is, apart from the pale yellow of a calculated value.
				if (nType == MarkType.Error || nType == MarkType.NoExternalValue)
				{
					if (nType == MarkType.Error)
					{
						oCon.SetBackgroundColorRGB(255, 0, 0);
					}
					else
					{
						oCon.ClearBackgroundColor(new __Usual[0]);
					}
				}
				else if (nType == MarkType.CalculatedValue)
				{
					oCon.SetBackgroundColorRGB(255, 238, 159);
				}
			}
		}

		public override void Draw(Window oOwner, Point oPoint)
		{
			Dimension oWhere;

			if (!RT.Empty(cLabelAbove))
			{
				// The label takes the band from oPoint.Y − 20 to oPoint.Y, and the edit control
				// takes the band from oPoint.Y − oSize.Height, with the remaining height. Together
				// they fill oSize, with the label nearest oPoint.
				this.oFT = new _DisableEnableFixedText(oOwner, -1, new Point(oPoint.X, oPoint.Y - 20), new Dimension(_TextWidth(oOwner, cLabelAbove), 20), cLabelAbove);
				oFT.Font = oOwner.Font;
				oFT.Show();
				oFT.OwnerAlignment = nLabelOwnerAlignment;
				oWhere = new Dimension(oSize.Width, oSize.Height - 20);
			}
			else
			{
				oWhere = oSize;
			}

			uint ulStyle;
			ulStyle = 0x40211044u;
			if (lAllowHorisontalScroll)
			{
				ulStyle |= 0x00100000u;
			}

			// In resize mode, the owner is kept for _RESIZEROWHEIGHT, and the control is linked
			// back to this element so it can report its size.
			if (this.oDrawerProperties != null && this.oDrawerProperties.ResizeMultilineControlsOnLineChange)
			{
				this.oParentWindowToResizeOn = oOwner;

				if (lEnableRichText)
				{
					// A resizing rich edit starts at nMinHeight, while its origin is still worked
					// out from the full oSize height.
					oWhere = new Dimension(oWhere.Width, nMinHeight);
					_MultiLineRichEdit oRichEdit = new _MultiLineRichEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - this.oSize.Height), oWhere, ulStyle);
					oRichEdit.GUIElement = this;
					oRichEdit.NotifyOnHeightChange = true;
					this.oCon = oRichEdit;
				}
				else
				{
					_MultiLineEditResize oME = new _MultiLineEditResize(oOwner, -1, new Point(oPoint.X, oPoint.Y - this.oSize.Height), oWhere, ulStyle);
					oME.GUIElement = this;
					// the height of the window defines the number of available lines, not the height of the control which would have been much smarter, but what can you do...
					Font oC = (Font)__Usual.ToObject(oME.ControlFont);
					// The owner's font is swapped for the control's font only to measure one line
					// with SizeText, and is then restored so the window keeps its own font.
					Font oOld = (Font)__Usual.ToObject(oOwner.Font);
					oOwner.Font = oC;
					this.nLineHeight = (int)RT.IVarGet(__Usual.ToObject(oOwner.SizeText("A")), "Height");
					oOwner.Font = oOld;
					this.oCon = oME;
				}
			}
			else if (lEnableRichText)
			{
				this.oCon = new _MultiLineRichEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - this.oSize.Height), oWhere, ulStyle);
			}
			else
			{
				this.oCon = new _MultiLineEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - this.oSize.Height), oWhere, ulStyle);
			}
			oCon.SetStyle(0x00800000u, false);
			oCon.ToolTipText = cToolTipText;
			oCon.Show();

			this.PostDraw();
		}

		[ClipperCallingConvention(new string[] { })]
		public override void Enable(params __Usual[] args)
		{
			if (oFT != null)
			{
				oFT.Enable(new __Usual[0]);
			}
			base.Enable(new __Usual[0]);
		}

		public virtual string LabelAbove
		{
			get
			{
				return cLabelAbove;
			}
		}

		public virtual void ControlSizeChanged(int nHeight)
		{
			int nCurrentHei = nHeight;
			// The reported height is the control's own, so the 20-pixel label band is added to
			// make it comparable with oSize.
			int nExtraHeight = RT.Empty(cLabelAbove) ? 0 : 20;
			nCurrentHei += nExtraHeight;
			// For example, with bounds of 60 and 200, a label and a reported height of 30, this
			// gives min(max(60, 50), 200) = 60.
			nCurrentHei = (int)RT.Min(RT.Max(nMinHeight, nCurrentHei), nMaxHeight);
			// For example, an oSize height of 90 and a clamped height of 120 give a difference of
			// 30. Nothing happens when the difference is zero.
			int nHeightDiff = nCurrentHei - this.oSize.Height;
			if (nHeightDiff != 0)
			{
				this.Size = new Dimension(Size.Width, Size.Height + nHeightDiff);
				// Growing by the difference and moving by its negative keeps the control's
				// label-side edge where it was, so the label needs no shift.
				this.lMoveLabel = false;
				this.MoveY(-nHeightDiff);
				this.lMoveLabel = true;
				// The parent has to implement _ResizeRowHeight to make room; it receives this
				// element and the signed difference.
				if (oParentWindowToResizeOn != null && RT.IsMethod(oParentWindowToResizeOn, "_RESIZEROWHEIGHT"))
				{
					RT.Send(new __Usual[] { oParentWindowToResizeOn, new __Symbol("_RESIZEROWHEIGHT"), __Usual.op_Implicit(this), nHeightDiff });
				}
				else
				{
					Lib.DebugOutput(new __Usual[] { "ERROR - unable to resize parent window. Must implement method '_ResizeRowHeight' in parent: ", oParentWindowToResizeOn });
				}
			}
		}

		public virtual void LineCountChanged(int nLines)
		{
			// Five pixels are added to the line total. For example, 3 lines of 16 pixels give 53,
			// before the label band and the clamping.
			this.ControlSizeChanged(nLineHeight * nLines + 5);
		}

		public override void MoveY(int nPixels)
		{
			if (oFT != null && lMoveLabel)
			{
				// The DisableEnableFixedText class will always keep a align bottom. This does not work when the edit controls are resized
				if (nLabelOwnerAlignment != 0u)
				{
					oFT.OwnerAlignment = 0;
				}

				oFT.Origin = new Point(RT.IVarGet(__Usual.ToObject(oFT.Origin), "X"), RT.IVarGet(__Usual.ToObject(oFT.Origin), "Y") + nPixels);

				if (nLabelOwnerAlignment != 0u)
				{
					oFT.OwnerAlignment = nLabelOwnerAlignment;
				}
			}
			base.MoveY(nPixels);
		}

		public override Dimension Size
		{
			set
			{
				// oSize keeps the full height, while the control gets that height less the label
				// band, matching Draw.
				oSize = value;
				if (oCon != null)
				{
					oCon.Size = new Dimension(value.Width, value.Height - (RT.Empty(cLabelAbove) ? 0 : 20));
				}
			}
		}
	}
}
