/*
 * Lets one detail dialog edit either a single database record or several records at once. Each
 * add-control method draws a row (label, optional checkbox, element) through a DynamicGUIDrawer
 * and records a binding row in aGUIElementBindings. After drawing, _PostDrawControls ties
 * checkboxes to their elements and builds the element collection used for click handling.
 * LoadMultiple stores the items, clears the checkboxes and, through _FillCommonData, shows only
 * values shared by every item. Save then writes each checked element's value into every item and
 * saves each record. With lWithCheckBoxes off, elements bind straight to the container and saving
 * falls back to the base window.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;
using LibFunctions = Library.Functions;

#pragma warning disable 1591
namespace Vulcan.BaseLib
{
    /// <summary>
    /// Abstract class - an extension to DBItemDetailWindow that supports multi editing.
    /// In order to use it, inherit your Detail window from this class and do not inherit from DBItemDetailWindow
    /// Note that buttons etc CANNOT have a name that is the same as the database fields - otherwise you get an error when saving. I recommend you to use strings 'btnEast', 'btnNEast','btnNorth' etc.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class MultipleDBItemDetailDialog : DBItemDetailWindow
    {
        /// <summary>
        /// Records being edited together, set by LoadMultiple; Save writes values into each of them
        /// and saves each one.
        /// </summary>
        protected __Array aItems;
        /// <summary>
        /// One row per bound element: checkbox (or null for read-only rows), element, control
        /// property symbol, then either the item property symbol (4 entries) or a method-name stem
        /// and its parameter (5 entries). _FillCommonData and Save tell the two forms apart by this
        /// length.
        /// </summary>
        protected __Array aGUIElementBindings;
        /// <summary>
        /// Chooses the multi-edit layout. When true each row gets a checkbox and only checked rows
        /// are saved. When false elements are bound straight to the container.
        /// </summary>
        protected bool lWithCheckBoxes;
        protected bool lAddOkCancelButtons;
        /// <summary>
        /// Built by _PostDrawControls; ButtonClick and LoadMultiple read it, so drawing must have
        /// finished before they run.
        /// </summary>
        protected GUIElementCollection oGUIElementCollection;
        /// <summary>
        /// When true, Load and LoadMultiple redraw the controls on every call, switching
        /// lWithCheckBoxes off for one record and on for several.
        /// </summary>
        protected bool lUseLoadForDraw = false;
        protected bool lIgnoreQueryClose = false;
        /// <summary>
        /// Cleared, it lets LoadMultiple skip showing the values the items share.
        /// </summary>
        protected bool lFillCommonData = true;
        /// <summary>
        /// Puts the checkbox in column 0 before the label instead of column 1 after it;
        /// _PostDrawControls and LoadMultiple look for the checkbox at that column.
        /// </summary>
        protected bool lCheckBoxBeforeLabel;

        #region New variables and methods for MultipleDBItemDetailDialog
        /// <summary>
        /// The records passed to the latest LoadMultiple call.
        /// </summary>
        public virtual __Array Items
        {
            get
            {
                return aItems;
            }
        }

        /// <summary>
        /// Uses alignment 0 for the label and checkbox.
        /// </summary>
        public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, __Symbol sItemProperty)
        {
            this._AddControl(oDrawer, cLabel, oGE, sControlProperty, sItemProperty, 0);
            return;
        }

        /// <summary>
        /// Draws one row and records its binding. With checkboxes the row is checkbox, label,
        /// element or label, checkbox, element, and the container binding happens only if a
        /// container is set, since multi-edit saving goes through aGUIElementBindings instead.
        /// Without checkboxes the container is used unconditionally, so it must be set beforehand.
        /// </summary>
        public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, __Symbol sItemProperty, __Usual oLabelOwnerAlignment)
        {
            GUIElementFixedText oLabel;
            GUIElementLogical oLogical;
            oLabel = new GUIElementFixedText(cLabel);
            oLabel.OwnerAlignment = oLabelOwnerAlignment;
            if (lWithCheckBoxes)
            {
                oLogical = new GUIElementLogical();
                oLogical.OwnerAlignment = oLabelOwnerAlignment;
                if (lCheckBoxBeforeLabel)
                {
                    oDrawer.Add(new __Array(new __Usual[] { __Usual.op_Implicit(oLogical), oLabel, __Usual.op_Implicit(oGE) }));
                }
                else
                {
                    oDrawer.Add(new __Array(new __Usual[] { oLabel, __Usual.op_Implicit(oLogical), __Usual.op_Implicit(oGE) }));
                }
                // The 4-entry form tells _FillCommonData and Save to read and write the item
                // property directly.
                RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oLogical), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);
                }
            }
            else
            {
                oDrawer.Add(new __Array(new __Usual[] { oLabel, __Usual.op_Implicit(oGE) }));
                oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);
            }
            return;
        }

        /// <summary>
        /// Like _AddControl, but returns the new checkbox so a caller can hang more elements on it,
        /// for example through _AddOnlyToBindings; returns null without checkboxes. When the
        /// checkbox follows the label, the label goes to the drawer as its separate label argument
        /// rather than as a fixed-text element.
        /// </summary>
        public virtual GUIElementLogical _AddControl2(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, __Symbol sItemProperty)
        {
            GUIElementLogical oReturn;
            if (lWithCheckBoxes)
            {
                oReturn = new GUIElementLogical();
                if (lCheckBoxBeforeLabel)
                {
                    oDrawer.Add(new __Array(new __Usual[] { __Usual.op_Implicit(oReturn), new GUIElementFixedText(cLabel), __Usual.op_Implicit(oGE) }));
                }
                else
                {
                    oDrawer.Add(cLabel, new __Array(new __Usual[] { __Usual.op_Implicit(oReturn), __Usual.op_Implicit(oGE) }));
                }
                RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oReturn), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);
                }
            }
            else
            {
                // The value returned by bind is what gets drawn next to the label here.
                oDrawer.Add(cLabel, oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty));
                oReturn = null;
            }
            return oReturn;
        }

        /// <summary>
        /// Uses alignment 0 for the label and checkbox.
        /// </summary>
        public virtual void _AddControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, string cItemMethodBase, __Usual uParam)
        {
            this._AddControlBindMethod(oDrawer, cLabel, oGE, sControlProperty, cItemMethodBase, uParam, 0);
            return;
        }

        /// <summary>
        /// Same layout as _AddControl, but the item value is reached through methods named from
        /// cItemMethodBase. _FillCommonData calls "get" plus the stem with uParam, and Save calls
        /// "set" plus the stem with uParam and the value. For example, stem "Price" with param 2
        /// gives getPrice(2) and setPrice(2, value).
        /// </summary>
        public virtual void _AddControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, string cItemMethodBase, __Usual uParam, __Usual oLabelOwnerAlignment)
        {
            GUIElementFixedText oLabel;
            GUIElementLogical oLogical;
            oLabel = new GUIElementFixedText(cLabel);
            oLabel.OwnerAlignment = oLabelOwnerAlignment;
            if (lWithCheckBoxes)
            {
                oLogical = new GUIElementLogical();
                oLogical.OwnerAlignment = oLabelOwnerAlignment;
                if (lCheckBoxBeforeLabel)
                {
                    oDrawer.Add(new __Array(new __Usual[] { __Usual.op_Implicit(oLogical), oLabel, __Usual.op_Implicit(oGE) }));
                }
                else
                {
                    oDrawer.Add(new __Array(new __Usual[] { oLabel, __Usual.op_Implicit(oLogical), __Usual.op_Implicit(oGE) }));
                }
                // Five entries mark this binding as method-based for _FillCommonData and Save.
                RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oLogical), __Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam }));
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bindMethod(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam);
                }
            }
            else
            {
                oDrawer.Add(new __Array(new __Usual[] { oLabel, __Usual.op_Implicit(oGE) }));
                oContainer.bindMethod(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam);
            }
            return;
        }

        /// <summary>
        /// Override to handle checkbox clicks
        /// </summary>
        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] args)
        {
            __Usual oControlEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oControlEvent = args[0];
            }
            Vulcan.VO.Control oControl;
            // The base handler runs first; afterwards the clicked control is mapped back to its
            // GUIElement so a checkbox click can enable or disable its children.
            base.ButtonClick(oControlEvent);

            oControl = (Vulcan.VO.Control)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
            if (!RT.Empty(oControl))
            {
                GUIElement oGE;
                oGE = oGUIElementCollection.GetGUIElementFromControl(oControl);
                if (!RT.Empty(__Usual.op_Implicit(oGE)))
                {
                    // Click reports whether the click changed anything; only then is the dialog
                    // marked changed, which Save requires before it writes.
                    if (oGE.Click(oControl))
                    {
                        lHasChanged = true;
                    }
                }
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Read-only version of _AddControlBindMethod. With checkboxes, an empty 13x20 fixed text
        /// takes the checkbox's place so the row lines up with editable rows. The binding's first
        /// entry is null, so Save never writes the row back and _FillCommonData never resets it.
        /// _FillCommonData still shows its common value through the get method.
        /// </summary>
        public virtual void _AddReadOnlyControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, string cItemMethodBase, __Usual uParam, __Usual oLabelOwnerAlignment)
        {
            GUIElementFixedText oLabel;
            GUIElementFixedText oLogical;
            oLabel = new GUIElementFixedText(cLabel);
            oLabel.OwnerAlignment = oLabelOwnerAlignment;
            if (lWithCheckBoxes)
            {
                oLogical = new GUIElementFixedText("", new Dimension(13, 20));
                oLogical.OwnerAlignment = oLabelOwnerAlignment;
                if (lCheckBoxBeforeLabel)
                {
                    oDrawer.Add(new __Array(new __Usual[] { oLogical, oLabel, __Usual.op_Implicit(oGE) }));
                }
                else
                {
                    oDrawer.Add(new __Array(new __Usual[] { oLabel, oLogical, __Usual.op_Implicit(oGE) }));
                }
                oGE.SetReadOnly(true);
                RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit((object)null), __Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam }));
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bindMethodReadOnly(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam);
                }
            }
            else
            {
                oDrawer.Add(new __Array(new __Usual[] { oLabel, oContainer.bindMethodReadOnly(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam) }));
            }
            return;
        }

        /// <summary>
        /// For a single record with lUseLoadForDraw set, the controls are redrawn without
        /// checkboxes before the base window loads the record.
        /// </summary>
        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            if (lUseLoadForDraw)
            {
                lWithCheckBoxes = false;
                this._DrawControlsOnLoad(new __Array(new __Usual[] { __Usual.op_Implicit(oItem) }));
            }
            return base.Load(oItem, lForceReload);
        }

        /// <summary>
        /// With lIgnoreQueryClose set, closing is allowed without asking the base window.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] args)
        {
            __Usual oE = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oE = args[0];
            }
            __Usual uResult;
            if (lIgnoreQueryClose)
            {
                uResult = true;
            }
            else
            {
                uResult = base.QueryClose(oE);
            }
            return uResult;
        }

        //Somebody has constructed a group of controls in their own DynamicGUIDrawer, and wants it added to this window, with checkboxes
        public virtual void _AddControlsFromArray(DynamicGUIDrawer oDrawer, string cLabel, __Array aGUIElements, __Array aControlProperties, __Array aItemProperties)
        {
            // One checkbox is shared by the whole group, so checking it saves every element in it.
            // Without checkboxes it stays null and is not used.
            GUIElementLogical oGE = null;
            int cnt;
            int iMax;
            if (lWithCheckBoxes)
            {
                oGE = new GUIElementLogical();
            }
            // The three arrays are read in parallel by index, so aControlProperties and
            // aItemProperties need at least as many entries as aGUIElements.
            iMax = (int)RT.ALen(aGUIElements);
            for (cnt = 0; cnt < iMax; cnt++)
            {
                if (lWithCheckBoxes)
                {
                    RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oGE), aGUIElements.__GetElement(cnt), aControlProperties.__GetElement(cnt), aItemProperties.__GetElement(cnt) }));
                }
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bind(aGUIElements.__GetElement(cnt), aControlProperties.__GetElement(cnt), aItemProperties.__GetElement(cnt));
                }
                else if (!lWithCheckBoxes)
                {
                    LibFunctions.DebugOutput("ERROR: Adding for single edit, but no container set!");
                }
            }
            // The group is drawn as a single row: checkbox and label first when
            // lCheckBoxBeforeLabel is set, otherwise handed to the drawer with cLabel as its
            // label.
            if (lWithCheckBoxes)
            {
                if (lCheckBoxBeforeLabel)
                {
                    oDrawer.Add(LibFunctions.ArrayMerge(new __Array(new __Usual[] { __Usual.op_Implicit(oGE), new GUIElementFixedText(cLabel) }), aGUIElements));
                }
                else
                {
                    oDrawer.Add(cLabel, LibFunctions.ArrayMerge(new __Array(new __Usual[] { __Usual.op_Implicit(oGE) }), aGUIElements));
                }
            }
            else
            {
                oDrawer.Add(cLabel, aGUIElements);
            }
        }

        /// <summary>
        /// Registers an element under an existing checkbox, such as one returned by _AddControl2,
        /// without drawing anything, so the caller must place the element itself. Without
        /// checkboxes nothing is bound and only a warning is written.
        /// </summary>
        public virtual void _AddOnlyToBindings(GUIElementLogical oL, GUIElement oGE, __Symbol sControlProperty, __Symbol sItemProperty)
        {
            if (lWithCheckBoxes)
            {
                RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);
                }
            }
            else
            {
                LibFunctions.DebugOutput("WARNING: Not implemented to be used without checkboxes");
            }
            return;
        }

        /// <summary>
        /// Uses alignment 0 for the label and placeholder.
        /// </summary>
        public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, __Symbol sItemProperty)
        {
            this._AddReadOnlyControl(oDrawer, cLabel, oGE, sControlProperty, sItemProperty, 0);
            return;
        }

        /// <summary>
        /// Read-only counterpart of _AddControl using bindOnlyRead. Its 4-entry binding with a null
        /// checkbox is skipped by Save but still filled by _FillCommonData.
        /// </summary>
        public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE, __Symbol sControlProperty, __Symbol sItemProperty, __Usual oLabelOwnerAlignment)
        {
            GUIElementFixedText oLabel;
            GUIElementFixedText oLogical;
            oLabel = new GUIElementFixedText(cLabel);
            oLabel.OwnerAlignment = oLabelOwnerAlignment;
            if (lWithCheckBoxes)
            {
                oLogical = new GUIElementFixedText("", new Dimension(13, 20));
                oLogical.OwnerAlignment = oLabelOwnerAlignment;
                if (lCheckBoxBeforeLabel)
                {
                    oDrawer.Add(new __Array(new __Usual[] { oLogical, oLabel, __Usual.op_Implicit(oGE) }));
                }
                else
                {
                    oDrawer.Add(new __Array(new __Usual[] { oLabel, oLogical, __Usual.op_Implicit(oGE) }));
                }
                oGE.SetReadOnly(true);
                RT.AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit((object)null), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));
                if (!RT.Empty(__Usual.op_Implicit(oContainer)))
                {
                    oContainer.bindOnlyRead(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);
                }
            }
            else
            {
                oDrawer.Add(new __Array(new __Usual[] { oLabel, oContainer.bindOnlyRead(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty) }));
            }
            return;
        }

        /// <summary>
        /// The items argument is not used here; an override can use it to draw controls that depend
        /// on the items.
        /// </summary>
        public virtual void _DrawControlsOnLoad(__Array aDrawForItems)
        {
            this._DrawControls();
            return;
        }

        /// <summary>
        /// Empty hook where a subclass draws its rows; _DrawControlsOnLoad calls it.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void _DrawControls(params __Usual[] args)
        {
            return;
        }

        /// <summary>
        /// Shows in the bound controls only the values that all items share. It first unchecks
        /// every checkbox, then lets the container handle zero or one item itself. For several
        /// items it reads each binding on the first item, skips empty values, compares each
        /// remaining value with every other item, and blanks the element of any that differ.
        /// Example: three items with Color Red, Red, Red and Size 1, 2, 1. Color stays, Size is
        /// dropped at the second item, nCommon goes from 2 to 1, and only Color is written.
        /// </summary>
        public virtual void _FillCommonData(__Array aItems)
        {
            int cnt, cnt2, r, m, n;
            int nCommon;
            DBItem o;
            __Symbol cItemProperty = default(__Symbol);
            __Symbol cControlProperty;
            __Usual uResult;
            __Usual uValue;
            __Array aInProgress;
            GUIElement oGE;
            bool lDiffers;

            // Every path below uses the container, so without one nothing is filled.
            if (RT.Empty(__Usual.op_Implicit(this.oContainer)))
            {
                LibFunctions.DebugOutput("ERROR: In order to use fill - you must set a container fist");
                return;
            }

            //First, make sure that all checkboxes are set to off and its subitems are off
            n = (int)RT.ALen(aGUIElementBindings);
            for (cnt = 0; cnt < n; cnt++)
            {
                // Bindings from read-only rows hold null here and are left alone.
                if (RT.IsInstanceOfUsual(aGUIElementBindings.__GetElement(new int[] { cnt, 0 }), "GUIELEMENTLOGICAL"))
                {
                    GUIElementLogical oLogical = (GUIElementLogical)__Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { cnt, 0 }));
                    oLogical.Control.Value = false;
                    oLogical.EnableDisableChildren();
                }
            }
            // With no items the container is emptied, and the checkboxes stay unchecked.
            if (RT.Empty(aItems))
            {
                //Need to set container:Item = null_object to remove date from controls bound to container
                oContainer.Item = null;
                return;
            }
            m = (int)RT.ALen(aItems);
            if (m == 1)
            {
                // With one item the container shows its values itself, so no comparison is needed.
                oContainer.Item = (DBRecord)__Usual.ToObject(aItems.__GetElement(0));
                return;
            }
            //Setting Pointer to HourGlass so that user knows it will take some time
            this.Pointer = new Pointer(5);
            aInProgress = new __Array(new __Usual[0]);
            o = (DBItem)__Usual.ToObject(aItems.__GetElement(0));
            for (cnt = 0; cnt < n; cnt++)
            {
                __Array aBinding = (__Array)aGUIElementBindings.__GetElement(cnt);
                if (RT.ALen(aBinding) == 5)  //Has overriding get-method
                {
                    // The method name is built as "get" plus the stored stem and is called with
                    // the stored parameter.
                    uResult = RT.Send(__Usual.op_Implicit(o), RT.String2Symbol((string)("get" + aBinding.__GetElement(3))), aBinding.__GetElement(4));
                }
                else
                {
                    cItemProperty = (__Symbol)aBinding.__GetElement(3);
                    uResult = RT.IVarGet(o, (string)cItemProperty);
                }
                // A value empty on the first item is never shown, even if other items hold one.
                if (!RT.Empty(uResult))
                {
                    oGE = (GUIElement)__Usual.ToObject(aBinding.__GetElement(1));
                    cControlProperty = (__Symbol)aBinding.__GetElement(2);
                    if (RT.ALen(aBinding) == 5)  //Has overriding get-method
                    {
                        RT.AAdd(aInProgress, new __Array(new __Usual[] { uResult, __Usual.op_Implicit(oGE), cControlProperty, aBinding.__GetElement(3), aBinding.__GetElement(4) }));
                    }
                    else
                    {
                        RT.AAdd(aInProgress, new __Array(new __Usual[] { uResult, __Usual.op_Implicit(oGE), cControlProperty, cItemProperty }));
                    }
                }
            }
            // nCommon counts the entries still shared; each differing entry lowers it by one.
            r = (int)RT.ALen(aInProgress);
            nCommon = r;
            for (cnt = 0; cnt < r; cnt++)
            {
                __Array aEntry = (__Array)aInProgress.__GetElement(cnt);
                uValue = aEntry.__GetElement(0);
                lDiffers = false;
                if (RT.ALen(aEntry) == 4)
                {
                    cItemProperty = (__Symbol)aEntry.__GetElement(3);
                    for (cnt2 = 1; cnt2 < m; cnt2++) //Since the first items already has the correct setting
                    {
                        o = (DBItem)__Usual.ToObject(aItems.__GetElement(cnt2));
                        uResult = RT.IVarGet(o, (string)cItemProperty);
                        // The first mismatch settles the entry, so the remaining items are not
                        // checked.
                        if (!(uValue == uResult))
                        {
                            lDiffers = true;
                            nCommon--;
                            break;
                        }
                    }
                }
                else if (RT.ALen(aEntry) == 5)  //Has overriding get-method
                {
                    for (cnt2 = 1; cnt2 < m; cnt2++) //Since the first items already has the correct setting
                    {
                        o = (DBItem)__Usual.ToObject(aItems.__GetElement(cnt2));
                        uResult = RT.Send(__Usual.op_Implicit(o), RT.String2Symbol((string)("get" + aEntry.__GetElement(3))), aEntry.__GetElement(4));
                        if (!(uValue == uResult))
                        {
                            lDiffers = true;
                            nCommon--;
                            break;
                        }
                    }
                }
                if (lDiffers)
                {
                    // Clearing the element slot marks the entry as not common, so the write loop
                    // skips it.
                    aInProgress.__SetElement(__Usual.op_Implicit((object)null), new int[] { cnt, 1 });
                }
            }
            // Unsetting the container item clears every control bound through it before the common
            // values are written straight to the controls.
            oContainer.Item = null;
            // When every entry differed, nothing is written and all controls stay blank.
            if (nCommon != 0)
            {
                for (cnt = 0; cnt < r; cnt++)
                {
                    __Array aEntry = (__Array)aInProgress.__GetElement(cnt);
                    oGE = (GUIElement)__Usual.ToObject(aEntry.__GetElement(1));
                    if (!RT.Empty(__Usual.op_Implicit(oGE)))
                    {
                        uValue = aEntry.__GetElement(0);
                        cControlProperty = (__Symbol)aEntry.__GetElement(2);
                        RT.IVarPut(oGE.Control, (string)cControlProperty, uValue);
                    }
                }
            }
            // Resets the pointer changed for multi-item filling; the zero- and one-item paths
            // return before changing it.
            this.Pointer = new Pointer(6);
        }

        /// <summary>
        /// Runs with the drawn rows once drawing is done. With checkboxes, each row of at least
        /// three entries with a checkbox in the expected column gets the following entries as
        /// children: label and element when the checkbox leads, only the element when it follows
        /// the label. The rows then become oGUIElementCollection, which ButtonClick and
        /// LoadMultiple need.
        /// </summary>
        public virtual void _PostDrawControls(__Array aElems)
        {
            if (lWithCheckBoxes)
            {
                int cnt;
                int n;
                GUIElementLogical oLogical;
                n = (int)RT.ALen(aElems);
                for (cnt = 0; cnt < n; cnt++)
                {
                    __Array aRow = (__Array)aElems.__GetElement(cnt);
                    if (lCheckBoxBeforeLabel)
                    {
                        if (RT.ALen(aRow) >= 3 && RT.IsInstanceOfUsual(aRow.__GetElement(0), "GUIELEMENTLOGICAL"))
                        {
                            oLogical = (GUIElementLogical)__Usual.ToObject(aRow.__GetElement(0));
                            oLogical.AddChild(__Usual.ToObject(aRow.__GetElement(1)));
                            oLogical.AddChild(__Usual.ToObject(aRow.__GetElement(2)));
                        }
                    }
                    else
                    {
                        if (RT.ALen(aRow) >= 3 && RT.IsInstanceOfUsual(aRow.__GetElement(1), "GUIELEMENTLOGICAL"))
                        {
                            oLogical = (GUIElementLogical)__Usual.ToObject(aRow.__GetElement(1));
                            oLogical.AddChild(__Usual.ToObject(aRow.__GetElement(2)));
                        }
                    }
                }
            }
            oGUIElementCollection = new GUIElementCollection(aElems);
            if (lAddOkCancelButtons)
            {
                // The drawer is constructed with this window and the instance is not kept.
                new OKCancelButtonDrawer(this);
            }
        }

        /// <summary>
        /// Closes the dialog with result 0 without saving.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(params __Usual[] args)
        {
            this.EndDialog(0);
        }

        /// <summary>
        /// Prepares the dialog for editing several records. It either redraws the controls with
        /// checkboxes or unchecks the existing ones found in oGUIElementCollection, so
        /// _PostDrawControls must have run on that path. It then stores the items, optionally shows
        /// their common values, and clears lHasChanged so that filling is not treated as an edit.
        /// </summary>
        public virtual void LoadMultiple(__Array aItems)
        {
            GUIElementLogical oGE;

            if (lUseLoadForDraw)
            {
                lWithCheckBoxes = true;
                this._DrawControlsOnLoad(aItems);
            }
            else
            {
                __Array aGUIElementsI;
                int cnt, iMax;
                aGUIElementsI = oGUIElementCollection.GUIElements;
                iMax = (int)RT.ALen(aGUIElementsI);
                for (cnt = 0; cnt < iMax; cnt++)
                {
                    // The checkbox column is 0 or 1 depending on lCheckBoxBeforeLabel, matching
                    // the layout used when the rows were drawn.
                    if (RT.ALen(aGUIElementsI) >= 2 && RT.IsInstanceOfUsual(aGUIElementsI.__GetElement(new int[] { cnt, lCheckBoxBeforeLabel ? 0 : 1 }), "GUIELEMENTLOGICAL"))
                    {
                        oGE = (GUIElementLogical)__Usual.ToObject(aGUIElementsI.__GetElement(new int[] { cnt, lCheckBoxBeforeLabel ? 0 : 1 }));
                        oGE.Control.Value = false;
                        oGE.EnableDisableChildren();
                    }
                }
            }
            this.aItems = aItems;

            if (lFillCommonData)
            {
                this._FillCommonData(aItems);
            }

            lHasChanged = false;

            // The caption comes from the language table key for multi-item editing.
            this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");
        }

        /// <summary>
        /// Saves, clears the changed flag and closes with result 1; the result of Save is not
        /// checked.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void OK(params __Usual[] args)
        {
            this.Save();
            lHasChanged = false;
            this.EndDialog(1);
        }

        /// <summary>
        /// Writes nothing and returns false unless lHasChanged is set. In multi-edit mode it reads
        /// each binding with a checked checkbox once: Value for button elements, otherwise the
        /// named control property. It writes that value into every item, through "set" plus the
        /// stem with the parameter and value for 5-entry bindings, or through the item property
        /// otherwise. Bindings with a null checkbox, the read-only ones, are skipped.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] args)
        {
            bool lResult = false;
            int cnt, cnt2, r, m;
            DBItem o;
            __Usual uResult;
            GUIElement oGE;
            bool lCheckBoxIsActive;
            bool lIsNotify;
            if (lHasChanged)
            {
                this.Pointer = new Pointer(5);
                if (lWithCheckBoxes)
                {
                    //There are at least two items to edit, since checkbox is active
                    //Fill out array with the items to by saved
                    r = (int)RT.ALen(aGUIElementBindings);
                    m = (int)RT.ALen(aItems);
                    for (cnt = 0; cnt < r; cnt++)
                    {
                        __Array aBinding = (__Array)aGUIElementBindings.__GetElement(cnt);
                        if (RT.IsInstanceOfUsual(aBinding.__GetElement(0), "GUIELEMENTLOGICAL"))
                        {
                            lCheckBoxIsActive = ((GUIElementLogical)__Usual.ToObject(aBinding.__GetElement(0))).Value;
                            if (lCheckBoxIsActive)
                            {
                                oGE = (GUIElement)__Usual.ToObject(aBinding.__GetElement(1));
                                if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oGE), "GUIELEMENTBUTTON"))
                                {
                                    uResult = oGE.Value;
                                }
                                else
                                {
                                    uResult = RT.IVarGet(oGE.Control, (string)aBinding.__GetElement(2));
                                }
                                for (cnt2 = 0; cnt2 < m; cnt2++)
                                {
                                    o = (DBItem)__Usual.ToObject(aItems.__GetElement(cnt2));
                                    // Use of override set-property method
                                    if (RT.ALen(aBinding) == 5)
                                    {
                                        RT.Send(__Usual.op_Implicit(o), RT.String2Symbol((string)("set" + aBinding.__GetElement(3))), aBinding.__GetElement(4), uResult);
                                    }
                                    else
                                    {
                                        RT.IVarPut(o, (string)aBinding.__GetElement(3), uResult);
                                    }
                                }
                            }
                        }
                    }

                    lResult = true;
                    //Save on each record
                    lIsNotify = RT.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY");
                    m = (int)RT.ALen(aItems);
                    for (cnt = 0; cnt < m; cnt++)
                    {
                        o = (DBItem)__Usual.ToObject(aItems.__GetElement(cnt));
                        // Once one record fails to save, lResult stays false and the ternary skips
                        // Save for every later record; the owner is still notified for each item.
                        lResult = lResult ? ((DBRecord)o).Save() : false;
                        if (lIsNotify)
                        {
                            RT.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("SAVE"), o);
                        }
                    }
                }
                else
                {
                    // Single-record mode leaves saving entirely to the base window.
                    lResult = base.Save();
                }
                this.Pointer = new Pointer(6);
            }
            return lResult;
        }
        #endregion
    }
}
