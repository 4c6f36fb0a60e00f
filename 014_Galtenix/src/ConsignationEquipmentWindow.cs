/*
 * Shows the consignation equipment rows that belong to one order and lets the user change the
 * quantity, the room and the status of the selected rows. The constructor builds a
 * ConsignationMenu and a ConsignationStatusListManager, and both of them share the menu's status
 * map. Menu commands and keys go to the base window first and then to the status manager. Opening,
 * deleting and setting a status go only to the manager. When the manager reports true,
 * UpdateAggregated reloads the selected row of the linked article window.
 * GetOccurrenceObjectsFromItem yields rows only after the Order field has been set.
 */
using System.Windows.Forms;
using Vo;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Infrastructure.Data; 
using Infrastructure.Preferences;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;


[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class ConsignationEquipmentWindow : PurchaseOccurrenceInRoomWindow
{
    /// <summary>
    /// VO's Init(oOwner, oProject): over the columns its base builds, the list's context menu with the commands
    /// MenuInit enables and disables (3001-3003, 1203, 1142) and the status items, as the consignation article
    /// window makes its own, and the status manager its menu commands, keys, opening and removal go through,
    /// sharing the menu's status map.
    /// </summary>
    public ConsignationEquipmentWindow(params Vulcan.__Usual[] args) : base(args)
    {
        ConsignationMenu oMenu = new ConsignationMenu(new Vulcan.__Array(new Vulcan.__Usual[] { 3001, 3002, 3003, 1203, 1142 }), __Usual.op_Implicit(oProject), 7, 3);
        // AddStatusMenus must run before the manager is built, because the menu's StatusMenuIdMap
        // is filled only there and is passed on in the next step.
        oMenu.AddStatusMenus();
        // The manager receives the same map the menu filled, so the status entries it handles are
        // the ones the menu added.
        oStatusManager = new ConsignationStatusListManager(__Usual.op_Implicit(oProject), __Usual.op_Implicit(this), __Usual.op_Implicit(oMenu.StatusMenuIdMap));
        // The menu is attached only after both objects exist, so no command can reach a manager
        // that is not yet set.
        oListView.ContextMenu = oMenu;
    }

    /// <summary>
    /// Every status action in this window goes through this manager, and UpdateAggregated runs only
    /// when one of its calls returns true.
    /// </summary>
    protected ConsignationStatusListManager oStatusManager; 
    /// <summary>
    /// Holds the order this list shows equipment for. The split window's Load sets it before each
    /// load, and while it is empty the list gets no rows.
    /// </summary>
    public Vulcan.__Usual Order;
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public virtual void ChangeQuantity(params Vulcan.__Usual[] a)
    {
        // Works on the one record GetSelectedDBRecord returns, even when several rows are
        // selected.
        Torvoza.Galtenix.Classes.ConsignationOrderEquipment oConsignationOrderEquipment = (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)(object)this.GetSelectedDBRecord();
        // The quantity can change only on equipment already received. An empty selection or a row
        // that is not received ends the method with no message.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oConsignationOrderEquipment)) && oConsignationOrderEquipment.Received)
        {
            // Builds a dialog with one numeric field that is prefilled with the current quantity.
            // The label, type and value arrays line up by index, with one entry each.
            DynamicGUIDialog oDialog = new DynamicGUIDialog(new Vulcan.__Usual[] {
                __Usual.op_Implicit(this),
                (Vulcan.__Usual)1,
                (Vulcan.__Usual)Language.GetLang("LANG_CHANGE_CONSIGNATION_QUANTITY"),
                (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Language.GetLang("LANG_QUANTITY_RECEIVED") }),
                (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"N" }),
                (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((Torvoza.Galtenix.Classes.PurchaseOccurrence)oConsignationOrderEquipment).Quantity }),
                (Vulcan.__Usual)true,
                Vulcan.__Usual._NIL,
                (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)7, (Vulcan.__Usual)0 }) }) });
            oDialog.Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
            // Only a result of 1 writes the value, and any other result leaves the record
            // untouched.
            if (oDialog.Result == (Vulcan.__Usual)1)
            {
                ((Torvoza.Galtenix.Classes.PurchaseOccurrence)oConsignationOrderEquipment).Quantity = (int)oDialog.Values.__GetElement(0);
                // The record is saved before the row is redrawn, so the list shows the stored
                // quantity.
                oConsignationOrderEquipment.Save();                
                // _UpdateItem with #UPDATE redraws only this row instead of reloading the whole
                // list.
                this._UpdateItem((Torvoza.Galtenix.Classes.DBRecord)oConsignationOrderEquipment, new Vulcan.__Symbol("UPDATE"));
            }
        }
    }
    
    /// <summary>
    /// Turns the item selected in the article pane into the equipment rows shown here. For example,
    /// an OfferedArticle with Order set gives its consignation equipment for that order. Any other
    /// item type, or an empty Order, gives an empty array, and the list is left with nothing to
    /// show.
    /// </summary>
    public override Vulcan.__Array GetOccurrenceObjectsFromItem(Torvoza.Galtenix.Classes.DBItem oItem)
    {
        if (!VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "OFFEREDARTICLE"))
        {
            return new Vulcan.__Array(new Vulcan.__Usual[]{});
        }
        Torvoza.Galtenix.Classes.OfferedArticle oOfferedArticle = (Torvoza.Galtenix.Classes.OfferedArticle)(object)oItem;
        if (!VulcanRTFuncs.Functions.Empty(this.Order))
        {
            return oOfferedArticle.GetConsignationOrderEquipment((Torvoza.Galtenix.Classes.Order)(object)(Vulcan.__Usual.ToObject(this.Order)));
        }
        return new Vulcan.__Array(new Vulcan.__Usual[]{});
    }
   
    [Vulcan.Internal.ClipperCallingConvention(new string[] {"oMCE"})]
    public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oMCE = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oMCE = a[0];
        }
        // The base window handles the event first, so inherited commands keep working, and then
        // the status manager checks the same event.
        base.MenuCommand(new Vulcan.__Usual[] { oMCE });
        if (oStatusManager.MenuCommand((Vulcan.VO.MenuCommandEvent)Vulcan.__Usual.ToObject(oMCE)))
        {
            UpdateAggregated();
        }
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {"oEvent"})]
    public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oEvent = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }
        Vo.ProjectLibrary._Menu oM;
        Torvoza.Galtenix.Classes.ConsignationOrderEquipment oConsignationOrderEquipment;
        uint nLen;
        // The menu is left untouched when the event is empty or its Menu is not a _MENU.
        if (VulcanRTFuncs.Functions.Empty(oEvent) ||
            !VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"), "_MENU"))
        {
            return Vulcan.__Usual._NIL;
        }
        oM = (Vo.ProjectLibrary._Menu)(object) Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"));
        // Consignation rights
        nLen = VulcanRTFuncs.Functions.ALen(this.GetSelectedDBRecords());
        // Enabling runs in two passes, first for any selection and then for exactly one row, and
        // the second pass can undo the first. For example, with two rows selected and rights 1,
        // 1203 is enabled here and disabled again below. So 1203 stays on only for a single row
        // with rights of exactly 1.
        if (nLen != 0)
        {            
            // Only a rights value of exactly 1 enables 3002 and 1203. Any other value disables
            // both.
            if ((int)oProject.User.ConsignationRights == 1)
            {                
                oM.EnableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3002 });

                // Flytta
                oM.EnableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)1203 });
            }
            else
            {
                oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3002 });

                // Flytta
                oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)1203 });
            }

            // 3003 needs only a non-empty selection, whatever the rights are.
            oM.EnableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3003 });
        }
        else
        {
            oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3002 });
            oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3003 });

            // Flytta
            oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)1203 });            
        }
        // Only one selected
        if (nLen == 1)
        {
            oConsignationOrderEquipment = (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)(object)this.GetSelectedDBRecord();            
            // 3001 needs the single row to be received and to have an empty Individ.
            // ChangeQuantity guards on the same Received flag.
            if (oConsignationOrderEquipment.Received 
                && VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oConsignationOrderEquipment.Individ)))
            {
                oM.EnableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3001 });
            }
            else
            {
                oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3001 });
            }

            // 1142 is enabled for any single row, with no further check.
            oM.EnableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)1142 });
        }
        else
        {
            oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)3001 });
            oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)1142 });

            // Flytta
            oM.DisableItem(new Vulcan.__Usual[] { (Vulcan.__Usual)1203 });
        }
        return Vulcan.__Usual._NIL;
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public virtual void RemoveFromConsignation(params Vulcan.__Usual[] a)
    {
        // Removal is handled entirely by the status manager, and the article pane reloads only
        // when the manager returns true.
        if (oStatusManager.RemoveFromConsignation(new Vulcan.__Usual[0]))
        {
            UpdateAggregated();
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public virtual void ChangeRoomPlacement(params Vulcan.__Usual[] a)
    {        
        RoomChooseDialog oRCD;
        Torvoza.Galtenix.Classes.Room oRoom;
        Torvoza.Galtenix.Classes.ConsignationOrderEquipment oOE;

        // For table name ("order_occurrence" or "addition_order_occurrence")
        string cOccTable = "";        
        string cSQL = "";

        // Like ChangeQuantity, this works on one record, and nothing happens without a selection.
        oOE = (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)(object)this.GetSelectedDBRecord();

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOE)))
        {
            // Equipment with an Individ needs an extra yes before it moves, and answering no
            // returns before any dialog or change.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOE.Individ)))
            {
                if (!Library.Functions.YesNoBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_PLACEMENT_INDIVIDUAL"),
                    (Vulcan.VO.Window)this))
                {
                    return;
                }
            }
            Library.Functions.DebugOutput();
            // The room dialog gets this window's owner and the project. Its third argument is
            // passed as false.
            oRCD = new RoomChooseDialog((Vulcan.VO.Window)__Usual.ToObject(Owner),oProject,false);
            oRCD.Caption = (Vulcan.__Usual)Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
            // The mouse pointer is switched before the dialog, switched again after it, and set
            // once more after every outcome of the dialog.
            this.Pointer = (Vulcan.__Usual)(new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)6 }));
            oRCD.Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
            this.Pointer = (Vulcan.__Usual)(new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)5 }));
            // Only a result of 1 with a chosen room goes on, and the user must still confirm the
            // move to that room's function number.
            if (oRCD.Result == (Vulcan.__Usual)1)
            {
                oRoom = (Torvoza.Galtenix.Classes.Room)(object)oRCD.ChoosenItem;
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
                {
                    if (Library.Functions.YesNoBox("", Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE")
                        + oRoom.RoomFunctionNumber + "\r\n" + "\r\n" + Language.GetLang("LANG_CONFIRM_CONTINUE"), (Vulcan.VO.Window)this))
                    {                        
                        // The occurrence row is stored in addition_order_occurrence when its order
                        // is an ADDITIONORDER, and in order_occurrence otherwise. The table name
                        // comes only from these two literals.
                        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oOE.Order), "ADDITIONORDER"))
                        {
                            cOccTable = "addition_order_occurrence";
                        }
                        else
                        {
                            cOccTable = "order_occurrence";
                        }
                        // The room and occurrence ids are bound as the two parameters, in that
                        // order, so room_id changes only on the row whose occurrence_id matches.
                        cSQL = "UPDATE " + cOccTable + " SET room_id=? WHERE occurrence_id=?";
                        (new Vo.Library.SQLQuery(this.oProject.Connection,cSQL,new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)(oRoom.ID),
                            (Vulcan.__Usual)oOE.OccurrenceId }),(Vulcan.__Usual)false)).Close();
                        // The record object itself is not changed. Instead the list is refreshed,
                        // so the room columns show the new room.
                        this.Refresh(new Vulcan.__Usual[0]);
                    }
                }                 
            }
            this.Pointer = (Vulcan.__Usual)(new Vulcan.VO.Pointer(new Vulcan.__Usual[] { (Vulcan.__Usual)6 }));
        }
    }
    public virtual void DoOpenMenuCommand()
    {
        // The flag is passed to Open as false, and the article pane reloads only when Open returns
        // true.
        if (oStatusManager.Open(false))
        {
            UpdateAggregated();
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public override void Delete(params Vulcan.__Usual[] a)
    {
        // Delete is redirected, so deleting from this list removes the equipment from consignation
        // instead of running the base deletion.
        this.RemoveFromConsignation();
    }
    public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        // The given item is ignored, so opening always goes through the status manager instead of
        // the base window.
        this.DoOpenMenuCommand();
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {"oControl","wKeyCode"})]
    public override void OnKey(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oControl = default(Vulcan.__Usual);
        Vulcan.__Usual wKeyCode = default(Vulcan.__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
            {
                wKeyCode = a[1];
            }
        }
        // The base window gets the control and the key first, and the manager then sees only the
        // key code.
        base.OnKey(new Vulcan.__Usual[] { oControl, wKeyCode });
        if (oStatusManager.OnKey(new Vulcan.__Usual[] { wKeyCode }))
        {
            UpdateAggregated();
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public virtual void PrintLabel(params Vulcan.__Usual[] a)
    {
        Vulcan.__Array aSelectedOccurrences = this.GetSelectedDBRecords();
        int nCount = (int) VulcanRTFuncs.Functions.ALen(aSelectedOccurrences);
        Vulcan.__Usual oCM;
        // With no selection nothing is printed.
        if (0 == nCount)
        {
            return;
        }
        oCM = Vulcan.__Usual.op_Implicit(oProject.ConsignationManager);
        // printLabels is sent late-bound by name to the project's ConsignationManager, with the
        // selected records and this window as its arguments.
        VulcanRTFuncs.Functions.__InternalSend(oCM, "printLabels", new Vulcan.__Usual[] { (Vulcan.__Usual)aSelectedOccurrences, __Usual.op_Implicit(this) });
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public override void SetColumns(params Vulcan.__Usual[] a)
    {
        string cCustomAltIdDoc = "";

        // The four column arrays line up by index and each must keep 15 entries, so changing one
        // column means changing the same position in all four. Entries of the form {2, #ROOM,
        // name} name a property under #ROOM. Plain strings name a property of the row itself.
        this.aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)2, (Vulcan.__Usual)new Vulcan.__Symbol("ROOM"), (Vulcan.__Usual)"RoomFunctionNumber" })
             , (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)2, (Vulcan.__Usual)new Vulcan.__Symbol("ROOM"), (Vulcan.__Usual)"ArcitectNumber" })
             , (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)2, (Vulcan.__Usual)new Vulcan.__Symbol("ROOM"), (Vulcan.__Usual)"UserRoomNumber" })
             , (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)2, (Vulcan.__Usual)new Vulcan.__Symbol("ROOM"), (Vulcan.__Usual)"FullName" })
             , (Vulcan.__Usual)"AlternativID"
             , (Vulcan.__Usual)"SerialNo"
             , (Vulcan.__Usual)"IndividNo"
             , (Vulcan.__Usual)"BarCode"
             , (Vulcan.__Usual)"OrderedQuantity"
             , (Vulcan.__Usual)"Quantity"
             , (Vulcan.__Usual)"Status"
             , (Vulcan.__Usual)"Comment"
             , (Vulcan.__Usual)"FollowUpText"
             , (Vulcan.__Usual)"FollowupBy"
             , (Vulcan.__Usual)"FollowupDeadline" });

        // A non-empty alt-id-custom preference replaces the localized header of the AlternativID
        // column. For example, a preference of "Tag" gives the header "Tag:", and an empty
        // preference falls back to LANG_ALT_ID.
        cCustomAltIdDoc = oProject.AppData.GetPreferenceValue("alt-id-custom");

        this.aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {
             (Vulcan.__Usual)(Language.GetLang("LANG_ROOM_FUNC_NO") + ":")
             , (Vulcan.__Usual)(Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":")
             , (Vulcan.__Usual)(Language.GetLang("LANG_USERROOMNO") + ":")
             , (Vulcan.__Usual)(Language.GetLang("LANG_NAME") + ":")
             , (Vulcan.__Usual)((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cCustomAltIdDoc) ? Language.GetLang("LANG_ALT_ID") : cCustomAltIdDoc) + ":")
             , (Vulcan.__Usual)(Language.GetLang("LANG_SERIAL_NO") + ":")
             , (Vulcan.__Usual)(Language.GetLang("LANG_INDIVID_NO") + ":")
             , (Vulcan.__Usual)(Language.GetLang("LANG_BARCODE") + ":")
             , (Vulcan.__Usual)Language.GetLang("LANG_ORDERED_QUANTITY")
             , (Vulcan.__Usual) Language.GetLang("LANG_QUANTITY_RECEIVED")
             , (Vulcan.__Usual)Language.GetLang("LANG_STATUS")
             , (Vulcan.__Usual)Language.GetLang("LANG_COMMENT")
             , (Vulcan.__Usual)Language.GetLang("LANG_FOLLOWUP")
             , (Vulcan.__Usual)Language.GetLang("LANG_RESPONSIBILITY")
             , (Vulcan.__Usual)Language.GetLang("LANG_DEADLINE")
             });
        // The widths follow the same order as the fields, so the fourth entry, 15, belongs to the
        // room's FullName.
        this.aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] {
            (Vulcan.__Usual)10
            , (Vulcan.__Usual)8
            , (Vulcan.__Usual)8
           , (Vulcan.__Usual)15
            , (Vulcan.__Usual)10
            , (Vulcan.__Usual)7
            , (Vulcan.__Usual)7
            , (Vulcan.__Usual)7
           , (Vulcan.__Usual)7
           , (Vulcan.__Usual)7
         , (Vulcan.__Usual)10
         , (Vulcan.__Usual)10
         , (Vulcan.__Usual)7
         , (Vulcan.__Usual) 7
         , (Vulcan.__Usual)8
            });
        // Only positions 9 and 10, OrderedQuantity and Quantity, have the type "I", and every
        // other column has an empty type.
        this.aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] {
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
            (Vulcan.__Usual)"",
         (Vulcan.__Usual)"I"
         , (Vulcan.__Usual)"I"
         , (Vulcan.__Usual)""
            ,(Vulcan.__Usual)""
            ,(Vulcan.__Usual)""
            , (Vulcan.__Usual)""
         , (Vulcan.__Usual) ""
            });
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public override void UpdateAggregated(params Vulcan.__Usual[] a)
    {
        // Without a linked article window there is nothing to reload. Otherwise the article's
        // selected row is reloaded and focus goes back to this list.
        if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oArticleWin))
        {
            ((PurchaseOccurrenceWindow)oArticleWin).ReloadSelectedItem();
            this.SetFocus();
        }
    }

    public virtual void SetStatus(string cStatus)
    {
        // The status text is passed through unchanged, and the article row reloads only when the
        // manager reports a change.
        if (oStatusManager.SetStatus(cStatus))
            UpdateAggregated();
    }
}
