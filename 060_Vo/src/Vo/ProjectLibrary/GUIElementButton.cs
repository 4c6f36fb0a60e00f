/*
 * Builds a composite input element: an optional single-line edit, a select button and an optional
 * clear button, laid out in one row. The constructor reads positional arguments, picks the
 * element's size and derives the edit's width from it. Draw then creates the controls at offsets
 * from that width and keeps the select button in oCon. The edit text or a separately stored method
 * result is the element's value, and lEditableResult chooses which one. Enable, Disable, Hide,
 * read-only and marking calls are passed on to the child controls after the base class has handled
 * them.
 */
using System;
using Infrastructure.DynGUI;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOWin32APILibrary;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

using MarkType = Infrastructure.DynGUI.MarkType;
namespace Vo.ProjectLibrary
{
    public class GUIElementButton : GUIElement
    {
        protected SingleLineEdit oSLE;
        protected PushButton oClear;

        protected bool lGetDataFromTextField;
        protected int nSpaceBetweenElements;
        protected int nSLEWidth;
        protected int nButtonWidth;
        /// <summary>
        /// Layout mode: 0 gives edit, select and clear buttons; 1 and 2 make the edit read-only,
        /// and 2 drops the clear button; 3 is a labelled button with no edit.
        /// </summary>
        protected int nType;
        /// <summary>
        /// Used as the select button's HyperLabel symbol and, prefixed with "Clear", as the clear
        /// button's symbol and value.
        /// </summary>
        protected string cButtonLable;
        protected string cSym;
        protected Window oOwner;
        protected object oMethodResult;
        /// <summary>
        /// True while the edit text is the value; SetMethodResult can set it to false, and only the
        /// constructor sets it back to true.
        /// </summary>
        protected bool lEditableResult;

        [ClipperCallingConvention()]
        public override void Clear(params __Usual[] a)
        {
            base.Clear();

            if (!Empty(oSLE))
            {
                oSLE.TextValue = ((__Usual) "");
                // Goes through the Value setter, so in non-editable mode the stored method result
                // is replaced by an empty string too.
                Value = ((__Usual) "");
            }
        }

        [ClipperCallingConvention()]
        public override void _DoSetReadOnly(params __Usual[] a)
        {
            // Does nothing while the element is disabled, so the read-only state is not applied
            // until a later call.
            if (lEnabled)
            {
                if (lIsReadOnly)
                {
                    if (!Empty(oClear))
                        oClear.Disable();

                    if (!Empty(oCon))
                        oCon.Disable();
                }
                else
                {
                    if (!Empty(oClear))
                        oClear.Enable();

                    if (!Empty(oCon))
                        oCon.Enable();
                }

                if (!Empty(oSLE))
                {
                    // The edit is writable only when the element is writable and its text is the
                    // value; a stored method result is never typed over.
                    if (!lIsReadOnly && lEditableResult)
                        oSLE.ReadOnly = ((__Usual) false);
                    else
                        oSLE.ReadOnly = ((__Usual) true);
                }
            }
        }

        public override unsafe void _MarkElement(MarkType nType)
        {
            if (((nType == MarkType.ExternalValue) || (nType == MarkType.NoExternalValue)) && (!Empty(oSLE)))
            {
                bool lChange;
                // lChange is true only if the background really toggles between set and NIL, so
                // the message below is sent once per change.
                if (nType == MarkType.ExternalValue)
                {
                    lChange = Empty(oSLE.Background);
                    oSLE.Background = ((__Usual)(new Brush(((__Usual) new Color(4)))));
                }
                else
                {
                    lChange = !Empty(oSLE.Background);
                    oSLE.Background = __Usual._NIL;
                }

                if (lChange)
                    VulcanVOWin32APILibrary.Functions.SendMessage(oSLE.Handle(), 512u, 0u, 0);
            }
            else
            {
                base._MarkElement(nType);
            }
        }


        [ClipperCallingConvention()]
        public override void Disable(params __Usual[] a)
        {
            base.Disable();

            if (!Empty(oClear))
                oClear.Disable();

            // Dropping the method result makes HasChanged false in non-editable mode; Enable does
            // not bring it back.
            oMethodResult = null;
            if (!Empty(oSLE))
            {
                oSLE.Value = ((__Usual) "");
                oSLE.Disable();
            }
        }

