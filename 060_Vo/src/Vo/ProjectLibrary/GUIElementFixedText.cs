/*
 * A read-only text label element: it measures its text, either through the owner window or, for a
 * special font, through GetDisplayTextSize, and then draws a static control of that size.
 * CalculateSize fills oSize, and Draw calls it with no fixed width only while oSize is still
 * empty, so a size set in the constructor or by an earlier CalculateSize call with a fixed width
 * is kept. CropToFixedWidth must be set before that call to take effect. The label holds no value,
 * so clearing, read-only switching and change tracking do nothing.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Domain;
using Integration;
using Infrastructure.DynGUI;
using static VulcanRTFuncs.Functions;

using MarkType = Infrastructure.DynGUI.MarkType;
namespace Vo.ProjectLibrary
{
    public partial class GUIElementFixedText : GUIElementAbstractText
    {
        /// <summary>
        /// cl backs CropToFixedWidth and cm backs UsedAsLogicalLabel; both start false.
        /// </summary>
        private bool            cl,
                                cm;

        protected String        cText;
        protected Boolean       lBold;
        protected Boolean       lUnderline;
        protected Font          oSpesialFont;
        /// <summary>
        /// Lower bound for the height of text without line breaks; it stays 0 unless a subclass
        /// sets it.
        /// </summary>
        protected Int32         nMinTextHeight;

        /// <summary>
        /// A label: its text, size (empty: CalculateSize measures the text), bold, underline and
        /// special font, in the order of the fields they fill.
        /// </summary>
        public GUIElementFixedText(params __Usual[] a) : base()
        {
            __Usual u;
            // Each argument is optional and read by position; a missing or empty one leaves the
            // field at its default, so the text becomes "" and oSize stays empty, to be measured
            // later.
            this.cText = a != null && a.Length > 0 && !Empty(a[0]) ? (string)a[0] : "";
            u = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
            if (!Empty(u)) { this.oSize = (Dimension)__Usual.ToObject(u); }
            this.lBold = a != null && a.Length > 2 && !Empty(a[2]) && (bool)a[2];
            this.lUnderline = a != null && a.Length > 3 && !Empty(a[3]) && (bool)a[3];
            u = a != null && a.Length > 4 ? a[4] : __Usual._NIL;
            if (!Empty(u)) { this.oSpesialFont = (Font)__Usual.ToObject(u); }
        }

        /// <summary>
        /// Calculate oSize based on actual needed size and 
        /// eventual nFixedWidth.
        /// </summary>
        /// <param name="oWin"></param>
        /// <param name="nFixedWidth">Ignored when nil</param>
        public virtual void     CalculateSize
                                (
                                    Window  oWin,
                                    Int32   nFixedWidth             // Allow cropping of fixedtext label if wrap of text was insufficent 
                                )
        {
            Int32               nWidthNeeded, nHeightNeeded, nTotalHeight;
            Dimension           oDim;

            // A size given in the constructor is kept unless a fixed width forces a new
            // measurement.
            if (!Empty(this.oSize) && Empty(nFixedWidth))
            { return; }


            // Special fonts require the font classes to get the correct size
            if (Empty(this.oSpesialFont))
            {
                nWidthNeeded = this._TextWidth(oWin, this.cText);
                nHeightNeeded = (Int32)IVarGet(__Usual.ToObject(oWin.SizeText(this.cText)), "Height");
            }
            else
            {
                oDim = global::Library.Functions.GetDisplayTextSize(this.cText, oSpesialFont);
                nWidthNeeded = oDim.Width;
                nHeightNeeded = oDim.Height;
            }

            __Usual nRows;
            // Each CRLF adds a line, so the measured single-line height is multiplied by the count
            // plus one.
            nRows = (__Usual)Occurs("\r\n", this.cText);
            if (nRows > 0)
            {
                // Two CRLFs with a line height of 16 give 16 * 3 = 48; nMinTextHeight is not
                // applied here.
                nTotalHeight = (Int32)(nHeightNeeded * (nRows + 1));
            }
            else
            {
                nTotalHeight = (Int32)Max(nHeightNeeded, this.nMinTextHeight);
            }

            // A fixed width of 0 counts as empty and skips this branch; cropping applies even when
            // the text already fits.
            if (!Empty(nFixedWidth) &&
                (nWidthNeeded > nFixedWidth || this.CropToFixedWidth))
            {
                if (this.CropToFixedWidth)
                {
                    // The tooltip shows the full text because the cropped label may not, but only
                    // if no tooltip was set.
                    if (Empty(this.cToolTipText))
                    {
                        this.cToolTipText = this.cText;
                    }

                    this.oSize = new Dimension(nFixedWidth, nTotalHeight);
                }
                else
                {
                    // The text wraps into as many lines as the width needs: 250 needed at a fixed
                    // width of 100 gives Ceil(2.5) = 3 lines of nHeightNeeded each.
                    this.oSize = new Dimension(nFixedWidth, (Int32)Ceil((float)nWidthNeeded / (float)nFixedWidth) * nHeightNeeded);
                }

            }
            else
            {
                // Without a fixed width, the label takes exactly its measured width.
                this.oSize = new Dimension(nWidthNeeded, nTotalHeight);
            }
        }

        public virtual Boolean  CropToFixedWidth
        {
            get { return cl; }
            set { cl = value; }
        }

        public override void    _MarkElement(MarkType nType)
        {
        }

        public virtual Boolean  UsedAsLogicalLabel
        {
            get { return cm; }
            set { cm = value; }
        }

        public virtual Boolean  Bold
        {
            set { this.lBold = value; }
        }

        /// <summary>
        /// If no size is specified then calculate size from amount of text.
        /// </summary>
        /// <param name="oWin"></param>
        /// <returns></returns>
        public virtual Dimension    GetCalculatedSize(Window oWin)
        {
            if (Empty(this.oSize))
            {
                // Passing 0 means no fixed width, so the measured size is used as it is.
                this.CalculateSize(oWin, 0);
            }
            return this.oSize;
        }

        #region GUIElement Overridden

        public override void    Clear(params __Usual[] anArgs)
        {
            // A label has no value to clear.
            return;
        }

        public override void    Disable(params __Usual[] anArgs)
        {
            // Needs oCon, so Draw must have run first.
            this.oCon.Disable();
            this.lEnabled = false;
        }

        public override void    _DoSetReadOnly(params __Usual[] anArgs)
        {
            return; // Only shown as label
        }

        public override void    Draw
                                (
                                    Window      oOwner,
                                    Point       oPoint
                                )
        {
            _DisableEnableFixedText oControl;

            // Size is measured just in time, so a size set before Draw is kept.
            if (Empty(this.oSize))
            {
                this.CalculateSize(oOwner, 0);
            }

            // The control is placed so that its bottom edge sits on oPoint.Y.
            oControl = new _DisableEnableFixedText
                        (
                            oOwner,                                                        //  Parent window
                            -1,                                                             //  Unique id number
                            new Point(oPoint.X, oPoint.Y - this.oSize.Height),              //  Draw position
                            this.oSize,
                            global::Library.Functions.EscapeAmpersand(this.cText)           //  Label text
                        );

            oControl.Font = oOwner.Font;
            oControl.ToolTipText = cToolTipText;

            oControl.SetStyle((uint)0x100, true);       // SS_NOTIFY

            if (this.CropToFixedWidth)
            {
                // Clipped text (per CalculateSize) will then be suffixed with ...
                oControl.SetDrawStyle(98336, true);
            }

            // Special fonts? Activate it on the control.
            if (this.lBold || this.lUnderline || !Empty(this.oSpesialFont))
            {
                Font    oFont;
                // When a special font is present, Bold and Underline are set on that same object,
                // so the element's own oSpesialFont keeps them.
                if (Empty(this.oSpesialFont))
                {
                    oFont = new Font((__Usual)15);
                }
                else
                {
                    oFont = this.oSpesialFont;
                }

                if (this.lBold) { oFont.Bold = true; }
                if (this.lUnderline) { oFont.Underline = true; }

                oControl.Font = oFont;
            }

            this.oCon           = oControl;
            // The label takes the owner's background so that it blends into the window.
            this.oCon.Background = oOwner.Background;

            // A logical label is created and drawn but left hidden; PostDraw still runs for it.
            if (!this.UsedAsLogicalLabel)
            {
                this.oCon.Show();
            }
            
            this.PostDraw();
        }


        /// <summary>
        /// Returns the label text.
        /// </summary>
        public virtual String   FixedTextValue
        {
            get { return cText; }
        }

        /// <summary>
        /// HasChanged is always false, so a label never marks the form as changed.
        /// </summary>
        public override Boolean HasChanged
        {
            get { return false; }                   // Never any changes
        }

        #endregion
    }
}
