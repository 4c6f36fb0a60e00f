/*
 * Wraps room records in windows and dialogs. RoomListAndTabWindow sends save events, close queries
 * and newly added items on to a companion RoomTabWindow. CurrentRoomCoreChanged only carries a
 * room. MarkRoomDialog keeps a multi-line field's enabled state in step with a check box.
 * RoomChooseDialog builds a Choose tree tab and a Search tab, both filtered by a where condition
 * that always ends in "deleted is false". It opens on the tab named by the
 * SearchAndNavigateViewSelectSearchFirst preference and writes the tab selected at close back into
 * that same preference.
 */
using Vulcan;
using Vulcan.VO;

namespace Vo.ProjectLibrary {
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public abstract class RoomListAndTabWindow : Vo.ProjectLibrary.AbstractDBRecordListWindow {
        
        /// <summary>
        /// Companion tab window behind TabWindow. QueryClose asks it only when it is not empty,
        /// while Add calls NewItemAdded on it directly.
        /// </summary>
        protected RoomTabWindow oTabWindow;
        
        protected Torvoza.Galtenix.Classes.DBRecord oLastChangedItem;
        
        protected bool lShowRoomCore;
        
        public virtual RoomTabWindow TabWindow {
            get {
                RoomTabWindow oResult = this.oTabWindow;
                return oResult;
            }
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
                    "sEvent",
                    "uExtra"})]
        public override Vulcan.__Usual Notify(params Vulcan.__Usual[] args) {
            Vulcan.__Usual result;
            Vulcan.__Usual sEvent = default(__Usual);
            Vulcan.__Usual uExtra = default(__Usual);
            // Under the Clipper calling convention, missing trailing arguments keep their default
            // NIL value, so a call with no arguments leaves both sEvent and uExtra NIL.
            if (((args != null) 
                        && (args.Length > 0))) {
                sEvent = args[0];
                if ((args.Length > 1)) {
                    uExtra = args[1];
                }
            }
            // Only a #SAVE event whose extra argument is a non-empty object is handled: that
            // object is cast to DBRecord and refreshed through _UpdateItem with #UPDATE. Every
            // event, handled or not, returns NIL.
            if ((((sEvent == new Vulcan.__Symbol("SAVE")) 
                        && (VulcanRTFuncs.Functions.Empty(uExtra) == false)) 
                        && VulcanRTFuncs.Functions.IsObject(uExtra))) {
                this._UpdateItem(((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(uExtra))), new Vulcan.__Symbol("UPDATE"));
            }
            result = Vulcan.__Usual._NIL;
            return result;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
                    "oEvent"})]
        public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] args) {
            Vulcan.__Usual result;
            Vulcan.__Usual oEvent = default(__Usual);
            if (((args != null) 
                        && (args.Length > 0))) {
                oEvent = args[0];
            }
            // Starts true, so when there is no tab window the base class alone decides whether the
            // window may close.
            bool lRes = true;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oTabWindow)) == false) {
                RoomTabWindow oTab = this.oTabWindow;
                Vulcan.__Usual[] aTabArgs = new Vulcan.__Usual[1];
                aTabArgs[0] = oEvent;
                lRes = ((Vulcan.__Usual)(oTab.QueryClose(aTabArgs)));
            }
            Vulcan.__Usual[] aSuperArgs = new Vulcan.__Usual[1];
            aSuperArgs[0] = oEvent;
            bool lResult;
            // The base QueryClose runs even after the tab window has refused. The window closes
            // only if both agree: for example, tab false and base true gives false.
            if (((Vulcan.__Usual)(base.QueryClose(aSuperArgs)))) {
                lResult = lRes;
            }
            else {
                lResult = false;
            }
            result = ((Vulcan.__Usual)(lResult));
            return result;
        }
        
        public override void Add(Torvoza.Galtenix.Classes.DBRecord oDBRecord) {
            // The base list adds the record first. The tab window is then told only for records
            // whose class matches DBITEM by name, so other DBRecord kinds reach the list alone.
            base.Add(oDBRecord);
            if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDBRecord), "DBITEM") == true)) {
                Torvoza.Galtenix.Classes.DBItem oItem = ((Torvoza.Galtenix.Classes.DBItem)(oDBRecord));
                this.oTabWindow.NewItemAdded(oItem);
            }
        }
    }
    
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class CurrentRoomCoreChanged {
        
        /// <summary>
        /// Room carried by the event. The parameterless constructor leaves it unset until the Room
        /// setter is called.
        /// </summary>
        private Torvoza.Galtenix.Classes.AbstractRoom oCurrentRoom;
        
        public CurrentRoomCoreChanged() {
        }
        
        public CurrentRoomCoreChanged(Torvoza.Galtenix.Classes.AbstractRoom oRoom) {
            this.Room = oRoom;
        }
        
        public virtual Torvoza.Galtenix.Classes.AbstractRoom Room {
            get {
                Torvoza.Galtenix.Classes.AbstractRoom oResult = this.oCurrentRoom;
                return oResult;
            }
            set {
                this.oCurrentRoom = value;
            }
        }
    }
    
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class MarkRoomDialog : Vo.ProjectLibrary.DynamicGUIDialog {
        
        protected Vo.ProjectLibrary.GUIElementLogical oGE;
        
        protected Vo.ProjectLibrary.GUIElementMultiLine oGE2;
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
                    "oBE"})]
        public override Vulcan.__Usual ButtonClick(params Vulcan.__Usual[] args) {
            Vulcan.__Usual result;
            Vulcan.__Usual oBE = default(__Usual);
            if (((args != null) 
                        && (args.Length > 0))) {
                oBE = args[0];
            }
            // Reacts only when the clicked control is the check box held by oGE; clicks on any
            // other button are ignored and still return NIL.
            if ((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oBE), "Control") == this.oGE.Control)) {
                Vulcan.VO.CheckBox oCheckBox = ((Vulcan.VO.CheckBox)(this.oGE.Control));
                // Ticking enables the multi-line element and unticking disables it, so oGE2 is
                // editable only while the box is checked.
                if ((bool)(oCheckBox.Checked)) {
                    Vulcan.__Usual[] aNoArgs = new Vulcan.__Usual[0];
                    this.oGE2.Enable(aNoArgs);
                }
                else {
                    Vulcan.__Usual[] aNoArgs = new Vulcan.__Usual[0];
                    this.oGE2.Disable(aNoArgs);
                }
            }
            result = Vulcan.__Usual._NIL;
            return result;
        }
    }
    
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class RoomChooseDialog : Vo.ProjectLibrary.DBItemChooseDialog {
        
        /// <summary>
        /// Each constructor defers to Initialize. The shorter overloads pass an empty condition,
        /// false for lAllProjects and null where parameters.
        /// </summary>
        public RoomChooseDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple) : 
                base(oOwner, __Usual.op_Implicit(oProject), lMultiple) {
            this.Initialize(oOwner, oProject, lMultiple, "", false, null);
        }
        
        public RoomChooseDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects) : 
                base(oOwner, __Usual.op_Implicit(oProject), lMultiple) {
            this.Initialize(oOwner, oProject, lMultiple, cWhereCondition, lAllProjects, null);
        }
        
        public RoomChooseDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects, Vulcan.__Array aWhereParams) : 
                base(oOwner, __Usual.op_Implicit(oProject), lMultiple) {
            this.Initialize(oOwner, oProject, lMultiple, cWhereCondition, lAllProjects, aWhereParams);
        }
        
        private void Initialize(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects, Vulcan.__Array aWhereParams) {
            // Always appends the deleted filter. For example, "room_no = ?" becomes "room_no = ?
            // and deleted is false", and an empty condition becomes " deleted is false".
            if ((VulcanRTFuncs.Functions.Empty(cWhereCondition) == false)) {
                cWhereCondition = (cWhereCondition + " and deleted is false");
            }
            else {
                cWhereCondition = " deleted is false";
            }
            // The wait cursor stays on while both child windows are built and both tabs appended.
            // The normal cursor comes back only after the starting tab is selected.
            global::Library.Functions.ShowWaitCursor();
            // The tree and search windows get base.oProject, while the preference below is read
            // through the oProject parameter.
            base.oTreeWindow = new RoomLevelChooseTreeWindow(this, base.oProject, cWhereCondition, lAllProjects, aWhereParams);
            Vo.Library.MyTabControl oChooseTabs = base.oTabControl;
            // Four AppendTab arguments: the tab symbol #CHOOSE, a localized caption, the page
            // window and 0.
            Vulcan.__Usual[] aChooseTab = new Vulcan.__Usual[4];
            aChooseTab[0] = ((Vulcan.__Usual)(new Vulcan.__Symbol("CHOOSE")));
            aChooseTab[1] = ((Vulcan.__Usual)(Languages.Language.GetLang("LANG_CHOOSE")));
            aChooseTab[2] = ((Vulcan.__Usual)((object)(base.oTreeWindow)));
            aChooseTab[3] = ((Vulcan.__Usual)(((Vulcan.__Usual)(0))));
            ((Vulcan.VO.TabControl)(oChooseTabs)).AppendTab(aChooseTab);
            // Unlike the tree window, the search window also receives lMultiple, together with the
            // same filtered condition and where parameters.
            base.oSearchWindow = new RoomSearchWindow(this, base.oProject, cWhereCondition, lAllProjects, aWhereParams, lMultiple);
            Vo.Library.MyTabControl oSearchTabs = base.oTabControl;
            Vulcan.__Usual[] aSearchTab = new Vulcan.__Usual[4];
            aSearchTab[0] = ((Vulcan.__Usual)(new Vulcan.__Symbol("SEARCH")));
            // The search caption shows its F3 shortcut after the localized text.
            aSearchTab[1] = ((Vulcan.__Usual)((Languages.Language.GetLang("LANG_SEARCH") + " (F3)")));
            aSearchTab[2] = ((Vulcan.__Usual)((object)(base.oSearchWindow)));
            aSearchTab[3] = ((Vulcan.__Usual)(((Vulcan.__Usual)(0))));
            ((Vulcan.VO.TabControl)(oSearchTabs)).AppendTab(aSearchTab);
            // A true preference opens the dialog on #SEARCH and false opens it on #CHOOSE. Close
            // writes this value, so the dialog reopens on the last tab the user left selected.
            bool lSearchFirst = ((Torvoza.Galtenix.Classes.ProjectBase)(oProject)).AppData.GetPreferenceValueAsLogic("SearchAndNavigateViewSelectSearchFirst");
            if (lSearchFirst) {
                Vo.Library.MyTabControl oSelectTabs = base.oTabControl;
                Vulcan.__Usual[] aSelectArgs = new Vulcan.__Usual[1];
                aSelectArgs[0] = ((Vulcan.__Usual)(new Vulcan.__Symbol("SEARCH")));
                ((Vulcan.VO.TabControl)(oSelectTabs)).SelectTab(aSelectArgs);
            }
            else {
                Vo.Library.MyTabControl oSelectTabs = base.oTabControl;
                Vulcan.__Usual[] aSelectArgs = new Vulcan.__Usual[1];
                aSelectArgs[0] = ((Vulcan.__Usual)(new Vulcan.__Symbol("CHOOSE")));
                ((Vulcan.VO.TabControl)(oSelectTabs)).SelectTab(aSelectArgs);
            }
            global::Library.Functions.ShowNormalCursor();
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
                    "oEvent"})]
        public override Vulcan.__Usual Close(params Vulcan.__Usual[] args) {
            Vulcan.__Usual result;
            Vulcan.__Usual oEvent = default(__Usual);
            if (((args != null) 
                        && (args.Length > 0))) {
                oEvent = args[0];
            }
            bool lSearchSelected = false;
            // Only the #SEARCH tab counts as true; #CHOOSE or any other selection stores false.
            if ((((Vulcan.VO.TabControl)(base.oTabControl)).SelectedTab == ((Vulcan.__Usual)(new Vulcan.__Symbol("SEARCH"))))) {
                lSearchSelected = true;
            }
            ((Torvoza.Galtenix.Classes.ProjectBase)(base.oProject)).AppData.SetUserProjectPreferenceValue("SearchAndNavigateViewSelectSearchFirst", ((object)(lSearchSelected)));
            Vulcan.__Usual[] aCloseArgs;
            aCloseArgs = new Vulcan.__Usual[1];
            aCloseArgs[0] = oEvent;
            // The preference is saved before base Close runs, and the base result is returned
            // unchanged.
            result = ((Vulcan.__Usual)(base.Close(aCloseArgs)));
            return result;
        }
    }
}
