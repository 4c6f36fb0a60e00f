/*
 * Purchase tree window: its commands read the selected tree node's Value, create Offer or
 * Agreement records under a Tender, save them and insert matching tree nodes, or delete or show
 * the log of the selected item. Dragging one tender group onto another is split across three
 * handlers that share lDragFirst, oDragItem and the inherited oDragImageList. TreeViewItemDrag
 * records the dragged item. MouseDrag moves the drag image, highlights the node under the pointer
 * and picks the cursor. MouseButtonUp ends the drag and, after confirmation, performs the move.
 * PreAdd places Type 4 tender groups under a separate subgroups node, and the Delete key is routed
 * to DeleteLevel.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Lang = Torvoza.Galtenix.Language.Language;

public class PurchaseTreeWindow : LevelItemTreeWindow
{
    /// <summary>
    /// Standard Win32 resource ID of the normal arrow cursor, shown by MouseDrag when the node
    /// under the pointer is a valid drop target.
    /// </summary>
    private const int IDC_ARROW = 32512;
    /// <summary>
    /// Standard Win32 resource ID of the slashed-circle "no" cursor, shown whenever the drop would
    /// be rejected.
    /// </summary>
    private const int IDC_NO = 32648;
    /// <summary>
    /// Standard Win32 virtual-key code of the Delete key, compared against the key code in OnKey.
    /// </summary>
    private const uint VK_DELETE = 46u;

    /// <summary>
    /// Set to true by TreeViewItemDrag when a drag starts and cleared by the first MouseDrag call,
    /// so the drag image is re-entered only once per drag.
    /// </summary>
    protected __Usual lDragFirst;
    /// <summary>
    /// The LevelItem being dragged, recorded by TreeViewItemDrag and read by MouseDrag and
    /// MouseButtonUp; it keeps its last value after the drop.
    /// </summary>
    protected LevelItem oDragItem;

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddAgreement(params __Usual[] a)
    {
        // The selected node decides where the offer comes from: an Offer node is used directly,
        // while a Tender node leads to a supplier dialog; any other node leaves oOffer null, so
        // nothing is created.
        Offer oOffer = null;
        Tender oTender = null;
        LevelItem oItem = (LevelItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "OFFER"))
        {
            oOffer = (Offer)oItem;
            oTender = oOffer.Tender;
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "TENDER"))
        {
            oTender = (Tender)oItem;
            oOffer = null;

            // Lists only suppliers that already have an offer on this tender, because an agreement
            // is tied to one of those offers.
            SQLQuery oQuery = new SQLQuery(new __Usual[] {
                __Usual.op_Implicit((object)oProject.Connection),
                (__Usual)"SELECT s.name, s.supplier_id FROM supplier s WHERE EXISTS (SELECT * FROM offer o WHERE o.supplier_id=s.supplier_id AND o.tender_id=?) ORDER BY s.name",
                (__Usual)new __Array(new __Usual[] { (__Usual)((DBRecord)oTender).ID }),
                oProject.Debug });

            if (oQuery.Success)
            {
                // Without any offer there is nothing to base an agreement on, so the user is told
                // to create an offer first and nothing more happens.
                if (((cSQLSelect)oQuery).RowCount == 0)
                {
                    Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR"), Lang.GetLang("LANG_CREATE_OFFER_FIRST"), (Window)this);
                }
                else
                {
                    SelectSupplierDialog oDialog = new SelectSupplierDialog(new __Usual[] {
                        __Usual.op_Implicit((object)this),
                        __Usual.op_Implicit((object)oProject) });
                    ((SearchableListSelectorDialog)oDialog).FillListView(oQuery);
                    ((ResizableDialog)oDialog).Show((__Usual)3);

                    // Only a dialog result of 1 continues; any other result leaves oOffer null,
                    // and the creation step below is skipped.
                    if (((DialogWindow)oDialog).Result == (__Usual)1)
                    {
                        int nSupplierId = ((SearchableListSelectorDialog)oDialog).GetSelectedId();
                        // A selected ID of 0 counts as empty and skips the search.
                        if (!VulcanRTFuncs.Functions.Empty((__Usual)nSupplierId))
                        {
                            __Array aChildren = ((LevelItem)oTender).Children;
                            uint nCount = VulcanRTFuncs.Functions.ALen(aChildren);
                            // Tender children form a 1-based loop over a 0-based element accessor,
                            // so index i reads element i-1. The first Offer child with the chosen
                            // supplier ID wins. If none matches, oOffer stays null.
                            for (uint i = 1u; i <= nCount; i++)
                            {
                                __Usual uChild = aChildren.__GetElement((int)i - 1);
                                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(uChild, "OFFER"))
                                {
                                    Offer oChild = (Offer)__Usual.ToObject(uChild);
                                    if (oChild.SupplierID == nSupplierId)
                                    {
                                        oOffer = oChild;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oOffer)))
        {
            // The agreement takes the offer's supplier, the tender's ID and the tender's name, so
            // it is labelled after the tender and not after the offer.
            Agreement oAgreement = new Agreement(new __Usual[] {
                (__Usual)0,
                (__Usual)oOffer.SupplierID,
                (__Usual)((DBRecord)oTender).ID,
                (__Usual)"",
                (__Usual)((DBRecord)oTender).Name,
                __Usual.op_Implicit((object)oProject) });
            // The agreement is attached to the tender's children before Save is called.
            oTender.AppendChild((LevelItem)oAgreement);
            oAgreement.Save();

            TreeViewItem oTVI = new TreeViewItem();
            oTVI.NameSym = (__Usual)VulcanRTFuncs.Functions.String2Symbol(oAgreement.StrId);
            oTVI.Value = __Usual.op_Implicit((object)oAgreement);
            oTVI.TextValue = (__Usual)oAgreement.Label;
            oTVI.ImageIndex = (__Usual)oAgreement.TreeImageIndex;

            // The new node goes under the tender's node, found by the symbol of the tender's
            // StrId. The tender is then expanded and the new node selected, so the user lands on
            // the agreement.
            oTreeView.AddItem((__Usual)VulcanRTFuncs.Functions.String2Symbol(oTender.StrId), __Usual.op_Implicit((object)oTVI));
            oTreeView.Expand((__Usual)VulcanRTFuncs.Functions.String2Symbol(oTender.StrId));
            oTreeView.SelectItem((__Usual)VulcanRTFuncs.Functions.String2Symbol(oAgreement.StrId));
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddOffer(params __Usual[] a)
    {
        // The selected node's Value is cast straight to Tender, so this command expects a tender
        // to be selected.
        Tender oTender = (Tender)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oTender)))
        {
            // Lists suppliers that have no offer for this tender yet, left-joined to
            // tender_sendt_to so suppliers the tender was sent to carry a sendt value. They are
            // ordered by that value, then by name. The tender ID is bound twice because the query
            // has two placeholders.
            SQLQuery oQuery = new SQLQuery(new __Usual[] {
                __Usual.op_Implicit((object)oProject.Connection),
                (__Usual)"SELECT t.sendt, s.name, s.supplier_id FROM supplier s LEFT JOIN tender_sendt_to t  ON (s.supplier_id=t.supplier_id AND t.tender_id=?) WHERE NOT EXISTS (SELECT * FROM offer o WHERE o.supplier_id=s.supplier_id  AND o.tender_id=? ) ORDER BY t.sendt, name",
                (__Usual)new __Array(new __Usual[] { (__Usual)((DBRecord)oTender).ID, (__Usual)((DBRecord)oTender).ID }),
                oProject.Debug });

            if (oQuery.Success)
            {
                SelectSupplierSendtTenderDialog oDialog = new SelectSupplierSendtTenderDialog(new __Usual[] {
                    __Usual.op_Implicit((object)this),
                    __Usual.op_Implicit((object)oProject) });
                // Check boxes let several suppliers be picked at once, and one offer is created
                // per checked row.
                oDialog.CheckBoxes = true;
                ((SearchableListSelectorDialog)oDialog).FillListView(oQuery);
                ((ResizableDialog)oDialog).Show((__Usual)3);

                if (((DialogWindow)oDialog).Result == (__Usual)1)
                {
                    // Supplier IDs and names are read as two parallel arrays from the same
                    // selection, so element i of each belongs to the same row.
                    __Array aSupplierIds = ((SearchableListSelectorDialog)oDialog).GetSelectedValues(new __Symbol("SUPPLIER_ID"));
                    __Array aNames = ((SearchableListSelectorDialog)oDialog).GetSelectedValues(new __Symbol("NAME"));
                    uint nCount = VulcanRTFuncs.Functions.ALen(aSupplierIds);
                    for (uint i = 1u; i <= nCount; i++)
                    {
                        // IDs come back as strings and are converted with Val. A value that
                        // converts to 0 counts as empty, and that row is skipped.
                        int nSupplierId = (int)VulcanRTFuncs.Functions.Val((string)aSupplierIds.__GetElement((int)i - 1));
                        if (!VulcanRTFuncs.Functions.Empty((__Usual)nSupplierId))
                        {
                            Offer oOffer = new Offer(new __Usual[] {
                                (__Usual)nSupplierId,
                                (__Usual)((DBRecord)oTender).ID,
                                aNames.__GetElement((int)i - 1),
                                __Usual.op_Implicit((object)oProject),
                                (__Usual)true });
                            // Each offer is added to the tender's children, saved, and given a
                            // tree node under the tender. EnsureVisible is used rather than
                            // SelectItem, so selection stays put while several offers are added.
                            oTender.AppendChild((LevelItem)oOffer);
                            oOffer.Save();

                            TreeViewItem oTVI = new TreeViewItem();
                            oTVI.NameSym = (__Usual)VulcanRTFuncs.Functions.String2Symbol(oOffer.StrId);
                            oTVI.Value = __Usual.op_Implicit((object)oOffer);
                            oTVI.TextValue = (__Usual)oOffer.Label;
                            oTVI.ImageIndex = (__Usual)oOffer.TreeImageIndex;

                            oTreeView.AddItem((__Usual)VulcanRTFuncs.Functions.String2Symbol(oTender.StrId), __Usual.op_Implicit((object)oTVI));
                            oTreeView.Expand((__Usual)VulcanRTFuncs.Functions.String2Symbol(oTender.StrId));
                            oTreeView.EnsureVisible((__Usual)VulcanRTFuncs.Functions.String2Symbol(oOffer.StrId));
                        }
                    }
                }
            }
            ((cSQLSelect)oQuery).Close();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void DeleteLevel(params __Usual[] a)
    {
        // Deletion proceeds only when the user's TenderRights is 0 or 1; higher values return
        // without a message.
        if (oProject.User.TenderRights > 1)
        {
            return;
        }

        TreeViewItem oTVI = (TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem());
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oTVI)) || VulcanRTFuncs.Functions.Empty(oTVI.Value))
        {
            return;
        }

        LevelItem oItem = (LevelItem)__Usual.ToObject(oTVI.Value);
        // The parent node is fetched before anything is deleted, because it is needed afterwards
        // to scroll to once the selected node is gone.
        TreeViewItem oParentTVI = (TreeViewItem)__Usual.ToObject(oTreeView.GetParentItem(oTVI.NameSym));

        string cTitle = string.Concat(Lang.GetLang("LANG_DELETE"), " ", VulcanRTFuncs.Functions.Lower(oItem.TypeText));
        // The confirmation names the item's type in lower case and its tree text, then warns that
        // articles will be lost.
        string cMessage = (string)((__Usual)string.Concat(Lang.GetLang("LANG_CONFIRM_DELETE2"), " ", VulcanRTFuncs.Functions.Lower(oItem.TypeText), ":", "\r\n")
            + oTVI.TextValue
            + (__Usual)"\r\n"
            + (__Usual)"\r\n"
            + (__Usual)Lang.GetLang("LANG_ARTICLES_WILL_BE_LOST"));

        if (Library.Functions.YesNoWarningBox(cTitle, cMessage, (Window)this))
        {
            // The tree node is removed only when Remove reports success, so a failed removal
            // leaves the tree unchanged.
            if (oItem.Remove())
            {
                oTreeView.DeleteItem(oTVI.NameSym);
                oTreeView.EnsureVisible(__Usual.op_Implicit((object)oParentTVI));
            }
        }
    }

    /// <summary>
    /// The four AddLevel variants differ only in the number passed to the inherited Add: 1 here,
    /// and 4, 2 and 3 in the next three.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void AddLevel(params __Usual[] a)
    {
        ((LevelItemTreeWindow)this).Add(1);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddLevel4(params __Usual[] a)
    {
        ((LevelItemTreeWindow)this).Add(4);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddLevel2(params __Usual[] a)
    {
        ((LevelItemTreeWindow)this).Add(2);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddLevel3(params __Usual[] a)
    {
        ((LevelItemTreeWindow)this).Add(3);
    }

    [ClipperCallingConvention(new string[] { "oMouseEvent" })]
    public override __Usual MouseButtonUp(params __Usual[] a)
    {
        __Usual oMouseEvent = default;
        if (a != null && a.Length > 0)
        {
            oMouseEvent = a[0];
        }

        // The base handler runs first, and its result is what this method returns, whether or not
        // a move happens.
        __Usual uResult = base.MouseButtonUp(oMouseEvent);

        // Ends the drag-image display that MouseDrag kept moving.
        if (oDragImageList != null)
        {
            oDragImageList.EndDrag();
        }

        object oPosition = __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"));
        Point oPoint = new Point(VulcanRTFuncs.Functions.IVarGet(oPosition, "X"), VulcanRTFuncs.Functions.IVarGet(oPosition, "Y"));
        // The drop target is the tree item under the pointer's position when the button was
        // released.
        TreeViewItem oTargetTVI = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAtPosition(__Usual.op_Implicit((object)oPoint)));

        // Removes the drop highlight that MouseDrag placed on hovered items.
        TreeView.SelectItem(__Usual._NIL, (__Usual)new __Symbol("DROPHIGHLIGHT"), (__Usual)false);

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oTargetTVI)))
        {
            LevelItem oTarget = (LevelItem)__Usual.ToObject(oTargetTVI.Value);
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oTarget), "TENDERGROUP")
                && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oDragItem), "TENDERGROUP"))
            {
                TenderGroup oTargetGroup = (TenderGroup)oTarget;
                TenderGroup oSourceGroup = (TenderGroup)oDragItem;

                // Only a Type 2 group dropped on a Type 3 group is moved. Any other pair of tender
                // groups falls through to the highlight reset and refresh below with no change.
                if (oTargetGroup.Type == 3 && oSourceGroup.Type == 2)
                {
                    string cMessage = string.Concat(Lang.GetLang("LANG_CONFIRM_MOVE"), "\r\n", ((DBRecord)oDragItem).Name, "\r\n",
                        VulcanRTFuncs.Functions.Lower(Lang.GetLang("LANG_TO")), "\r\n", ((DBRecord)oTarget).Name);

                    if (Library.Functions.YesNoBox(Lang.GetLang("LANG_MOVE"), cMessage, (Window)this))
                    {
                        // The move is carried out by the target, given the dragged record. The
                        // tree node is relocated only when MoveTo returns true and the source node
                        // is still found by its StrId symbol.
                        if (oTarget.MoveTo((DBRecord)oDragItem))
                        {
                            TreeViewItem oSourceTVI = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAttributes((__Usual)VulcanRTFuncs.Functions.String2Symbol(oSourceGroup.StrId)));
                            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oSourceTVI)))
                            {
                                Library.Functions.TreeView_MoveItem(oTreeView, (__Symbol)oTargetTVI.NameSym, oSourceTVI);
                            }
                        }
                    }
                }

                TreeView.SelectItem(__Usual._NIL, (__Usual)new __Symbol("DROPHIGHLIGHT"), (__Usual)false);
                // Clears both the drop highlight and the selection, then refreshes the target's
                // node so it reflects its changed children.
                TreeView.SelectItem(__Usual._NIL, __Usual._NIL, (__Usual)false);
                ((LevelItemTreeWindow)this).UpdateTreeViewItem((TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes((__Usual)VulcanRTFuncs.Functions.String2Symbol(oTarget.StrId))));
            }
        }

        return uResult;
    }

    [ClipperCallingConvention(new string[] { "oMouseEvent" })]
    public override unsafe __Usual MouseDrag(params __Usual[] a)
    {
        __Usual oMouseEvent = default;
        if (a != null && a.Length > 0)
        {
            oMouseEvent = a[0];
        }

        // The drag image list is read from the tree view on every mouse move and stored in the
        // inherited field, which MouseButtonUp later uses to end the drag.
        oDragImageList = (ImageList)__Usual.ToObject(oTreeView.DragImageList);
        if (oDragImageList != null)
        {
            // On the first move after a drag starts, the image is left and entered again at the
            // current position in this window. Later moves only call DragMove.
            if ((bool)lDragFirst)
            {
                oDragImageList.DragLeave();
                oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"), __Usual.op_Implicit((object)this));
                lDragFirst = (__Usual)false;
            }
            oDragImageList.DragMove(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"), __Usual.op_Implicit((object)this));
        }

        object oPosition = __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"));
        Point oPoint = new Point(VulcanRTFuncs.Functions.IVarGet(oPosition, "X"), VulcanRTFuncs.Functions.IVarGet(oPosition, "Y"));
        TreeViewItem oTVI = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAtPosition(__Usual.op_Implicit((object)oPoint)));

        if (oTVI != null && oTVI.Value != __Usual.op_Implicit((object)null))
        {
            if (oDragImageList != null)
                oDragImageList.DragLeave();
            TreeView.EnsureVisible(oTVI.NameSym);
            TreeView.SelectItem(oTVI.NameSym, (__Usual)new __Symbol("DROPHIGHLIGHT"));
            if (oDragImageList != null)
                oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"), __Usual.op_Implicit((object)this));
        }
        else
        {
            // Empty space or a node without a Value shows the "no" cursor and skips the rest.
            VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, __Psz.op_Implicit((void*)IDC_NO)));
            return base.MouseDrag(oMouseEvent);
        }

        __Symbol symClass = (__Symbol)VulcanRTFuncs.Functions.ClassName(__Usual.ToObject(oTVI.Value));
        // ClassName must equal TENDERGROUP exactly, so hovering over an instance of a subclass is
        // not a valid target even though IsInstanceOfUsual accepts it.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "TENDERGROUP")
            && symClass == new __Symbol("TENDERGROUP")
            && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oDragItem), "TENDERGROUP"))
        {
            TenderGroup oTargetGroup = (TenderGroup)__Usual.ToObject(oTVI.Value);
            TenderGroup oSourceGroup = (TenderGroup)oDragItem;

            // The arrow cursor appears only for a Type 2 source over a Type 3 target that is not
            // already its parent. Dropping a group onto its current parent shows the "no" cursor.
            if (oTargetGroup.Type == 3 && oSourceGroup.Type == 2 && (object)((LevelItem)oSourceGroup).Parent != (object)oTargetGroup)
            {
                VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, __Psz.op_Implicit((void*)IDC_ARROW)));
                return base.MouseDrag(oMouseEvent);
            }
        }

        VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, __Psz.op_Implicit((void*)IDC_NO)));
        return base.MouseDrag(oMouseEvent);
    }

    [ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
    public override __Usual OnKey(params __Usual[] a)
    {
        __Usual oCon = default;
        __Usual wKeyCode = default;
        if (a != null && a.Length > 0)
        {
            oCon = a[0];
            if (a.Length > 1)
            {
                wKeyCode = a[1];
            }
        }

        // The base key handling runs before the Delete check, so Delete gets the normal processing
        // and then the guarded DeleteLevel.
        base.OnKey(new __Usual[] { oCon, wKeyCode });

        if (wKeyCode == (__Usual)VK_DELETE)
        {
            DeleteLevel();
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Returns the symbol of the node under which the new item's node is added.
    /// </summary>
    public override __Symbol PreAdd(TreeViewItem oTVI, LevelItem oLevelItem)
    {
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oLevelItem), "TENDERGROUP"))
        {
            TenderGroup oGroup = (TenderGroup)oLevelItem;
            // Type 4 groups are not placed directly under their parent but under a container node
            // whose name is the parent's StrId with "S" appended. For example, a parent StrId of X
            // gives a container named XS.
            if (oGroup.Type == 4)
            {
                // The container is created only when no node with that name exists yet, so later
                // Type 4 siblings reuse it.
                if (VulcanRTFuncs.Functions.Empty(oTreeView.GetItemAttributes((__Usual)VulcanRTFuncs.Functions.String2Symbol(string.Concat(oGroup.ParentStrId, "S")))))
                {
                    TreeViewItem oSubGroupsTVI = new TreeViewItem();
                    oSubGroupsTVI.NameSym = (__Usual)VulcanRTFuncs.Functions.String2Symbol(string.Concat(oGroup.ParentStrId, "S"));
                    oSubGroupsTVI.TextValue = (__Usual)Lang.GetLang("LANG_SUBGROUPS");
                    oSubGroupsTVI.ImageIndex = (__Usual)9;
                    oTreeView.AddItem((__Usual)VulcanRTFuncs.Functions.String2Symbol(oGroup.ParentStrId), __Usual.op_Implicit((object)oSubGroupsTVI));
                }
                return VulcanRTFuncs.Functions.String2Symbol(string.Concat(oLevelItem.ParentStrId, "S"));
            }
        }

        return base.PreAdd(oTVI, oLevelItem);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowLog(params __Usual[] a)
    {
        LevelItem oItem = (LevelItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oItem)))
        {
            // Only these six record kinds, or their subclasses, have a purchase log view. Any
            // other selected item only writes a debug message.
            bool lLogItem = VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "TENDERGROUP")
                || VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "TENDER")
                || VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "OFFER")
                || VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "AGREEMENT")
                || VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "ORDER")
                || VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "ADDITIONORDER");

            if (lLogItem)
            {
                LogViewWindowItem oLogWindow = new LogViewWindowItem(new __Usual[] {
                    __Usual.op_Implicit((object)oProject.ShellWindow),
                    __Usual.op_Implicit((object)oProject),
                    (__Usual)"ENUM_LOG_VIEW_TYPE_PURCHASE",
                    __Usual.op_Implicit((object)oItem) });
                ((FixedSplitWindow)oLogWindow).Show();
            }
            else
            {
                Library.Functions.DebugOutput(
                    (__Usual)"ERROR: got not an log item! Unable to show log",
                    (__Usual)VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit((object)oItem)));
            }
        }
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewItemDrag(params __Usual[] a)
    {
        __Usual oEvent = default;
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        // An empty event returns NIL without calling the base handler, so no drag state is set.
        if (VulcanRTFuncs.Functions.Empty(oEvent))
        {
            return __Usual._NIL;
        }

        __Usual uResult = base.TreeViewItemDrag(oEvent);
        TreeViewDragEvent oDragEvent = (TreeViewDragEvent)__Usual.ToObject(oEvent);

        // Only a left-button drag on an actual item starts a drag. lDragFirst makes the next
        // MouseDrag re-enter the drag image, and oDragItem becomes the source checked on drop.
        if (oDragEvent.IsLeftButton && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDragEvent.TreeViewItem)))
        {
            lDragFirst = (__Usual)true;
            oDragItem = (LevelItem)__Usual.ToObject(oDragEvent.TreeViewItem.Value);
            // Makes the cursor visible through the Win32 ShowCursor display counter, so the
            // cursors MouseDrag sets can be seen during the drag.
            VulcanVOWin32APILibrary.Functions.ShowCursor(true);
        }

        return uResult;
    }
}
