/*
 * Sizes and draws a multi-line text element with an optional label 20 pixels above it.
 * CalculateSize turns the aDim pair, read according to nDimType, into oSize. Draw then builds the
 * label and a plain or rich multi-line edit from oSize, so CalculateSize has to run first. When
 * the drawer properties ask for resizing on line change, the edit gets a reference back to this
 * element, and LineCountChanged or ControlSizeChanged clamp the new height, shift the element and
 * ask the owner window to resize its row. Enable, Disable and MoveY keep the label in step with
 * the edit.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Library
{
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.VO;
    using Torvoza.Galtenix.Classes;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GUIElementMultiLine : GUIElementAbstractText
    {
    	public GUIElementMultiLine(params Vulcan.__Usual[] args) : base(args) { }
        /// <summary>
        /// When not empty, 20 pixels are reserved for the label in CalculateSize, Draw,
        /// ControlSizeChanged and the Size setter.
        /// </summary>
        protected string cLabelAbove;
        /// <summary>
        /// Holds a width and height pair that nDimType says how to read: 3 means pixels, 2 means
        /// rows, 1 means percent of the owner; any other value leaves both at 0 before the label is
        /// added.
        /// </summary>
        protected Vulcan.__Array aDim;
        protected int nDimType;

        /// <summary>
        /// Draw applies this alignment to the label, and MoveY puts it back after moving the label.
        /// </summary>
        protected uint nLabelOwnerAlignment;
        protected _DisableEnableFixedText oFT;
        protected bool lAllowHorisontalScroll;
        /// <summary>
        /// Set only in Draw when resizing on line change is enabled; ControlSizeChanged sends
        /// _RESIZEROWHEIGHT to it.
        /// </summary>
        protected Window oParentWindowToResizeOn;
        /// <summary>
        /// ControlSizeChanged clears this while it moves the element, so MoveY shifts the control
        /// but leaves the label where it is.
        /// </summary>
        protected bool lMoveLabel;
        /// <summary>
        /// The height of "A" in the edit's font, measured in Draw; LineCountChanged multiplies it
        /// by the line count.
        /// </summary>
        protected int nLineHeight;
        /// <summary>
        /// Lower and upper bounds used by ControlSizeChanged; the rich text path in Draw sets the
        /// minimum to 60.
        /// </summary>
        protected int nMinHeight;
        protected int nMaxHeight;
        protected bool lEnableRichText;

        public virtual void CalculateSize(Window oWin, DrawerProperties oProperties)
        {
            int nWidth = 0;
            int nHeight = 0;

            if (nDimType == 3)
            {
                // pixels: set exact width and height
                nWidth = (int)aDim.__GetElement(0);
                nHeight = (int)aDim.__GetElement(1);
            }
            else if (nDimType == 2)
            {
                // rows: one row height of 20 pixels plus the vertical spacing between rows
                nWidth = (int)aDim.__GetElement(0);
                // Example: 3 rows with a spacing of 5 give 3*20 + 2*5 = 70 pixels.
                nHeight = (int)(aDim.__GetElement(1) * 20 + (aDim.__GetElement(1) - 1) * (Vulcan.__Usual)oProperties.VerticalSpacingBetweenRows);
            }
            else if (nDimType == 1)
            {
                // percent of owner
                if (oWin == null)
                {
                    global::Library.Functions.DebugOutput("ERROR: Unable to draw percent size when owner not given - using default size.");
                    nWidth = 140;
                    nHeight = 20;
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oWin, "FLATFLAGSUBWINDOW"))
                {
                    nWidth = 140;
                    // Width is fixed at 140; height is one 20-pixel row per tenth of the percent,
                    // at least one row, so 30 gives 60 and 4 gives 20.
                    nHeight = (int)(VulcanRTFuncs.Functions.Max(VulcanRTFuncs.Functions.Round(aDim.__GetElement(1) * 0.1, 0), 1) * 20);
                }
                else
                {
                    BoundingBox oBB;
                    oBB = (BoundingBox)Vulcan.__Usual.ToObject(oWin.CanvasArea);
                    //owner area minus 20 pixels padding, plus 15 pixels for scrollbar
                    nWidth = (int)(aDim.__GetElement(0) * oBB.Width / 100 - 20 - 15);
                    //owner area * specified percent, minus the label and the padding at bottom & top
                    nHeight = (int)(aDim.__GetElement(1) * oBB.Height / 100 - (VulcanRTFuncs.Functions.Empty(cLabelAbove) ? 0 : 20) - 20 - 3 - 7 - 8);
                    // Example: with a label, 50% of a 400-pixel-high canvas gives 200 - 20 - 38 =
                    // 142, and the label step below adds 20 back to make 162. An unset or small
                    // canvas gives negative values, which fall back to 140 and 20.
                    if (nWidth < 0)
                    {
                        global::Library.Functions.DebugOutput("ERROR: Negative width not allowed - is owner size set?");
                        nWidth = 140;
                    }
                    if (nHeight < 0)
                    {
                        global::Library.Functions.DebugOutput("ERROR: Negative height not allowed - is owner size set?");
                        nHeight = 20;
                    }
                }
            }
            // add height for label
            if (!VulcanRTFuncs.Functions.Empty(cLabelAbove))
            {
                // Applies to every dimension type, the fallback sizes included, so the stored
                // height always includes the label.
                nHeight += 20;
            }
            // Draw, ControlSizeChanged and the Size setter all read this stored size.
            oSize = new Dimension(nWidth, nHeight);
        }

        public override void Draw(Window oOwner, Point oPoint)
        {
            uint dwFlags;

            Dimension oTextSize;
            if (!VulcanRTFuncs.Functions.Empty(cLabelAbove))
            {
                //place fixed text AboveControl by 20 pixles
                oFT = new _DisableEnableFixedText(oOwner, -1, new Point(oPoint.X, oPoint.Y - 20), new Dimension(_TextWidth(oOwner, cLabelAbove), 20), cLabelAbove);
                ((TextControl)oFT).Font(oOwner.Font);
                oFT.Show();
                // Alignment is applied after the label is shown, at its drawn origin.
                oFT.OwnerAlignment = nLabelOwnerAlignment;
                // The edit gets the element height minus the label row.
                oTextSize = new Dimension(oSize.Width, oSize.Height - 20);
            }
            else
            {
                oTextSize = oSize;
            }

            // WS_CHILD | WS_VSCROLL | WS_TABSTOP | ES_WANTRETURN | ES_AUTOVSCROLL | ES_MULTILINE
            dwFlags = 0x40211044u;
            if (lAllowHorisontalScroll)
            {
                // WS_HSCROLL
                dwFlags = dwFlags | 0x00100000u;
            }
            // Without these properties, or with the option off, the edit is created without a back
            // reference and never reports size changes.
            if (oDrawerProperties != null && oDrawerProperties.ResizeMultilineControlsOnLineChange)
            {
                oParentWindowToResizeOn = oOwner;

                if (lEnableRichText)
                {
                    nMinHeight = 60;   // rich edit cannot show 3 lines when keepalive false and more than 3 lines of text !?
                    oTextSize = new Dimension(oTextSize.Width, nMinHeight);//3 rows is minimum
                    // The origin is oSize.Height below oPoint, so with a label the edit fills the
                    // space up to the label's origin at oPoint.Y - 20.
                    _MultiLineRichEdit oRichEdit = new _MultiLineRichEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - oSize.Height), oTextSize, dwFlags);
                    oRichEdit.GUIElement = this;
                    // Only the rich edit is told to notify on height change; the plain resize edit
                    // is set up for line counting through nLineHeight.
                    oRichEdit.NotifyOnHeightChange = true;
                    oCon = oRichEdit;
                }
                else
                {
                    _MultiLineEditResize oEdit = new _MultiLineEditResize(oOwner, -1, new Point(oPoint.X, oPoint.Y - oSize.Height), oTextSize, dwFlags);
                    oEdit.GUIElement = this;
                    Font oOldFont, oNewFont;
                    oNewFont = (Font)Vulcan.__Usual.ToObject(((TextControl)oEdit).ControlFont);
                    oOldFont = (Font)Vulcan.__Usual.ToObject(oOwner.Font);
                    // The owner's font is swapped in only to measure a line, then restored so the
                    // owner keeps its own font.
                    oOwner.Font = oNewFont;
                    this.nLineHeight = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oOwner.SizeText("A")), "Height");
                    oOwner.Font = oOldFont;
                    oCon = oEdit;
                }
            }
            else if (lEnableRichText)
            {
                // Without resize support, rich and plain edits get the same place and size but no
                // back reference.
                oCon = new _MultiLineRichEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - oSize.Height), oTextSize, dwFlags);
            }
            else
            {
                oCon = new _MultiLineEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - oSize.Height), oTextSize, dwFlags);
            }
            // WS_BORDER off
            oCon.SetStyle(0x00800000u, false);
            oCon.ToolTipText = cToolTipText;
            oCon.Show();

            // The base step runs only after oCon exists and is shown.
            base.PostDraw();
        }

        public virtual string GetPlainText()
        {
            // Only a rich edit has a separate plain text; a plain edit returns an empty string.
            if (lEnableRichText)
            {
                _MultiLineRichEdit oRE = (_MultiLineRichEdit)oCon;
                return oRE.PlainTextValue;
            }
            return "";
        }

        public virtual bool RichText
        {
            get { return lEnableRichText; }
            set { lEnableRichText = value; }
        }

        public override void Enable(params Vulcan.__Usual[] args)
        {
            if (oFT != null)
            {
                oFT.Enable();
            }
            base.Enable();
        }

        public virtual bool AllowHorisontalScroll
        {
            set { lAllowHorisontalScroll = value; }
        }

        public override void _MarkElement(MarkType nType)
        {
            base._MarkElement(nType);
            // Only rich text controls get a background colour: red for ControlBackground, a light
            // yellow for SearchResult, and cleared for NormalBackground; other mark types change
            // nothing here.
            if (lEnableRichText)
            {
                _MultiLineRichEdit oRE = (_MultiLineRichEdit)oCon;
                if (nType == MarkType.ControlBackground || nType == MarkType.NormalBackground)
                {
                    if (nType == MarkType.ControlBackground)
                    {
                        oRE.SetBackgroundColorRGB(255, 0, 0);
                    }
                    else
                    {
                        oRE.ClearBackgroundColor();
                    }
                }
                else if (nType == MarkType.SearchResult)
                {
                    oRE.SetBackgroundColorRGB(255, 238, 159);
                }
            }
        }

        public override void Disable(params Vulcan.__Usual[] args)
        {
            if (oFT != null)
            {
                oFT.Disable();
            }
            base.Disable();
        }

        public virtual string LabelAbove
        {
            get { return cLabelAbove; }
        }

        public virtual void ControlSizeChanged(int nHeight)
        {
            //CAN BE OVERRIDDEN BY SUBCLASSES
            int nHeightDiff;
            // The edit reports its own height, so the label row is added back before clamping
            // against the element bounds.
            nHeight += VulcanRTFuncs.Functions.Empty(cLabelAbove) ? 0 : 20;
            // Example: with bounds 60 and 200, a request of 300 becomes 200 and one of 40 becomes
            // 60.
            nHeight = (int)VulcanRTFuncs.Functions.Min(VulcanRTFuncs.Functions.Max(nMinHeight, nHeight), nMaxHeight);

            nHeightDiff = nHeight - oSize.Height;
            if (nHeightDiff != 0)
            {
                // Goes through the Size setter below, which also resizes oCon without the label
                // row.
                this.Size = new Dimension(this.Size.Width, this.Size.Height + nHeightDiff);
                //This control is now at the position of the control right above it - so move it up
                lMoveLabel = false;
                // Moving by the negative difference keeps the element's top edge in place while it
                // grows or shrinks.
                MoveY(-nHeightDiff);
                lMoveLabel = true;
                //let the parent window resize the row
                if (oParentWindowToResizeOn != null && VulcanRTFuncs.Functions.IsMethod(oParentWindowToResizeOn, "_RESIZEROWHEIGHT"))
                {
                    // Sends the element and the height difference, so the owner can shift the rows
                    // around it.
                    VulcanRTFuncs.Functions.Send(oParentWindowToResizeOn, new Vulcan.__Symbol("_RESIZEROWHEIGHT"), __Usual.op_Implicit(this), nHeightDiff);
                }
                else
                {
                    global::Library.Functions.DebugOutput("ERROR - unable to resize parent window. Must implement method '_ResizeRowHeight' in parent: ", oParentWindowToResizeOn);
                }
            }
        }

        public virtual void LineCountChanged(int nLines)
        {
            //lines has been added or removed resize the control so we see all lines
            int nHeight;
            // Example: a line height of 16 and 4 lines give 69, with 5 pixels of padding.
            nHeight = nLineHeight * nLines + 5;
            this.ControlSizeChanged(nHeight);
        }

        public override void MoveY(int nPixels)
        {
            // auto synnchronizing of label above

            if (oFT != null && lMoveLabel)
            {
                // Alignment is switched off while the origin changes, then restored, so the label
                // can be moved by hand.
                if (nLabelOwnerAlignment != 0)
                {
                    oFT.OwnerAlignment = 0;
                }
                oFT.Origin = new Point(
                    VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oFT.Origin), "X"),
                    VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oFT.Origin), "Y") + nPixels);
                if (nLabelOwnerAlignment != 0)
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
                // Stores the full element size, label included.
                oSize = value;
                if (oCon != null)
                {
                    //we don't call super because _MultiLineEdit handles  label
                    oCon.Size = new Dimension(value.Width, value.Height - (VulcanRTFuncs.Functions.Empty(cLabelAbove) ? 0 : 20));
                }
            }
        }
    }
}
#pragma warning restore 1591
