/*
 * Holds the layout settings a drawer reads when placing controls: gaps between elements, rows and
 * columns, border padding and caption height, group width, three alignment values, column widths,
 * and switches for the border, group heading, remove button, cropping and multiline resizing. Most
 * settings are protected fields behind virtual get/set properties that store whatever they are
 * given, so subclasses can read the fields directly or override the accessors. Copy builds a fresh
 * instance through those setters, so each value it passes replaces the default with this
 * instance's value.
 */
using Vulcan;
using VulcanRTFuncs;

public class DrawerProperties
{
    /// <summary>
    /// Defaults are 6 between elements, 3 between rows, 15 between columns, and 8 for border
    /// padding and for caption height; the setters accept any int, negative included.
    /// </summary>
    protected int nHorizontalSpacingBetweenElements = 6;
    protected int nVerticalSpacingBetweenRows = 3;
    protected int nHorizontalSpacingBetweenColumns = 15;
    protected int nBorderPadding = 8;
    protected int nCaptionHeightBelowBorder = 8;
    /// <summary>
    /// Starts at 0, and nothing in this class gives 0 a meaning of its own.
    /// </summary>
    protected int nGroupWidth = 0;
    /// <summary>
    /// The three alignment settings are typed __Usual, so any runtime value can be stored; all of
    /// them start at 0.
    /// </summary>
    protected __Usual nGroupOwnerAlignment = 0;
    protected __Usual nGroupWidthLastControlOwnerAlignment = 0;
    protected __Usual nDefaultOwnerAlignment = 0;
    /// <summary>
    /// The boolean switches start off and the border label starts empty.
    /// </summary>
    protected bool lDrawBorder = false;
    protected string cBorderLabel = "";
    protected bool lDrawGroupLabelAsHeading = false;
    protected bool lResizeMultilineControlsOnLineChange = false;
    /// <summary>
    /// Starts as an empty array; the setter stores the given array without checking its length or
    /// contents.
    /// </summary>
    protected __Array aColumnWidth = new __Array(new __Usual[0]);
    protected bool lDrawRemoveButton = false;

    public virtual bool DrawRemoveButton
    {
        get
        {
            return this.lDrawRemoveButton;
        }
        set
        {
            this.lDrawRemoveButton = value;
        }
    }

    /// <summary>
    /// Private, unlike the other settings, so subclasses reach it only through CropToColumnWidth;
    /// it starts false.
    /// </summary>
    private bool lCropToColumnWidth;

    public virtual bool CropToColumnWidth
    {
        get
        {
            return this.lCropToColumnWidth;
        }
        set
        {
            this.lCropToColumnWidth = value;
        }
    }

    public virtual string BorderLabel
    {
        get
        {
            return this.cBorderLabel;
        }
        set
        {
            this.cBorderLabel = value;
        }
    }

    public virtual int BorderPadding
    {
        get
        {
            return this.nBorderPadding;
        }
        set
        {
            this.nBorderPadding = value;
        }
    }

    public virtual int CaptionHeightBelowBorder
    {
        get
        {
            return this.nCaptionHeightBelowBorder;
        }
        set
        {
            this.nCaptionHeightBelowBorder = value;
        }
    }

    public virtual __Usual DefaultOwnerAlignment
    {
        get
        {
            return this.nDefaultOwnerAlignment;
        }
        set
        {
            this.nDefaultOwnerAlignment = value;
        }
    }

    public virtual __Array ColumnWidth
    {
        get
        {
            return this.aColumnWidth;
        }
        set
        {
            this.aColumnWidth = value;
        }
    }

    public virtual int HorizontalSpacingBetweenElements
    {
        get
        {
            return this.nHorizontalSpacingBetweenElements;
        }
        set
        {
            this.nHorizontalSpacingBetweenElements = value;
        }
    }

    /// <summary>
    /// Always creates a plain DrawerProperties, even when called on a subclass, and fills it
    /// through the virtual setters rather than by writing its fields.
    /// </summary>
    public virtual DrawerProperties Copy()
    {
        DrawerProperties oProps = new DrawerProperties();
        oProps.HorizontalSpacingBetweenElements = this.nHorizontalSpacingBetweenElements;
        oProps.VerticalSpacingBetweenRows = this.nVerticalSpacingBetweenRows;
        oProps.HorizontalSpacingBetweenColumns = this.nHorizontalSpacingBetweenColumns;
        oProps.BorderPadding = this.nBorderPadding;
        oProps.CaptionHeightBelowBorder = this.nCaptionHeightBelowBorder;
        oProps.GroupWidth = this.nGroupWidth;
        oProps.GroupWidthLastControlOwnerAlignment = this.nGroupWidthLastControlOwnerAlignment;
        oProps.DefaultOwnerAlignment = this.nDefaultOwnerAlignment;
        oProps.DrawBorder = this.lDrawBorder;
        oProps.GroupOwnerAlignment = this.nGroupOwnerAlignment;
        oProps.BorderLabel = this.cBorderLabel;
        oProps.DrawGroupLabelAsHeading = this.lDrawGroupLabelAsHeading;
        oProps.DrawRemoveButton = this.lDrawRemoveButton;
        oProps.ColumnWidth = this.aColumnWidth;
        oProps.ResizeMultilineControlsOnLineChange = this.lResizeMultilineControlsOnLineChange;
        return oProps;
    }

    public virtual bool DrawBorder
    {
        get
        {
            return this.lDrawBorder;
        }
        set
        {
            this.lDrawBorder = value;
        }
    }

    public virtual bool DrawGroupLabelAsHeading
    {
        get
        {
            return this.lDrawGroupLabelAsHeading;
        }
        set
        {
            this.lDrawGroupLabelAsHeading = value;
        }
    }

    public virtual __Usual GroupOwnerAlignment
    {
        get
        {
            return this.nGroupOwnerAlignment;
        }
        set
        {
            this.nGroupOwnerAlignment = value;
        }
    }

    public virtual int GroupWidth
    {
        get
        {
            return this.nGroupWidth;
        }
        set
        {
            this.nGroupWidth = value;
        }
    }

    public virtual __Usual GroupWidthLastControlOwnerAlignment
    {
        get
        {
            return this.nGroupWidthLastControlOwnerAlignment;
        }
        set
        {
            this.nGroupWidthLastControlOwnerAlignment = value;
        }
    }

    public virtual int HorizontalSpacingBetweenColumns
    {
        get
        {
            return this.nHorizontalSpacingBetweenColumns;
        }
        set
        {
            this.nHorizontalSpacingBetweenColumns = value;
        }
    }

    public virtual bool ResizeMultilineControlsOnLineChange
    {
        get
        {
            return this.lResizeMultilineControlsOnLineChange;
        }
        set
        {
            this.lResizeMultilineControlsOnLineChange = value;
        }
    }

    public virtual int VerticalSpacingBetweenRows
    {
        get
        {
            return this.nVerticalSpacingBetweenRows;
        }
        set
        {
            this.nVerticalSpacingBetweenRows = value;
        }
    }
}