        unsafe private void* GetMoveOwnerAlignmentOnly(void* ptOrgOA)
        {
            void* ret;

            // Unpacks the pointer value as an int: each nibble is masked out and divided by a
            // fixed constant, giving eight values.
            uint anWidth = ((uint) (((int) ptOrgOA & unchecked((int) 0xF0000000)) / 0x0F000000));
            uint anHeight = ((uint) (((int) ptOrgOA & 0x0F000000) / 0x00F00000));
            uint anXOffset = ((uint) (((int) ptOrgOA & 0x00F00000) / 0x000F0000));
            uint anYOffset = ((uint) (((int) ptOrgOA & 0x000F0000) / 0x0000F000));
            uint anWidthParent = ((uint) (((int) ptOrgOA & 0x0000F000) / 0x00000F00));
            uint anHeightParent = ((uint) (((int) ptOrgOA & 0x00000F00) / 0x000000F0));
            uint anXOffsetParent = ((uint) (((int) ptOrgOA & 0x000000F0) / 0x0000000F));
            uint anYOffsetParent = ((uint) (((int) ptOrgOA & 0x0000000F) / 0x00000001));

            uint anXNew, anWidthNew;
            // Adds two fractions: (anWidthParent/anHeightParent) + (anWidth/anHeight). Example 1/3
            // + 1/2 gives anXNew = 1*2 + 1*3 = 5 and anWidthNew = 2*3 = 6.
            if (anHeight != anHeightParent)
            {
                // The zero clamp applies only when the denominators differ, so a product of zero
                // cannot result there.
                anHeight = ((uint) Max((__Usual) anHeight, (__Usual) 1));
                anHeightParent = ((uint) Max((__Usual) anHeightParent, (__Usual) 1));
                anXNew = ((anWidthParent * anHeight) + (anWidth * anHeightParent));
                anWidthNew = (anHeight * anHeightParent);
            }
            else
            {
                // With equal denominators only the numerators are added, and the shared
                // denominator is kept.
                anXNew = anWidthParent + anWidth;
                anWidthNew = anHeight;
            }

            uint anYNew, anHeightNew;
            // Does the same fraction addition for the vertical pair.
            if (anYOffset != anYOffsetParent)
            {
                anYOffset = ((uint) Max((__Usual) anYOffset, (__Usual) 1));
                anYOffsetParent = ((uint) Max((__Usual) anYOffsetParent, (__Usual) 1));
                anYNew = ((anXOffsetParent * anYOffset) + (anXOffset * anYOffsetParent));
                anHeightNew = (anYOffset * anYOffsetParent);
            }
            else
            {
                anYNew = anXOffsetParent + anXOffset;
                anHeightNew = anYOffset;
            }

            // Writes each result as decimal digits after four zeros and parses the whole string as
            // hex to form the new alignment value.
            string newOwnerAlignment = $"0000{anXNew}{anWidthNew}{anYNew}{anHeightNew}";
            void* ptNewOA = (void*) int.Parse(newOwnerAlignment, System.Globalization.NumberStyles.HexNumber);

            ret = ptNewOA;
            return (ret);
        }

        public virtual PushButton ClearButton
        {
            get
            {
                PushButton ret = oClear;
                return (ret);
            }
        }

        public override bool Click(Control oCon)
        {
            bool ret;
            // Shows the "not implemented" message over the owner window and returns true.
            InfoBox oBox = new InfoBox(oOwner, "", Languages.Language.GetLang("LANG_REPORT_METHOD_NOT_IMPLEMENTED"));
            oBox.Show();
            ret = true;
            return (ret);
        }

