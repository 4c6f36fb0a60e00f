/*
 * Builds and runs the detail form for one maintenance routine. The form has a name, a cost, an
 * interval type, a duration in hours and minutes, the staff, a control type and an operations
 * text. The interval type combo box picks one of three editors: an action list, an hour count or a
 * calendar interval. All three sit stacked in the same place, and `_SetIntervalType` shows only
 * one of them at a time. `_DrawControls` must run before `_SetIntervalType`, because it sets
 * `oGECurrentIntervalType`, which `_SetIntervalType` hides first. `Load`, `ButtonClick` and
 * `ListBoxSelect` all route interval type changes through `_SetIntervalType`. When tick boxes are
 * on, the interval editors and the duration fields are registered as bindings under their tick
 * boxes rather than bound directly.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Deployment;
using Vulcan.VO;
using Vulcan;
using Microsoft.Win32;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using static global::TdbMaintenance;

namespace Torvoza.Galtenix.Presentation.GUI.DialogContainers
{
    /// <summary> 
    /// The Window Dialog class Torvoza.Galtenix.Presentation.GUI.DialogContainers.TdbMaintenanceDetailDialog inherits MultipleDBItemDetailDialog
    /// </summary> 
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class TdbMaintenanceDetailDialog : MultipleDBItemDetailDialog
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, oItem, lWithCheckBoxes, lAddOkCancelButtons) as SelectMaintenanceDialog makes
        /// it for a new routine: the base draws the fields (tick boxes and OK/Cancel as given), then the routine is
        /// loaded, which also shows the editor of its interval type.
        /// </summary>
        public TdbMaintenanceDetailDialog(params Vulcan.__Usual[] args) : base(args[0], args[1], args[3], args[4])
        {
            // `args[2]` is left out of the base call and loaded here instead, after the base has
            // drawn the fields. Loading with `lFR` true also calls `_SetIntervalType` for the
            // record's interval type.
            Load((Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(args[2]), true);
        }

        # region defines
        /// <summary>
        /// Name field. `SetFocusInDefaultControl` puts the focus here.
        /// </summary>
        protected GUIElement oGEName;
        /// <summary>
        /// Hours part of the duration, bound to `DURATIONHOURS`.
        /// </summary>
        protected GUIElementNumeric oGEHour;
        /// <summary>
        /// Minutes part of the duration, bound to `DURATIONMINUTES`. Its field spec limits it to
        /// two digits.
        /// </summary>
        protected GUIElementNumeric oGEMinutes;
        /// <summary>
        /// Combo box whose codes "a", "h" and "c" choose which interval editor is visible.
        /// </summary>
        protected GUIElementComboBox oGEIntervalType;
        /// <summary>
        /// Element that `_AddControl2` returns for the interval type row. `ButtonClick` compares
        /// the clicked element against it to react when it is ticked.
        /// </summary>
        protected GUIElementLogical oGEIntervalTypeLogic;
        protected GUIElementComboBox oGEIntervalTypeAction;
        protected GUIElementComboBox oGEIntervalTypeCalender;
        protected GUIElementNumeric oGEIntervalTypeHours;
        /// <summary>
        /// Whichever of the three interval editors is shown now. After drawing it starts as the
        /// calendar combo box.
        /// </summary>
        protected GUIElement oGECurrentIntervalType;
        /// <summary>
        /// Label placed left of the interval editors. `_SetIntervalType` rewrites its text for each
        /// type.
        /// </summary>
        protected GUIElementFixedText oGECurrentIntervalTypeDesc;
        #endregion
        [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { })]
        public override void _DrawControls(params __Usual[] a) {
            oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
            DynamicGUIDrawer cdrawer;
            TdbManager oSPTdbManager = ((TdbManager)(this.oProject.TdbManager));
            __Array aMaintenanceIntervalOptions = oSPTdbManager.MaintenanceIntervalOptions;
            __Array aMaintenanceStaffs = oSPTdbManager.MaintenanceStaffs;
            __Array aMaintenanceInternalControlOptions = oSPTdbManager.MaintenanceInternalControlOptions;
            GUIElementLogical oGELDuration = null;
            GUIElementComboBox oGEInternalControlType;
            FieldSpec oDurationField;

            // Every group drawn by this drawer is 450 wide.
            cdrawer = new DynamicGUIDrawer(__Usual.op_Implicit(new DrawerProperties {
                GroupWidth = 450
            }));
            oGEName = new GUIElementText();
            _AddControl((cdrawer), Languages.Language.GetLang("LANG_NAME"), oGEName,
                new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("NAME"));

            _AddControl((cdrawer), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_COST"), new GUIElementNumeric(8, 0, (priceFieldSpec)new priceFieldSpec(),
                                                        new Vulcan.VO.Dimension(100, 20) ),
                new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("COST"));


            // Each entry pairs a localized caption with the one-letter code that the record stores
            // and that `_SetIntervalType` switches on.
            oGEIntervalType = new GUIElementComboBox(new __Array{
                    new __Array {Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_ACTION"), "a"},
                    new __Array {Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_HOURS"), "h"},
                    new __Array {Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_CALENDER"), "c"}
                    },
                4);
            oGEIntervalTypeLogic = _AddControl2((cdrawer), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE"), oGEIntervalType,
                new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("INTERVALTYPE"));
            // A new record starts with the action type.
            oGEIntervalType.DefaultVal = "a";


            this.oGEIntervalTypeCalender = new GUIElementComboBox(aMaintenanceIntervalOptions, 6, __Usual._NIL, __Usual._NIL, false);

            // Created empty; `_SetIntervalType` fills it with the manager's action types each time
            // type "a" is chosen.
            this.oGEIntervalTypeAction = new GUIElementComboBox(new __Array { }, 6, __Usual._NIL, __Usual._NIL, false);

            this.oGEIntervalTypeHours = new GUIElementNumeric(12, 0, __Usual._NIL, new Vulcan.VO.Dimension(140, 20));

            this.oGECurrentIntervalTypeDesc = new GUIElementFixedText("");

            // With tick boxes, an extra empty 13-wide text is placed after the description label.
            // The three bindings go through `_AddOnlyToBindings` with the interval tick box
            // instead of `oContainer.bind`.
            if (this.lWithCheckBoxes) {
                //multibinding

                cdrawer.Add(new __Array {
                                Vulcan.__Usual.op_Implicit(oGECurrentIntervalTypeDesc), Vulcan.__Usual.op_Implicit(new GUIElementFixedText("", new Vulcan.VO.Dimension(13, 20))),
                                Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeCalender),
                                Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeAction),
                                this.oGEIntervalTypeHours
                            });
                _AddOnlyToBindings((oGEIntervalTypeLogic), this.oGEIntervalTypeCalender, new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("MAINTENANCEINTERVALASTEXT"));
                _AddOnlyToBindings((oGEIntervalTypeLogic), this.oGEIntervalTypeAction, new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("MAINTENANCEINTERVALACTION"));
                _AddOnlyToBindings((oGEIntervalTypeLogic), this.oGEIntervalTypeHours, new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("MAINTENANCEINTERVALHOURS"));
            } else {
                cdrawer.Add(new __Array {
                                Vulcan.__Usual.op_Implicit(oGECurrentIntervalTypeDesc),
                                Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeCalender),
                                Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeAction),
                                this.oGEIntervalTypeHours
                            });
                //binding
                oContainer.bind(Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeCalender), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("MAINTENANCEINTERVALASTEXT"));
                // The action editor binds through `TEXTVALUE`, while the calendar and hour editors
                // bind through `VALUE`.
                oContainer.bind(Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeAction), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("MAINTENANCEINTERVALACTION"));
                oContainer.bind(Vulcan.__Usual.op_Implicit(this.oGEIntervalTypeHours), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("MAINTENANCEINTERVALHOURS"));

            }

            // Type "C" with length 2 and picture "99" restricts the minutes field to two digit
            // characters.
            oDurationField = new FieldSpec(new HyperLabel(new Vulcan.__Symbol("FIELDSPEC"), "", "", ""), "C", 2, 0);
            oDurationField.Picture = "99";
            this.oGEHour = new GUIElementNumeric(4, 0, __Usual._NIL, new Vulcan.VO.Dimension( 30, 20));
            this.oGEMinutes = new GUIElementNumeric(2, 0, oDurationField, new Vulcan.VO.Dimension(20, 20));
            // The duration fields are bound to the container in both modes. With tick boxes they
            // are also added to `aGUIElementBindings` under `oGELDuration` further down.
            oContainer.bind(Vulcan.__Usual.op_Implicit(this.oGEHour), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("DURATIONHOURS"));
            oContainer.bind(Vulcan.__Usual.op_Implicit(this.oGEMinutes), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("DURATIONMINUTES"));

            if (this.lWithCheckBoxes) {
                oGELDuration = new GUIElementLogical();
                cdrawer.Add(Languages.Language.GetLang("LANG_DURATION_HOUR_MINUTES"),
                        new __Array{Vulcan.__Usual.op_Implicit(oGELDuration),
                             Vulcan.__Usual.op_Implicit(this.oGEHour),
                             Vulcan.__Usual.op_Implicit(new GUIElementFixedText(":")),
                             this.oGEMinutes
                             }
                );
                // Each entry is tick box, element, access symbol, property. This is the same shape
                // the two `bind` calls above use for the property.
                VulcanRTFuncs.Functions.AAdd(this.aGUIElementBindings, new __Array { Vulcan.__Usual.op_Implicit(oGELDuration), Vulcan.__Usual.op_Implicit(this.oGEHour), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("DURATIONHOURS") });
                VulcanRTFuncs.Functions.AAdd(this.aGUIElementBindings, new __Array { Vulcan.__Usual.op_Implicit(oGELDuration), Vulcan.__Usual.op_Implicit(this.oGEMinutes), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("DURATIONMINUTES") });
            } else {
                cdrawer.Add(Languages.Language.GetLang("LANG_DURATION_HOUR_MINUTES"),
                        new __Array{
                             Vulcan.__Usual.op_Implicit(this.oGEHour),
                             Vulcan.__Usual.op_Implicit(new GUIElementFixedText(":")),
                             this.oGEMinutes
                             }
                    );
            }

            // Vedlikeholdspersonell
            this._AddControl((cdrawer), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_PERSONELL"), new GUIElementComboBox(aMaintenanceStaffs, 6),
                            new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("RESPONSIBLESTAFF"));

            // The control type defaults to the option the manager names as default.
            oGEInternalControlType = new GUIElementComboBox(aMaintenanceInternalControlOptions, 4);
            oGEInternalControlType.DefaultVal = ((TdbManager)(this.oProject.TdbManager)).DefaultMaintenanceInternalControlOption;
            _AddControl((cdrawer), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_TYPE"), 
                oGEInternalControlType,
                new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("INTERNALCONTROLTYPE") );

            // Description
            this._AddControl((cdrawer), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_OPERATIONS"), new GUIElementMultiLine((new __Array { 300, 4 }), 2),
                            new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("MAINTENANCEDESCRIPTION"));

            // Draws from x 10 at five units above the canvas height.
            this.Draw(Vulcan.__Usual.op_Implicit(cdrawer), (__Usual)new Vulcan.VO.Point(10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 5));
            base._PostDrawControls(aGUIElements);
            // Stretches the label to end 3 units before the calendar editor and keeps its height.
            // For example, label at x 10 and calendar at x 150 give a width of 137.
            oGECurrentIntervalTypeDesc.Control.Size = (__Usual)new Vulcan.VO.Dimension(oGEIntervalTypeCalender.Origin.X - oGECurrentIntervalTypeDesc.Origin.X - 3,
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oGECurrentIntervalTypeDesc.Control.Size), "Height"));
            // All three editors are hidden and moved to the calendar editor's origin, so whichever
            // one `_SetIntervalType` shows appears in the same spot.
            oGEIntervalTypeAction.Hide();
            oGEIntervalTypeHours.Hide();
            oGEIntervalTypeCalender.Hide();
            oGEIntervalTypeAction.Control.Origin = oGEIntervalTypeCalender.Origin;
            oGEIntervalTypeHours.Control.Origin = oGEIntervalTypeCalender.Origin;
            // Gives `_SetIntervalType` an editor to hide on its first call.
            oGECurrentIntervalType = oGEIntervalTypeCalender;
            // Only the minutes field and the three interval editors become children of their tick
            // boxes. The hours field is not added as a child.
            if (this.lWithCheckBoxes) {
                oGELDuration.AddChild(this.oGEMinutes);
                oGEIntervalTypeLogic.AddChild(this.oGEIntervalTypeCalender);
                oGEIntervalTypeLogic.AddChild(this.oGEIntervalTypeAction);
                oGEIntervalTypeLogic.AddChild(this.oGEIntervalTypeHours);
            }
            return;
        }

        /// <summary>
        /// Adjusts the interval editor before the base load when the item is a `TdbMaintenance`.
        /// Rejects a non-empty item of any other type, and lets an empty item go to the base load
        /// unchanged.
        /// </summary>
        public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lFR) {
            bool result, oBaseReturn;
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "TDBMAINTENANCE")) {
                TdbMaintenance oObject = (TdbMaintenance)oItem;
                
                // `_SetIntervalType` clears and swaps editors. The changed flag is saved around
                // that call so loading itself does not mark the form as changed.
                var testHasChanged = lHasChanged;
                _SetIntervalType(oObject.IntervalType);
                lHasChanged = testHasChanged;

            } else if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oItem))) {
                // A non-empty record of another type is only logged. The method returns false and
                // `base.Load` is never reached.
                global::Library.Functions.DebugOutput((__Usual)"WARNING - not of type TdbMaintenance!", __Usual.op_Implicit(oItem));
                result = false;
                return result;
            }
            oBaseReturn = base.Load(oItem, lFR);
            result = oBaseReturn;
            return result;
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { })]
        public override bool Save(params __Usual[] a) {
            bool result;
            // Only after a successful save are the duration fields re-read from the item and the
            // changed flag cleared. A failed save leaves both as they were.
            bool baseResult = base.Save();
            if (baseResult) {
                oContainer.ReLoadProperty(new Vulcan.__Symbol("DURATIONHOURS"));
                oContainer.ReLoadProperty(new Vulcan.__Symbol("DURATIONMINUTES"));
                lHasChanged = false;
            }
            result = baseResult;
            return result;
        }
        public override void SetReadOnly(bool lValue) {
            // The earlier state is kept so that a switch from read-only to editable can be
            // detected after the base call.
            bool oldReadOnly = lIsReadOnly; //Changed when read only status is changed.
            base.SetReadOnly(lValue);

            if (oldReadOnly && !lIsReadOnly) {
                // On becoming editable, the current item is loaded again, which also reapplies its
                // interval type.
                Load(oItem, true);
            }
        }

        /// <summary>
        /// Hides and clears the editor shown now, then shows the editor for `cType` and sets the
        /// label text. A code other than "a", "h" or "c" leaves `oGECurrentIntervalType` unchanged,
        /// so the previous editor is shown again with its value now cleared.
        /// </summary>
        public virtual void _SetIntervalType(string cType) {

            // Before drawing has created controls there is nothing to hide, so the call is logged
            // and ignored.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oGECurrentIntervalType.Control) )) {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: Not setting selection. Current type empty");
                return;
            }

            TdbManager oSPTdbManager = (TdbManager)(this.oProject.TdbManager);

            oGECurrentIntervalType.Hide();
            // Clearing the old editor stops a value entered for another interval type from staying
            // bound.
            oGECurrentIntervalType.Value = "";
            if (cType == "a") {
                oGECurrentIntervalType = oGEIntervalTypeAction;
                oGECurrentIntervalTypeDesc.Control.TextValue = "Hendelse";
                // The action list is refilled from the manager every time type "a" is chosen, and
                // only when the control really is a combo box.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oGEIntervalTypeAction.Control), "COMBOBOX")) {
                    Vulcan.VO.ComboBox oCombo2 = (Vulcan.VO.ComboBox)oGEIntervalTypeAction.Control;
                    oCombo2.FillUsing(new __Usual[] { oSPTdbManager.MaintenanceInternalActionTypes });
                }
            } else if (cType == "h") {
                oGECurrentIntervalType = oGEIntervalTypeHours;
                oGECurrentIntervalTypeDesc.Control.TextValue = "Antall timer";
            } else if (cType == "c") {
                oGECurrentIntervalType = oGEIntervalTypeCalender;
                oGECurrentIntervalTypeDesc.Control.TextValue = "Antall dager";
            }
            oGECurrentIntervalType.Show();

            return;
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { })]
        public override void SetFocusInDefaultControl(params __Usual[] a) {
            this.oGEName.SetFocus();
        }

        /// <summary>
        /// The base handles the click first. Only a click on the interval type tick box that leaves
        /// it ticked goes on to select an editor.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] a) {
            __Usual result, oControlEvent = default;
            if ((a != null)) {
                if ((a.Length > 0)) {
                    oControlEvent = a[(short)(0)];
                }
            }
            base.ButtonClick(oControlEvent);
            Vo.ProjectLibrary.GUIElement oGE;
            Vulcan.VO.Control oControl;

            // The event's `Control` is looked up by name. With no control there is nothing more to
            // do and `NIL` is returned.
            oControl = (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oControl))) {
                result = __Usual._NIL;
                return result;
            }

            oGE = oGUIElementCollection.GetGUIElementFromControl(oControl);
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oGE)) && (oGE == oGEIntervalTypeLogic) && (bool)oGEIntervalTypeLogic.Value) {
                // Ticking with no type chosen selects "c", the calendar editor, and writes it back
                // into the combo box. Unticking does not change the editor.
                if (VulcanRTFuncs.Functions.Empty(oGEIntervalType.Value)) {
                    oGEIntervalType.Value = "c";
                }
                _SetIntervalType((string)oGEIntervalType.Value);
            }
            result = __Usual._NIL;
            return result;
        }
        [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] a) {
            __Usual result, oControlEvent = default;
            if ((a != null)) {
                if ((a.Length > 0)) {
                    oControlEvent = a[(short)(0)];
                }
            }
            // The control is taken from the event before the base handler runs, and stays null
            // when no event was passed.
            Vulcan.VO.Control oControl = (oControlEvent == __Usual._NIL ? (Vulcan.VO.Control)null : (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")));
            base.ListBoxSelect(oControlEvent);
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oControl))) {
                // Only a selection in the interval type combo box switches editors. Its value is
                // the one-letter code from the option list.
                if (oGEIntervalType.ContainsControl(oControl)) {
                    _SetIntervalType((string)oControl.Value);
                }
            }
            result = __Usual._NIL;
            return result;
        }
    }
}
