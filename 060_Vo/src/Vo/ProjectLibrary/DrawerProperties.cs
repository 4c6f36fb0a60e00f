/*
 * Holds a set of spacing, padding, caption, border, column and alignment settings, each starting
 * at a fixed default. Each setting is read and written through a matching virtual property that
 * only gets or sets its field. Copy builds a second instance and assigns the current values to it
 * through those setters, so later changes to int, bool or string settings on one object do not
 * reach the other. No property checks or clamps its input, so zero or negative numbers are stored
 * exactly as given.
 */
using Vulcan;

namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class DrawerProperties
    {
        /// <summary>
        /// These four spacing values and the caption height below are plain ints with no range
        /// check; whatever a caller sets is returned unchanged by the getters and passed on by
        /// Copy.
        /// </summary>
        protected int nHorizontalSpacingBetweenElements = 6;
        protected int nVerticalSpacingBetweenRows = 3;
        protected int nHorizontalSpacingBetweenColumns = 15;
        protected int nBorderPadding = 8;

        protected int nCaptionHeightBelowBorder = 8;
        protected int nGroupWidth = 0;
        /// <summary>
        /// The three alignment settings are __Usual values that start as 0; the setters take any
        /// value without checking what kind it holds.
        /// </summary>
        protected __Usual nGroupOwnerAlignment = 0;
        protected __Usual nGroupWidthLastControlOwnerAlignment = 0;
        protected __Usual nDefaultOwnerAlignment = 0;

        /// <summary>
        /// The border starts switched off, and its label starts as an empty string rather than
        /// null.
        /// </summary>
        protected bool lDrawBorder = false;
        protected string cBorderLabel = "";
        /// <summary>
        /// This field has no initializer, so the label background is null until
        /// BorderLabelBackground is set.
        /// </summary>
        protected Vulcan.VO.Brush oBorderLabelBackground;

        protected bool lDrawGroupLabelAsHeading = false;

        /// <summary>
        /// This field also has no initializer, so it starts false, as lCropToColumnWidth below
        /// does.
        /// </summary>
        protected bool lDrawRemoveButton;
        protected bool lResizeMultilineControlsOnLineChange = false;
        /// <summary>
        /// Starts as an array with no elements, so ColumnWidth returns an empty array rather than
        /// null until a caller sets it.
        /// </summary>
        protected __Array aColumnWidth = new __Array(new __Usual[0]);

        /// <summary>
        /// This is the only private field, so subclasses can reach it only through the
        /// CropToColumnWidth property.
        /// </summary>
        private bool lCropToColumnWidth;

        public DrawerProperties()
        {
        }

        public virtual string BorderLabel
        {
            get { return this.cBorderLabel; }
            set { this.cBorderLabel = value; }
        }

        /// <summary>
        /// The method is virtual so a subclass can extend it, but as written it always constructs a
        /// plain DrawerProperties, even when it is called on a subclass instance.
        /// </summary>
        public virtual DrawerProperties Copy()
        {
            DrawerProperties oNew;

            oNew = new DrawerProperties();
            // Each value is read straight from this object's field, so an overridden getter on the
            // source object is bypassed.
            oNew.HorizontalSpacingBetweenElements = this.nHorizontalSpacingBetweenElements;
            oNew.VerticalSpacingBetweenRows = this.nVerticalSpacingBetweenRows;
            oNew.HorizontalSpacingBetweenColumns = this.nHorizontalSpacingBetweenColumns;
            oNew.BorderPadding = this.nBorderPadding;
            oNew.CaptionHeightBelowBorder = this.nCaptionHeightBelowBorder;
            oNew.GroupWidth = this.nGroupWidth;
            oNew.GroupWidthLastControlOwnerAlignment = this.nGroupWidthLastControlOwnerAlignment;
            oNew.DefaultOwnerAlignment = this.nDefaultOwnerAlignment;
            oNew.DrawBorder = this.lDrawBorder;
            // The order of these assignments does not matter, because each setter stores only into
            // its own field.
            oNew.GroupOwnerAlignment = this.nGroupOwnerAlignment;
            oNew.BorderLabel = this.cBorderLabel;
            oNew.DrawGroupLabelAsHeading = this.lDrawGroupLabelAsHeading;
            oNew.DrawRemoveButton = this.lDrawRemoveButton;
            oNew.ColumnWidth = this.aColumnWidth;
            oNew.ResizeMultilineControlsOnLineChange = this.lResizeMultilineControlsOnLineChange;

            return oNew;
        }

        public virtual bool DrawBorder
        {
            get { return this.lDrawBorder; }
            set { this.lDrawBorder = value; }
        }

        public virtual bool DrawGroupLabelAsHeading
        {
            get { return this.lDrawGroupLabelAsHeading; }
            set { this.lDrawGroupLabelAsHeading = value; }
        }

        public virtual bool DrawRemoveButton
        {
            get { return this.lDrawRemoveButton; }
            set { this.lDrawRemoveButton = value; }
        }

        public virtual __Usual DefaultOwnerAlignment
        {
            get { return this.nDefaultOwnerAlignment; }
            set { this.nDefaultOwnerAlignment = value; }
        }

        public virtual int GroupWidth
        {
            get { return this.nGroupWidth; }
            set { this.nGroupWidth = value; }
        }

        public virtual __Usual GroupWidthLastControlOwnerAlignment
        {
            get { return this.nGroupWidthLastControlOwnerAlignment; }
            set { this.nGroupWidthLastControlOwnerAlignment = value; }
        }

        public virtual int HorizontalSpacingBetweenColumns
        {
            get { return this.nHorizontalSpacingBetweenColumns; }
            set { this.nHorizontalSpacingBetweenColumns = value; }
        }

        public virtual int HorizontalSpacingBetweenElements
        {
            get { return this.nHorizontalSpacingBetweenElements; }
            set { this.nHorizontalSpacingBetweenElements = value; }
        }

        public virtual int VerticalSpacingBetweenRows
        {
            get { return this.nVerticalSpacingBetweenRows; }
            set { this.nVerticalSpacingBetweenRows = value; }
        }

        public virtual bool CropToColumnWidth
        {
            get { return this.lCropToColumnWidth; }
            set { this.lCropToColumnWidth = value; }
        }

        public virtual int BorderPadding
        {
            get { return this.nBorderPadding; }
            set { this.nBorderPadding = value; }
        }

        public virtual Vulcan.VO.Brush BorderLabelBackground
        {
            get { return this.oBorderLabelBackground; }
            set { this.oBorderLabelBackground = value; }
        }

        public virtual __Usual GroupOwnerAlignment
        {
            get { return this.nGroupOwnerAlignment; }
            set { this.nGroupOwnerAlignment = value; }
        }

        public virtual int CaptionHeightBelowBorder
        {
            get { return this.nCaptionHeightBelowBorder; }
            set { this.nCaptionHeightBelowBorder = value; }
        }

        public virtual __Array ColumnWidth
        {
            get { return this.aColumnWidth; }
            set { this.aColumnWidth = value; }
        }

        public virtual bool ResizeMultilineControlsOnLineChange
        {
            get { return this.lResizeMultilineControlsOnLineChange; }
            set { this.lResizeMultilineControlsOnLineChange = value; }
        }
    }
}
