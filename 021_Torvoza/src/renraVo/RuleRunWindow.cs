using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Functions;
using Vulcan.VO;
using Domain;

namespace renraVo {
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class RuleRunWindow : Vo.Library.ListWindow {

        protected Torvoza.Galtenix.Classes.Project oProject;
        protected int nEditEquipmentAID;

        /// <summary>
        /// Rebuilds the context menu for the selected row on every MenuInit. With no selection the
        /// menu is left empty.
        /// </summary>
        private void DoBuildMenu(RuleRunWindowMenu oMenu)
        {

            ListViewItem oSelectedItem = (ListViewItem)GetSelectedItem(); //ListViewItem
            int nArticleID;
            int nRoomID;
            int nEditEquipmentAID;

            oMenu.ClearMenu();

            Torvoza.Galtenix.Classes.Room oRoom;

            if (Empty(oSelectedItem))
                return;

            oMenu.Add(Languages.Language.GetLang("LANG_RFP"), new __Symbol("EDITRFP"), 3, true, 3);
            nEditEquipmentAID = oMenu.Add(Languages.Language.GetLang("LANG_ARTICLE"), new __Symbol("EDITARTICLE"), 3, true, 3);

            // Val turns a blank or non-numeric cell into 0, so rows without an article give 0 and
            // count as Empty below.
            nArticleID = (int)Val((string)oSelectedItem.GetText(new __Symbol("ARTICLE_ID")));
            nRoomID = (int)Val((string)oSelectedItem.GetText(new __Symbol("ROOM_ID")));
            oRoom = new Torvoza.Galtenix.Classes.Room(nRoomID, oProject);
            // The room is loaded again for each menu build so the menu reflects the room's current
            // equipment lists.
            List<EquipmentListType> equipmentListsForRoom = (List<EquipmentListType>)oRoom.GetEquipmentLists();

            // Rows with no article can only edit equipment per list. Two or more lists get a
            // submenu, exactly one gets a single item, and none adds no equipment entry at all.
            if (Empty(nArticleID))
            {
                // The article item is kept but greyed out, since there is no article to open.
                oMenu.DisableItem(nEditEquipmentAID);

                if (equipmentListsForRoom.Count > 1)
                {
                    CreateEditEquipmentSubMenuForEquipmentListsNew(oMenu, equipmentListsForRoom);
                }
                else if (equipmentListsForRoom.Count == 1)
                {
                    CreateSingleEditEquipmentContextMenuItemForEquipmentList(oMenu, equipmentListsForRoom[0]);
                }
            }
            else {
                CreateSingleEditEquipmentContextMenuItem(oMenu);
            }
        }

        /// <summary>
        /// Opens one quantity window for each equipment list type in which the article occurs in
        /// the room. Both IDs must be non-zero.
        /// </summary>
        public override void EditEquipmentInRoom(params __Usual[] args)
        {
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;

            ListViewItem oSelectedItem = (ListViewItem)GetSelectedItem(); //ListViewItem
            if (!Empty(oSelectedItem))
            {
                int nRoomID = (int)Val((string)oSelectedItem.GetText(new __Symbol("ROOM_ID")));
                int nArticleID = (int)Val((string)oSelectedItem.GetText(new __Symbol("ARTICLE_ID")));

                if (!Empty(nRoomID) && !Empty(nArticleID))
                {
                    // Hämta avdelningsbeställningar för rummet och artikeln, tänk socket articles.
                    Vo.Library.SQLQuery oListTypeQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT equipment_list_type_id FROM article_occurence('room', ?) WHERE article_id = ? GROUP BY equipment_list_type_id", new __Array(new __Usual[] { nRoomID, nArticleID }), __Usual._NIL, false);

                    // Only the first window is opened with the flag false; every later one passes
                    // true, and this is the same value OpenRoomArticleQuantityWindow passes for a
                    // list picked from the menu.
                    bool firstTime = true;
                    if (oListTypeQuery.Success)
                    {
                        while (!oListTypeQuery.EOF)
                        {
                            EquipmentListType listType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oListTypeQuery.FieldGetIntByName("equipment_list_type_id"));
                            oRoomManager.OpenRoomArticleQuantityWindow(new Torvoza.Galtenix.Classes.Room(nRoomID, oProject), this, listType, !firstTime);
                            firstTime = false;

                            // Skip must come after the window is opened, or the loop would read
                            // the next row's list type.
                            oListTypeQuery.Skip(1);
                        }
                    }
                    // Closed on both paths, including when the query failed.
                    oListTypeQuery.Close();
                }
            }
        }