        public override unsafe void Draw(Window oOwner, Point oPoint)
        {

            this.oOwner = oOwner;
            // Lifts the row by one control height (20). With nSLEWidth 96 and X = 10, the edit
            // starts at 10, the select button at 108 and the clear button at 130.
            oPoint = new Point(oPoint.X, oPoint.Y - 20);

            Point oPoint2, oPoint3;
            oPoint2 = new Point(oPoint.X + nSLEWidth + nSpaceBetweenElements, oPoint.Y);
            oPoint3 = new Point(oPoint2.X + nSpaceBetweenElements + nButtonWidth, oPoint2.Y);

            PushButton oButton;

            __Usual oMovedOwnerAlignment = OwnerAlignment;

            // Only a pointer alignment is recalculated. Any other alignment value is given
            // unchanged to the buttons, and the edit always keeps the original value.
            if (IsPtr(OwnerAlignment))
                oMovedOwnerAlignment = (__Usual) (IntPtr) GetMoveOwnerAlignmentOnly((void*) OwnerAlignment);

            if (nType != 3)
            {
                oSLE = new SingleLineEdit(oOwner, -1, oPoint, new Dimension(nSLEWidth, 20), 128u);
                oSLE.SetStyle(0x00010000u);
                oSLE.SetStyle(0x00800000u, false);
                oSLE.ToolTipText = (cToolTipText);
                oSLE.OwnerAlignment = OwnerAlignment;
                oSLE.Show();
                // Types 1 and 2 land here; a read-only edit also stops its text from counting as
                // the value.
                if (nType >= 1) //sle readonly
                {
                    oSLE.ReadOnly = ((__Usual) true);
                    lEditableResult = false;
                }
            }

            oButton = new PushButton(oOwner, -1, oPoint2, new Dimension(nButtonWidth, 20));
            oButton.HyperLabel = new HyperLabel(String2Symbol(cSym), "", "", "");

            if (nType != 3)
                oButton.Image =((__Usual) (GetIcon(5u, 16)));
            else
                oButton.TextValue = ((__Usual) cButtonLable);

            oButton.SetStyle(0x00010000u);
            oButton.ToolTipText = ((__Usual) cToolTipText);
            oButton.Show();

            // oCon holds the select button; SelectButton, HyperLabel and the base-class enable and
            // read-only handling all act on it.
            oCon = oButton;
            if (nType < 2)
            {
                oClear = new PushButton(oOwner, -1, oPoint3, new Dimension(nButtonWidth, 20));
                oClear.HyperLabel = new HyperLabel(String2Symbol("Clear" + cSym), "", "", "");
                oClear.Image = ((__Usual) (GetIcon(240u, 16)));
                oClear.SetStyle(0x00010000);
                oClear.Value = ((__Usual) cSym);
                oClear.OwnerAlignment = oMovedOwnerAlignment;
                oClear.Show();
            }


            PostDraw();

            // Set after PostDraw, and only when an edit exists; a button-only element keeps its
            // default alignment.
            if (nType != 3)
                oButton.OwnerAlignment = oMovedOwnerAlignment;

        }

        public override Control Control
        {
            get
            {
                // Returns the edit rather than the button, so a button-only element returns an
                // unset field here.
                Control ret = oSLE;
                return (ret);
            }
        } 

        [ClipperCallingConvention()]
        public override void Enable(params __Usual[] a)
        {
            base.Enable();

            if (!Empty(oClear))
                oClear.Enable();

            if (!Empty(oSLE))
                oSLE.Enable();
        }

        public override bool HasChanged
        {
            get
            {
                bool ret;
                // Deleted or forced changes win; otherwise whichever source currently holds the
                // value must be non-empty.
                if (lDeleted || lForceChanged)
                    ret = true;
                else if ((lEditableResult && !Empty(oSLE) && !Empty(oSLE.TextValue)) ||
                         (!lEditableResult && !Empty(__Usual.op_Implicit(oMethodResult))))
                    ret = true;
                else
                    ret = false;

                return (ret);
            }
        }

        [ClipperCallingConvention()]
        public override void Hide(params __Usual[] a)
        {
            base.Hide();

            if (!Empty(oClear))
                oClear.Hide();

            if (!Empty(oSLE))
                oSLE.Hide();
        }



        public virtual HyperLabel HyperLabel
        {
            get
            {
                HyperLabel ret;
                ret = (HyperLabel) __Usual.ToObject(oCon.HyperLabel);
                return (ret);
            }
        } // HyperLabel

