/*
 * Builds and manages a radio-button group field. The constructor stores the choices, labels and
 * layout type and fixes the element height. CalculateSize estimates the width from text
 * measurements. Draw creates one radio button per choice, an optional button that clears the
 * selection, and the group control that becomes oCon, which Click, Clear, Load, Value and
 * ContainsControl then use. Layout type 1 adds a frame offset and a 16-pixel width allowance, type
 * 3 lays the buttons out in a row, and any other type stacks them 20 pixels apart. The selection
 * is read back as a string and compared with cOrgValue.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using VRT = VulcanRTFuncs.Functions;

public class GUIElementRadio : GUIElement
{
    private const uint WS_CLIPSIBLINGS = 0x04000000u;
    private const uint WS_TABSTOP = 0x00010000u;
    private const uint WS_EX_TRANSPARENT = 0x00000020u;

    /// <summary>
    /// Draw creates this only when lDeselect is set, so it stays null otherwise; Enable, Disable
    /// and _DoSetReadOnly check for that.
    /// </summary>
    protected PushButton oRemoveSelectedButton;
    protected int nType;
    /// <summary>
    /// Each entry is either a plain string, used as both caption and value, or a two-element array
    /// of caption and value.
    /// </summary>
    protected __Array aRadio;
    protected string cGroupLabel = "";
    protected string cButtonLabel = "";
    protected bool lDeselect;
    /// <summary>
    /// Added to each caption's measured width to leave room for the radio mark.
    /// </summary>
    protected int nRadioWidth = 20;
    protected int nButtonPadding = 3;
    /// <summary>
    /// Added on both sides of the clear button's caption width.
    /// </summary>
    protected int nButtonTextPadding = 10;

    public override bool HasChanged
    {
        get
        {
            // A deleted or force-changed element counts as changed whatever the selection is.
            if (lDeleted || lForceChanged)
            {
                return true;
            }
            // Compares the string form of the current selection with the original value. Value
            // yields "" for an empty selection.
            return !Library.Functions.StrEqualsNulls((__Usual)VRT.AsString(Value), (__Usual)cOrgValue);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void _DoSetReadOnly(params __Usual[] a)
    {
        // Acts only while enabled, so a disabled element keeps its clear button disabled whatever
        // the read-only flag is.
        if (lEnabled)
        {
            if (lIsReadOnly)
            {
                if (oRemoveSelectedButton != null)
                {
                    oRemoveSelectedButton.Disable();
                }
            }
            else
            {
                if (oRemoveSelectedButton != null)
                {
                    oRemoveSelectedButton.Enable();
                }
            }
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Enable(params __Usual[] a)
    {
        if (oRemoveSelectedButton != null)
        {
            oRemoveSelectedButton.Enable();
        }
        base.Enable();
    }

    /// <summary>
    /// Estimates the size without creating controls. Type 3 sums the caption widths. Other types
    /// take the widest caption, or the group label if that is wider. The clear button width is a
    /// lower bound when it is present. Example: captions measuring 40 and 60 with nRadioWidth 20
    /// give 80 for a stacked layout and 140 for type 3.
    /// </summary>
    public virtual void CalculateSize(Window oWin)
    {
        uint aCount;
        string cText;
        int nSum;
        int nRadioTextWidth;
        int nRadioButtonSize;
        int nWidth;
        nSum = 0;
        nRadioButtonSize = 0;
        if (nType == 1)
        {
            nRadioButtonSize = 16;
        }

        aCount = VRT.ALen(aRadio);
        nSum = 0;
        for (int i = 0; i < (int)aCount; i++)
        {
            if (VRT.IsArray(aRadio.__GetElement(i)))
            {
                // For an array entry the caption is its first element.
                cText = (string)aRadio.__GetElement(new int[] { i, 0 });
            }
            else
            {
                cText = (string)aRadio.__GetElement(i);
            }

            nRadioTextWidth = _TextWidth(oWin, cText) + nRadioWidth;
            if (nType == 3)
            {
                nSum = nSum + nRadioTextWidth;
            }
            else
            {
                nSum = Math.Max(nSum, nRadioTextWidth);
            }
        }
        if (nType != 3)
        {
            nSum = Math.Max(nSum, _TextWidth(oWin, cGroupLabel));
        }

        if (lDeselect)
        {
            nWidth = _TextWidth(oWin, cButtonLabel) + 2 * nButtonTextPadding;
            nSum = Math.Max(nSum, nWidth);
        }

        // The height is not recomputed here; it stays as the constructor set it.
        oSize = new Dimension(nRadioButtonSize + nSum, nHeight);
    }

    /// <summary>
    /// Claims the clear button when lDeselect is set, and each radio button of the group, which the
    /// loop fetches by 1-based index.
    /// </summary>
    public override bool ContainsControl(Control oCon)
    {
        bool lIsRadioButton = false;
        if (lDeselect)
        {
            lIsRadioButton = (object)oCon == (object)oRemoveSelectedButton;
        }
        if (lIsRadioButton)
        {
            return true;
        }
        RadioButtonGroup oRadioGroup = (RadioButtonGroup)this.oCon;
        uint aCount = VRT.ALen(aRadio);
        for (uint i = 1; i <= aCount; i++)
        {
            if ((object)oCon == __Usual.ToObject(oRadioGroup.Button(i)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates 20-pixel-high radio buttons, each placed below the current nY, and collects [button,
    /// value] pairs in aRadiosArray, which FillUsing hands to the group.
    /// </summary>
    public override void Draw(Window oOwner, Point oPoint)
    {
        _RadioButton oRadioField;
        _RadioButtonGroup oRadioGroup;
        string cText = "";
        int nX = oPoint.X, nY = oPoint.Y, x, nClearButtonX, nClearButtonY;
        int nMaxRadioTextWidth = 0, nRadioTextWidth;
        int nRadioButtonSize = 0;
        if (nType == 1)
        {
            // Type 1 shifts the buttons 8 right and 15 down inside the group frame, matching the
            // 15 + 8 the constructor adds to the height.
            nX += 8;
            nY -= 15;
            nRadioButtonSize = 16;
        }
        uint aRadioCount = VRT.ALen(aRadio);
        __Array aRadiosArray = VRT.ArrayCreate(aRadioCount);
        for (int i = 0; i < (int)aRadioCount; i++)
        {
            __Usual uValue;
            if (VRT.IsArray(aRadio.__GetElement(i)))
            {
                cText = (string)aRadio.__GetElement(new int[] { i, 0 });
                uValue = aRadio.__GetElement(new int[] { i, 1 });
            }
            else
            {
                cText = (string)aRadio.__GetElement(i);
                // A plain string entry is also its own value.
                uValue = aRadio.__GetElement(i);
            }
            nRadioTextWidth = _TextWidth(oOwner, cText) + nRadioWidth;

            oRadioField = new _RadioButton(oOwner, -1, new Point(nX, nY - 20), new Dimension(nRadioTextWidth, 20), cText);
            oRadioField.Background = oOwner.Background;
            oRadioField.SetStyle(WS_CLIPSIBLINGS);
            oRadioField.OwnerAlignment = OwnerAlignment;

            aRadiosArray.__SetElement((__Usual)VRT.ArrayCreate(2u), i);
            aRadiosArray.__SetElement(oRadioField, new int[] { i, 0 });
            aRadiosArray.__SetElement(uValue, new int[] { i, 1 });
            // Stacked layouts move down 20 per choice. Type 3 moves right by the created button's
            // width and tracks the total row width instead of the widest caption.
            if (nType != 3)
            {
                nY -= 20;
            }
            else
            {
                nX += ((Dimension)__Usual.ToObject(oRadioField.Size)).Width;
            }
            if (nType != 3)
            {
                nMaxRadioTextWidth = Math.Max(nMaxRadioTextWidth, nRadioTextWidth);
            }
            else
            {
                nMaxRadioTextWidth = Math.Max(nMaxRadioTextWidth, nX - oPoint.X);
            }
        }
        nMaxRadioTextWidth = Math.Max(nMaxRadioTextWidth, _TextWidth(oOwner, cGroupLabel));
        if (lDeselect)
        {
            nY -= nButtonPadding;
            x = _TextWidth(oOwner, cButtonLabel) + 2 * nButtonTextPadding;
            nMaxRadioTextWidth = Math.Max(nMaxRadioTextWidth, x);
            // Centres the button on nX plus half the widest width. Example: nX 108, widest 100,
            // button 60 gives 108 + 50 - 30 = 128.
            nClearButtonX = nX + nMaxRadioTextWidth / 2 - x / 2;
            nClearButtonY = nY - 20;
            oRemoveSelectedButton = new PushButton(oOwner, -1, new Point(nClearButtonX, nClearButtonY), new Dimension(x, 20), cButtonLabel, WS_TABSTOP);
            oRemoveSelectedButton.Show();
        }
        oSize = new Dimension(nRadioButtonSize + nMaxRadioTextWidth, nHeight);
        // The group spans from oPoint downward by nHeight, with the 16-pixel allowance included in
        // its width for type 1.
        oRadioGroup = new _RadioButtonGroup(oOwner, -1, new Point(oPoint.X, oPoint.Y - nHeight), oSize, cGroupLabel);
        oRadioGroup.FillUsing((__Usual)aRadiosArray);
        oRadioGroup.SetExStyle(WS_EX_TRANSPARENT, true);
        oRadioGroup.SetStyle(WS_CLIPSIBLINGS | WS_TABSTOP);
        oCon = oRadioGroup;
        oCon.ToolTipText = cToolTipText;
        oCon.Show();
        // For types 2 and 3 the group control is shrunk to zero size after showing, so its frame
        // and label take no space while the radio buttons keep their own positions.
        if (nType == 2 || nType == 3)
        {
            oCon.Size = new Dimension(0, 0);
        }
        PostDraw();
    }

    public override int ElementHeight
    {
        get
        {
            int nHeight;
            nHeight = this.nHeight;
            return nHeight;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Clear(params __Usual[] a)
    {
        oCon.Value = (__Usual)"";

        ResetDefaultValues();
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Disable(params __Usual[] a)
    {
        // Unlike _DoSetReadOnly, this always turns off the clear button and sets lEnabled to
        // false, which makes Click revert later selections.
        oCon.Disable();

        if (oRemoveSelectedButton != null)
        {
            oRemoveSelectedButton.Disable();
        }

        lEnabled = false;
    }

    /// <summary>
    /// Returns true when the click is accepted. The clear button empties the selection. A radio
    /// click is kept only when the element is editable and enabled; otherwise the selection is put
    /// back to cOrgValue and false is returned.
    /// </summary>
    public override bool Click(Control oCon)
    {
        if ((object)oCon == (object)oRemoveSelectedButton)
        {
            this.oCon.Value = (__Usual)"";
            this.oCon.Value = (__Usual)"";
            return true;
        }
        if (!lIsReadOnly && lEnabled)
        {
            return true;
        }
        this.oCon.Value = (__Usual)cOrgValue;
        return false;
    }

    public virtual Dimension GetDimension
    {
        get
        {
            return (Dimension)__Usual.ToObject(oCon.Size);
        }
    }

    /// <summary>
    /// Arguments are positional. Missing ones come back from GetArgument as NIL, and VRT.Default
    /// fills them: type 1, no clear button, empty labels and tooltip, and an empty choice list.
    /// </summary>
    [ClipperCallingConvention(new string[] { "aRadioElems", "cGroupLabel", "lDeselectButton", "cButtonLabel", "nType", "cToolTipText" })]
    public GUIElementRadio(params __Usual[] a)
    {
        __Usual aRadioElems = GetArgument(a, 0);
        __Usual cRadio = GetArgument(a, 1);
        __Usual lDeselectButton = GetArgument(a, 2);
        __Usual cRemoveSelectedLang = GetArgument(a, 3);
        __Usual nRadioType = GetArgument(a, 4);
        __Usual cToolTip = GetArgument(a, 5);

        VRT.Default(ref nRadioType, (__Usual)1);
        VRT.Default(ref lDeselectButton, (__Usual)false);
        VRT.Default(ref cToolTip, (__Usual)"");
        VRT.Default(ref cRadio, (__Usual)"");
        VRT.Default(ref cRemoveSelectedLang, (__Usual)"");
        VRT.Default(ref aRadioElems, (__Usual)new __Array(new __Usual[0]));
        // When a clear button is wanted but has no caption (empty or the text "NIL"), the caption
        // comes from the language table.
        if ((bool)lDeselectButton && (VRT.Empty(cRemoveSelectedLang) || cRemoveSelectedLang == (__Usual)"NIL"))
        {
            cRemoveSelectedLang = (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_REMOVE_SELECTED");
        }
        cToolTipText = (string)cToolTip;
        aRadio = (__Array)aRadioElems;
        cGroupLabel = (string)cRadio;
        lDeselect = (bool)lDeselectButton;
        cButtonLabel = (string)cRemoveSelectedLang;
        // nType must be set before the height, which depends on it. Example: type 1 with three
        // choices and a clear button gives 23 + 23 + 60 = 106. Type 3 is always 20.
        nType = (int)nRadioType;
        // Hoehe Button oder Kreise + Label muss mindesten Hoehe Button haben
        nHeight = (nType == 1 ? 15 + 8 : 0) +
            (lDeselect && nType != 3 ? 20 + nButtonPadding : 0) +
            (nType == 3 ? 20 : (int)VRT.ALen(aRadio) * 20); // kleinster Wert von nHeight=20
    }

    /// <summary>
    /// Returns NIL, the default __Usual, for a null array or an index past the end, so callers may
    /// pass fewer than six arguments.
    /// </summary>
    private static __Usual GetArgument(__Usual[] a, int index)
    {
        if (a != null && a.Length > index)
        {
            return a[index];
        }
        return default(__Usual);
    }

    /// <summary>
    /// Needs oCon from Draw. It sets the selection from the stored field data before PostLoad runs.
    /// </summary>
    public override void Load(DynamicFieldData OFD)
    {
        oCon.Value = OFD.Value;
        PostLoad(OFD);
    }

    public virtual string RadioGroupLabel
    {
        get
        {
            string cRes;
            cRes = cGroupLabel;
            return cRes;
        }
    }

    public virtual int Type
    {
        get
        {
            int nRes;
            nRes = nType;
            return nRes;
        }
    }

    public override __Usual Value
    {
        get
        {
            // An empty selection reads as "" and anything else as its string form.
            __Usual uRes = (__Usual)(VRT.Empty(oCon.Value) ? "" : VRT.AsString(oCon.Value));

            return uRes;
        }
    }
}