        /// <summary>
        /// Runs a rule on every top-level function structure node of the project, one query per
        /// node. lReverse chooses over-programmed instead of under-programmed rooms.
        /// </summary>
        public override void CheckProject(int nRuleId, bool lReverse) {
            Library.Functions.ShowWaitCursor();

            Caption = Languages.Language.GetLang("LANG_RESULT_FOR") + " " + Languages.Language.GetLang("LANG_SMALL_RULE") + " " +
                      AllTrim(Str(nRuleId)) + " " + Languages.Language.GetLang("LANG_ON_ALL_ROOMS") + " (" + Lower((lReverse ? Languages.Language.GetLang("LANG_OVERPROGRAMMED") : Languages.Language.GetLang("LANG_UNDERPROGRAMMED"))) + ")";

            Vo.Library.SQLQuery oLevel0Query = new Vo.Library.SQLQuery(oProject.Connection, "SELECT id FROM room_function_structure WHERE parent IS NULL AND project_id=?", new __Array(new __Usual[] { oProject.Number }), false);

            Vo.Library.SQLQuery oRunRuleIterationQuery;
            Vo.Library.ProgressBarMLDialog oProgressBarDialog = new Vo.Library.ProgressBarMLDialog(this, 320, 200, false, true);
            // One progress step per top-level node, so the range equals the row count of the
            // level-0 query.
            oProgressBarDialog.Range = new Range(new __Usual[] { 0, oLevel0Query.RowCount });
            oProgressBarDialog.EnableCancelButton();
            oProgressBarDialog.Show(3);
            // Pumps pending messages so the dialog paints and its cancel button can respond while
            // the loop runs.
            ApplicationExec(1);

            while (!oLevel0Query.EOF) {

                // Field 1 is the id of the current top-level node.
                oRunRuleIterationQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM check_rule_in_level(?,?,?)", new __Array(new __Usual[] { oLevel0Query.FieldGet(1), nRuleId, lReverse }), false);

                // A failed node ends the whole run. Results already added stay in the list.
                if (!oRunRuleIterationQuery.Success) {
                    oRunRuleIterationQuery.Close();
                    oLevel0Query.Close();
                    oProgressBarDialog.EndDialog();
                    return;
                }

                oProgressBarDialog.AppendProgress(AsString(oRunRuleIterationQuery.RowCount) + " " + Languages.Language.GetLang("LANG_ERRORS_FOUND"));
                // The false argument is passed on each node, so every node's results go into the
                // one list.
                this.FillListView(__Usual.op_Implicit(oRunRuleIterationQuery), false);
                ApplicationExec(1);

                // Cancel is checked after the current node's results are shown, so that node is
                // kept.
                if (oProgressBarDialog.IsCanceled) {
                    oRunRuleIterationQuery.Close();
                    break;
                }

                oLevel0Query.Skip(1);
                oRunRuleIterationQuery.Close();
                oProgressBarDialog.AdvanceProgress();
            }

            // Reached both when the loop ends and after a cancel.
            oLevel0Query.Close();
            oProgressBarDialog.EndDialog();

            Library.Functions.ShowNormalCursor();
        }

        public override __Usual ShowDialog(params __Usual[] args)
        {
            __Usual result = __Usual._NIL;

            return result;
        }
        
