/*
 * Shows the results of rule checks as rows in a list window and lets the user open the room,
 * article or equipment behind a selected row. CheckProject runs check_rule_in_level once for each
 * top-level room function structure of the project, with a cancellable progress dialog, and
 * CheckRoom runs check_rules_in_room2 for a single room. The project passed to the constructor is
 * kept in oProject, and every query and editor opened here uses it. Before the context menu opens,
 * MenuInit rebuilds it from the hidden ROOM_ID and ARTICLE_ID of the selected row, and MenuCommand
 * sends entries that carry an equipment list type to OpenRoomArticleQuantityWindow.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Domain;
using Vo.Library;
using Vo.ProjectLibrary;
using Rt = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RuleRunWindow : Vo.Library.ListWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject): the project its queries run on.
        /// </summary>
        public RuleRunWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // oProject is null when fewer than two arguments are passed or when the second one is
            // not a Project.
            oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
            // The columns of what check_rules_in_room2 and check_rule_in_level return, as the rule check's WPF list
            // shows them (room, RFP field and value, article, article field and value); the room and article ids
            // stay hidden (the context menu's EDITRFP, EDITARTICLE and EDITEQUIPMENTINROOM read them).
            aListViewColumFields = new __Array(new __Usual[] { "room_func_no", "room_name", "rfp_field", "rfp_value", "article_func_no", "article_name", "article_field", "article_value", "room_id", "article_id" });
            aListViewColumNames = new __Array(new __Usual[] { Language.Language.GetLang("LANG_ROOM"), Language.Language.GetLang("LANG_NAME"), Language.Language.GetLang("LANG_RFP_FIELD"), Language.Language.GetLang("LANG_VALUE"), Language.Language.GetLang("LANG_ARTICLE"), Language.Language.GetLang("LANG_NAME"), Language.Language.GetLang("LANG_ARTICLE_FIELD"), Language.Language.GetLang("LANG_VALUE"), "", "" });
            // Width 0 and an empty heading keep the two id columns out of sight. All four column
            // arrays are matched by position, so they must keep the same length and order.
            aListViewColumWidth = new __Array(new __Usual[] { 10, 15, 25, 10, 10, 15, 25, 10, 0, 0 });
            aListViewColumType = new __Array(new __Usual[] { "C", "C", "C", "C", "C", "C", "C", "C", "N", "N" });
            // The column arrays are set before BuildListView is called, and the context menu is
            // attached to oListView only after it.
            BuildListView();
            oListView.ContextMenu = new RuleRunWindowMenu(new __Array(new __Usual[0]), new __Usual((object)oProject), 2, 3);
        }

        protected Torvoza.Galtenix.Classes.Project oProject;
        protected int nEditEquipmentAID;

        /// <summary>
        /// Rebuilds the main context menu each time it opens, from the selected row. Nothing is
        /// added when no row is selected. Otherwise the room data sheet and article items are
        /// added, and the article item is disabled when the row has no article. The equipment entry
        /// then depends on the row: with an article it is one plain item. Without one, it is a
        /// submenu for more than one equipment list, a single item for exactly one list, and
        /// nothing for none.
        /// </summary>
        private void DoBuildMenu(RuleRunWindowMenu oMenu)
        {
            int nArticleId;
            int nRoomId;
            int nEMenuItemId;
            __Usual oItem = new __Usual((object)this.GetSelectedItem());

            oMenu.ClearMenu();

            if (Rt.Empty(oItem))
            {
                return;
            }

            oMenu.Add(Language.Language.GetLang("LANG_RFP"), new __Symbol("EDITRFP"), 3, true, 3);
            nEMenuItemId = oMenu.Add(Language.Language.GetLang("LANG_ARTICLE"), new __Symbol("EDITARTICLE"), 3, true, 3);
            // Val of the hidden column text gives 0 when the text is empty. For example, a row
            // from a room-only result has no article, so nArticleId is 0 and the article item gets
            // disabled.
            nArticleId = (int)Rt.Val((string)Rt.__InternalSend(oItem, "GetText", new __Usual[] { (__Usual)new __Symbol("ARTICLE_ID") }));
            nRoomId = (int)Rt.Val((string)Rt.__InternalSend(oItem, "GetText", new __Usual[] { (__Usual)new __Symbol("ROOM_ID") }));

            // The room and its equipment lists are loaded for every selected row, but the lists
            // are only used in the no-article branch.
            Torvoza.Galtenix.Classes.Room oRoom = new Torvoza.Galtenix.Classes.Room(nRoomId, oProject);
            List<EquipmentListType> equipmentListsForRoom = oRoom.GetEquipmentLists();

            if (Rt.Empty((__Usual)nArticleId))
            {
                ((Vulcan.VO.Menu)oMenu).DisableItem((__Usual)nEMenuItemId);
                if (equipmentListsForRoom.Count > 1)
                {
                    this.CreateEditEquipmentSubMenuForEquipmentListsNew(oMenu, equipmentListsForRoom);
                }
                else if (equipmentListsForRoom.Count == 1)
                {
                    this.CreateSingleEditEquipmentContextMenuItemForEquipmentList(oMenu, equipmentListsForRoom[0]);
                }
            }
            else
            {
                this.CreateSingleEditEquipmentContextMenuItem(oMenu);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditEquipmentInRoom(params __Usual[] args)
        {
            RoomManager oRoomWindow = (RoomManager)oProject.RoomManager;
            ListViewItem oCurrentItem = this.GetSelectedItem();
            int nRoomId, nArticleId;
            SQLQuery oSQL;
            EquipmentListType oListType;
            if (!Rt.Empty(new __Usual((object)oCurrentItem)))
            {
                nRoomId = (int)Rt.Val((string)oCurrentItem.GetText((__Usual)new __Symbol("ROOM_ID")));
                nArticleId = (int)Rt.Val((string)oCurrentItem.GetText((__Usual)new __Symbol("ARTICLE_ID")));
                if (!Rt.Empty((__Usual)nRoomId) && !Rt.Empty((__Usual)nArticleId))
                {
                    oSQL = new SQLQuery(oProject.Connection, "SELECT equipment_list_type_id FROM article_occurence('room', ?) WHERE article_id = ? GROUP BY equipment_list_type_id", new __Array(new __Usual[] { (__Usual)nRoomId, (__Usual)nArticleId }), new __Usual((object)null), (__Usual)false);
                    bool isFirstWindow = true;
                    if (oSQL.Success)
                    {
                        while (!oSQL.EOF)
                        {
                            oListType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oSQL.FieldGetIntByName("equipment_list_type_id"));
                            oRoomWindow.OpenRoomArticleQuantityWindow(new Torvoza.Galtenix.Classes.Room(nRoomId, oProject), this, oListType, !isFirstWindow);
                            isFirstWindow = false;
                            oSQL.Skip(1);
                        }
                    }
                    // The query is closed whether or not it succeeded.
                    oSQL.Close();
                }
            }
        }

        /// <summary>
        /// Shows the window first, so rows appear while the levels are still being checked. The
        /// progress range is the number of top-level structures, and it advances once per finished
        /// level. For example, with nRuleId 12, Str gives a padded number that AllTrim turns into
        /// "12" in the caption.
        /// </summary>
        public virtual void CheckProject(int nRuleId, bool lReverse)
        {
            this.Pointer = new __Usual((object)new Pointer((__Usual)5));
            this.Caption = (__Usual)(Language.Language.GetLang("LANG_RESULT_FOR") + " " + Language.Language.GetLang("LANG_SMALL_RULE") + " " + Rt.AllTrim(Rt.Str((__Usual)nRuleId)) + " " + Language.Language.GetLang("LANG_ON_ALL_ROOMS") + " (" + Rt.Lower(lReverse ? Language.Language.GetLang("LANG_OVERPROGRAMMED") : Language.Language.GetLang("LANG_UNDERPROGRAMMED")) + ")");
            this.Show();

            // parent IS NULL selects only the top-level rows of the room function structure of
            // this project.
            SQLQuery oLevelSql = new SQLQuery(oProject.Connection, "SELECT id FROM room_function_structure WHERE parent IS NULL AND project_id=?",
                new __Array(new __Usual[] { (__Usual)oProject.Number }), (__Usual)false);
            SQLQuery oCheckSql;
            ProgressBarMLDialog oPBDlg = new ProgressBarMLDialog(new __Usual((object)this), (__Usual)320, (__Usual)200, (__Usual)false, (__Usual)true);
            oPBDlg.Range = new Range((__Usual)0, (__Usual)oLevelSql.RowCount);
            oPBDlg.EnableCancelButton();
            oPBDlg.Show((__Usual)3);
            // Processes pending events so the progress dialog can be drawn before the first query
            // runs.
            VulcanVOGUIClasses.Functions.ApplicationExec((__Usual)1);
            while (!oLevelSql.EOF)
            {
                // FieldGet(1) is the id of the current level. If the query fails on any level,
                // both queries and the dialog are closed and the method returns at once.
                oCheckSql = new SQLQuery(oProject.Connection, "SELECT * FROM check_rule_in_level(?,?,?)", new __Array(new __Usual[] { oLevelSql.FieldGet(1), (__Usual)nRuleId, (__Usual)lReverse }), (__Usual)false);
                if (!oCheckSql.Success)
                {
                    oCheckSql.Close();
                    oLevelSql.Close();
                    oPBDlg.EndDialog();
                    return;
                }

                oPBDlg.AppendProgress(Rt.AsString((__Usual)oCheckSql.RowCount) + " " + Language.Language.GetLang("LANG_ERRORS_FOUND"));
                // Each level's rows go into the list as soon as its query finishes, with false as
                // the second argument, unlike CheckRoom.
                this.FillListView(new __Usual((object)oCheckSql), (__Usual)false);

                VulcanVOGUIClasses.Functions.ApplicationExec((__Usual)1);

                // Cancel is checked only after a level's rows are in the list, so those rows stay.
                // The break skips Skip and AdvanceProgress, and the level query is closed after
                // the loop.
                if (oPBDlg.IsCanceled)
                {
                    oCheckSql.Close();
                    break;
                }
                oLevelSql.Skip(1);
                oCheckSql.Close();

                oPBDlg.AdvanceProgress();
            }
            oLevelSql.Close();
            oPBDlg.EndDialog();

            this.Pointer = new __Usual((object)new Pointer((__Usual)6));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual ShowDialog(params __Usual[] args)
        {
            return __Usual._NIL;
        }

        /// <summary>
        /// Checks every rule against one room, with rows sorted by article_id. If the query fails,
        /// the window is neither filled nor shown. Unlike CheckProject, the window is shown only
        /// after all rows are in.
        /// </summary>
        public virtual void CheckRoom(int nRoomId, string cRoomFuncNo)
        {
            this.Pointer = new __Usual((object)new Pointer((__Usual)5));
            this.Caption = (__Usual)(Language.Language.GetLang("LANG_RESULT_FOR") + " " +
                Language.Language.GetLang("LANG_SMALL_RULE") + ": " +
                Language.Language.GetLang("LANG_ROOM") + " " +
                cRoomFuncNo);

            SQLQuery oSql = new SQLQuery(oProject.Connection,
                "SELECT * FROM check_rules_in_room2(?) ORDER BY article_id",
                new __Array(new __Usual[] { (__Usual)nRoomId }), (__Usual)false);

            if (!oSql.Success)
            {
                oSql.Close();
                return;
            }

            this.FillListView(new __Usual((object)oSql));
            oSql.Close();

            this.Show();
            this.Pointer = new __Usual((object)new Pointer((__Usual)6));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditArticle(params __Usual[] args)
        {
            ArticleManager oAO = new ArticleManager(oProject);
            ListViewItem oCurrentItem = this.GetSelectedItem();
            int nArticleId;
            if (!Rt.Empty(new __Usual((object)oCurrentItem)))
            {
                nArticleId = (int)Rt.Val((string)oCurrentItem.GetText((__Usual)new __Symbol("ARTICLE_ID")));
                if (!Rt.Empty((__Usual)nArticleId))
                {
                    oAO.OpenArticle(new Torvoza.Galtenix.Classes.Article(nArticleId, oProject, (SQLQuery)null, false), (ListWindowCommon)null);
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditRFP(params __Usual[] args)
        {
            RoomManager oRO = (RoomManager)oProject.RoomManager;
            ListViewItem oCurrentItem = this.GetSelectedItem();
            int nRoomId;
            if (!Rt.Empty(new __Usual((object)oCurrentItem)))
            {
                nRoomId = (int)Rt.Val((string)oCurrentItem.GetText((__Usual)new __Symbol("ROOM_ID")));
                if (!Rt.Empty((__Usual)nRoomId))
                {
                    oRO.EditRFP(new Torvoza.Galtenix.Classes.Room(nRoomId, oProject), (ListWindowCommon)null, true);
                }
            }
        }

        /// <summary>
        /// This plain item is used when the row has an article. Its symbol leads to
        /// EditEquipmentInRoom, which finds the equipment lists from the article itself.
        /// </summary>
        private void CreateSingleEditEquipmentContextMenuItem(Vo.ProjectLibrary._Menu oMenu)
        {
            oMenu.Add(Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), new __Symbol("EDITEQUIPMENTINROOM"), 3, true, 3);
        }

        [ClipperCallingConvention(new string[] { "oMenuEvent" })]
        public override __Usual MenuInit(params __Usual[] args)
        {
            __Usual oMenuEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oMenuEvent = args[0];
            }
            if (Rt.IsInstanceOfUsual(Rt.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "RULERUNWINDOWMENU"))
            {
                RuleRunWindowMenu oMenu = (RuleRunWindowMenu)__Usual.ToObject(Rt.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
                this.DoBuildMenu(oMenu);
            }
            else if (Rt.IsInstanceOfUsual(Rt.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "RULERUNWINDOWSUBCONTEXTMENU"))
            {
                RuleRunWindowSubContextMenu oMenu = (RuleRunWindowSubContextMenu)__Usual.ToObject(Rt.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
                this.DoBuildSubMenu(oMenu);
            }

            return __Usual._NIL;
        }

        /// <summary>
        /// Clears the submenu and adds one item for each of the room's equipment lists. Each item
        /// is labelled with the list's name and carries the list type as its cargo, which
        /// MenuCommand reads back.
        /// </summary>
        private void DoBuildSubMenu(RuleRunWindowSubContextMenu oSubMenu)
        {
            oSubMenu.ClearMenu();
            foreach (EquipmentListType oListType in oSubMenu.EquipmentListsForRoom)
            {
                oSubMenu.AppendItemFor(new __Symbol("MULTIPLEEQUIPMENTLISTS"), oListType.Name, oListType, true, 3);
            }
        }

        /// <summary>
        /// Used when the room has exactly one equipment list. The list type rides along as cargo,
        /// so MenuCommand can open it directly.
        /// </summary>
        private void CreateSingleEditEquipmentContextMenuItemForEquipmentList(Vo.ProjectLibrary._Menu oMenu, EquipmentListType oListType)
        {
            oMenu.AppendItemFor(new __Symbol("EDITEQUIPMENTINEQUIPENTROOM"), Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), oListType, true, 2);
        }

        /// <summary>
        /// Always passes true as the last argument, unlike the first window opened by
        /// EditEquipmentInRoom.
        /// </summary>
        private void OpenRoomArticleQuantityWindow(int nRoomID, EquipmentListType oListType)
        {
            ((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow(new Torvoza.Galtenix.Classes.Room(nRoomID, oProject), this, oListType, true);
        }

        /// <summary>
        /// The submenu keeps the room's list types, so DoBuildSubMenu can rebuild its items when it
        /// opens. EnableSubMenu finds the submenu by its label, so both calls must use the same
        /// text.
        /// </summary>
        private void CreateEditEquipmentSubMenuForEquipmentListsNew(RuleRunWindowMenu oMenu, List<EquipmentListType> equipmentListsForRoom)
        {
            oMenu.AppendItem(new __Usual((object)new RuleRunWindowSubContextMenu(new __Usual((object)oProject), (__Usual)2, equipmentListsForRoom)), (__Usual)3, (__Usual)Language.Language.GetLang("LANG_EQUIPMENT_LISTS"));
            oMenu.EnableSubMenu(Language.Language.GetLang("LANG_EQUIPMENT_LISTS"), true);
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuCommand(params __Usual[] args)
        {
            __Usual oEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oEvent = args[0];
            }
            // Item ids above 2048 with a hyper label named ...LISTTYPE are equipment-list entries,
            // whose Cargo holds the EquipmentListType; every other command falls through to the base
            // handler below.
            if (Rt.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048 && !Rt.Empty(Rt.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
            {
                ListViewItem oItem = this.GetSelectedItem();
                object oHyperLabel = __Usual.ToObject(Rt.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
                int nRoomID = (int)Rt.Val((string)oItem.GetText((__Usual)new __Symbol("ROOM_ID")));
                if (Rt.IVarGet(oHyperLabel, "NameSym") == (__Usual)new __Symbol("MULTIPLEEQUIPMENTLISTSLISTTYPE") || Rt.IVarGet(oHyperLabel, "NameSym") == (__Usual)new __Symbol("EDITEQUIPMENTINEQUIPENTROOMLISTTYPE"))
                {
                    EquipmentListType listType = (EquipmentListType)__Usual.ToObject(Rt.IVarGet(oHyperLabel, "Cargo"));
                    this.OpenRoomArticleQuantityWindow(nRoomID, listType);
                }
            }
            return base.MenuCommand(oEvent);
        }
    }


    /// <summary>
    /// The context menu of the rule check results: RuleRunWindow.MenuInit rebuilds its items from
    /// the selected row (room data sheet, item, equipment in the room).
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RuleRunWindowMenu : Vo.ProjectLibrary.ContextMenu
    {
        public RuleRunWindowMenu(params __Usual[] args) : base(args) { }
    }

    /// <summary>
    /// A submenu that holds the equipment list types of one room, so its items can be rebuilt from
    /// them whenever it opens.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RuleRunWindowSubContextMenu : Vo.ProjectLibrary.ContextMenu
    {
        private List<EquipmentListType> _equipmentListsForRoom;

        public RuleRunWindowSubContextMenu(__Usual oProject, __Usual nGroup, List<EquipmentListType> equipmentListsForRoom)
            : base(new __Usual[] { (__Usual)new __Array(new __Usual[0]), oProject, nGroup, (__Usual)3 })
        {
            // Only the reference to the caller's list is stored, so later changes to that list
            // show up in the submenu.
            _equipmentListsForRoom = equipmentListsForRoom;
        }

        public virtual List<EquipmentListType> EquipmentListsForRoom
        {
            get
            {
                return _equipmentListsForRoom;
            }
        }
    }
}
