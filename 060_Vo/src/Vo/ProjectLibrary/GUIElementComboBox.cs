using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Integration;
using Infrastructure.DynGUI;
using static VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// This GUIElement models the following _GUIDefine types.
    /// 
    /// DB_COMBOBOX           4
    /// DB_LISTBOX            5
    /// DB_COMBONUMERIC       6
    /// DB_COMBOBOX_DROPDOWN  7
    /// 
    /// If the GUIElement shall be readonly (as defined by lIsReadOnly)
    /// then a read only edit control is shown instead of the combobox.
    /// 
    /// </summary>
    /// <summary>The dynamic GUI's combo box kinds (the VO defines listed above).</summary>
    internal static class _GUIDefine
    {
        internal const int DB_COMBOBOX = 4;
        internal const int DB_LISTBOX = 5;
        internal const int DB_COMBONUMERIC = 6;
        internal const int DB_COMBOBOX_DROPDOWN = 7;
    }

    public class GUIElementComboBox : GUIElement
    {
        /// <summary>
        /// One of the _GUIDefine codes DB_COMBOBOX, DB_LISTBOX, DB_COMBONUMERIC or
        /// DB_COMBOBOX_DROPDOWN; the constructor maps any other value to DB_COMBOBOX.
        /// </summary>
        protected int nType;
        protected __Array aElems;
        protected bool lSort;
        /// <summary>
        /// Tracks whether the element is meant to be visible, so a later read-only toggle shows the
        /// right control only when the element is on screen.
        /// </summary>
        protected bool lControlShown;

        /// <summary>
        /// Created in Draw, so members that touch it without a null check must not run before Draw.
        /// </summary>
        private ReadOnlyComboboxControl oReadOnlyControl;

        public override Vulcan.VO.Control Control
        {
            get
            {
                // Callers get whichever control is actually visible, so focus and alignment go to
                // the read-only box while locked.
                if (lIsReadOnly)
                { return oReadOnlyControl; }
                else
                { return base.Control; }
            }
        }

        public override void ResetDefaultValues(params __Usual[] anArgs)
        {
            oReadOnlyControl.ValueChanged = false;
            oReadOnlyControl.ToolTipText = this.cToolTipText;
            base.ResetDefaultValues();
        }

        public override void Show(params __Usual[] anArgs)
        {
            // The base shows oCon first; when read-only it is hidden again at once so only the
            // read-only box stays visible.
            base.Show();

            if (lIsReadOnly)
            {
                this.oCon.Hide();
                this.oReadOnlyControl.Show();
            }

            lControlShown = true;
        }


        public override Vulcan.__Usual OwnerAlignment
        {
            set
            {
                base.OwnerAlignment = value;
                // The setter can run before Draw has created the read-only control.
                if (this.oReadOnlyControl != null)
                {
                    this.oReadOnlyControl.OwnerAlignment = value;
                }
            }
        }

        public override void Clear(params __Usual[] anArgs)
        {
            this.oReadOnlyControl.TextValue = "";
            base.Clear();
        }

        public override void Hide(params __Usual[] anArgs)
        {
            base.Hide();
            // Hide can be called before Draw, when the read-only control does not exist yet.
            if (this.oReadOnlyControl != null)
            {
                this.oReadOnlyControl.Hide();
            }

            lControlShown = false;
        }

        public override void PostDraw(params __Usual[] anArgs)
        {
            base.PostDraw();
            this.oReadOnlyControl.OwnerAlignment = this.nOwnerAlignment;
        }

        public override void SetBackground(Brush oBrush)
        {
            base.SetBackground(oBrush);
            this.oReadOnlyControl.Background = oBrush;
        }

        /// <summary>
        /// DB_COMBOBOX_DROPDOWN, DB_LISTBOX and DB_COMBOBOX_NUMERIC because they allow values that are not
        /// in the array. Hence they cannot be submitted as read only controls.
        /// </summary>
        public override void _DoSetReadOnly(params __Usual[] anArgs)
        {
            if (lIsReadOnly)
            {
                // Disabling as well as hiding keeps the combobox out of tab order and input while
                // the read-only box stands in for it.
                this.oCon.Disable();

                // Text is copied only on a real state change, so repeated calls do not overwrite a
                // value loaded meanwhile.
                if (lIsReadOnlyChanged)
                {
                    this.oReadOnlyControl.TextValue = ((ComboBox)this.oCon).TextValue;
                }

                this.oReadOnlyControl.ReadOnly = true;
                this.oCon.Hide();

                // A hidden element must stay hidden; Show will reveal the read-only box later.
                if (lControlShown)
                {
                    this.oReadOnlyControl.Show();
                }
            }
            else
            {
                // Only re-enable if the element was enabled before it was locked; a disabled
                // element stays disabled.
                if (this.lEnabled)
                {
                    this.Enable();
                }

                if (lIsReadOnlyChanged)
                {
                    ((ComboBox)this.oCon).TextValue = this.oReadOnlyControl.TextValue;
                }

                // The read-only box stays read-only in both states; only its visibility changes.
                this.oReadOnlyControl.ReadOnly = true;
                this.oReadOnlyControl.Hide();
                if (lControlShown)
                {
                    this.oCon.Show();
                }
            }
        }


        public override void Draw(Window oOwner, Point oPoint)
        {
            ComboBox    oComboBox;
            Int32       nStyle;

            // Style 2 (drop-down with an edit) for the kinds that accept typed values, 3 (drop-down
            // list) for the pick-only kinds.
            if (this.nType == _GUIDefine.DB_COMBOBOX_DROPDOWN || 
                this.nType == _GUIDefine.DB_COMBONUMERIC)
            { nStyle = 2; }
            else
            { nStyle = 3; }

            // Combobox and Listbox ditto le issue with the border around the selected item since windows did 
            // cut off a pixel in the top of it so the highlighted border wasnt fully displayed.

            oComboBox = new _ComboBox
                (
                     oOwner,
                     -1,
                     new Point(oPoint.X, oPoint.Y - this.oSize.Height - 50),  // Fixes some weird gui issue w windows
                     new Dimension(oSize.Width, oSize.Height + 50),
                     nStyle,
                     0x00210040      // WS_VSCROLL | WS_TABSTOP | CBS_AUTOHSCROLL
                );

            // Sorting is on by default; the constructor defaults lSort to true.
            if (lSort)
            {
                oComboBox.SetStyle((uint)0x100, true);      // CBS_SORT
            }

            // Resize and add a empty element in the start of the list.
            __Array aTemp;
            // A list box gets a leading blank entry so the user can pick "no value"; e.g.
            // {"A","B"} becomes {"","A","B"}. The copy leaves aElems unchanged.
            if (this.nType == _GUIDefine.DB_LISTBOX && ALen(this.aElems) > 0)
            {
                aTemp = ACloneShallow(this.aElems);
                AAdd(aTemp, "");
                AIns(aTemp, 1);

                // When the items are pairs, the blank entry must be a pair too, or FillUsing would
                // get mixed shapes.
                if (IsArray(this.aElems.__GetElement(0)))
                { aTemp.__SetElement(new __Array(new __Usual[] { "", "" }), 0); }
                else
                { aTemp.__SetElement("", 0); }
            }
            else
            {
                aTemp = this.aElems;
            }
            oComboBox.FillUsing((__Array)aTemp);

            oComboBox.ToolTipText = cToolTipText;

            oComboBox.Show();

            this.oCon = oComboBox;

            // The read-only box sits at the original position and size, without the 50 pixel
            // extension added to the combobox.
            this.oReadOnlyControl = new ReadOnlyComboboxControl
                (
                    oOwner,
                    -1,
                    new Point(oPoint.X, oPoint.Y - this.oSize.Height),
                    this.oSize,
                    (uint)0x00010080,       // WS_TABSTOP | ES_AUTOHSCROLL
                    __Usual.op_Implicit(this)
                );

            // The border is removed so the locked box looks like plain text.
            this.oReadOnlyControl.SetStyle((uint)0x00800000, false);     // WS_BORDER
            this.oReadOnlyControl.ReadOnly = true;

            if (!Empty(this.oFieldSpec))
            {
                this.oCon.FieldSpec = this.oFieldSpec;
            }

            this.oCon.ToolTipText = this.cToolTipText;

            this.PostDraw();
        }
        

        public GUIElementComboBox(params __Usual[] anArgs) : base()
        {
            __Usual uParam1 = __Usual._NIL, uType = __Usual._NIL, uDimension = __Usual._NIL, uToolTipText = __Usual._NIL, uSort = __Usual._NIL;

            if (anArgs != null && anArgs.Length > 0)
            {
                uParam1 = anArgs[0];
                if (anArgs.Length > 1)
                {
                    uType = anArgs[1];
                    if (anArgs.Length > 2)
                    {
                        uDimension = anArgs[2];
                        if (anArgs.Length > 3)
                        {
                            uToolTipText = anArgs[3];
                            if (anArgs.Length > 4)
                            {
                                uSort = anArgs[4];
                            }
                        }
                    }
                }
            }

            // A new element counts as shown until Hide is called.
            this.lControlShown = true;

            if (Empty(uDimension))
            {
                uDimension = (__Usual)new Dimension(new __Usual[]{140, 20});
            }

            // Reused as the data source of the read-only control, so it must be a string and not
            // nil or false.
            uToolTipText = Empty(uToolTipText) ? (__Usual)string.Empty : uToolTipText;   // because uToolTipText is used both when drawing the control and as datasource for the readonly control we make sure it is an empty string not nil or false
            Default(ref uType, _GUIDefine.DB_COMBOBOX);
            Default(ref uSort, (__Usual)true);
            this.lSort = uSort;
            this.CanAssignWidth = true;

            if (uType != _GUIDefine.DB_COMBOBOX && uType != _GUIDefine.DB_LISTBOX
                && uType != _GUIDefine.DB_COMBONUMERIC && uType != _GUIDefine.DB_COMBOBOX_DROPDOWN)
            {
                // unknown types fall back to a plain combobox
                uType = _GUIDefine.DB_COMBOBOX;
            }

            this.oSize          = (Dimension)__Usual.ToObject(uDimension);
            this.cToolTipText   = (String)uToolTipText;
            this.nType          = (Int32)uType;

            if (Empty(uParam1))
            {
                // An empty array keeps ALen and FillUsing in Draw working when no elements are
                // given.
                this.aElems = new __Array(new __Usual[0]);              // Ensure empty array
            }
            else if (IsArray(uParam1))
            {
                this.aElems     = (__Array)uParam1;
            }
            else
            {
                // Any non-array value must be an object array here, or the cast throws.
                this.aElems     = global::Library.Functions.ToVoArray((object[])__Usual.ToObject(uParam1));      // Transform from any object not array to an array
            }
        }

        public override void Load(DynamicFieldData OFD)
        {
            this.oCon.Value = OFD.Value;
            PostLoad(OFD);
            // Keeps the read-only box in step with the loaded value, after PostLoad.
            oReadOnlyControl.TextValue = this.oCon.TextValue;
        }

        public virtual Int32 Type
        {
            get { return nType; }
        }

        public override Vulcan.__Usual Value
        {
            get
            {
                // Empty values come back as "" so HasChanged compares strings, but a logical false
                // is still returned as false.
                return (__Usual)(Empty(this.oCon.Value) && !IsLogic(this.oCon.Value) ? "" : this.oCon.Value);
            }
            set
            {
                oCon.Value = value;
                // Setting the value also refreshes the text shown while locked.
                oReadOnlyControl.TextValue = this.oCon.TextValue;
            }
        }

        public override bool  HasChanged
        {
	        get 
	        { 
                // Compares the string form of the current value with the stored original value.
                return this.lForceChanged || this.lDeleted || 
                        !global::Library.Functions.StrEqualsNulls(AsString(this.Value), this.cOrgValue); 
            }
        }

        public override int Width
        {
            // Only the width changes; the height stays as it was.
            set { this.oSize = new Dimension((__Usual)value, (__Usual)oSize.Height); }
        }
    }
}