        /// <summary>
        /// Checks all rules for one room and shows the window. cRoomFuncNo is used only in the
        /// caption.
        /// </summary>
        public override void CheckRoom(int nRoomId, string cRoomFuncNo) {
            Library.Functions.ShowWaitCursor();

            this.Caption = Languages.Language.GetLang("LANG_RESULT_FOR") + " " + Languages.Language.GetLang("LANG_SMALL_RULE") + ": " + Languages.Language.GetLang("LANG_ROOM") + " " + cRoomFuncNo;

            Vo.Library.SQLQuery oRunRuleIterationQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM check_rules_in_room2(?) ORDER BY article_id", new __Array(new __Usual[] { nRoomId }), false);

            // On failure the window is not shown and the wait cursor is not reset here.
            if (!oRunRuleIterationQuery.Success) {
                oRunRuleIterationQuery.Close();
                return;
            }

            this.FillListView(__Usual.op_Implicit(oRunRuleIterationQuery));
            oRunRuleIterationQuery.Close();
            this.Show();
            Library.Functions.ShowNormalCursor();
        }

        public override void EditArticle(params __Usual[] args)
        {
            ListViewItem oSelectedItem = (ListViewItem)GetSelectedItem(); // VO ListViewItem
            int nArticleID;
            ArticleManager oArticleManager = new ArticleManager(oProject);

            if (!Empty(oSelectedItem))
            {
                nArticleID = (int)Val((string)oSelectedItem.GetText(new __Symbol("ARTICLE_ID")));
                if (!Empty(nArticleID))
                {
                    oArticleManager.OpenArticle(new Torvoza.Galtenix.Classes.Article(nArticleID, oProject, null, false), null);
                }
            }
        }

        public override void EditRFP(params __Usual[] args)
        {
            ListViewItem oSelectedItem = (ListViewItem)GetSelectedItem();
            int nRoomID;
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;


            if (!Empty(oSelectedItem)) {
                nRoomID = (int)Val((string)oSelectedItem.GetText(new __Symbol("ROOM_ID")));
                if (!Empty(nRoomID)) {
                    oRoomManager.EditRFP(new Torvoza.Galtenix.Classes.Room(nRoomID, oProject), null, true);
                }
            }
        }

