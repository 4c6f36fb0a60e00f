/*
 * Binds one field of dynamically loaded data to a Vulcan VO control: the abstract base tracks
 * read-only and enabled state, change detection, visual marks and tooltips, and the text subclass
 * adds trimmed text values and settable width. A typical cycle is Draw, PostDraw, Load (which
 * calls PostLoad), then SaveValueToManager, with Clear or ResetDefaultValues returning the element
 * to its empty state. The cOrgValue field is the baseline for change detection: _SaveOrgValue sets
 * it on load and save, PostDraw sets it from the default value, and ResetDefaultValues clears it.
 * Read-only state is kept in flags, so it can be set before a control exists and reapplied once
 * PostDraw runs.
 */
#pragma warning disable 1591
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

using Point = Vulcan.VO.Point;
using Color = Vulcan.VO.Color;

/// <summary>
/// Most members act on oCon and will fail on a null control, so a subclass's Draw must create oCon
/// before PostDraw, Load or Show are called.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class GUIElement
{
    private const uint WM_MOUSEMOVE = 0x0200;
    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOMOVE = 0x0002;
    private const uint TTM_SETDELAYTIME = 0x0403;
    private const uint TTDT_AUTOPOP = 2;

    /// <summary>
    /// Backing field for CanAssignWidth; it stays false unless a subclass sets it, as
    /// GUIElementAbstractText does.
    /// </summary>
    private bool fx;
    protected __Usual lMarked = false;
    protected bool lIsReadOnly = false;
    protected bool lEnabled = true;
    protected bool lIsAlwaysReadOnly = false;
    /// <summary>
    /// True only between the flag update and the _DoSetReadOnly call in SetReadOnly, so only an
    /// override of _DoSetReadOnly can observe it.
    /// </summary>
    protected bool lIsReadOnlyChanged = false;
    protected bool lDeleted = false;
    protected bool lForceChanged = false;

    /// <summary>
    /// Baseline text that HasChanged compares against; it is empty after Clear or
    /// ResetDefaultValues.
    /// </summary>
    protected string cOrgValue = "";
    protected string cToolTipText = "";

    protected GroupElementCache oGroupElementCache;
    protected __Usual uDefaultVal;
    protected __Usual uDefaultEnableVal;

    protected Vulcan.VO.FieldSpec oFieldSpec;
    protected Vulcan.VO.Control oCon;
    protected Vulcan.VO.Dimension oSize;
    protected int nHeight;
    protected FieldCache oFieldCache;
    protected Vulcan.VO.FixedText oMarkText;
    protected DynamicFieldData oDynamicFieldData;

    protected DrawerProperties oDrawerProperties;

    /// <summary>
    /// Stored separately from the control so MoveY and PostDraw can restore it after the control's
    /// own alignment has been changed.
    /// </summary>
    protected __Usual nOwnerAlignment = 0;

    private GUIElementFixedText oLabel;

    public virtual bool Click(Vulcan.VO.Control oCon)
    {
        return false;
    }

    public virtual DrawerProperties DrawerProperties
    {
        set { oDrawerProperties = value; }
    }

    public GUIElementFixedText Label
    {
        get { return oLabel; }
        set { oLabel = value; }
    }

    public virtual Point Origin
    {
        get { return (Point)__Usual.ToObject(oCon.Origin); }
        set { oCon.Origin = value; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void _DoSetReadOnly(params __Usual[] p)
    {
        // The assignment happens only when the control exposes an assignable READONLY property;
        // for other controls the flag lives only in lIsReadOnly.
        if (Functions.IsAssign(oCon, "READONLY"))
        {
            oCon.ReadOnly = lIsReadOnly;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Enable(params __Usual[] p)
    {
        oCon.Enable();
        lEnabled = true;
        // Enabling the control can undo a read-only appearance, so an element that is logically
        // read-only reapplies it here.
        if (lIsReadOnly)
        {
            SetReadOnly(true);
        }
        if (!Functions.Empty(oLabel))
        {
            ((GUIElement)oLabel).Enable();
        }
    }

    public virtual int _TextWidth(Vulcan.VO.Window oOwner, string cText)
    {
        Vulcan.VO.Dimension oSize;

        oSize = (Vulcan.VO.Dimension)__Usual.ToObject(oOwner.SizeText(cText));

        // Returns 5 pixels of padding on top of the measured width, but 0 for text that measures 0
        // wide: a width of 40 yields 45, and an empty string yields 0.
        if (oSize.Width == 0)
        {
            return 0;
        }
        else
        {
            return oSize.Width + 5;
        }
    }

    public virtual void MoveY(int nPixels)
    {
        // Owner alignment is switched off during the move and restored afterwards, so the new
        // origin is set with no alignment in effect; an origin of (10,50) moved by 20 becomes
        // (10,70), and any mark star moves by the same amount.
        if (nOwnerAlignment != 0)
        {
            oCon.OwnerAlignment = 0;
        }
        this.Origin = new Point(this.Origin.X, this.Origin.Y + nPixels);
        if (!Functions.Empty(oMarkText))
        {
            Point oMarkOrigin = (Point)__Usual.ToObject(oMarkText.Origin);
            oMarkText.Origin = new Point(oMarkOrigin.X, oMarkOrigin.Y + nPixels);
        }
        if (nOwnerAlignment != 0)
        {
            oCon.OwnerAlignment = nOwnerAlignment;
        }
    }

    public virtual unsafe void _MarkElement(MarkType nType)
    {
        Vulcan.VO.Font oFont;
        // The font is built on every call but is used only when the star label is first created.
        oFont = new Vulcan.VO.Font(__Usual._NIL, 10, "Microsoft Sans Serif");

        if (nType == MarkType.Clear)
        {
            if (!Functions.Empty(oMarkText))
            {
                oMarkText.Hide();
            }
        }
        else if (nType == MarkType.Error || nType == MarkType.Note)
        {
            // lRefresh is true only when the background state actually flips (empty to brush for
            // Error, brush to empty for Note), and only then is a mouse-move message sent to the
            // control.
            bool lRefresh;
            if (nType == MarkType.Error)
            {
                lRefresh = Functions.Empty(oCon.Background);
                oCon.Background = new Vulcan.VO.Brush(new Color(4));
            }
            else
            {
                lRefresh = !Functions.Empty(oCon.Background);
                oCon.Background = __Usual._NIL;
            }
            if (lRefresh)
            {
                VulcanVOWin32APILibrary.Functions.SendMessage(oCon.Handle(), WM_MOUSEMOVE, 0, 0);
            }
        }
        else
        {
            // Any type other than Clear, Error or Note lazily creates the star label, including
            // Check, which never shows it.
            if (Functions.Empty(oMarkText))
            {
                Point oPoint;
                oPoint = (Point)__Usual.ToObject(oCon.Origin);
                int nWidth, nDiffX;
                nDiffX = 5;
                nWidth = 9;
                // The star sits 5 pixels left of the control and is aligned with its bottom edge:
                // a control at (100,40) with height 24 gives a 9x20 label at (95,44).
                oMarkText = new Vulcan.VO.FixedText(oCon.Owner, -1, new Point(oPoint.X - nDiffX, oPoint.Y + ElementHeight - 20), new Vulcan.VO.Dimension(nWidth, 20));
                oMarkText.Font = oFont;
                oMarkText.TextValue = "*";
                // A null insert-after handle with both no-move and no-size flags (summed here
                // because the bits do not overlap) only raises the label to the top of the
                // Z-order, so it is not hidden behind the control.
                VulcanVOWin32APILibrary.Functions.SetWindowPos(oMarkText.Handle(), null, 0, 0, 0, 0, SWP_NOMOVE + SWP_NOSIZE);
            }
            if (nType == MarkType.Warning)
            {
                oMarkText.TextColor = new Color(4);
                oMarkText.Show();
            }
            else if (nType == MarkType.Check)
            {
                this.SetBackground(new Vulcan.VO.Brush(new Color(255, 238, 159)));
            }
            else
            {
                oMarkText.TextColor = new Color(1);
                oMarkText.Show();
            }
        }
    }

    public virtual void _SaveOrgValue(DynamicFieldData oFD)
    {
        this.cOrgValue = Functions.AsString(oFD.Value);
    }

    public virtual string FlagNo
    {
        get
        {
            if (Functions.Empty(oFieldCache))
            {
                return "";
            }
            else
            {
                // Walks field cache to group element, group and flag; each link must be non-null
                // once a field cache is set.
                return oFieldCache.GroupElement.Group.Flag.FlagNo;
            }
        }
    }

    public virtual Vulcan.VO.FieldSpec FieldSpec
    {
        set { this.oFieldSpec = value; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Clear(params __Usual[] p)
    {
        oCon.TextValue = "";
        // ResetDefaultValues also drops the loaded data link, so the next save creates fresh field
        // data.
        this.ResetDefaultValues();
    }

    public virtual Vulcan.VO.Dimension Size
    {
        get
        {
            if (Functions.Empty(this.oSize))
            {
                // Returns a new empty dimension rather than null when no size has been assigned.
                return new Vulcan.VO.Dimension();
            }
            else
            {
                return this.oSize;
            }
        }
        set
        {
            this.oSize = value;
            if (!Functions.Empty(oCon))
            {
                oCon.Size = value;
            }
        }
    }

    public virtual bool ContainsControl(Vulcan.VO.Control oCon)
    {
        // Reference identity test, used to find which element owns a given control.
        return ((object)oCon == (object)this.oCon);
    }

    public virtual Vulcan.VO.Control Control
    {
        get { return this.oCon; }
    }

    public virtual __Usual DefaultEnableVal
    {
        get { return this.uDefaultEnableVal; }
        set { this.uDefaultEnableVal = value; }
    }

    public virtual GroupElementCache GroupElementCache
    {
        get { return this.oGroupElementCache; }
        set { this.oGroupElementCache = value; }
    }

    public virtual __Usual DefaultVal
    {
        set { this.uDefaultVal = value; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Delete(params __Usual[] p)
    {
        lDeleted = true;
        // Only the deleted flag is set when no data is loaded; HasChanged then reports true, so
        // the element is still treated as changed.
        if (!Functions.Empty(__Usual.op_Implicit(oDynamicFieldData)))
        {
            oDynamicFieldData.Delete();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Disable(params __Usual[] p)
    {
        oCon.Disable();
        // Disabling also blanks the value, so after a later Enable the control shows empty text
        // until a value is loaded or set.
        oCon.Value = "";
        lEnabled = false;
        if (!Functions.Empty(oLabel))
        {
            this.oLabel.Disable();
        }
    }

    public virtual void Draw(Vulcan.VO.Window oOwner, Point oPoint)
    {
        Functions.QOut("GUIElement:Draw() must be overwritten");
        return;
    }

    public virtual bool Enabled
    {
        get { return this.lEnabled; }
    }

    public virtual bool ForceChanged
    {
        set { lForceChanged = value; }
    }

    public virtual DynamicFieldData DynamicFieldData
    {
        get { return this.oDynamicFieldData; }
    }

    public virtual __Usual OwnerAlignment
    {
        get { return nOwnerAlignment; }
        set { nOwnerAlignment = value; }
    }

    public virtual int ElementHeight
    {
        get { return ((Vulcan.VO.Dimension)__Usual.ToObject(oCon.Size)).Height; }
    }

    public virtual FieldCache FieldCache
    {
        get { return oFieldCache; }
        set { oFieldCache = value; }
    }

    public virtual void SetReadOnly(bool lValue)
    {
        // Field cache, always-read-only and loaded data can each force read-only; a false request
        // is overridden if any of them says so.
        if (!Functions.Empty(oFieldCache) && oFieldCache.ReadOnly)
        {
            lValue = true;
        }
        if (lIsAlwaysReadOnly)
        {
            lValue = true;
        }
        if (!Functions.Empty(__Usual.op_Implicit(oDynamicFieldData)) && oDynamicFieldData.ReadOnly)
        {
            lValue = true;
        }

        lIsReadOnlyChanged = (lIsReadOnly != lValue);
        lIsReadOnly = lValue;

        // Without a control the flag is only stored; PostDraw applies it later.
        if (Functions.Empty(oCon))
        {
            return;
        }

        this._DoSetReadOnly();
        lIsReadOnlyChanged = false;

        if (!Functions.IsInstanceOf(oCon, "FIXEDTEXT") && !Functions.IsInstanceOf(this, "GUIELEMENTREMOVEBUTTON"))
        {
            // The style bit is set to the opposite of read-only, except on fixed-text controls and
            // remove-button elements.
            oCon.SetStyle(0x00010000u, !lValue);
        }
    }

    public virtual string ToolTip
    {
        get { return cToolTipText; }
        set
        {
            cToolTipText = value;
            if (!Functions.Empty(oCon))
            {
                oCon.ToolTipText = cToolTipText;
            }
        }
    }

    public virtual string FieldNo
    {
        get
        {
            if (Functions.Empty(oFieldCache))
            {
                return "";
            }
            else
            {
                return oFieldCache.FieldNo;
            }
        }
    }

    public virtual string GroupElementNo
    {
        get
        {
            if (Functions.Empty(oFieldCache))
            {
                return "";
            }
            else
            {
                return oFieldCache.GroupElement.GroupElementNo;
            }
        }
    }

    public virtual string GroupNo
    {
        get
        {
            if (Functions.Empty(oFieldCache))
            {
                return "";
            }
            else
            {
                return oFieldCache.GroupElement.Group.GroupNo;
            }
        }
    }

    public virtual bool HasChanged
    {
        get
        {
            if (lDeleted || lForceChanged)
            {
                return true;
            }
            else
            {
                // StrEqualsNulls decides equality between the control value as a string and the
                // baseline; deleted or forced elements count as changed regardless of value.
                return !Library.Functions.StrEqualsNulls(Functions.AsString(oCon.Value), cOrgValue);
            }
        }
    }

    public virtual int Height
    {
        get
        {
            // Falls back to nHeight when no size object has been assigned.
            if (!Functions.Empty(this.oSize))
            {
                return this.oSize.Height;
            }
            else
            {
                return this.nHeight;
            }
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Hide(params __Usual[] p)
    {
        oCon.Hide();
        if (!Functions.Empty(oMarkText))
        {
            oMarkText.Hide();
        }
    }

    public virtual bool IsReadOnly
    {
        get { return lIsReadOnly; }
    }

    public virtual void SetBackground(Vulcan.VO.Brush oBrush)
    {
        oCon.Background = oBrush;
    }

    public virtual void Load(DynamicFieldData OFD)
    {
        oCon.TextValue = Functions.AsString(OFD.Value);
        PostLoad(OFD);
    }

    public virtual int Width
    {
        // Ignored in the base class; subclasses that report CanAssignWidth override it.
        set { }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Show(params __Usual[] p)
    {
        oCon.Show();
        if (!Functions.Empty(oMarkText))
        {
            oMarkText.Show();
        }
    }

    public void ClearBackground()
    {
        // Restoring the owner window's Background instead of clearing it makes the control blend
        // with the owner after an error or check highlight.
        this.SetBackground((Vulcan.VO.Brush)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oCon.Owner), "Background")));
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual unsafe void PostDraw(params __Usual[] p)
    {
        // Reapplies read-only state recorded before the control existed and then clears the style
        // bit.
        if (lIsReadOnly)
        {
            this.SetReadOnly(true);
            oCon.SetStyle(0x00010000u, false);
        }
        // The default value also becomes the baseline, so a freshly drawn element with its default
        // does not report HasChanged.
        if (!Functions.Empty(uDefaultVal))
        {
            cOrgValue = Functions.AsString(uDefaultVal);
            oCon.Value = uDefaultVal;
        }
        void* nH;
        nH = oCon.__ToolTipHandle();
        if (nH != null)
        {
            // Keeps the control's tooltip visible for 10000 milliseconds before it auto-hides.
            VulcanVOWin32APILibrary.Functions.SendMessage(nH, TTM_SETDELAYTIME, TTDT_AUTOPOP, 10000);
        }
        oCon.OwnerAlignment = nOwnerAlignment;
    }

    public virtual void PostLoad(DynamicFieldData oFD)
    {
        // This local hides the field of the same name, so the element's own tooltip is combined
        // but never overwritten; ResetDefaultValues restores it.
        string cToolTipText = "";
        oCon.ValueChanged = false;
        this.oDynamicFieldData = oFD;
        this._SaveOrgValue(oFD);
        // Marking happens only for a mark type whose numeric value is positive.
        if ((int)oFD.MarkType > 0)
        {
            this._MarkElement(oFD.MarkType);
        }
        if (!Functions.Empty(oFD.ToolTipText))
        {
            cToolTipText = this.cToolTipText;
            if (!Functions.Empty(cToolTipText))
            {
                // The element's own tooltip comes first, then a blank line, then the field's
                // tooltip: "Name" and "Required" become "Name", an empty line, "Required".
                cToolTipText += "\r\n\r\n";
            }
            cToolTipText += oFD.ToolTipText;
            oCon.ToolTipText = cToolTipText;
        }

        // Loading can only make the element read-only; it never clears an existing read-only
        // state.
        if (oFD.ReadOnly && !this.lIsReadOnly)
        {
            this.SetReadOnly(true);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ResetDefaultValues(params __Usual[] p)
    {
        // lMarked is reset here, but the background and star are cleared separately on the lines
        // below.
        this.lMarked = false;
        if (!Functions.Empty(oMarkText))
        {
            oMarkText.Hide();
        }
        this.ClearBackground();
        oCon.ValueChanged = false;
        cOrgValue = "";
        oDynamicFieldData = null;
        lDeleted = false;
        oCon.ToolTipText = this.cToolTipText;
    }

    public virtual void SaveValueToManager(FieldDataManager oFieldDataManager)
    {
        // Skips unchanged, read-only and unbound elements; otherwise it reuses the loaded data or
        // creates data from the field cache.
        if (!this.HasChanged || this.IsReadOnly || Functions.Empty(this.oFieldCache))
        {
            return;
        }

        if (Functions.Empty(__Usual.op_Implicit(oDynamicFieldData)))
        {
            oDynamicFieldData = oFieldDataManager.Create(this.oFieldCache);
        }
        oDynamicFieldData.Value = this.Value;
        // Updating the baseline makes the value comparison in HasChanged equal again, although
        // deleted or forced flags still keep it true.
        this._SaveOrgValue(oDynamicFieldData);
    }

    public virtual void SaveValueToManagerNotLoaded(FieldDataManager oFieldDataManager)
    {
        // This local hides the field: data found or created here is neither kept on the element
        // nor used to refresh the baseline, and the value is written even when unchanged.
        DynamicFieldData oDynamicFieldData;

        if (this.IsReadOnly || Functions.Empty(this.oFieldCache))
        {
            return;
        }

        oDynamicFieldData = oFieldDataManager.GetField(this.oFieldCache);
        if (Functions.Empty(__Usual.op_Implicit(oDynamicFieldData)))
        {
            oDynamicFieldData = oFieldDataManager.Create(this.oFieldCache);
        }
        oDynamicFieldData.Value = this.Value;
    }

    public virtual void SetAlwaysReadOnly(bool lValue)
    {
        this.lIsAlwaysReadOnly = lValue;
        // Clearing always-read-only still leaves read-only in place if the field cache or loaded
        // data forces it.
        this.SetReadOnly(lValue);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void SetDefaultVal(params __Usual[] p)
    {
        // Uses the enable-time default, not uDefaultVal, and leaves the control untouched when
        // that default is empty.
        if (!Functions.Empty(this.uDefaultEnableVal))
        {
            oCon.Value = this.uDefaultEnableVal;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void SetFocus(params __Usual[] p)
    {
        oCon.SetFocus();
    }

    public virtual __Usual Value
    {
        get { return oCon.Value; }
        set { oCon.Value = value; }
    }

    public virtual bool CanAssignWidth
    {
        get { return fx; }
        protected set { fx = value; }
    }
}

/// <summary>
/// Text-input element whose width can be assigned and whose value is trimmed text; only the Value
/// getter is overridden, so assignments still go through the base setter.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementAbstractText : GUIElement
{
    [ClipperCallingConvention(new string[] { })]
    public GUIElementAbstractText(params __Usual[] p)
    {
        this.CanAssignWidth = true;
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
                // Compares TextValue rather than Value, so the raw text, untrimmed and
                // unconverted, is what counts against the baseline.
                return !Library.Functions.StrEqualsNulls(oCon.TextValue, cOrgValue);
            }
        }
    }

    public override __Usual Value
    {
        get
        {
            // Latin-1 conversion applies only when loaded data exists and its connection reports
            // LATIN1 encoding; otherwise the text is just trimmed.
            if (!Functions.Empty(__Usual.op_Implicit(oDynamicFieldData)) && oDynamicFieldData.Project.Connection.ServerEncoding == "LATIN1")
            {
                string cString, cStringLatin1;
                System.Text.Encoding oEncodingStandard, oEncodingLatin1;
                byte[] ByteString01, ByteString02;

                cString = (string)oCon.TextValue;
                oEncodingStandard = System.Text.Encoding.Unicode;
                oEncodingLatin1 = System.Text.Encoding.GetEncoding("ISO-8859-1");

                // Convert it to a byte array using UTF-16.
                ByteString01 = oEncodingStandard.GetBytes(cString);

                // Convert from UTF-16 to ISO-8859-1.
                ByteString02 = System.Text.Encoding.Convert(oEncodingStandard, oEncodingLatin1, ByteString01);

                // Decode
                cStringLatin1 = oEncodingLatin1.GetString(ByteString02);

                // Characters outside ISO-8859-1 come back as the encoding's replacement character,
                // typically '?', so "€5" would be returned as "?5".
                return Functions.AllTrim(cStringLatin1);
            }
            else
            {
                return Functions.AllTrim((string)oCon.TextValue);
            }
        }
    }

    public override int Width
    {
        set
        {
            // Keeps the current height, or 0 when no size exists; width 120 with a 20-high size
            // gives 120x20.
            this.oSize = new Vulcan.VO.Dimension(value, Functions.Empty(this.oSize) ? 0 : this.oSize.Height);
        }
    }
}
