/*
 * Shows a list of choices as a drop-down combo box, with a single-line edit that takes its place
 * while the element is read-only. The constructor only stores the list, type, size, tooltip and
 * sort flag. Draw creates both controls in the owner window, and the combo becomes oCon. Show,
 * Hide, _DoSetReadOnly and the alignment and background members keep the two controls in step.
 * lControlShown records whether the element is meant to be visible, so switching read-only on or
 * off never reveals a hidden element. Value and HasChanged read the combo, not the edit.
 */
using System;
using Vulcan;
using Vulcan.VO;

namespace ProjectLibrary
{
    public class GUIElementComboBox : GUIElement
    {
        /// <summary>
        /// Always one of 4, 5, 6 or 7 after construction; Draw uses it to pick the combo style and
        /// to decide whether a blank first entry is added.
        /// </summary>
        protected int nType;
        protected Vulcan.__Array aElems;
        protected Boolean lSort;
        protected Boolean lControlShown;
        private Vulcan.VO.SingleLineEdit oReadOnlyControl;

        //
        // Overloads
        //

        public override Vulcan.VO.Control Control
        {
            get
            {
                // While read-only, the edit is the visible control, so callers that reach the
                // element's control get that one instead of the hidden combo.
                if (this.lIsReadOnly)
                {
                    return oReadOnlyControl;
                }

                return base.Control;
            }
        }


        [Vulcan.Internal.ClipperCallingConvention]
        public override void Hide(params Vulcan.__Usual[] a)
        {
            base.Hide();
            if (this.oReadOnlyControl != null)
            {
                this.oReadOnlyControl.Hide();
            }
            // Cleared so a later _DoSetReadOnly does not show either control again.
            this.lControlShown = false;
        }