        private void CreateSingleEditEquipmentContextMenuItem(Vo.ProjectLibrary._Menu oMenu)
        {
            oMenu.Add(Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), new __Symbol("EDITEQUIPMENTINROOM"), 3, true, 3);
        }

        /// <summary>
        /// The same handler serves both the main menu and the equipment-list submenu, told apart by
        /// the menu's class name.
        /// </summary>
        public override __Usual MenuInit(params __Usual[] args)
        {
            __Usual oMenuEvent = default(__Usual);
            if (args != null && args.Length > 0)
                oMenuEvent = args[0];

            __Usual uMenu = IVarGet(__Usual.ToObject(oMenuEvent), "Menu");
            if (IsInstanceOfUsual(uMenu, "RULERUNWINDOWMENU"))
            {
                RuleRunWindowMenu oMenu = (RuleRunWindowMenu)__Usual.ToObject(uMenu);
                DoBuildMenu(oMenu);
            }
            else if (IsInstanceOfUsual(uMenu, "RULERUNWINDOWSUBCONTEXTMENU"))
            {
                RuleRunWindowSubContextMenu oSubMenu = (RuleRunWindowSubContextMenu)__Usual.ToObject(uMenu);
                DoBuildSubMenu(oSubMenu);
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Each list type is stored as the item's cargo, so MenuCommand can tell which list was
        /// picked.
        /// </summary>
        private void DoBuildSubMenu(RuleRunWindowSubContextMenu oSubMenu)
        {
            // Build a menu of the equipment lists suitable for this article and room.
            ((Vo.ProjectLibrary._Menu)oSubMenu).ClearMenu();
            List<EquipmentListType> equipmentListsForRoom = oSubMenu.EquipmentListsForRoom;

            foreach (EquipmentListType equipmentList in equipmentListsForRoom)
            {
                ((Vo.ProjectLibrary._Menu)oSubMenu).AppendItemFor(new __Symbol("MULTIPLEEQUIPMENTLISTS"), equipmentList.Name, equipmentList, true, 3);
            }
        }

        private void CreateSingleEditEquipmentContextMenuItemForEquipmentList(Vo.ProjectLibrary._Menu oMenu, EquipmentListType oListType)
        {
            // The list type travels as cargo, the same way as in the submenu items.
            oMenu.AppendItemFor(new __Symbol("EDITEQUIPMENTINEQUIPENTROOM"), Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), oListType, true, 2);
        }

        private void OpenRoomArticleQuantityWindow(int nRoomID, EquipmentListType oListType)
        {
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
            oRoomManager.OpenRoomArticleQuantityWindow(new Torvoza.Galtenix.Classes.Room(nRoomID, oProject), this, oListType, true);
        }


        /// <summary>
        /// The submenu holds the list types and builds its items later, when its own MenuInit runs.
        /// </summary>
        private void CreateEditEquipmentSubMenuForEquipmentListsNew(RuleRunWindowMenu oMenu, List<EquipmentListType> equipmentListsForRoom)
        {
            // Append menu item
            oMenu.AppendItem(new RuleRunWindowSubContextMenu(__Usual.op_Implicit(oProject), 2, equipmentListsForRoom), 3, Languages.Language.GetLang("LANG_EQUIPMENT_LISTS"));
            // Enabled by caption, so this text must match the one given to AppendItem just above.
            oMenu.EnableSubMenu(Languages.Language.GetLang("LANG_EQUIPMENT_LISTS"), true);

        }

        public override __Usual MenuCommand(params __Usual[] args)
        {
            __Usual oEvent = default(__Usual);
            if (args != null && args.Length > 0)
                oEvent = args[0];

            object oEventObject = __Usual.ToObject(oEvent);
            // Only items with an id above 2048 and a hyperlabel count as equipment-list items; all
            // other commands go straight to the base class.
            if (IVarGet(oEventObject, "ItemId") > (__Usual)2048 && !Empty(IVarGet(oEventObject, "HyperLabel")))
            {
                // The room comes from the selected row when the command runs, not from the moment
                // the menu was built.
                ListViewItem oListItem = GetSelectedItem();
                object oHyperLabel = __Usual.ToObject(IVarGet(oEventObject, "HyperLabel"));
                EquipmentListType oListType = (EquipmentListType)__Usual.ToObject(IVarGet(oHyperLabel, "Cargo"));
                int nRoomID = (int)Val((string)oListItem.GetText(new __Symbol("ROOM_ID")));

                // These symbols carry a LISTTYPE suffix that AppendItemFor is given without, so
                // the match depends on how AppendItemFor names its items.
                if (IVarGet(oHyperLabel, "NameSym") == (__Usual)new __Symbol("MULTIPLEEQUIPMENTLISTSLISTTYPE") || IVarGet(oHyperLabel, "NameSym") == (__Usual)new __Symbol("EDITEQUIPMENTINEQUIPENTROOMLISTTYPE"))
                {
                    OpenRoomArticleQuantityWindow(nRoomID, oListType);
                }
            }

            // The event is passed to the base class even after a list item was handled here.
            return base.MenuCommand(oEvent);
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RuleRunWindowSubContextMenu : Vo.ProjectLibrary.ContextMenu
    {
        private List<EquipmentListType> _equipmentListsForRoom;

        /// <summary>
        /// Group 2 matches the one given by CreateEditEquipmentSubMenuForEquipmentListsNew. The
        /// list is stored by reference, not copied.
        /// </summary>
        public RuleRunWindowSubContextMenu(__Usual oProject, __Usual nGroup, List<EquipmentListType> equipmentListsForRoom) :
            base(new __Usual[] { new __Array(new __Usual[] { }), oProject, nGroup, 3 })
        {
            _equipmentListsForRoom = equipmentListsForRoom;
        }

        public override List<EquipmentListType> EquipmentListsForRoom
        {
            get
            {
                List<EquipmentListType> result = this._equipmentListsForRoom;
                return result;
            }
        }
    }
}
