/*
 * Shows a right-aligned numeric single-line edit whose format comes from a FieldSpec, either
 * passed in or built from digit counts defaulting to 7 and 2. Draw creates the control and
 * attaches the spec, and Load writes the value and parks the caret at the end. HasChanged compares
 * the text form of the control value with cOrgValue. CanAssignWidth together with the Width setter
 * lets the owner change only the width.
 */
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

public class GUIElementNumeric : GUIElement
{
    public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
    {
        _RightSLE oRightSLE = new _RightSLE(new __Usual[] {
            oOwner,
            -1,
            new Vulcan.VO.Point(new __Usual[] { oPoint.X, oPoint.Y - 20 }),
            oSize,
            1073807490 });
        oRightSLE.FocusSelectStyle = 0;
        oCon = oRightSLE;
        oCon.FieldSpec = oFieldSpec;
        if (VulcanVOGUIClasses.Functions.__DBCSEnabled())
        {
            // With DBCS active, a '#' mask is built from the spec, its length capped at 4096. For
            // example, length 9 with 2 decimals gives nCounter 7, then six '#' plus "." plus "##",
            // i.e. "######.##", still 9 characters.
            __Usual cSpec = VulcanRTFuncs.Functions.Replicate("#", (uint)VulcanRTFuncs.Functions.Min(oFieldSpec.Length, 4096));
            if (oFieldSpec.Decimals > 0)
            {
                int nCounter = (int)(oFieldSpec.Length - oFieldSpec.Decimals);
                cSpec = VulcanRTFuncs.Functions.Left((string)cSpec, (uint)(nCounter - 1)) + "." + VulcanRTFuncs.Functions.Replicate("#", (uint)oFieldSpec.Decimals);
            }
            oRightSLE.CreateFormattedString(cSpec, oFieldSpec.ValType, cSpec);
        }
        oCon.ToolTipText = cToolTipText;
        // Cleared so that setting up the control does not leave it flagged as changed.
        oCon.ValueChanged = false;
        oCon.Show();
        PostDraw();
    }

    public override bool HasChanged
    {
        get
        {
            if (lDeleted || lForceChanged)
            {
                return true;
            }
            // Counts as changed only when the strings differ and they are not both empty, so an
            // empty original against a value of 0 is unchanged because Empty treats 0 as empty.
            return !Library.Functions.StrEqualsNulls(cOrgValue, VulcanRTFuncs.Functions.AsString(oCon.Value))
                && !(VulcanRTFuncs.Functions.Empty(cOrgValue) && VulcanRTFuncs.Functions.Empty(oCon.Value));
        }
    }

    [ClipperCallingConvention(new string[] { "nNoNumbers", "nNoDesimals", "oFieldSpec", "oDim", "cToolTipText" })]
    public GUIElementNumeric(params __Usual[] aArgs)
    {
        __Usual nNoNumbers = default(__Usual);
        __Usual nNoDesimals = default(__Usual);
        __Usual uFieldSpec = default(__Usual);
        __Usual oDim = default(__Usual);
        __Usual uToolTipText = default(__Usual);
        if (aArgs != null && aArgs.Length > 0)
        {
            nNoNumbers = aArgs[0];
            if (aArgs.Length > 1)
            {
                nNoDesimals = aArgs[1];
                if (aArgs.Length > 2)
                {
                    uFieldSpec = aArgs[2];
                    if (aArgs.Length > 3)
                    {
                        oDim = aArgs[3];
                        if (aArgs.Length > 4)
                        {
                            uToolTipText = aArgs[4];
                        }
                    }
                }
            }
        }
        // A missing dimension falls back to 45 by 20.
        if (VulcanRTFuncs.Functions.Empty(oDim))
        {
            oDim = new Vulcan.VO.Dimension(new __Usual[] { 45, 20 });
        }
        VulcanRTFuncs.Functions.Default(ref uToolTipText, "");
        CanAssignWidth = true;
        if (!VulcanRTFuncs.Functions.Empty(uFieldSpec))
        {
            oFieldSpec = (Vulcan.VO.FieldSpec)__Usual.ToObject(uFieldSpec);
        }
        else
        {
            VulcanRTFuncs.Functions.Default(ref nNoNumbers, 7); //Vorkommastellen
            VulcanRTFuncs.Functions.Default(ref nNoDesimals, 2); //Nachkommastellen
            // The decimal places plus one must fit within nNoNumbers, which is passed as the spec
            // length; 3 numbers with 3 decimals gives 4 > 3, so both revert to 7 and 2.
            if (nNoDesimals + 1 > nNoNumbers)
            {
                nNoNumbers = 7;
                nNoDesimals = 2;
            }
            oFieldSpec = new Vulcan.VO.FieldSpec(new __Usual[] {
                new Vulcan.VO.HyperLabel(new __Usual[] { new __Symbol("FIELDSPEC"), "", "", "" }),
                "N",
                nNoNumbers,
                nNoDesimals });
        }
        oSize = (Vulcan.VO.Dimension)__Usual.ToObject(oDim);
        cToolTipText = (string)uToolTipText;
    }

    public override void Load(DynamicFieldData OFD)
    {
        #region loading is the same as in textbox
        oCon.Value = OFD.Value;
        Vulcan.VO.SingleLineEdit oSleCon = (Vulcan.VO.SingleLineEdit)oCon;
        // Places the caret after the last character, so "12.50" gives a selection of 5 to 5.
        uint nLen = (uint)((string)oCon.TextValue).Length;
        oSleCon.Selection = new Vulcan.VO.Selection(new __Usual[] { nLen, nLen });
        oCon = oSleCon;
        PostLoad(OFD);
        #endregion
    }

    public override int Width
    {
        set
        {
            // Keeps the current height, or 20 when no size exists yet.
            oSize = new Vulcan.VO.Dimension(new __Usual[] { value, oSize == null ? 20 : oSize.Height });
        }
    }

    public override __Usual Value
    {
        get
        {
            return oCon.Value;
        }
    }
}