        public override Vulcan.__Usual OwnerAlignment
        {
            set
            {
                base.OwnerAlignment = value;
                if (this.oReadOnlyControl != null)
                {
                    // Mirrored so both controls line up in the same way whichever one is showing.
                    this.oReadOnlyControl.OwnerAlignment = value;
                }
                return;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void Clear(params Vulcan.__Usual[] a)
        {
            oReadOnlyControl.TextValue = "";
            base.Clear();
        }

        public override void Load(Torvoza.Galtenix.Classes.DynamicFieldData OFD)
        {
            // The combo gets the value first; the edit is filled after PostLoad, so both show the
            // same loaded value.
            this.oCon.Value = OFD.Value;
            this.PostLoad(OFD);
            this.oReadOnlyControl.Value = OFD.Value;
        }

        public override int Width
        {
            set
            {
                // Only the width changes; the height already in oSize is kept.
                this.oSize = new Dimension(value, this.oSize.Height);
            }
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void Show(params Vulcan.__Usual[] a)
        {
            base.Show();
            if (this.lIsReadOnly)
            {
                // base.Show shows the combo, so in read-only mode it is hidden again and the edit
                // is shown in its place.
                this.oCon.Hide();
                this.oReadOnlyControl.Show();
            }
            this.lControlShown = true;
            return;
        }

        public virtual int Type
        {
            get
            {
                int a;
                a = this.nType;
                return a;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void ResetDefaultValues(params Vulcan.__Usual[] a)
        {
            this.oReadOnlyControl.ValueChanged = false;
            this.oReadOnlyControl.ToolTipText = this.cToolTipText;
            base.ResetDefaultValues();
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public override void PostDraw(params Vulcan.__Usual[] a)
        {
            base.PostDraw();
            // The edit is created in Draw after the combo, so its alignment is set here once it
            // exists.
            this.oReadOnlyControl.OwnerAlignment = this.nOwnerAlignment;
            return;
        }


        public override void SetBackground(Vulcan.VO.Brush oBrush)
        {
            base.SetBackground(oBrush);
            this.oReadOnlyControl.Background = oBrush;
        }


        [Vulcan.Internal.ClipperCallingConvention]
        public override void _DoSetReadOnly(params Vulcan.__Usual[] a)
        {
            // Read-only swaps the disabled combo for the edit, and the other branch swaps back.
            // Text is copied across only when lIsReadOnlyChanged is set, and a control is shown
            // only if the element is meant to be visible.
            if (this.lIsReadOnly)
            {
                this.oCon.Disable();
                if (this.lIsReadOnlyChanged)
                {
                    this.oReadOnlyControl.TextValue = ((_ComboBox)(this.oCon)).TextValue;
                }
                this.oReadOnlyControl.ReadOnly = true;
                this.oCon.Hide();
                if (this.lControlShown)
                {
                    this.oReadOnlyControl.Show();
                }
            }
            else
            {
                if (this.lEnabled)
                {
                    // Enable runs only if the element was not disabled, so a disabled combo stays
                    // disabled after read-only ends.
                    this.Enable();
                }
                if (this.lIsReadOnlyChanged)
                {
                    ((_ComboBox)(this.oCon)).TextValue = this.oReadOnlyControl.TextValue;
                }
                this.oReadOnlyControl.ReadOnly = true;
                this.oReadOnlyControl.Hide();
                if (this.lControlShown)
                {
                    this.oCon.Show();
                }
            }
        }

        public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
        {
            Vulcan.VO.ComboBox oCombo;
            int nStyle;
            // Types 6 and 7 use style 2 (drop-down with an edit) and types 4 and 5 use style 3
            // (drop-down list); the constructor narrows nType to these four values.
            if ((this.nType == 6) || (this.nType == 7))
            {
                nStyle = 2;
            }
            else
            {
                nStyle = 3;
            }

            // The combo starts oSize.Height + 50 above oPoint.Y and is 50 taller than oSize, so
            // its bottom edge lands on oPoint.Y, the same as the edit's. With the default 140x20
            // and oPoint.Y = 300, the combo spans 230 to 300 and the edit spans 280 to 300.
            oCombo = new _ComboBox(
                oOwner,
                -1,
                new Vulcan.VO.Point(oPoint.X, oPoint.Y - this.oSize.Height - 50),
                new Vulcan.VO.Dimension(oSize.Width, (oSize.Height+50)),
                nStyle, 0x210040);

            // lSort defaults to true in the constructor, so this style is applied unless the
            // caller passes a false value.
            if (lSort)
            {
                oCombo.SetStyle(0x100u, true);
            }

            Vulcan.__Array aCombo;
            // Type 5 with a non-empty list is the only case that gets a blank first choice; every
            // other case uses the stored array unchanged.
            if (nType != 5 || VulcanRTFuncs.Functions.ALen(aElems) == 0)
            {
                aCombo = aElems;
            }
            else
            {
                // The changes go to a shallow copy, so aElems itself keeps its original entries.
                aCombo = VulcanRTFuncs.Functions.ACloneShallow(aElems);
                VulcanRTFuncs.Functions.AAdd(aCombo, "");
                // AAdd grows the copy by one slot, and AIns then shifts every entry up one place
                // and drops the last one, which is the slot just added. For {"A","B"} this gives
                // {"A","B",""}, then {NIL,"A","B"}, and the next lines set the first slot to "" to
                // give {"","A","B"}.
                VulcanRTFuncs.Functions.AIns(aCombo, 1);
                if (VulcanRTFuncs.Functions.IsArray(aElems[0]))
                {
                    // When the entries are two-element arrays, the blank entry has the same shape.
                    aCombo[0] = new Vulcan.__Array("", "");
                }
                else
                {
                    aCombo[0] = "";
                }
            }

            oCombo.FillUsing(aCombo);
            oCombo.ToolTipText = this.cToolTipText;

            oCombo.Show();

            // From this point the combo is the element's main control; Value, HasChanged and the
            // base class work through oCon.
            oCon = oCombo;

            oReadOnlyControl = new Vulcan.VO.SingleLineEdit(
                oOwner,
                -1,
                new Vulcan.VO.Point(oPoint.X, oPoint.Y - this.oSize.Height),
                this.oSize,
                (uint)WS.WS_TABSTOP | (uint)ES.ES_AUTOHSCROLL);

            // The border is removed and the edit is always read-only, so it only displays the
            // combo's text.
            oReadOnlyControl.SetStyle((int)WS.WS_BORDER, false);
            oReadOnlyControl.ReadOnly = true;

            if (!VulcanRTFuncs.Functions.Empty(oFieldSpec))
            {
                oCon.FieldSpec = oFieldSpec;
            }

            oCon.ToolTipText = this.cToolTipText;

            // PostDraw runs last because it sets the alignment of the edit created just above.
            PostDraw();

            return;
        }


        //
        // Self
        //

        [Vulcan.Internal.ClipperCallingConvention("aElems", "nType", "oDim", "cToolTipText", "lSort")]
        public GUIElementComboBox(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual aElems;
            Vulcan.__Usual nType;
            Vulcan.__Usual oDim;
            Vulcan.__Usual cToolTipText;
            Vulcan.__Usual lSort;
            if ((a != null) && (a.Length > 0))
            {
                aElems = a[0];

                if (a.Length > 1)
                {
                    nType = a[1];

                    if (a.Length > 2)
                    {
                        oDim = a[2];

                        if (a.Length > 3)
                        {
                            cToolTipText = a[3];

                            if (a.Length > 4)
                            {
                                lSort = a[4];
                            }
                            else
                                lSort = default(Vulcan.__Usual);
                        }
                        else
                        {
                            cToolTipText = default(Vulcan.__Usual);
                            lSort = default(Vulcan.__Usual);
                        }
                    }
                    else
                    {
                        oDim = default(Vulcan.__Usual);
                        cToolTipText = default(Vulcan.__Usual);
                        lSort = default(Vulcan.__Usual);
                    }
                }
                else
                {
                    nType = default(Vulcan.__Usual);
                    oDim = default(Vulcan.__Usual);
                    cToolTipText = default(Vulcan.__Usual);
                    lSort = default(Vulcan.__Usual);
                }
            }
            else
            {
                aElems = default(Vulcan.__Usual);
                nType = default(Vulcan.__Usual);
                oDim = default(Vulcan.__Usual);
                cToolTipText = default(Vulcan.__Usual);
                lSort = default(Vulcan.__Usual);
            }
            // Starts true, so the element counts as visible until Hide is called.
            this.lControlShown = true;
            if (VulcanRTFuncs.Functions.Empty(oDim))
            {
                oDim = new Vulcan.VO.Dimension(140, 20);
            }
            VulcanRTFuncs.Functions.Default(ref cToolTipText, "");
            // A missing type becomes 4, and the check below also turns any value other than 4 to 7
            // into 4.
            VulcanRTFuncs.Functions.Default(ref nType, 4);
            VulcanRTFuncs.Functions.Default(ref aElems, new Vulcan.__Array());
            VulcanRTFuncs.Functions.Default(ref lSort, true);
            this.lSort = lSort;

            this.CanAssignWidth = true;

            if ((nType != 4) && (nType != 5) && (nType != 6) && (nType != 7))
            {
                nType = 4;
            }

            this.oSize = (Vulcan.VO.Dimension)Vulcan.__Usual.ToObject(oDim);
            this.cToolTipText = (String)cToolTipText;
            this.nType = (int)nType;
            this.aElems = (Vulcan.__Array)aElems;
            return;
        }

        public override Vulcan.__Usual Value
        {
            get
            {
                // An empty non-logical value comes back as "", while a logical false is returned
                // as it is instead of being turned into an empty string.
                if (!VulcanRTFuncs.Functions.IsLogic(oCon.Value) && VulcanRTFuncs.Functions.Empty(oCon.Value))
                {
                    return "";
                }

                return oCon.Value;
            }
        }

        public override Boolean HasChanged
        {
            get
            {
                // A deleted or forced element counts as changed whatever its value.
                if (this.lDeleted || this.lForceChanged)
                {
                    return true;
                }

                // Otherwise the current value is compared, as a string, with the original value
                // stored in cOrgValue.
                return !Library.Functions.StrEqualsNulls((Vulcan.__Usual)VulcanRTFuncs.Functions.AsString(this.Value), this.cOrgValue);
            }
        }
    }
}
