/*
 * Provides a check-box field element that can own child elements, whose enabled state follows
 * whether the box is checked. Children added through AddChild start disabled. Click, Load, Enable
 * and EnableDisableChildren enable them only when the box is checked, while Clear and Disable
 * always disable them. Draw creates the _CheckBox in oCon, and the other methods cast oCon back to
 * it, so Draw has to run before them. lOrgValue holds the baseline that HasChanged compares
 * against, and SendMessageBlock lets AEval send one named message to every child.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using Vulcan;
    using Vulcan.Internal;
    using Torvoza.Galtenix.Classes;
    using static VulcanRTFuncs.Functions;

    public class GUIElementLogical : GUIElement
    {
        /// <summary>
        /// Elements whose enabled state is driven by this box; it is read with 1-based ALen counts
        /// but zero-based __GetElement indexes.
        /// </summary>
        private __Array aChildren;
        /// <summary>
        /// Becomes true on the first AddChild and is never reset, so it guards every AEval over
        /// aChildren.
        /// </summary>
        protected bool lHasChildren;
        /// <summary>
        /// Baseline for HasChanged, set by Load, _SaveOrgValue, Clear and Draw.
        /// </summary>
        protected bool lOrgValue;
        protected string cBehindText;
        protected bool lUnderline;
        /// <summary>
        /// Set through the FixedText setter; when present, Draw takes over that control's position
        /// and text instead of using its own label.
        /// </summary>
        protected GUIElementFixedText oGUIElementFixedText;

        [ClipperCallingConvention(new string[] { })]
        public override void _DoSetReadOnly(params __Usual[] a)
        {
            // The two styles are swapped as a pair: read-only clears 3 and sets 2, and editable
            // does the reverse.
            if (lIsReadOnly)
            {
                oCon.SetStyle(new __Usual[] { (__Usual)3u, (__Usual)false });
                oCon.SetStyle(new __Usual[] { (__Usual)2u, (__Usual)true });
            }
            else
            {
                oCon.SetStyle(new __Usual[] { (__Usual)2u, (__Usual)false });
                oCon.SetStyle(new __Usual[] { (__Usual)3u, (__Usual)true });
            }
        }

        public override void _SaveOrgValue(DynamicFieldData oFD)
        {
            lOrgValue = (bool)oFD.Value;
        }

        public virtual __Usual ChildrenElementsEnabledAndDisabled
        {
            get
            {
                // Returns the same array AddChild appends to, not a snapshot.
                return (__Usual)aChildren;
            }
        }

        public virtual void AddChild(object oGUIElement)
        {
            AAdd(aChildren, __Usual.op_Implicit(oGUIElement));
            lHasChildren = true;
            // A new child is disabled whatever the current check state is, until the next Click,
            // Load, Enable or EnableDisableChildren.
            __InternalSend(__Usual.op_Implicit(oGUIElement), "Disable", new __Usual[0]);
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Clear(params __Usual[] a)
        {
            _CheckBox oCheckBoxControl = (_CheckBox)oCon;

            // Unchecking and zeroing the baseline together keeps HasChanged false right after a
            // clear.
            oCheckBoxControl.Checked = (__Usual)false;
            lOrgValue = false;
            if (lHasChildren)
            {
                AEval(aChildren, new SendMessageBlock("Disable"));
            }
            oCon = oCheckBoxControl;
            ResetDefaultValues(new __Usual[0]);
        }

        public override bool Click(Vulcan.VO.Control oCon)
        {
            // Do not allow changes when read only
            if (IsReadOnly)
            {
                // A rejected click leaves the children untouched.
                return false;
            }

            if (lHasChildren)
            {
                // Uses this.oCon because the parameter named oCon hides the field.
                _CheckBox oCheckBoxControl = (_CheckBox)this.oCon;
                if ((bool)oCheckBoxControl.Checked)
                {
                    uint nLen = ALen(aChildren);
                    for (uint i = 1; i <= nLen; i++)
                    {
                        // Converts the 1-based loop counter to the array's zero-based index.
                        GUIElement oTempElement = (GUIElement)__Usual.ToObject(aChildren.__GetElement((int)i - 1));
                        oTempElement.Enable();
                        // Each child is enabled first, then gets its default value, so checking
                        // the box refills the dependent fields.
                        oTempElement.SetDefaultVal(new __Usual[0]);
                    }
                    // Element 0 always exists here, because lHasChildren is only true after at
                    // least one AddChild.
                    __InternalSend(aChildren.__GetElement(0), "SetFocus", new __Usual[0]);
                }
                else
                {
                    AEval(aChildren, new SendMessageBlock("Disable"));
                }
            }
            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Disable(params __Usual[] a)
        {
            if (lHasChildren)
            {
                // Children are disabled before this element; DisableSkipChildren is the variant
                // that leaves them as they are.
                AEval(aChildren, new SendMessageBlock("Disable"));
            }
            base.Disable();
        }

        public virtual void DisableSkipChildren()
        {
            base.Disable();
        }

        public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
        {
            string cLabel = "";

            // Starts from false; if uDefaultVal is not empty, it replaces this after the control
            // is shown.
            lOrgValue = false;
            // Places the control 20 above oPoint, which matches the default height of 20.
            Vulcan.VO.Point oPointElement = new Vulcan.VO.Point(new __Usual[] { (__Usual)oPoint.X, (__Usual)(oPoint.Y - 20) });
            // Style bits ORed into the check box style at construction: the label-after case
            // clears nDrawWindow, and a cropped fixed text replaces nShowState.
            uint nDrawWindow = 32u;
            uint nShowState = 8192u;
            oSize = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)13, (__Usual)20 });

            bool lUseThisFixedText = false;
            bool lLabelAfter = false;
            Vulcan.VO.FixedText oFixedText = null;
            Vulcan.VO.Dimension oFixedTextDim = null;

            // The first matching label source wins: LabelShow 1, then LabelShow 2, then
            // oGUIElementFixedText, then cBehindText; with none, the box has no text and keeps the
            // 13x20 size.
            if (!Empty(__Usual.op_Implicit((object)Label)) && !Empty(__Usual.op_Implicit((object)FieldCache)) && FieldCache.LabelShow == 1)
            {
                lUseThisFixedText = true;
                oFixedText = (Vulcan.VO.FixedText)Label.Control;
                cLabel = Label.FixedTextValue;
            }
            else if (!Empty(__Usual.op_Implicit((object)Label)) && !Empty(__Usual.op_Implicit((object)FieldCache)) && FieldCache.LabelShow == 2)
            {
                lLabelAfter = true;
                cLabel = Label.FixedTextValue;
                // The box spans its 13-wide square plus the label text, e.g. a label width of 80
                // gives 93x20.
                oFixedTextDim = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)(Label.GetCalculatedSize(oOwner).Width + 13), (__Usual)20 });
                Label.UsedAsLogicalLabel = true;
            }
            else if (!Empty(__Usual.op_Implicit((object)oGUIElementFixedText)))
            {
                lUseThisFixedText = true;
                oFixedText = (Vulcan.VO.FixedText)oGUIElementFixedText.Control;
                cLabel = (string)((Vulcan.VO.TextControl)oFixedText).TextValue;

                if (oGUIElementFixedText.CropToFixedWidth)
                {
                    nShowState = 49152u;
                    // A cropped label falls back to its full text as the tooltip, unless a tooltip
                    // was given.
                    if (Empty((__Usual)cToolTipText))
                    {
                        cToolTipText = cLabel;
                    }
                }
            }
            else if (!Empty((__Usual)cBehindText))
            {
                lLabelAfter = true;
                cLabel = cBehindText;
                // Recalc Dimension
                oSize = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)(_TextWidth(oOwner, cLabel) + 13 + 10), (__Usual)20 });
                oFixedTextDim = oSize;
            }

            if (lUseThisFixedText)
            {
                if (Empty(__Usual.op_Implicit((object)oFixedText)))
                {
                    // Without a label control, Draw stops before creating a check box, so oCon
                    // keeps whatever it held before.
                    return;
                }

                int nHeight = (int)Max((__Usual)20, IVarGet(__Usual.ToObject(((Vulcan.VO.Control)oFixedText).Size), "Height"));
                oPointElement = new Vulcan.VO.Point(new __Usual[] {
                    IVarGet(__Usual.ToObject(((Vulcan.VO.Control)oFixedText).Origin), "X"),
                    IVarGet(__Usual.ToObject(((Vulcan.VO.Control)oFixedText).Origin), "Y") });
                // The box starts at the label's origin and reaches 13 past oPoint.X, e.g. a label
                // at X 50 with oPoint.X 200 gives width 163, and the height is at least 20; the
                // label is then hidden so the box's own text replaces it.
                oFixedTextDim = new Vulcan.VO.Dimension(new __Usual[] {
                    (__Usual)oPoint.X - IVarGet(__Usual.ToObject(((Vulcan.VO.Control)oFixedText).Origin), "X") + (__Usual)13,
                    (__Usual)nHeight });
                ((Vulcan.VO.Control)oFixedText).Hide(new __Usual[0]);
            }
            else if (lLabelAfter)
            {
                nDrawWindow = 0u;
            }
            else
            {
                oFixedTextDim = oSize;
            }

            Vulcan.VO.CheckBox checkBox = new _CheckBox(new __Usual[] {
                __Usual.op_Implicit((object)oOwner),
                (__Usual)(-1),
                __Usual.op_Implicit((object)oPointElement),
                __Usual.op_Implicit((object)oFixedTextDim),
                (__Usual)cLabel,
                (__Usual)(65539u | nDrawWindow | nShowState) });
            ((Vulcan.VO.Control)checkBox).Background = oOwner.Background;
            if (lUnderline)
            {
                // A fresh font is created for each Draw with underline turned on.
                Vulcan.VO.Font oFont = new Vulcan.VO.Font(new __Usual[] { (__Usual)15 });
                oFont.Underline = (__Usual)true;
                ((Vulcan.VO.TextControl)checkBox).Font = oFont;
            }
            ((Vulcan.VO.Control)checkBox).ToolTipText = (__Usual)cToolTipText;
            // oCon must hold the new control before Show and PostDraw run.
            oCon = checkBox;

            oCon.Show(new __Usual[0]);
            PostDraw(new __Usual[0]);
            if (!Empty(uDefaultVal))
            {
                // A non-empty default becomes the baseline, so an untouched default does not count
                // as a change.
                lOrgValue = (bool)uDefaultVal;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Enable(params __Usual[] a)
        {
            // Needs to be checked before calling super.
            _CheckBox oCheckBoxControl = (_CheckBox)oCon;
            // An unchecked box does not disable its children here; it only leaves them in their
            // current state.
            if ((bool)oCheckBoxControl.Checked && lHasChildren)
            {
                AEval(aChildren, new SendMessageBlock("Enable"));
            }
            base.Enable();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EnableDisableChildren(params __Usual[] a)
        {
            _CheckBox oCheckBoxControl = (_CheckBox)oCon;
            bool lIAmEnabled = false;

            // Children are enabled only when this element is enabled and checked; in every other
            // case they are disabled.
            if (lEnabled && (bool)oCheckBoxControl.Checked)
            {
                lIAmEnabled = true;
            }

            if (lHasChildren)
            {
                if (lIAmEnabled)
                {
                    AEval(aChildren, new SendMessageBlock("Enable"));
                }
                else
                {
                    AEval(aChildren, new SendMessageBlock("Disable"));
                }
            }
        }

        public virtual GUIElementFixedText FixedText
        {
            set
            {
                oGUIElementFixedText = value;
            }
        }

        public override bool HasChanged
        {
            get
            {
                // Outside the deleted and forced cases, any difference between the control value
                // and lOrgValue counts as a change.
                return (lDeleted || lForceChanged) ? true : oCon.Value != (__Usual)lOrgValue;
            }
        }

        [ClipperCallingConvention(new string[] { "lUnderline", "cToolTipText", "cTextBehind" })]
        public GUIElementLogical(params __Usual[] a)
        {
            // Missing positional arguments become the default __Usual and are replaced just below.
            __Usual lUnderline = (a != null && a.Length > 0) ? a[0] : default(__Usual);
            __Usual cToolTipText = (a != null && a.Length > 1) ? a[1] : default(__Usual);
            __Usual cTextBehind = (a != null && a.Length > 2) ? a[2] : default(__Usual);

            aChildren = new __Array(new __Usual[0]);
            lHasChildren = false;
            this.cBehindText = "";
            Default(ref lUnderline, (__Usual)false);
            // Empty tooltip or behind text is normalised to "", so Draw's Empty test on
            // cBehindText and the string casts both hold.
            cToolTipText = !Empty(cToolTipText) ? cToolTipText : (__Usual)string.Empty;
            cTextBehind = !Empty(cTextBehind) ? cTextBehind : (__Usual)string.Empty;

            this.lUnderline = (bool)lUnderline;
            this.cToolTipText = (string)cToolTipText;
            this.cBehindText = (string)cTextBehind;

            // The default size is the bare box; Draw widens it when behind text is used.
            oSize = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)13, (__Usual)20 });
        }

        public override void Load(DynamicFieldData OFD)
        {
            _CheckBox oCheckBoxControl = (_CheckBox)oCon;

            // The check state and the baseline both come from the field value, and the children
            // follow the new state before PostLoad.
            oCheckBoxControl.Checked = (__Usual)(bool)OFD.Value;
            lOrgValue = (bool)OFD.Value;
            if (lHasChildren)
            {
                if ((bool)oCheckBoxControl.Checked)
                {
                    AEval(aChildren, new SendMessageBlock("Enable"));
                }
                else
                {
                    AEval(aChildren, new SendMessageBlock("Disable"));
                }
            }
            oCon = oCheckBoxControl;
            PostLoad(OFD);
        }

        public override __Usual Value
        {
            get
            {
                // An empty control value is reported as false, so callers always get a logical.
                return !Empty(oCon.Value) ? oCon.Value : (__Usual)false;
            }
        }

        /// <summary>
        /// Codeblock of one argument whose Eval sends cMessage to that argument; AEval therefore
        /// sends the message to each child in turn.
        /// </summary>
        private sealed class SendMessageBlock : Codeblock
        {
            private readonly string cMessage;

            internal SendMessageBlock(string cMessage) : base(1)
            {
                this.cMessage = cMessage;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                return __InternalSend(Codeblock._BlockArg(a, 0), cMessage, new __Usual[0]);
            }
        }
    }
}
