/*
 * Displays and edits the requirement data (RFP) for one room in a tabbed window, built on
 * RoomDynamicTabWindow. The constructor first builds the menu and toolbar, then the tabs, then a
 * date picker that is added to that toolbar. Every route to a room (navigation, copy actions, the
 * date picker, saving) ends in Load. Load resolves the room, picks a current or history data
 * manager, sets the caption, the read-only state and the menu items, and limits the picker to the
 * logged date span. The field dDate is the only link between a date picked in
 * DateTimeSelectionChanged and the history view that Load builds.
 */
#pragma warning disable 1591

namespace galteNix {
    using System;
    
    
    /// <summary>
    /// RFPWindow
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class RFPWindow : RoomDynamicTabWindow {
        
        /// <summary>
        /// Date picker added as a toolbar band by the constructor; Load enables or disables it and
        /// sets its DateRange for each room.
        /// </summary>
        protected Vulcan.VO.DateTimePicker oDateTimePicker;
        
        /// <summary>
        /// History date for the next Load. It is set only for the length of
        /// DateTimeSelectionChanged and then reset to the empty date, so every other Load shows
        /// current data.
        /// </summary>
        protected Vulcan.__VODate dDate;

        /// <summary>
        /// Id returned when the copy drop-down item for copying part of an RFP from another room is
        /// registered; MenuInit enables or disables it together with item 1131.
        /// </summary>
        private int nCopyPartOfRFPFromMenuId;
        
        /// <summary>
        /// Toolbar id of the equipment-in-room button. It stays at its default value when the
        /// project has no equipment list types, because no button is created then.
        /// </summary>
        private int nOpenEquipmentId;
        
        /// <summary>
        /// Drop-down menu of equipment list types. DrawToolbar creates it only when there are two
        /// or more list types, and SetToolbarEquipmentRights uses its emptiness to choose a path.
        /// </summary>
        protected Vo.ProjectLibrary.RoomEquipmentMenu oEqCM;

        /// <summary>
        /// Adds the CURRENTROOM RFP type to the list item description and returns whatever
        /// IncludeItem reports.
        /// </summary>
        public override bool CheckListItemDesc(Vo.Library.ListItemDesc oLID) {
            bool _throwAway = oLID.IncludeItem(((int)(Torvoza.Galtenix.Classes.RFP.RFPType.CURRENTROOM)));
            return _throwAway;
        }

        /// <summary>
        /// Copies part of another room's RFP into this room, then reloads with lForceReload true
        /// and without saving first, so the window shows the copied values.
        /// </summary>
        public virtual void CopyPartOfRFPFrom() {
            oRoomManager.CopyPartOfRFPFrom(((Torvoza.Galtenix.Classes.Room)(oRoom)));
            // Reloading without saving first drops any unsaved edits in favour of the data just
            // copied in.
            Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), false, true);
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public override void DrawDynamicTabDialog(params Vulcan.__Usual[] a) {
            // The equipment tab is added only for users whose EquipmentRights value is 3 or lower
            // and when the "show-equipment-in-rfp" preference is on; the relation-requirements tab
            // is always added.
            if (((int)oProject.User.EquipmentRights <= 3)
                        && oProject.AppData.GetPreferenceValueAsLogic("show-equipment-in-rfp")) {
                // Equipment 
                oTabDialog.AppendTab(new RoomEquipmentInRFPListWindow(oTabDialog, oProject, false), Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT"));
            }
            // Relation-Requirements
            oTabDialog.AppendTab(new RelationRequirementsInRFPListWindow(oTabDialog, oProject), Torvoza.Galtenix.Language.Language.GetLang("LANG_RELATION_REQUIREMENTS"));
            
            // Base init
            base.DrawDynamicTabDialog();
            
            // Note
            this.oNoteWindow = new RoomYellowNoteWindow(oTabDialog, new Vulcan.VO.Point(5, (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTabDialog.CanvasArea), "Height") - 70)), new Vulcan.VO.Dimension((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTabDialog.CanvasArea), "Width") - 10), 60));
            oNoteWindow.OwnerAlignment = 1152;
            // The note starts hidden; Load shows it or hides it again for each room, depending on
            // whether that room has a note.
            oNoteWindow.Hide();
            
            // Building the tabs counts as no edit, so the window starts unmodified.
            lEdited = false;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void CopyRFP(params Vulcan.__Usual[] a) {
            // Copies this room's RFP to other rooms; no reload follows, so the data shown in this
            // window is left as it is.
            oRoomManager.CopyRFPTo(((Torvoza.Galtenix.Classes.Room)(oRoom)));
        }
        
        /// <summary>
        /// Builds the Room item for an id; the base window uses it to turn ids into loadable items.
        /// </summary>
        public override Torvoza.Galtenix.Classes.DBItem CreateDbItemFromId(int nId) {
            Torvoza.Galtenix.Classes.Room _throwAway = new Torvoza.Galtenix.Classes.Room(nId, oProject);
            return _throwAway;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void CopyRFPFrom(params Vulcan.__Usual[] a) {
            // Replaces this room's RFP with one taken from another room, then force-reloads
            // without saving first so the copied data is shown.
            oRoomManager.CopyRFPFromUnique(oRoom);
            Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), false, true);
        }
        
        public virtual void CopyPartOfRFPTo() {
            oRoomManager.CopyPartOfRFPTo(((Torvoza.Galtenix.Classes.Room)(oRoom)));
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oDE"})]
        public override Vulcan.__Usual DateTimeSelectionChanged(params Vulcan.__Usual[] a) {
            // The date element arrives as the first item of the untyped argument array; when no
            // argument is given it stays NIL.
            Vulcan.__Usual r;
            Vulcan.__Usual oDE = Vulcan.__Usual._NIL;
            if ((a != null)) {
                if ((a.Length > 0)) {
                    oDE = a[0];
                }
            }
            base.DateTimeSelectionChanged(oDE);
            // The picked date is stored in dDate so that the next Load sees it and switches to the
            // history data manager.
            dDate = ((Vulcan.__VODate)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oDE), "SelectedDate")));
            Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), true, true);
            // Resetting dDate to the empty date right after the load keeps later loads
            // (navigation, copy, save) on current data unless a date is picked again.
            dDate = new Vulcan.__VODate(0);
            r = Vulcan.__Usual._NIL;
            return r;
        }
        
        /// <summary>
        /// Resolves oItem to a room, chooses the data source from dDate, loads through the base
        /// class, then refreshes the caption, note, read-only state, menu items and date picker. It
        /// returns false when the base load fails or the date query fails, and true otherwise.
        /// </summary>
        public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload) {
            bool r;
            Torvoza.Galtenix.Classes.Room _throwAway;
            Torvoza.Galtenix.Classes.IfcSpace ioIfcSpace;
            bool lDateIsSet = false;
            Vo.Library.SQLQuery qDate;
            // Three item kinds are accepted: an IFC space (its Room is used), any AbstractRoom
            // itself, and a room article occurrence (its Room is used). Any other kind throws
            // ApplicationException with the class name in the message.
            if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "IFCSPACE")) {
                ioIfcSpace = ((Torvoza.Galtenix.Classes.IfcSpace)(oItem));
                oRoom = ioIfcSpace.Room;
            }
            else {
                if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "ABSTRACTROOM")) {
                    oRoom = ((Torvoza.Galtenix.Classes.AbstractRoom)(oItem));
                }
                else {
                    if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "ROOMARTICLEOCCURRENCE")) {
                        Torvoza.Galtenix.Classes.RoomArticleOccurrence oRed = ((Torvoza.Galtenix.Classes.RoomArticleOccurrence)(oItem));
                        oRoom = ((Torvoza.Galtenix.Classes.AbstractRoomArticleOccurrence)(oRed)).Room;
                    }
                    else {
                        throw new System.ApplicationException(("ERROR: Wrong class: " + VulcanRTFuncs.Functions.AsString(Vulcan.__Usual.op_Implicit(oItem))));
                    }
                }
            }
            _throwAway = ((Torvoza.Galtenix.Classes.Room)(oRoom));
            // History mode applies only when a date is set and that date is not today. Picking
            // today's date therefore shows live, editable data, the same as the empty date.
            if (((dDate != VulcanRTFuncs.Functions.Today())
                        && !(VulcanRTFuncs.Functions.Empty(dDate)))) {
                lDateIsSet = true;
            }
            else {
                lDateIsSet = false;
            }
            if (lDateIsSet) {
                // The history manager is given the date as the string from DToS, so it reads the
                // RFP values as they stood on that day.
                oFieldDataManager = new Torvoza.Galtenix.Classes.RFPFieldHistoryDataManager(oProject, VulcanRTFuncs.Functions.DToS(dDate));
            }
            else {
                oFieldDataManager = new Torvoza.Galtenix.Classes.RFPFieldDataManager(oProject);
            }
            // Elements are marked in the tab dialog when history is shown or when the RFP type is
            // SAMEASROOM.
            if ((lDateIsSet
                        || (Room.RFPType == Torvoza.Galtenix.Classes.RFP.RFPType.SAMEASROOM))) {
                oTabDialog.MarkElements = true;
            }
            else {
                oTabDialog.MarkElements = false;
            }
            // When the base load fails, the method returns at once, so the caption, note and menus
            // still show the previous room.
            if ((base.Load(_throwAway, lSavingFirst, lForceReload) == false)) {
                r = false;
                return r;
            }
            // Caption format is the RFP label, then ": ", the room function number, " (architect
            // number)" only when one is set, then " - " with the full name and " (type text)".
            Caption = ((Vulcan.__Usual)((Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP") + (": "
                            + (((Torvoza.Galtenix.Classes.AbstractRoom)(_throwAway)).RoomFunctionNumber + (((VulcanRTFuncs.Functions.Empty(_throwAway.ArcitectNumber) == false) ? (" (" + (_throwAway.ArcitectNumber + ")")) : "")
                            + (" - " + (_throwAway.FullName + (" (" + (_throwAway.RFPTypeText + ")"))))))))));
            UpdateInfo(_throwAway);
            // The previous note is saved before the new room's note is loaded. When that save
            // reports true and a shell window exists, the shell gets a NOTIFY
            // CURRENTROOMCORECHANGED message for the room.
            if ((((bool)(oNoteWindow.Save())) && (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oProject.ShellWindow)) == false))) {
                VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit(oProject.ShellWindow), ((Vulcan.__Usual)(new Vulcan.__Symbol("NOTIFY"))), ((Vulcan.__Usual)(new Vulcan.__Symbol("CURRENTROOMCORECHANGED"))), Vulcan.__Usual.op_Implicit(_throwAway)});
            }
            oNoteWindow.Load(((Torvoza.Galtenix.Classes.AbstractRoom)(_throwAway)), false);
            // The window is read-only when the RFP type is READONLY, the user's RoomRights value
            // is above 2, the room is marked, or a history date is shown. In that case the save
            // button is hidden and menu item 1053 is disabled.
            if ((((Room.RFPType == Torvoza.Galtenix.Classes.RFP.RFPType.READONLY)
                        || ((int)this.Project.User.RoomRights > 2)
                        || _throwAway.IsMarked)
                        || lDateIsSet)) {
                oTabDialog.HideSaveButton();
                SetReadOnly(true);
                VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", new Vulcan.__Usual[] {((Vulcan.__Usual)(1053))});
            }
            else {
                SetReadOnly(false);
                oTabDialog.ShowSaveButton();
                VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", new Vulcan.__Usual[] {((Vulcan.__Usual)(1053))});
            }
            // Menu item 1090 is disabled while history is shown. On current data it is enabled and
            // the picker is reset to today, so the picker never keeps an old date after a normal
            // load.
            if (lDateIsSet) {
                VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", new Vulcan.__Usual[] {((Vulcan.__Usual)(1090))});
            }
            else {
                VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", new Vulcan.__Usual[] {((Vulcan.__Usual)(1090))});
                oDateTimePicker.SelectedDate = ((Vulcan.__Usual)(VulcanRTFuncs.Functions.Today()));
            }
            // Clamp DateRange
            qDate = new Vo.Library.SQLQuery(oProject.Connection, "SELECT min(to_char(time, \'YYYYMMDD\')) FROM log_rfp_data_room WHERE room=?", new Vulcan.__Array(((Vulcan.__Usual)(oRoom.ID))), ((Vulcan.__Usual)(false)));
            // A failed query closes the query and returns false, although the room has already
            // been loaded and shown by then.
            if ((qDate.Success == false)) {
                qDate.Close();
                r = false;
                return r;
            }
            // With no log rows the minimum is NIL and the picker is disabled. Otherwise the range
            // runs from one day before the earliest logged change up to today.
            if (Vulcan.__Usual.__InexactNotEquals(qDate.FieldGet(1), Vulcan.__Usual._NIL)) {
                oDateTimePicker.Enable();
                oDateTimePicker.DateRange = ((Vulcan.__Usual)(new Vulcan.VO.DateRange(((Vulcan.__Usual)((VulcanRTFuncs.Functions.SToD(((string)(qDate.FieldGet(1)))) - 1))), ((Vulcan.__Usual)(VulcanRTFuncs.Functions.Today())))));
            }
            else {
                oDateTimePicker.Disable();
            }
            qDate.Close();
            // OpenYellowNote is called only when visibility and content disagree: a note with text
            // but a hidden window, or an empty note with a visible window.
            if (((VulcanRTFuncs.Functions.Empty(_throwAway.Note) == false)
                        && (oNoteWindow.IsVisible() == false))) {
                OpenYellowNote();
            }
            else {
                if (((VulcanRTFuncs.Functions.Empty(_throwAway.Note) == true)
                            && oNoteWindow.IsVisible())) {
                    OpenYellowNote();
                }
            }
            // Loading counts as no edit, and equipment button rights are checked again for the
            // newly loaded room.
            lEdited = false;
            SetToolbarEquipmentRights();
            r = true;
            return r;
        }
        
        public virtual void CreateRFPSameAsRoom() {
            // The room is reloaded only when the manager reports that the SAMEASROOM RFP was
            // created; otherwise the window is left as it is.
            if (oRoomManager.CreateRFPSameAsRoom(new Vulcan.__Array((Vulcan.__Usual.op_Implicit((oRoom)))), this)) {
                Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), false, true);
            }
        }
        
        public RFPWindow(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : 
                base(oOwner, oProject, true, true) {
            // Order matters: DrawToolbar stores the toolbar in ToolBar, which the date picker
            // created below needs as its owner and as the target of AddBand.
            Menu = ((Vulcan.__Usual)(new Vo.ProjectLibrary.ProgramMenu(oProject, 2)));
            DrawToolbar(oProject, ((Vo.ProjectLibrary._Menu)(Vulcan.__Usual.ToObject(Menu))));
            DrawDynamicTabDialog();
            // The date picker is created after DrawDynamicTabDialog and added as a 90 by 25
            // toolbar band.
            oDateTimePicker = new Vulcan.VO.DateTimePicker(this.ToolBar, 4711, new Vulcan.VO.Point(0, 0), new Vulcan.VO.Dimension(30, 30), 1073741828);
            oDateTimePicker.Format = ((Vulcan.__Usual)(Library.Functions.DateTimePickerPattern()));
            VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "AddBand", new Vulcan.__Usual[] {((Vulcan.__Usual)(new Vulcan.__Symbol("FFIND"))), Vulcan.__Usual.op_Implicit(oDateTimePicker), ((Vulcan.__Usual)(-1)), ((Vulcan.__Usual)(90)), ((Vulcan.__Usual)(25)), ((Vulcan.__Usual)(""))});
        }
        
        /// <summary>
        /// Builds the icon toolbar and assigns it to both oMenu and ToolBar. It adds the
        /// navigation, save, copy, print, view, log, note and equipment buttons, and attaches a
        /// drop-down menu to the copy, print, view options and equipment buttons.
        /// </summary>
        private void DrawToolbar(Torvoza.Galtenix.Classes.Project oProject, Vo.ProjectLibrary._Menu oMenu) {
            int nIdTmp;
            int nViewOptionsId;
            Vo.ProjectLibrary.ContextMenu oCM;
            System.Collections.Generic.IList<Torvoza.Galtenix.Classes.JrxmlReportInfo> lrii;
            string sNote = "";
            Vo.ProjectLibrary._ToolbarWithIcons oTB = new Vo.ProjectLibrary._ToolbarWithIcons(oProject, 2);
            // The toolbar is stored on the menu and then read back into ToolBar, so the menu and
            // the window refer to the same toolbar object.
            VulcanRTFuncs.Functions.IVarPut(oMenu, "Toolbar", Vulcan.__Usual.op_Implicit(oTB));
            ToolBar = VulcanRTFuncs.Functions.IVarGet(oMenu, "Toolbar");
            oTB.AppendItemAID(1092, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
            oTB.AppendItemAID(1091, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
            oTB.AppendSeperator();
            oTB.AppendItemAID(1053, new Resource_IDT_DISC_BLUE(), oMenu);
            // The copy button has no action of its own; its id is kept so the copy context menu
            // can be attached as its drop-down below.
            nIdTmp = oTB.AppendItemParams(new Vulcan.__Symbol("NA"), (Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY") + "..."), "", new Resource_IDT_COPY(), 2, 2, 0, oMenu);
            oTB.AppendSeperator();
            oTB.AppendItemAID(1090, new Resource_IDT_PRINTER(), ((Vo.ProjectLibrary._Menu)(null)));
            nViewOptionsId = oTB.AppendItemParams(new Vulcan.__Symbol("NA"), Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_OPTIONS"), "", new Resource_IDT_ROW(), 3, 2, 0, oMenu);
            oTB.AppendItemAID(1040, new Resource_IDT_LOG(), oMenu);
            oTB.AppendItemAID(1125, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);
            
            // The copy drop-down lists item 1131, copy part from, item 1093, copy part to, a
            // separator, and the change to SAMEASROOM. Each item is registered on oMenu so its
            // command reaches this window.
            oCM = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Array(), Vulcan.__Usual.op_Implicit(oProject), 2, 2);
            oCM.AddAIDAndRegister(1131, oMenu);
            // Copy from RFP:
            nCopyPartOfRFPFromMenuId = oCM.AddItemAndRegister(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_PART_OF_RFP_FROM"), new Vulcan.__Symbol("COPYPARTOFRFPFROM"), 2, true, oMenu);
            oCM.AddAIDAndRegister(1093, oMenu);
            // Paste Part of RFP
            oCM.AddItemAndRegister(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_PART_OF_RFP_TO"), new Vulcan.__Symbol("COPYPARTOFRFPTO"), 2, true, oMenu);
            oCM.AddSeperator();
            oCM.AddItemAndRegister(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM"), new Vulcan.__Symbol("CREATERFPSAMEASROOM"), 2, true, oMenu);
            oTB.EnableButtonDropDown(nIdTmp, oCM, true);
            
            // Print drop-down
            lrii = new System.Collections.Generic.List<Torvoza.Galtenix.Classes.JrxmlReportInfo>();
            sNote = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_REPORT0");
            lrii.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(4, sNote, "&pictures=TRUE"));
            
            sNote = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_REPORT1");
            lrii.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(4, sNote, "&rds-not-all-data=TRUE&occurrences=TRUE&subarticle=true&note=TRUE"));
            
            sNote = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_REPORT2");
            lrii.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(4, sNote, "&rds-not-all-data=TRUE&pictures=TRUE&subarticle=true&xsl=item-picture"));
            
            sNote = Torvoza.Galtenix.Language.Language.GetLang("LANG_MORE_OPTIONS");
            Torvoza.Galtenix.Classes.JrxmlReportInfo jri = new Torvoza.Galtenix.Classes.JrxmlReportInfo(4, sNote);
            jri.ShowOptionsDialog = true;
            lrii.Add(jri);
            
            oTB.EnablePrintDropDown(1090, oMenu, lrii, Torvoza.Galtenix.Classes.JrxmlReportInfo.GetCustomRDSReports(this.oProject), true);
            
            oCM = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Array(((Vulcan.__Usual)(new Vo.ProjectLibrary.RfpViewFilterMenu(oProject, 2)))), Vulcan.__Usual.op_Implicit(oProject), 2, 3);
            oTB.EnableButtonDropDown(nViewOptionsId, oCM, true);
            
            // No list types means no equipment button. Exactly one gives a plain button that
            // MenuCommand handles by its name symbol. Two or more give the same button with a
            // drop-down of the list types.
            if ((this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)) {
                if ((this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 1)) {
                    this.nOpenEquipmentId = oTB.AppendItemParams(new Vulcan.__Symbol("EQUIPMENTINROOMBUTTON"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
                    // Drop down meny på knappen:;
                    this.oEqCM = new Vo.ProjectLibrary.RoomEquipmentMenu(oProject, 2);
                    // The equipment menu is built against this window and oMenu so that choosing a
                    // list type comes back here as a menu command.
                    oEqCM.Rebuild(this, oMenu);
                    oCM = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Array(((Vulcan.__Usual)(oEqCM))), Vulcan.__Usual.op_Implicit(oProject), 2, 3);
                    oTB.EnableButtonDropDown(this.nOpenEquipmentId, oCM, true);
                }
                else {
                    this.nOpenEquipmentId = oTB.AppendItemParams(new Vulcan.__Symbol("EQUIPMENTINROOMBUTTON"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
                }
            }
            
            oTB.AppendItemAID(1379, new Resource_IDT_TEXT_RICH_MARKED(), oMenu);
            // The next and previous navigation menus are added last, after every toolbar button
            // exists.
            this._DrawNextPrevMenus(2);
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public override void EnableAccelerators(params Vulcan.__Usual[] a) {
            // Replaces the window's accelerator table with _Accelerator(4).
            this.Accelerator = ((Vulcan.__Usual)(new Vo.ProjectLibrary._Accelerator(4)));
        }
        
        /// <summary>
        /// Opens the derived-values dialog for the room, first saving (or dropping) pending edits
        /// and loading fresh data. Afterwards it reloads so that values changed in the dialog are
        /// shown.
        /// </summary>
        public virtual void EditDerivedData() {
            // Must be sure to save first
            if (!_QuerySave()) {
                return;
            }
            // The reload makes GetAllDerivedData below read from the data manager of the freshly
            // loaded room.
            Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), true, true);
            Vulcan.__Array aOD = oFieldDataManager.GetAllDerivedData();
            if ((VulcanRTFuncs.Functions.ALen(aOD) == 0)) {
                System.Windows.MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_DERIVED_VALUES"));
                return;
            }
            Torvoza.Galtenix.View.OverwrittenData.OverwrittenDataView wOD = new Torvoza.Galtenix.View.OverwrittenData.OverwrittenDataView();
            wOD.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_DERIVED_VALUES");
            // The derived data is converted to a list of DynamicDerivedFieldData. The last
            // argument lets the dialog edit only when the user's RoomRights value is 2 or lower.
            var overwrittenDataViewModel = new Torvoza.Galtenix.ViewModel.OverwrittenData.OverwrittenDataViewModel(Infrastructure.Utils.ObjectArrayToList<Torvoza.Galtenix.Classes.DynamicDerivedFieldData>((object[])Library.Functions.ToDotNetArray(aOD)), oProject.RFPWindowCache, false, ((int)oProject.User.RoomRights <= 2));
            Frontend.WPF.Dialogs.DialogHelper.ShowModalDialog(wOD, overwrittenDataViewModel);
            // The room's last-changed RFP data is refreshed before the reload.
            oRoom.GetLastChangedRFP();
            Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), true, true);
        }
        
        /// <summary>
        /// Returns true when the room already has an equipment type other than 0 for the list type,
        /// or when the user has ReadWrite permission on every one of the list type's
        /// responsibilities. A list type with no responsibilities counts as permitted. For example,
        /// equipment type 0 and one responsibility without ReadWrite gives false.
        /// </summary>
        public override Vulcan.__Usual EnableEquipmentForListType(Torvoza.Galtenix.Classes.AbstractRoom oAbstractRoom, Domain.EquipmentListType oListType) {
            Vulcan.__Usual r;
            bool lEditEquipmentForResponsibilities = true;
            // The loop checks every responsibility even after one fails; a single failure is
            // enough to clear the flag.
            foreach (string responsibility in oListType.Responsibilities) {
                if ((oProject.User.HasResponsibilityPermission(responsibility, Torvoza.Galtenix.Classes.RestrictedPermission.ReadWrite) == false)) {
                    lEditEquipmentForResponsibilities = false;
                }
            }
            r = ((Vulcan.__Usual)((((oAbstractRoom.EquipmentTypeFor(oListType) == 0)
                        == false)
                        || lEditEquipmentForResponsibilities)));
            return r;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void SetToolbarEquipmentRights(params Vulcan.__Usual[] a) {
            // oEqCM exists only when there are two or more list types. With exactly one, the
            // single toolbar button is enabled or disabled directly.
            if ((VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oEqCM)) == false)) {
                foreach (Domain.EquipmentListType tyELT in oProject.RoomPreferencesManager.EquipmentListTypes) {
                    if (Vulcan.__Usual.op_Implicit(EnableEquipmentForListType(Room, tyELT))) {
                        oEqCM.EnableEquipmentType(tyELT);
                    }
                    else {
                        oEqCM.DisableEquipmentType(tyELT);
                    }
                }
            }
            else {
                if ((oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)) {
                    Domain.EquipmentListType tyELT = oProject.RoomPreferencesManager.EquipmentListTypes[0];
                    // The single equipment button is reached through the toolbar stored in ToolBar
                    // by DrawToolbar, using the id saved there.
                    Vo.ProjectLibrary._ToolbarWithIcons tb = ((Vo.ProjectLibrary._ToolbarWithIcons)(Vulcan.__Usual.ToObject(this.ToolBar)));
                    if ((Vulcan.__Usual.op_Implicit(EnableEquipmentForListType(Room, tyELT)) == false)) {
                        tb.DisableItem(this.nOpenEquipmentId);
                    }
                    else {
                        tb.EnableItem(this.nOpenEquipmentId);
                    }
                }
            }
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oEvent"})]
        public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] a) {
            Vulcan.__Usual r;
            Vulcan.__Usual oEvent = Vulcan.__Usual._NIL;
            if ((a != null)) {
                if ((a.Length > 0)) {
                    oEvent = a[0];
                }
            }
            if ((VulcanRTFuncs.Functions.Empty(oEvent) == false)) {
                // Only item ids above 2048 are checked. A hyperlabel carrying an EquipmentListType
                // opens that list type. Otherwise the single equipment button (by its name symbol)
                // opens the first list type.
                if ((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") > ((Vulcan.__Usual)(2048)))) {
                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO")) {
                        Vo.Library.HyperLabelWithCargo hlc = ((Vo.Library.HyperLabelWithCargo)(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel"))));
                        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(hlc.Cargo, "EQUIPMENTLISTTYPE")) {
                            Domain.EquipmentListType ELT = ((Domain.EquipmentListType)(Vulcan.__Usual.ToObject(hlc.Cargo)));
                            OpenRoomArticleQuantityWindow(ELT);
                        }
                    }
                    else {
                        if ((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "NameSym") == ((Vulcan.__Usual)(new Vulcan.__Symbol("EQUIPMENTINROOMBUTTON"))))) {
                            OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
                        }
                    }
                }
            }
            r = base.MenuCommand(oEvent);
            return r;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oEvent"})]
        public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a) {
            Vulcan.__Usual r;
            Vulcan.__Usual oEvent = Vulcan.__Usual._NIL;
            Vo.ProjectLibrary._Menu oMenu;
            if ((a != null)) {
                if ((a.Length > 0)) {
                    oEvent = a[0];
                }
            }
            base.MenuInit(oEvent);
            // Events with no menu, or with a menu that is not a _MENU, return NIL after the base
            // setup has run.
            if (((VulcanRTFuncs.Functions.Empty(oEvent) == true)
                        || (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"), "_MENU") == false))) {
                r = Vulcan.__Usual._NIL;
                return r;
            }
            oMenu = ((Vo.ProjectLibrary._Menu)(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"))));
            if ((Room.RFPType == Torvoza.Galtenix.Classes.RFP.RFPType.READONLY)) {
                oMenu.DisableItem(1131);
                oMenu.DisableItem(nCopyPartOfRFPFromMenuId);
            }
            else {
                oMenu.EnableItem(1131);
                oMenu.EnableItem(nCopyPartOfRFPFromMenuId);
            }
            r = Vulcan.__Usual._NIL;
            return r;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void MarkRoom(params Vulcan.__Usual[] a) {
            oRoomManager.MarkRooms(new Vulcan.__Array((Vulcan.__Usual.op_Implicit((oRoom)))));
            EndWindow();
        }
        
        public virtual void OpenRoomArticleQuantityWindow(Domain.EquipmentListType oListType) {
            // Opens the room-article quantity window for the given list type, passing this
            // window's list window along with it.
            oRoomManager.OpenRoomArticleQuantityWindow(oRoom, this.ListWindow, oListType, false);
        }
        
        /// <summary>
        /// Exposes the stored oRoom as an AbstractRoom; Load and the menu handlers read the RFP
        /// type through it.
        /// </summary>
        public override Torvoza.Galtenix.Classes.AbstractRoom Room {
            get {
                Torvoza.Galtenix.Classes.AbstractRoom _throwAway = ((Torvoza.Galtenix.Classes.AbstractRoom)(oRoom));
                return _throwAway;
            }
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public override bool Save(params Vulcan.__Usual[] a) {
            bool r;
            string sName = "";
            bool lSave = true;
            bool lReload = false;
            if (lIsReadOnly) {
                r = false;
            }
            else {
                // A non-empty name means another user has changed the data. The user is asked
                // whether to save anyway; if they answer no, the reload below discards their
                // edits.
                if ((VulcanRTFuncs.Functions.Empty(sName = oRoom.TabWindowUpdatedByOtherUser()) == false)) {
                    lSave = Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), (Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + (" " + (sName + (" " + Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2"))))), this);
                    lReload = true;
                }
                if (lReload) {
                    if (lSave) {
                        base.Save();
                    }
                    // After a conflict the window is always force-reloaded, whether or not it
                    // saved, so it shows what is stored.
                    Load(((Torvoza.Galtenix.Classes.DBItem)(oRoom)), false, true);
                }
                else {
                    base.Save();
                }
                // The room's last-changed RFP data is refreshed so the info panel below shows who
                // changed the RFP and when.
                Room.GetLastChangedRFP();
                UpdateInfo(((Torvoza.Galtenix.Classes.Room)(Room)));
                r = true;
            }
            return r;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public virtual void ShowRFPLogWindow(params Vulcan.__Usual[] a) {
            oRoomManager.ShowRFPLog(oRoom);
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
        public override void ShowRoomLogWindow(params Vulcan.__Usual[] a) {
            oRoomManager.ShowRoomLog(oRoom);
        }
        
        /// <summary>
        /// The parameter oRoom hides the field of the same name. The guard checks the info window
        /// and the field, but the values written come from the parameter.
        /// </summary>
        public override void UpdateInfo(Torvoza.Galtenix.Classes.Room oRoom) {
            if ((VulcanRTFuncs.Functions.Empty(oInfoWindow) || VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.oRoom)))) {
                return;
            }
            oInfoWindow.CreatedBy = oRoom.RFPCreatedBy;
            oInfoWindow.Created = oRoom.RFPCreated;
            oInfoWindow.ChangedBy = oRoom.RFPChangedBy;
            oInfoWindow.Changed = oRoom.RFPChanged;
            // The description reads "function number - full name : type text".
            oInfoWindow.Description = (oRoom.RoomFunctionNumber + (" - " + (oRoom.FullName + (" : " + oRoom.RFPTypeText))));
        }
    }
}
