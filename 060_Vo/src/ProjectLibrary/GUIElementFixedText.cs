/*
 * Displays fixed text that never changes. Its size is measured from the text, either with the
 * owner window's font or with a special font set by a subclass. Draw creates the text control,
 * sizing it first if no size is set, and applies bold, underline or the special font. Clear,
 * _DoSetReadOnly and _MarkElement do nothing, and HasChanged always reports no change. The control
 * is not shown when the element is used as a logical label.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;

namespace ProjectLibrary
{
    public partial class GUIElementFixedText : GUIElementAbstractText
    {
    	/// <summary>
    	/// All arguments are passed on to the base class; the fields below are set by subclasses or
    	/// through the properties.
    	/// </summary>
    	public GUIElementFixedText(params Vulcan.__Usual[] args) : base(args) { }
        private bool lCropToFixedWidth;
        /// <summary>
        /// When set, Draw creates the control but does not show it.
        /// </summary>
        private bool lUsedAsLogicalLabel;
        protected String cText;
        protected Boolean lBold;
        protected Boolean lUnderline; // not implemted for Header
        protected Font oSpesialFont;
        protected Int32 nMinTextHeight;

        //
        // Overloads
        //

        public virtual bool CropToFixedWidth
        {
            get
            {
                return lCropToFixedWidth;
            }
            set
            {
                this.lCropToFixedWidth = value;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void _DoSetReadOnly(params Vulcan.__Usual[] a)
        {
        }

        public virtual void CalculateSize(Vulcan.VO.Window oWin, Int32 nFixedWidth)
        {
            // An existing size is kept unless a fixed width is given; GetCalculatedSize and Draw
            // pass 0, so they measure only when no size is set yet.
            if (!VulcanRTFuncs.Functions.Empty(oSize) && VulcanRTFuncs.Functions.Empty(nFixedWidth))
            {
                return;
            }

            Int32 nWidth;
            Int32 nHeight;

            // Without a special font the text is measured with the window's font; otherwise
            // GetDisplayTextSize measures it with the special font.
            if (VulcanRTFuncs.Functions.Empty(oSpesialFont))
            {
                nWidth = _TextWidth(oWin, cText);
                Vulcan.VO.Window oV = oWin;
                nHeight = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oV.SizeText(cText)), "Height");
            }
            else
            {
                var oTextSize = ProjectLibrary.Functions.GetDisplayTextSize(cText, oSpesialFont);
                nWidth = oTextSize.Width;
                nHeight = oTextSize.Height;
            }

            Int32 nTextHeight;

            // Each CRLF adds a line. For "A\r\nB" with a line height of 16, nLines is 1 and the
            // height is 32; in that case nMinTextHeight is not applied, while single-line text
            // gets at least nMinTextHeight.
            Vulcan.__Usual nLines = VulcanRTFuncs.Functions.Occurs("\r\n", cText);
            if ((Int32)nLines > 0)
            {
                nTextHeight = (Int32)((Int32)nHeight * (((Int32)nLines) + 1));
            }
            else
            {
                nTextHeight = (Int32)VulcanRTFuncs.Functions.Max(nHeight, nMinTextHeight);
            }

            if (!VulcanRTFuncs.Functions.Empty(nFixedWidth) && (nWidth > nFixedWidth || this.CropToFixedWidth))
            {
                if (this.CropToFixedWidth)
                {
                    // A cropped label puts its full text in the tooltip, but only if no tooltip is
                    // set already.
                    if (VulcanRTFuncs.Functions.Empty(cToolTipText))
                    {
                        cToolTipText = cText;
                    }
                    this.oSize = new Dimension(nFixedWidth, nTextHeight);
                }
                else
                {
                    // Without cropping, text wider than the fixed width is given height for
                    // wrapped lines. A width of 250 in a fixed width of 100 gives Ceil(2.5) = 3
                    // lines, so with a line height of 16 the height is 48; here the single-line
                    // height is used, not nTextHeight.
                    this.oSize = new Dimension(nFixedWidth, VulcanRTFuncs.Functions.Ceil((float)nWidth / (float)nFixedWidth) * nHeight);
                }
            }
            else
            {
                this.oSize = new Dimension(nWidth, nTextHeight);
            }
        }

        public virtual bool UsedAsLogicalLabel
        {
            get
            {
                return lUsedAsLogicalLabel;

            }
            set
            {
                this.lUsedAsLogicalLabel = value;
            }
        }

        public virtual Boolean Bold
        {
            set
            {
                this.lBold = value;
            }
        }

        public override void _MarkElement(Int32 nType)
        {
        }

        public virtual Vulcan.VO.Dimension GetCalculatedSize(Vulcan.VO.Window oWin)
        {
            if (VulcanRTFuncs.Functions.Empty(this.oSize))
            {
                this.CalculateSize(oWin, 0);
            }
            return oSize;
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void Clear(params Vulcan.__Usual[] a)
        {
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void Disable(params Vulcan.__Usual[] a)
        {
            this.oCon.Disable();
            this.lEnabled = false;
        }

        public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
        {
            if (VulcanRTFuncs.Functions.Empty(this.oSize))
            {
                this.CalculateSize(oOwner, 0);
            }

            _DisableEnableFixedText oText = new _DisableEnableFixedText(
                            oOwner,
                            -1,
                            new Vulcan.VO.Point(oPoint.X, oPoint.Y - this.oSize.Height),
                            this.oSize,
                            Library.Functions.EscapeAmpersand(this.cText));

            // The owner's font is applied first; it is replaced below only when bold, underline or
            // a special font is needed.
            oText.Font(oOwner.Font);
            oText.ToolTipText = this.cToolTipText;
            oText.SetStyle(0x100u, true);

            if (this.CropToFixedWidth)
            {
                oText.SetDrawStyle(0x18020, true);
            }

            if (lBold || lUnderline || !VulcanRTFuncs.Functions.Empty(oSpesialFont))
            { 
                Font oUseFont;
                if (VulcanRTFuncs.Functions.Empty(oSpesialFont))
                {                    
                    // Without a special font, a new Font(15) carries the bold or underline
                    // setting. With a special font, those settings are made on the oSpesialFont
                    // object itself.
                    oUseFont = new Font(15);
                }
                else
                {
                    oUseFont = oSpesialFont;
                }
                if (lBold)
                {
                    oUseFont.Bold = lBold;
                }
                if (lUnderline)
                {
                    oUseFont.Underline = lUnderline;
                }

                oText.Font(oUseFont);
            }

            this.oCon = oText;
            // The text takes the owner's background so it blends into the window.
            this.oCon.Background = oOwner.Background;
            if (!this.UsedAsLogicalLabel)
            {
                this.oCon.Show();
            }
            PostDraw();
        }

        public virtual String FixedTextValue
        {
            get
            {
                return cText;
            }
        }

        public override bool HasChanged
        {
            get
            {
                return false;
            }
        }
    }
}
