/*
 * Shows and edits the article occurrences of one room (held in oItem) for one equipment list type.
 * The window has three panes: an info pane on top, the occurrence list in the middle, and a
 * gross/net sum text at the bottom. Commands act on the selected list records and then rebuild the
 * list through FillData(oItem). Save refreshes the info pane and sums through UpdateInfo.
 * DoMenuInit enables menu items from the room, the list's equipment type, and the selected
 * occurrence's editability and permissions. Most members cast oItem to AbstractRoom, so the window
 * must hold a room before they run.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Domain;
using Vulcan.VO;
using Infrastructure.Data;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using static global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
    #pragma warning disable 1591

    public abstract class AbstractRoomArticleQuantityWindow : ArticleQuantityWindow, ICanSelectOccurrence
    {
        /// <summary>
        /// Drawn on oInfoDialog, which the constructor sets as the client of pane 1. UpdateInfo
        /// fills its description and created/changed fields, and its text is hidden while the
        /// yellow note is shown.
        /// </summary>
        protected InfoWindowDrawer oInfoWindow;
        protected RoomManager oRoomManager;
        /// <summary>
        /// Lives in the client of pane 3 and shows the gross and net equipment cost built by
        /// UpdateInfo.
        /// </summary>
        protected FixedText oSum;
        /// <summary>
        /// Not created in this class. Its value is stored as a registry preference when toggled and
        /// adds a sub-article flag to report queries in PrintReport.
        /// </summary>
        protected CheckBox oShowSubArticlesCB;
        protected DialogWindow oInfoDialog;
        /// <summary>
        /// Not created in this class; OpenYellowNote does nothing while it is empty.
        /// </summary>
        protected RoomYellowNoteWindow oNoteWindow;

        public virtual AbstractRoom Room => (AbstractRoom)oItem;

        [ClipperCallingConvention(new string[] { "oArticle" })]
        public override __Usual CheckRights(params __Usual[] args)
        {
            // The first argument must hold an Article. The user needs update permission on that
            // article's responsibility, or an information box naming the article number is shown
            // and false is returned.
            var oArticle = (Article)__Usual.ToObject(args[0]);
            if (!oProject.User.HasResponsibilityPermission(oArticle.Responsibility, PermissionTypeWithoutMissing.PERM_UPDATE))
            {
                InformationBox(Language.Language.GetLang("LANG_ADD"), StringMerge(Language.Language.GetLang("LANG_COULD_NOT_ADD_ARTICLE_OCCURRENCE"), oArticle.ArticleNumber), this);
                return false;
            }
            return true;
        }

        public override unsafe bool FillDataSavingFirst(__Usual oRoom)
        {
            { // SAVE BEFORE CHANGE CONTENT WHEN DATA HAS BEEN CHANGED
                // The loop counts from 1 to match the runtime's array length but reads element i -
                // 1.
                UInt32 i, nLen = OccurrenceObjects.ALen();
                ArticleOccurrence oQ;
                for (i = 1; i <= nLen; i++)
                {
                    oQ = (ArticleOccurrence)__Usual.ToObject(OccurrenceObjects.__GetElement((int)i - 1));
                    if (oQ.HasChanged || oQ.IsNew || oQ.IsDeleted)
                    {
                        Int32 nAnswer = YesNoCancelBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
                        // Answer 1 saves and goes on, answer 3 or a failed save cancels the whole
                        // reload and returns false, and any other answer drops the changes and reloads.
                        if (nAnswer == 1)
                        {
                            if (!Save())
                                return false;
                            // Each branch leaves the loop after the first changed, new or deleted
                            // occurrence, so the user is asked at most once however many records
                            // differ.
                            break;
                        }
                        if (nAnswer == 3)
                            return false;
                        break;
                    }
                }
            }
            // The hourglass pointer and the locked window update cover the whole refill, so the
            // list is not repainted row by row. Both are undone at the end by unlocking with null
            // and restoring the finger pointer.
            Pointer = new Pointer((int)PointerTypes.PointerHourGlass);
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());

            oMenu.EnableItem(1262);
            oMenu.EnableItem(1077);
            oMenu.EnableItem(1078);
            oMenu.EnableItem(1213);
            oMenu.EnableItem(1098);

            // The save button is only shown when a button window exists.
            if (!((object)(oBD)).Empty())
            {
                oBD.ShowSaveButton();
            }

            oListView.Enable();
            FillData((DBItem)__Usual.ToObject(oRoom));

            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            Pointer = new Pointer((int)PointerTypes.PointerFinger);

            return true;
        }

        public virtual void SelectOccurrences(Article oArticle)
        {
            UInt32 i;
            int nItemCount = oListView.ItemCount;

            // Without columns or rows there is nothing to mark, so the method returns at once.
            if (oListView.ColumnCount == 0 || nItemCount == 0)
                return;

            // The list view is indexed from 1 here.
            for (i = 1; i <= nItemCount; i++)
            {
                ListViewItem oChild = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(i));
                if (!oChild.Empty())
                {
                    AbstractRoomArticleOccurrence oAQ = (AbstractRoomArticleOccurrence)oItemsListWindow.GetDBRecord(oChild);
                    // Rows whose occurrence has no article, or a different article ID, are
                    // explicitly deselected, so earlier selections never survive. Each row is then
                    // written back with SetItemAttributes.
                    if (!oAQ.Article.Empty() && oAQ.Article.ID == oArticle.ID)
                        oChild.Selected = true;
                    else
                        oChild.Selected = false;
                    oListView.SetItemAttributes(oChild);
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] args)
        {
            // Base handling runs first for every button; the rest applies only to the sub-articles
            // checkbox.
            base.ButtonClick(args);
            if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args[0]), "Control")), "CHECKBOX"))
            {
                if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args[0]), "Control") ==oShowSubArticlesCB)
                {
                   // QueryClose decides whether the list may be rebuilt. When it refuses, the
                   // checkbox is flipped back so it matches the list still shown. When it agrees,
                   // the choice is stored as "1" or "0" and the list is refilled for the current
                   // item.
                   if (QueryClose())
                    {
                        if (oShowSubArticlesCB.Value)
                            oProject.AppData.SetGlobalRegistryPreferenceValue("ShowSubArticlesInQuantityWin", "1");
                        else
                            oProject.AppData.SetGlobalRegistryPreferenceValue("ShowSubArticlesInQuantityWin", "0");
                        if (!oItem.Empty())
                            FillData(oItem);
                    }
                    else
                      ((CheckBox)oShowSubArticlesCB).Value = !oShowSubArticlesCB.Value;
                  
                    // This checks the final checkbox state, so sorting is cleared and the list
                    // refreshed whenever the box ends up checked, even after it was reverted.
                    if (oShowSubArticlesCB.Checked)
                     {
                        oItemsListWindow.ClearSort();
                        oItemsListWindow.RefreshListView();
                    }
                }
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Toggles the note window and keeps toolbar item 1125 pressed exactly while the note is
        /// visible. Hiding saves the note first and shows the info text again. Showing hides the
        /// info text and loads the note for the current room.
        /// </summary>
        public virtual void OpenYellowNote()
        {
            if (!oNoteWindow.Empty())
            {
                if (oNoteWindow.IsVisible())
                {
                    oNoteWindow.Save();
                    oNoteWindow.Hide();
                    oInfoWindow.ShowText();
                    VulcanRTFuncs.Functions.__InternalSend(ToolBar, "UnPressItem", new __Usual[] { 1125 });
                }
                else
                {
                    oInfoWindow.HideText();
                    oNoteWindow.Load((AbstractRoom)oItem, false);
                    oNoteWindow.Show();
                    VulcanRTFuncs.Functions.__InternalSend(ToolBar, "PressItem", new __Usual[] { 1125 });
                }
            }
        }

        /// <summary>
        /// Works like SelectOccurrences, but a row is selected only when both its article ID and
        /// its own occurrence ID match the arguments.
        /// </summary>
        public virtual void SelectOccurrence(int nArticleId, int nQuantityId)
        {
            UInt32 i;
            int nItemCount = oListView.ItemCount;

            if (oListView.ColumnCount == 0 || nItemCount == 0)
                return;

            for (i = 1; i <= nItemCount; i++)
            {
                ListViewItem oChild = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(i));
                if (!oChild.Empty())
                {
                    AbstractRoomArticleOccurrence oAQ = (AbstractRoomArticleOccurrence)oItemsListWindow.GetDBRecord(oChild);
                    if (!oAQ.Article.Empty() && oAQ.Article.ID == nArticleId && oAQ.ID == nQuantityId)
                        oChild.Selected = true;
                    else
                        oChild.Selected = false;
                    oListView.SetItemAttributes(oChild);
                }
            }
        }


        public override void OpenSubArticleQuantityWindow()
        {
            // Only a Yes answer opens the base window; No or closing the box does nothing.
            var answer = System.Windows.MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_OPEN_SUB_ARTICLE_OCCURRENCE_WINDOW"), Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
            if (answer == System.Windows.MessageBoxResult.Yes)
            {
                base.OpenSubArticleQuantityWindow();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void _CopyFromRoom(params __Usual [] args)
        {
            // The current item is passed as the only element of an array. On success the list is
            // refilled and the shell window gets a NOTIFY message with CURRENTROOMCORECHANGED and
            // the room.
            if (oRoomManager.CopyEquipmentFrom(new __Array(new __Usual[] { __Usual.op_Implicit(oItem) }), this, oListType))
            {
                FillData(oItem);
                VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED"), __Usual.op_Implicit(oItem) });
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override bool EditOccurrence(params __Usual [] args)
        {
            // With nothing selected, false is returned and no dialog opens.
            var oR = oItemsListWindow.GetSelectedDBRecords();
            if (oR.Empty())
            {
                return false;
            }
            AbstractRoomArticleOccurrence oO = null;
            // Every selected record is checked before any dialog opens, and one non-editable
            // record aborts the whole edit. A RoomArticleOccurrence with Editable false still
            // passes if IsOccurrenceDataEditable is true. A standard-room occurrence passes only
            // when Editable is true.
            for (int i = 1; i <= oR.ALen(); i++)
            {
                oO = (AbstractRoomArticleOccurrence)__Usual.ToObject(oR.__GetElement(i - 1));
                if (oO.Empty() || (!oO.Editable && oO.IsInstanceOfUsual("ROOMARTICLEOCCURRENCE") && !((RoomArticleOccurrence)oO).IsOccurrenceDataEditable)
                    || (!oO.Editable && oO.IsInstanceOfUsual("STANDARDROOMARTICLEOCCURRENCE")))
                {
                    InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_OCCURRENCE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_NOT_EDITABLE"), this);
                    return false;
                }
            }

            Pointer = new Pointer((int)PointerTypes.PointerHourGlass);

            NewArticleQuantityDialog oDialog;
            // After the loop oO holds the last selected record, so that record alone decides
            // between the standard-room and room dialogs.
            if (VulcanRTFuncs.Functions.IsInstanceOf(oO, "STANDARDROOMARTICLEOCCURRENCE"))
                oDialog = new NewStandardRoomArticleQuantityDialog(this, oProject);
            else
                oDialog = new NewRoomArticleQuantityDialog(this, oProject);

            // With more than one row selected, the dialog receives the whole selected array.
            // Otherwise it loads the single record with true as the second argument.
            if (oItemsListWindow.ListView.SelectedCount > 1)
            {
                oDialog.LoadMultiple(oR);
            }
            else
            {
                oDialog.Load(oO, true);
            }

            oDialog.Show(3);

            // Only a dialog result of 1 updates the selected list rows. The pointer is restored
            // either way.
            if (oDialog.Result == 1)
                oItemsListWindow.UpdateSelectedItems();

            Pointer = new Pointer((int)PointerTypes.PointerFinger);
            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual EditRFP(params __Usual [] args)
        {
            oRoomManager.EditRFP((AbstractRoom)oItem, null, false);
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void _Resize(params __Usual [] args)
        {
            if (oBD.Empty())
            {
                // Pane 1 is always 90 high, matching the 90-high info dialog from the constructor.
                // Without a button window, pane 2 takes the toolbar client height minus 90; for a
                // height of 600 that is 510.
                SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), 90 }), 1 });
                SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(((ChildAppWindow)this).ToolBar), "ClientArea")), "Height") - 90 }), 2 });
            }
            else
            {
                // With a button window, pane 2 also gives up 40 and 10 more, so a height of 600
                // leaves 460. Pane 3 gets 50. Every pane takes the full canvas width.
                SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), 90 }), 1 });
                SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(((ChildAppWindow)this).ToolBar), "ClientArea")), "Height") - 90 - 40 - 10 }), 2 });
                SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width"), 50 }), 3 });
            }
        }

        public override void DoMenuInit(_Menu oMenu)
        {
            {
                var o = (AbstractRoom)oItem;
                // Nothing changes while no room is loaded.
                if (!o.Empty())
                {
                    // Quantity menus first get a whole group of items disabled and then re-enabled
                    // one by one from the current state. This order keeps items from a previous
                    // selection from staying enabled.
                    if (oMenu.IsInstanceOf("ARTICLEQUANTITYMENU") || oMenu.IsInstanceOf("ARTICLESTDQUANTITYMENU"))
                    {
                        oMenu.DisableItem(1079);
                        oMenu.DisableItem(1078);
                        oMenu.DisableItem(1080);
                        oMenu.DisableItem(1077);
                        oMenu.DisableItem(1355);
                        oMenu.DisableItem(1078);
                        oMenu.DisableItem(1081);
                        oMenu.DisableItem(1080);
                        oMenu.DisableItem(1381);
                        oMenu.DisableItem(1111);
                        oMenu.DisableItem(1069);
                        oMenu.DisableItem(1097);
                        // The RFP item returns only for a Room whose RFPType is above 0.
                        if (o.IsInstanceOf("ROOM"))
                            if (((Room)o).RFPType > 0)
                                oMenu.EnableItem(1111);
                        oMenu.EnableItem(1090);
                        oMenu.EnableItem(1082);
                        // These items are enabled only when the list type's equipment type for
                        // this room is not ET_ROOM.
                        if (o.EquipmentTypeFor(oListType) != (int)EquipmentType.ET_ROOM)
                        {
                            oMenu.EnableItem(1262);
                            oMenu.EnableItem(1081);
                            oMenu.EnableItem(1077);
                        }

                        // With no selected record, only the room-level items set above stay
                        // enabled.
                        var oArticleQuantity = (AbstractRoomArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();

                        if (oArticleQuantity != null)
                        {
                            if (!oArticleQuantity.Article.Empty() && oProject.User.HasResponsibilityPermission(oArticleQuantity.Article.Responsibility, PermissionTypeWithoutMissing.PERM_UPDATE))
                            {
                                oMenu.EnableItem(1069);
                                oMenu.EnableItem(1097);
                            }

                            // An editable, non-deleted occurrence enables one pair of items, while
                            // an editable deleted one enables a different item instead.
                            if (oArticleQuantity.Editable)
                            {
                                if (!oArticleQuantity.IsDeleted)
                                {
                                    oMenu.EnableItem(1079);
                                    oMenu.EnableItem(1078);
                                }
                                else
                                    oMenu.EnableItem(1080);

                                if (o.IsInstanceOf("ROOM"))
                                    oMenu.EnableItem(1355);

                                oMenu.EnableItem(1381);
                            }

                            // The standard quantity menu always gets these items when a record is
                            // selected. The other quantity menu gets them only for a non-ET_ROOM
                            // equipment type and has them disabled otherwise.
                            if (oMenu.IsInstanceOf("ARTICLESTDQUANTITYMENU"))
                            {
                                oMenu.EnableItem(1098);
                                oMenu.EnableItem(1213);
                                oMenu.EnableItem(1212);
                            }
                            else if (o.EquipmentTypeFor(oListType) != (int)EquipmentType.ET_ROOM)
                            {
                                oMenu.EnableItem(1098);
                                oMenu.EnableItem(1213);
                            }
                            else
                            {
                                oMenu.DisableItem(1098);
                                oMenu.DisableItem(1213);
                            }
                        }
                    }
                    else if (oMenu.IsInstanceOf("STANDARDROOMSUBMENU"))
                        oMenu.EnableItem(1027);
                    else if (oMenu.IsInstanceOf("ARTICLEMENU"))
                    {
                        var oArticleQuantity = (AbstractRoomArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
                        oMenu.EnableItem(1069);
                    }
                    else if (oMenu.IsInstanceOf("ROOMMENU"))
                    {
                        var oArticleQuantity = (AbstractRoomArticleOccurrence)oItemsListWindow.GetSelectedDBRecord();
                        oMenu.EnableItem(1027);
                        oMenu.EnableItem(1041);
                        oMenu.EnableSubMenu(Language.Language.GetLang("LANG_LOG"), true);
                    }
                }
            }
        }

        [ClipperCallingConvention(new string[] { "nItemID" })]
        public virtual __Usual FillDataItemSavingFirst(params __Usual[] args)
        {
            // Here the method only writes a notice with QOut and returns NIL.
            VulcanRTFuncs.Functions.QOut("AbstractRoomArticleQuantityWindow:FillDataItemSavingFirst() must be reimplemented");
            return __Usual._NIL;
        }

        public AbstractRoomArticleQuantityWindow(__Usual oOwner, __Usual oProject, __Usual lUseButtonWindow, __Usual oDim, Domain.EquipmentListType oListType) :
            base(oOwner, oProject, lUseButtonWindow, oDim, __Usual.op_Implicit(oListType))
        {
            // The room manager is read from the project's RoomManager property and used by copy,
            // RFP, log and split-related commands.
            oRoomManager = (RoomManager)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oProject), "RoomManager"));
            this.oListType = oListType;
            // The base constructor has already created oItemsListWindow, so its caption can be set
            // here to the equipment text and the list type name.
            oItemsListWindow.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM") + ": " + oListType.Name;
            Size = new Dimension(new __Usual[] { 600, 600 });
            oInfoDialog = new DialogWindow(new __Usual[] { __Usual.op_Implicit(this), "IDD_DEFDLG", false });
            oInfoDialog.Size = new Dimension(new __Usual[] { 600, 90 });
            oInfoWindow = new InfoWindowDrawer(new __Usual[] { oInfoDialog, new Point(new __Usual[] { 0, 5 }) });
            // The info dialog becomes the client of pane 1, sized 600 by 90 to match the 90 given
            // to pane 1 in _Resize.
            SetPaneClient(new __Usual[] { oInfoDialog, 1 });
            var oPane = (Window)__Usual.ToObject(GetPaneClient(new __Usual[] { 3 }));
            // The sum text is placed at x 5 and y equal to the pane height minus 46, and is 35
            // high and 237 narrower than the pane. For a pane 500 wide and 60 high, that puts it
            // at (5, 14) and makes it 263 wide.
            oSum = new FixedText(new __Usual[] { oPane, -1, new Point(new __Usual[] { 5, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oPane.CanvasArea), "Height") - 35 - 11 }),
                                                                           new Dimension(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oPane.CanvasArea), "Width") - 237, 35 }) });
            oSum.OwnerAlignment = 1152;
            oSum.Show();
        }

        public virtual void SplitOccurrences()
        {
            bool bWrongChoice = false;
            // Selected records are read before FillDataSavingFirst rebuilds the list, so the
            // selection is captured first.
            var oObjects = oItemsListWindow.GetSelectedDBRecords(); // DESSA ÄR DE SOM SKALL ÄNDRAS
            FillDataSavingFirst(__Usual.op_Implicit(oItem));
            AbstractRoomArticleOccurrence oR;
            for (int i = 1; i <= oObjects.ALen(); i++)
            {
                oR = (AbstractRoomArticleOccurrence)__Usual.ToObject(oObjects.__GetElement(i - 1));
                // Records are skipped, not rejected, when they are not editable, have a quantity
                // under 2, are marked ToTender, or come from a standard room. Skipping sets the
                // warning flag and the loop goes on with the rest.
                if (!oR.Editable || oR.Quantity < 2 || oR.ToTender || oR.FromStandardRoom)
                {
                    bWrongChoice = true;
                    continue;
                }
                if (oR.IsInstanceOfUsual("ROOMARTICLEOCCURRENCE"))
                {
                    RoomArticleOccurrence oRoomArticle = (RoomArticleOccurrence)oR;
                    // A room occurrence with a real existing quantity above 1 is also skipped.
                    // Other room occurrences are split by nOccurrenceID, while other records are
                    // split by their own ID.
                    if (oRoomArticle.ExistingQuantityIsReal && oRoomArticle.ExistingQuantity > 1)
                    {
                        bWrongChoice = true;
                        continue;
                    }
                    SplitRoomOccurrence(oRoomArticle.nOccurrenceID);
                }
                else
                {
                    SplitRoomTemplaceOccurrence(oR.ID);
                }
            }
            // One warning is shown after the loop, no matter how many records were skipped. The
            // list is then refilled to show the split rows.
            if (bWrongChoice)
                InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_SPLIT"), this);
            FillData(oItem);
        }

        private void SplitRoomOccurrence(int nOccurrenceId)
        {
            cSQLConnection oProjectConnection = oProject.Connection;
            // Runs the database function with the ID as its only parameter and closes the query
            // without reading a result.
            SQLQuery oSql = new SQLQuery(oProjectConnection, "SELECT split_article_occurrences_by_occurrence_id(?)", new __Array(new __Usual[] { nOccurrenceId }), null, false);
            oSql.Close();
        }

        private void SplitRoomTemplaceOccurrence(int nQuantityId)
        {
            cSQLConnection oProjectConnection = oProject.Connection;
            // Same pattern as SplitRoomOccurrence, but the function takes the occurrence's own ID.
            SQLQuery oSql = new SQLQuery(oProjectConnection, "SELECT split_article_occurrences(?)", new __Array(new __Usual[] { nQuantityId }), null, false);
            oSql.Close();
        }

        [ClipperCallingConvention(new string[] { })]
        public override void LogMenuShowQuantityLogWindow(params __Usual[] args)
        {
            oRoomManager.ShowQuantityLog((AbstractRoom)oItem, oListType);
        }

        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] args)
        {
            // Returns false without a room or when the base save fails. Only a successful save
            // refreshes the info pane and sums.
            if (oItem.Empty())
                return false;
            if (!base.Save())
                return false;

            UpdateInfo((AbstractRoom)oItem);
            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowRFPLogWindow(params __Usual[] args)
        {
            oRoomManager.ShowRFPLog((AbstractRoom)oItem);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowRoomLogWindow(params __Usual[] args)
        {
            oRoomManager.ShowRoomLog((AbstractRoom)oItem);
        }

        public virtual void UpdateInfo(AbstractRoom oRoom)
        {
        	 // The last changed equipment is loaded before the created and changed fields below
        	 // are read.
        	 oRoom.GetLastChangedEquipment(this.oListType); 
            oInfoWindow.CreatedBy = oRoom.EquipmentCreatedBy(oListType);
            oInfoWindow.Created = oRoom.EquipmentCreated(oListType);
            oInfoWindow.ChangedBy = oRoom.EquipmentChangedBy(oListType);
            oInfoWindow.Changed = oRoom.EquipmentChanged(oListType);
            // The description combines the escaped list type name, the room function number, and
            // the architect number in brackets when set. For example, "Furniture - 1.02 (A12) -
            // Office: " is followed by the equipment type text. Standard rooms get neither the
            // architect number nor the type text.
            var oNumber = global::Library.Functions.EscapeAmpersand(oListType.Name) + " - ";
            oNumber = oNumber + oRoom.RoomFunctionNumber;
            if (!oRoom.IsInstanceOfUsual("STANDARDROOM") && !((Room)oRoom).ArcitectNumber.Empty())
                oNumber = oNumber + " (" + ((Room)oRoom).ArcitectNumber + ")";
            var oDesc = oNumber + " - " + oRoom.Name;
            if (!oRoom.IsInstanceOfUsual("STANDARDROOM"))
                oDesc = oDesc + ": " + oRoom.EquipmentTypeTextFor(oListType);
            oInfoWindow.Description = oDesc;
            // Costs are loaded first so the gross and net values in the sum text are current; tabs
            // separate the two parts.
            oRoom.LoadEquipmentCost(oListType);
            oSum.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_SUM_GROSS") + " " + oRoom.GrossEquipmentCost + "\t\t" + Torvoza.Galtenix.Language.Language.GetLang("LANG_SUM_NET") + " " + oRoom.NetEquipmentCost;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuCommand(params __Usual[] args)
        {
            // Menu commands whose hyperlabel cargo is a JrxmlReportInfo print that report. The
            // base handler still runs for every command afterwards.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args[0]), "HyperLabel"), "HYPERLABELWITHCARGO"))
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args[0]), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
                    PrintReport((JrxmlReportInfo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args[0]), "HyperLabel")), "Cargo")));
            }
            return base.MenuCommand(args);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void PopulateImageList(params __Usual[] args)
        {
            // Thirteen icons are added in order. The list view refers to images by position, so
            // the order of the Add calls sets each icon's index.
            var oIL = new ImageList(
                            new __Usual[]
                            {
                                13,
                                new Dimension(new __Usual[] { 16, 16 }),
                                __Usual._NIL,
                                33,
                            });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_NOTE()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_TENDER()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_OFFER()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_AGREEMENT()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_ORDER()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_ADDORDER()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_WARNING_OVERLAY()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_blank()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_Y()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_PACKAGE()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_PACKAGE()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_PACKAGE_ERROR()) });
            VulcanRTFuncs.Functions.__InternalSend(oIL, "Add", new __Usual[] { new Icon(new Resource_IDT_PACKAGE_OK()) });

            oListView.SmallImageList = oIL;
        }

        public override void PrintReport(JrxmlReportInfo oReport)
        {
            if (oItem.Empty())
                return;

            AbstractRoom oRoom;
            JrxmlReportManager oRM = (JrxmlReportManager)oProject.ReportManager;

            oRoom = (AbstractRoom)oItem;

            // The options-dialog path passes the room itself. The direct path builds a query from
            // ExtraOption, adds "&subarticle=TRUE" when the checkbox is set, and then the room
            // number. With an empty ExtraOption, a set checkbox and number 1.02, the query is
            // "&subarticle=TRUE&room-number=1.02".
            if (oReport.ShowOptionsDialog)
            {
                oRM.RunReportShowDialog( oReport.ReportID, oRoom );
            }
            else
            {
                var sQuery = oReport.ExtraOption;
                if (oShowSubArticlesCB.Value == true)
                {
                    sQuery = sQuery + "&subarticle=TRUE";
                }
                sQuery = sQuery + "&room-number=" + oRoom.RoomFunctionNumber;
                oRM.RunReport( oReport.ReportID, sQuery );
            }
        }
    }
}
