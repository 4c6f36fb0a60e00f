/*
 * Drives a checkbox element that can gate a list of child elements. Children registered with
 * AddChild start disabled. Whenever the box is found checked (in Click, Load, Enable or
 * EnableDisableChildren), each child receives Enable and then SetDefaultVal. When the box is
 * unchecked, cleared or disabled, each child receives Disable. lOrgValue holds the baseline that
 * HasChanged compares against; it is set by Draw from the default value, and by Load,
 * _SaveOrgValue and Clear. Draw has to run before the other methods, since they cast oCon to
 * _CheckBox.
 */
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

public class GUIElementLogical : GUIElement
{
    /// <summary>
    /// Vulcan array, walked with 1-based counters and read through the 0-based __GetElement.
    /// </summary>
    private __Array aChildren;
    /// <summary>
    /// Set by the first AddChild and not reset by any code here.
    /// </summary>
    protected bool lHasChildren;
    protected bool lOrgValue;
    protected string cBehindText;
    protected bool lUnderline;
    protected GUIElementFixedText oGUIElementFixedText;

    [ClipperCallingConvention(new string[] { })]
    public override void _DoSetReadOnly(params __Usual[] a)
    {
        // Read-only and editable states flip the same two styles in opposite directions, each time
        // clearing one before setting the other.
        if (lIsReadOnly)
        {
            oCon.SetStyle(3u, false);
            oCon.SetStyle(2u, true);
        }
        else
        {
            oCon.SetStyle(2u, false);
            oCon.SetStyle(3u, true);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Enable(params __Usual[] a)
    {
        _CheckBox oCheckBox = (_CheckBox)oCon;
        // Children are only re-enabled when the box is checked; an unchecked box leaves them
        // untouched before the base class enables the element itself.
        if ((bool)oCheckBox.Checked && lHasChildren)
        {
            SendToChildren("Enable", "SetDefaultVal");
        }
        base.Enable();
    }

    public override void _SaveOrgValue(DynamicFieldData oFD)
    {
        lOrgValue = (bool)oFD.Value;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Clear(params __Usual[] a)
    {
        _CheckBox oCheckBox = (_CheckBox)oCon;
        // Resetting lOrgValue together with the box keeps HasChanged false after a clear unless
        // the element is deleted or forced changed.
        oCheckBox.Checked = false;
        lOrgValue = false;
        if (lHasChildren)
        {
            SendToChildren("Disable");
        }
        oCon = oCheckBox;
        ResetDefaultValues();
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Disable(params __Usual[] a)
    {
        if (lHasChildren)
        {
            SendToChildren("Disable");
        }
        base.Disable();
    }

    public virtual void AddChild(object oGUIElement)
    {
        // Each call appends, so adding the same element twice makes it receive every message
        // twice. The new child is disabled at once and stays so until a checked box enables it.
        VulcanRTFuncs.Functions.AAdd(aChildren, __Usual.op_Implicit(oGUIElement));
        lHasChildren = true;
        VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(oGUIElement), "Disable", new __Usual[0]);
    }

    public override __Usual Value
    {
        get
        {
            // Any empty control value, such as NIL, comes back as false, so callers get a logical
            // instead of an empty value; non-empty values pass through unchanged.
            return !VulcanRTFuncs.Functions.Empty(oCon.Value) ? oCon.Value : (__Usual)false;
        }
    }

    public override bool Click(Vulcan.VO.Control oCon)
    {
        // A read-only box refuses the click and leaves its children alone; every other click
        // returns true.
        if (IsReadOnly)
        {
            return false;
        }
        if (lHasChildren)
        {
            // The parameter shadows the field, so this.oCon is needed to reach the element's own
            // checkbox.
            _CheckBox oCheckBox = (_CheckBox)this.oCon;
            if ((bool)oCheckBox.Checked)
            {
                uint nLen = VulcanRTFuncs.Functions.ALen(aChildren);
                for (uint i = 1; i <= nLen; i++)
                {
                    // Unlike SendToChildren, this path casts each child to GUIElement, so children
                    // must be of that type when the box is checked by a click.
                    GUIElement oGUIElement = (GUIElement)__Usual.ToObject(aChildren.__GetElement((int)i - 1));
                    oGUIElement.Enable();
                    oGUIElement.SetDefaultVal();
                }
                // Focus goes to the first child added; lHasChildren guarantees at least one
                // exists.
                VulcanRTFuncs.Functions.__InternalSend(aChildren.__GetElement(0), "SetFocus", new __Usual[0]);
            }
            else
            {
                SendToChildren("Disable");
            }
        }
        return true;
    }

    public virtual __Usual ChildrenElementsEnabledAndDisabled
    {
        get { return aChildren; }
    }

    public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
    {
        //oPoint am oberen linken Rand ohne Beschriftung setzen
        Vulcan.VO.FixedText e = null;
        Vulcan.VO.Dimension r = null;
        Vulcan.VO.Font oFont;
        Vulcan.VO.Point oCheckPoint;
        _CheckBox oCheckBox;
        string cText = "";
        lOrgValue = false;
        // Default placement puts the box 20 units above oPoint.Y with a caption-less 13 by 20
        // size; the branches below may replace position, size and caption.
        oCheckPoint = new Vulcan.VO.Point(new __Usual[] { oPoint.X, oPoint.Y - 20 });
        uint dwStyle = 32u;
        uint dwStyle2 = 8192u;
        oSize = new Vulcan.VO.Dimension(new __Usual[] { 13, 20 });
        bool lEvalWidth = false;
        bool lTextAtFront = false;
        // LabelShow 1: the existing label control is hidden and the checkbox takes over its
        // position, stretching from the label's left edge to oPoint.X.
        if (Label != null && FieldCache != null && FieldCache.LabelShow == 1)
        {
            lEvalWidth = true;
            e = (Vulcan.VO.FixedText)Label.Control;
            cText = Label.FixedTextValue;
        }
        else if (Label != null && FieldCache != null && FieldCache.LabelShow == 2)
        {
            lTextAtFront = true;
            cText = Label.FixedTextValue;
            r = new Vulcan.VO.Dimension(new __Usual[] { Label.GetCalculatedSize(oOwner).Width + 13, 20 });
            Label.UsedAsLogicalLabel = true;
        }
        else if (oGUIElementFixedText != null)
        {
            lEvalWidth = true;
            e = (Vulcan.VO.FixedText)oGUIElementFixedText.Control;
            cText = (string)e.TextValue;
            if (oGUIElementFixedText.CropToFixedWidth)
            {
                dwStyle2 = 49152u;
                if (VulcanRTFuncs.Functions.Empty(cToolTipText))
                {
                    cToolTipText = cText;
                }
            }
        }
        else if (!VulcanRTFuncs.Functions.Empty(cBehindText))
        {
            lTextAtFront = true;
            cText = cBehindText;
            oSize = new Vulcan.VO.Dimension(new __Usual[] { _TextWidth(oOwner, cText) + 13 + 10, 20 });
            r = oSize;
        }
        if (lEvalWidth)
        {
            // Without a control to take over, the method returns before creating a checkbox, so
            // oCon is not set by this call.
            if (e == null)
            {
                return;
            }
            // Height is at least 20. Width example: a taken-over origin X of 100 and oPoint.X of
            // 250 give 250 - 100 + 13 = 163.
            int nHeight = (int)VulcanRTFuncs.Functions.Max(20, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(e.Size), "Height"));
            object oOrigin = __Usual.ToObject(e.Origin);
            __Usual uOriginX = VulcanRTFuncs.Functions.IVarGet(oOrigin, "X");
            oCheckPoint = new Vulcan.VO.Point(new __Usual[] { uOriginX, VulcanRTFuncs.Functions.IVarGet(oOrigin, "Y") });
            r = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)oPoint.X - uOriginX + 13, nHeight });
            e.Hide();
        }
        else if (lTextAtFront)
        {
            dwStyle = 0u;
        }
        else
        {
            r = oSize;
        }
        oCheckBox = new _CheckBox(new __Usual[] { oOwner, -1, oCheckPoint, r, cText, 65539u | dwStyle | dwStyle2 });
        oCheckBox.Background = oOwner.Background;
        if (lUnderline)
        {
            oFont = new Vulcan.VO.Font(new __Usual[] { 15 });
            oFont.Underline = true;
            oCheckBox.Font(oFont);
        }
        oCheckBox.ToolTipText = cToolTipText;
        oCon = oCheckBox;
        oCon.Show();
        PostDraw();
        // A non-empty default becomes the baseline, so HasChanged compares against the default
        // instead of false.
        if (!VulcanRTFuncs.Functions.Empty(uDefaultVal))
        {
            lOrgValue = (bool)uDefaultVal;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void EnableDisableChildren(params __Usual[] a)
    {
        _CheckBox oCheckBox = (_CheckBox)oCon;
        bool lEnableElements = false;
        // Children are enabled only when the element itself is enabled and the box is checked; if
        // either is false they are disabled.
        if (lEnabled && (bool)oCheckBox.Checked)
        {
            lEnableElements = true;
        }
        if (lHasChildren)
        {
            if (lEnableElements)
            {
                SendToChildren("Enable", "SetDefaultVal");
            }
            else
            {
                SendToChildren("Disable");
            }
        }
    }

    public virtual GUIElementFixedText FixedText
    {
        set { oGUIElementFixedText = value; }
    }

    public override bool HasChanged
    {
        get
        {
            if (lDeleted || lForceChanged)
            {
                return true;
            }
            // Deleted or forced-changed elements always count as changed; otherwise the control
            // value is compared with the baseline.
            return oCon.Value != (__Usual)lOrgValue;
        }
    }

    [ClipperCallingConvention(new string[] { "lUnderline", "cToolTipText", "cTextBehind" })]
    public GUIElementLogical(params __Usual[] aArgs)
    {
        __Usual uUnderline = default(__Usual);
        __Usual uToolTipText = default(__Usual);
        __Usual uTextBehind = default(__Usual);
        // Arguments are positional (underline, tooltip, text behind); missing ones default to
        // false, "" and "".
        if (aArgs != null && aArgs.Length > 0)
        {
            uUnderline = aArgs[0];
            if (aArgs.Length > 1)
            {
                uToolTipText = aArgs[1];
                if (aArgs.Length > 2)
                {
                    uTextBehind = aArgs[2];
                }
            }
        }
        aChildren = new __Array(new __Usual[0]);
        lHasChildren = false;
        cBehindText = "";
        VulcanRTFuncs.Functions.Default(ref uUnderline, false);
        VulcanRTFuncs.Functions.Default(ref uToolTipText, "");
        VulcanRTFuncs.Functions.Default(ref uTextBehind, "");
        lUnderline = (bool)uUnderline;
        cToolTipText = (string)uToolTipText;
        cBehindText = (string)uTextBehind;
        oSize = new Vulcan.VO.Dimension(new __Usual[] { 13, 20 });
    }

    public override void Load(DynamicFieldData OFD)
    {
        _CheckBox oCheckBox = (_CheckBox)oCon;
        // The checkbox follows the loaded value, so a checked state left over from before is
        // cleared.
        oCheckBox.Checked = (bool)OFD.Value;
        lOrgValue = (bool)OFD.Value;
        // Children follow the loaded state, enabled with defaults when true and disabled when
        // false, before PostLoad runs.
        if (lHasChildren)
        {
            if ((bool)oCheckBox.Checked)
            {
                SendToChildren("Enable", "SetDefaultVal");
            }
            else
            {
                SendToChildren("Disable");
            }
        }
        oCon = oCheckBox;
        PostLoad(OFD);
    }

    /// <summary>
    /// For each child in order, every method name is sent in the order given, so a child gets
    /// Enable before SetDefaultVal.
    /// </summary>
    private void SendToChildren(params string[] aMethods)
    {
        uint nLen = VulcanRTFuncs.Functions.ALen(aChildren);
        for (uint i = 1; i <= nLen; i++)
        {
            __Usual uChild = aChildren.__GetElement((int)i - 1);
            foreach (string cMethod in aMethods)
            {
                VulcanRTFuncs.Functions.__InternalSend(uChild, cMethod, new __Usual[0]);
            }
        }
    }
}