        /// <summary>
        /// Arguments are positional and optional; each missing argument stays unset and is then
        /// given its default below.
        /// </summary>
        [ClipperCallingConvention("cSym", "nType", "cButtonLable", "cToolTipText", "oDimension")]
        public GUIElementButton(params __Usual[] a)
        {
            __Usual uSym = default, uType = default, uButtonLable = default, uToolTipText = default, oDimension = default;
            if (a != null && a.Length > 0)
            {
                uSym = a[0];
                if (a.Length > 1)
                {
                    uType = a[1];
                    if (a.Length > 2)
                    {
                        uButtonLable = a[2];
                        if (a.Length > 3)
                        {
                            uToolTipText = a[3];
                            if (a.Length > 4)
                            {
                                oDimension = a[4];
                            }
                        }
                    }
                }
            }


            lGetDataFromTextField = false;
            nSpaceBetweenElements = 2;
            nSLEWidth = 96;
            nButtonWidth = 20;

            cButtonLable = "";
            cSym = "";
            lEditableResult = true;
            uSym = Empty(uSym) ? (__Usual) String.Empty : uSym;
            Default(ref uType, 0);
            uButtonLable = Empty(uButtonLable) ? (__Usual) String.Empty : uButtonLable;
            uToolTipText = Empty(uToolTipText) ? (__Usual) String.Empty : uToolTipText;

            CanAssignWidth = true; //for compatiblity
            // Without a dimension, type 3 gets 45x20 and the others get 96 + 2*2 + 2*20 = 140
            // wide.
            if (Empty(oDimension))
            {
                if (uType == 3) //no SLE => explicit only button
                {
                    oDimension = new Dimension(45, 20);
                    nButtonWidth = 45;
                }
                else
                    oDimension = new Dimension((__Usual) (nSLEWidth + 2 * nSpaceBetweenElements + 2 * nButtonWidth), 20);
            }
            else
            {
                if (uType == 3)
                    nButtonWidth = (int) IVarGet(__Usual.ToObject(oDimension), "Width");
            }

            cSym = ((string) uSym);
            nType = ((int) uType);
            cButtonLable = ((string) uButtonLable);
            cToolTipText = ((string) uToolTipText);
            oSize = ((Dimension) (__Usual. ToObject(oDimension)));

            // The edit gets the remaining width. A width of 140 gives 96 for types 0 and 1, which
            // have two buttons, and 118 for types 2 and 3, which have one.
            if (nType < 2)
                nSLEWidth = ((int) oSize.Width - (2 * nSpaceBetweenElements + 2 * nButtonWidth));
            else
                nSLEWidth = ((int) oSize.Width - (nSpaceBetweenElements + nButtonWidth));
        }

        public virtual PushButton SelectButton
        {
            get
            {
                PushButton ret;
                ret = ((PushButton) oCon);
                return (ret);
            }
        } // SelectButton

        public virtual void SetMethodResult(string cText, object oValue)
        {
                // Needs oSLE to exist, so Draw must have run with a type other than 3.
                oSLE.TextValue = ((__Usual) cText);
                oMethodResult = oValue;
                // Only a string value that differs from the shown text switches to method-result
                // mode; a string[] or other non-string value never changes the flag.
                if (IsString(__Usual.op_Implicit(oValue)) && !StrEquals(cText, AsString(__Usual.op_Implicit(oValue))))
                    lEditableResult = false;
        }

        public virtual string TextValue
        {
            get
            {
                var ret = (string)oSLE.TextValue;
                return ret;
            }
        } // TextValue
        public override __Usual Value
        {
            get
            {
                __Usual ret;
                // A button-only element always reports 0.
                if (nType == 3) // method button only
                    ret = 0;
                else if (lEditableResult)
                    ret = oSLE.TextValue;
                else
                    ret = (__Usual) (oMethodResult);

                return (ret);
            }
            set
            {
                if (nType == 3) //method button only
                    { }
                else if (lEditableResult)
                    SetMethodResult(AsString(value), AsString(value));
                else if (Empty(value))
                    SetMethodResult("", AsString(value));
                else if (__InternalSend(value, "GetType", new __Usual[] {}) == (__Usual) (object) typeof(string[]))
                    SetMethodResult(Languages.Language.GetLang("LANG_SET"), (string[]) Vulcan.__Usual.ToObject(value));
                else
                    SetMethodResult(Languages.Language.GetLang("LANG_SET"), AsString(value));
            }
        } // Value

        public override int Width
        {
            set
            {
                oSize = new Dimension(value, 20);
                // Always subtracts two buttons, whatever nType is, and does not change controls
                // that are already drawn.
                nSLEWidth = ((int) oSize.Width - (2 * nSpaceBetweenElements + 2 * nButtonWidth));
            }
        }
    } // GUIElementButton
}
