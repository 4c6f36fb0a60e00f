/*
 * Provides a numeric input element backed by a FieldSpec, which is either passed in or built from
 * digit and decimal counts. Draw creates a _RightSLE bound to that FieldSpec and, when DBCS is
 * enabled, gives it a picture derived from the spec's length and decimals. Load writes the value
 * and places the caret at the end of the text. HasChanged compares the control's text form with
 * cOrgValue.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using Vulcan;
    using Vulcan.Internal;
    using Torvoza.Galtenix.Classes;
    using static VulcanRTFuncs.Functions;

    public class GUIElementNumeric : GUIElement
    {
        public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
        {
            _RightSLE oRightSLE = new _RightSLE(new __Usual[] {
                __Usual.op_Implicit((object)oOwner),
                (__Usual)(-1),
                __Usual.op_Implicit((object)new Vulcan.VO.Point(new __Usual[] { (__Usual)oPoint.X, (__Usual)(oPoint.Y - 20) })),
                __Usual.op_Implicit((object)oSize),
                (__Usual)1073807490 });
            oRightSLE.FocusSelectStyle = (__Usual)0;
            oCon = oRightSLE;
            oCon.FieldSpec = __Usual.op_Implicit((object)oFieldSpec);

            if (VulcanVOGUIClasses.Functions.__DBCSEnabled(new __Usual[0]))
            {
                // The length is capped at 4096 characters.
                string cPicture = Replicate("#", (uint)Min(oFieldSpec.Length, (__Usual)4096));
                if (oFieldSpec.Decimals > (__Usual)0)
                {
                    int nLen = (int)(oFieldSpec.Length - oFieldSpec.Decimals);

                    // The point takes one of the length positions, e.g. Length 7 and Decimals 2
                    // give nLen 5 and the picture "####.##", still 7 characters.
                    cPicture = Left(cPicture, (uint)(nLen - 1)) + "." + Replicate("#", (uint)oFieldSpec.Decimals);
                }
                oRightSLE.CreateFormattedString(new __Usual[] { (__Usual)cPicture, oFieldSpec.ValType, (__Usual)cPicture });
            }

            oCon.ToolTipText = (__Usual)cToolTipText;
            oCon.ValueChanged = (__Usual)false;
            oCon.Show(new __Usual[0]);
            PostDraw(new __Usual[0]);
        }

        public override bool HasChanged
        {
            get
            {
                // Not changed when the strings match under StrEqualsNulls or when both are empty;
                // deleted or forced elements always count as changed.
                return (lDeleted || lForceChanged)
                    ? true
                    : !(global::Library.Functions.StrEqualsNulls((__Usual)cOrgValue, (__Usual)AsString(oCon.Value))
                        || (Empty((__Usual)cOrgValue) && Empty(oCon.Value)));
            }
        }

        [ClipperCallingConvention(new string[] { "nNoNumbers", "nNoDesimals", "oFieldSpec", "oDim", "cToolTipText" })]
        public GUIElementNumeric(params __Usual[] a)
        {
            __Usual nNoNumbers = (a != null && a.Length > 0) ? a[0] : default(__Usual);
            __Usual nNoDesimals = (a != null && a.Length > 1) ? a[1] : default(__Usual);
            __Usual oFieldSpec = (a != null && a.Length > 2) ? a[2] : default(__Usual);
            __Usual oDim = (a != null && a.Length > 3) ? a[3] : default(__Usual);
            __Usual cToolTipText = (a != null && a.Length > 4) ? a[4] : default(__Usual);

            if (Empty(oDim))
            {
                // The default size is 45x20.
                oDim = __Usual.op_Implicit((object)new Vulcan.VO.Dimension(new __Usual[] { (__Usual)45, (__Usual)20 }));
            }
            cToolTipText = Empty(cToolTipText) ? (__Usual)string.Empty : cToolTipText;

            CanAssignWidth = true;
            if (!Empty(oFieldSpec))
            {
                this.oFieldSpec = (Vulcan.VO.FieldSpec)__Usual.ToObject(oFieldSpec);
            }
            else
            {
                // With no FieldSpec, the counts default to 7 digits and 2 decimals.
                Default(ref nNoNumbers, (__Usual)7);
                Default(ref nNoDesimals, (__Usual)2);
                // Invalid counts are reset, not clamped, e.g. 5 digits with 5 decimals gives 6 >
                // 5, so both revert to 7 and 2.
                if (nNoDesimals + (__Usual)1 > nNoNumbers)
                {
                    nNoNumbers = (__Usual)7;
                    nNoDesimals = (__Usual)2;
                }
                Vulcan.VO.HyperLabel oHyperLabel = new Vulcan.VO.HyperLabel(new __Usual[] {
                    (__Usual)new __Symbol("FIELDSPEC"), (__Usual)"", (__Usual)"", (__Usual)"" });
                this.oFieldSpec = new Vulcan.VO.FieldSpec(new __Usual[] {
                    __Usual.op_Implicit((object)oHyperLabel), (__Usual)"N", nNoNumbers, nNoDesimals });
            }

            oSize = (Vulcan.VO.Dimension)__Usual.ToObject(oDim);
            this.cToolTipText = (string)cToolTipText;
        }

        public override void Load(DynamicFieldData OFD)
        {
            oCon.Value = OFD.Value;

            Vulcan.VO.SingleLineEdit oSLE = (Vulcan.VO.SingleLineEdit)oCon;

            // An empty start and end at the text length puts the caret after the last character,
            // e.g. "12.50" gives 5,5.
            uint cLength = (uint)((string)oCon.TextValue).Length;
            ((Vulcan.VO.Edit)oSLE).Selection = __Usual.op_Implicit((object)new Vulcan.VO.Selection(new __Usual[] { (__Usual)cLength, (__Usual)cLength }));

            oCon = oSLE;
            PostLoad(OFD);
        }

        public override __Usual Value
        {
            get
            {
                // Returns the raw control value, with no substitution for empty values.
                return oCon.Value;
            }
        }

        public override int Width
        {
            set
            {
                // Only the width changes; the height is kept, or set to 20 when there is no size
                // yet.
                int nHeight = Empty(__Usual.op_Implicit((object)oSize)) ? 20 : oSize.Height;
                oSize = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)value, (__Usual)nHeight });
            }
        }
    }
}
