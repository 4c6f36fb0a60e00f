using System.Linq;
using Vo.ProjectLibrary;
using Vulcan.VO;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// List window for the consigned equipment of one order; status changes, removal and opening go
/// through oStatusManager, and every change it reports is followed by UpdateAggregated so the
/// article list is reloaded.
/// </summary>
public class ConsignationEquipmentWindow : PurchaseOccurrenceInRoomWindow
{
    protected ConsignationStatusListManager oStatusManager = null;
#pragma warning disable 169
    /// <summary>
    /// Set by ConsignationOccurrenceSplitWindow.Load before the base load runs; while empty,
    /// GetOccurrenceObjectsFromItem returns no rows.
    /// </summary>
    public __Usual Order;
#pragma warning restore 169

    [ClipperCallingConvention(new string[] { })]
    public override void ChangeQuantity(params __Usual[] a)
    {
        Torvoza.Galtenix.Classes.ConsignationOrderEquipment oOrderEquipment;
        // Only received equipment can have its quantity changed; with no selection or an item not
        // yet received, nothing happens.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)(oOrderEquipment = (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)(object)GetSelectedDBRecord()))) || !oOrderEquipment.Received)
            return;
        DynamicGUIDialog oCEQ = new DynamicGUIDialog(new __Usual[9]
        {
            __Usual.op_Implicit((object)this),
            (__Usual) 1,
            (__Usual)Languages.Language.GetLang("LANG_CHANGE_CONSIGNATION_QUANTITY"),
            (__Usual)new __Array(new __Usual[1]
            {
                (__Usual) Languages.Language.GetLang("LANG_QUANTITY_RECEIVED")
            }),
            (__Usual)new __Array(new __Usual[1]
            {
                (__Usual) "N"
            }),
            (__Usual)new __Array(new __Usual[1]{(__Usual) ((Torvoza.Galtenix.Classes.PurchaseOccurrence)
            oOrderEquipment).Quantity}),
            (__Usual) true,
            __Usual._NIL,
            (__Usual) new __Array(new __Usual[1]{(__Usual) new __Array(new __Usual[2]
            {
                (__Usual) 7,
                (__Usual) 0
            })})
        });
        // The record is only saved and its row only refreshed when the dialog returns 1; any other
        // result leaves the quantity as it was.
        oCEQ.Show((__Usual)3);
        if ((__Usual)oCEQ.Result == (__Usual)1)
        {
            // The first dialog value replaces Quantity as the received quantity, then the record
            // is saved and its list row updated in place.
            oOrderEquipment.Quantity = (int)oCEQ.Values.__GetElement(0);
            oOrderEquipment.Save();
            _UpdateItem((Torvoza.Galtenix.Classes.DBRecord) oOrderEquipment, new __Symbol("UPDATE"));
        }
    }

    public override __Array GetOccurrenceObjectsFromItem(Torvoza.Galtenix.Classes.DBItem oItem)
    {
        // Only offered articles have consignation equipment; any other item, or no Order yet,
        // gives an empty array so the list shows nothing.
        if (VulcanRTFuncs.Functions.IsInstanceOf((object)oItem, "OFFEREDARTICLE"))
        {
            var oArticle = (Torvoza.Galtenix.Classes.OfferedArticle)(object)oItem;
            return VulcanRTFuncs.Functions.Empty((__Usual)Order)
                ? new __Array(new __Usual[0])
                : oArticle.GetConsignationOrderEquipment(
                    (Torvoza.Galtenix.Classes.Order)(object)__Usual.ToObject(Order));
        }
        else
            return new __Array(new __Usual[0]);
    }

    [ClipperCallingConvention(new string[] { "oMCE" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        __Usual r;
        __Usual oMCE = default(__Usual);
        if (a != null && a.Length > 0)
            oMCE = a[0];
        // The base handles the menu command first, then the status manager gets the same event; a
        // true result means a status changed and the article window must be reloaded.
        base.MenuCommand(oMCE);
        if (oStatusManager.MenuCommand((MenuCommandEvent)__Usual.ToObject(oMCE)))
            UpdateAggregated();
        r = __Usual._NIL;
        return r;
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        _Menu oMenu;
        Torvoza.Galtenix.Classes.ConsignationOrderEquipment oRecord;
        __Usual r;
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
            oEvent = a[0];
        if (VulcanRTFuncs.Functions.Empty(oEvent) ||
            !VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(
            (object)__Usual.ToObject(oEvent), "Menu"), "_MENU"))
            r = __Usual._NIL;
        else
        {
            oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(oEvent), "Menu"));
            __Array aSel = this.GetSelectedDBRecords();
            uint aselLength = VulcanRTFuncs.Functions.ALen(aSel);
            // Commands 3002 and 1203 need a selection and ConsignationRights equal to 1; 3003 only
            // needs a selection.
            if (aselLength != (uint) 0)
            {
                if ((int)oProject.User.ConsignationRights == 1)
                {
                    oMenu.EnableItem((__Usual) 3002);
                    oMenu.EnableItem((__Usual) 1203);
                }
                else
                {
                    oMenu.DisableItem((__Usual) 3002);
                    oMenu.DisableItem((__Usual) 1203);
                }
                oMenu.EnableItem((__Usual)3003);
            }
            else
            {
                oMenu.DisableItem((__Usual)3002);
                oMenu.DisableItem((__Usual)3003);
                oMenu.DisableItem((__Usual)1203);
            }

            // Command 1142 needs exactly one selected item, and 3001 also needs that item received
            // with no Individ set. With several items selected, 1203 is disabled again even if
            // rights allowed it above.
            if (aselLength == 1U)
            {
                oRecord = (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)(object)GetSelectedDBRecord();
                bool lCanEnable =
                    (oRecord.Received &&
                    VulcanRTFuncs.Functions.Empty(
                    __Usual.op_Implicit((object)oRecord.Individ)));
                if (lCanEnable)
                    oMenu.EnableItem((__Usual)3001);
                else
                    oMenu.DisableItem((__Usual)3001);
                oMenu.EnableItem((__Usual) 1142);
            }
            else
            {
                oMenu.DisableItem((__Usual) 3001);
                oMenu.DisableItem((__Usual) 1142);
                oMenu.DisableItem((__Usual) 1203);
            }
            r = __Usual._NIL;
        }
        return r;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void RemoveFromConsignation(params __Usual[] a)
    {
        if (oStatusManager.RemoveFromConsignation())
            UpdateAggregated();
    }

    [ClipperCallingConvention(new string[] { })]
    public override void ChangeRoomPlacement(params __Usual[] a)
    {
        Torvoza.Galtenix.Classes.ConsignationOrderEquipment oOrder;
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)(oOrder =
            (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)(object)GetSelectedDBRecord()))))
            return;

        // Moving an item that has an Individ needs an extra confirmation; answering No stops the
        // move.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oOrder.Individ)) &&
            !Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"),
            Languages.Language.GetLang("LANG_PLACEMENT_INDIVIDUAL"), (Window)this))
        {
            return;
        }

        Library.Functions.DebugOutput();
        RoomChooseDialog oCD = new RoomChooseDialog((Window)(object)oParent, oProject, false);
        oCD.Caption = Languages.Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
        Library.Functions.ShowNormalCursor();
        // The dialog is shown with the normal cursor, and the wait cursor is set again for the
        // database work afterwards; every path after this point ends by restoring the normal
        // cursor.
        oCD.Show((__Usual)3);
        Library.Functions.ShowWaitCursor();
        if ((__Usual)oCD.Result == (__Usual)1)
        {
            Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)(object)oCD.ChoosenItem;
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oRoom)) &&
                Library.Functions.YesNoBox("",
                Languages.Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") +
                ((Torvoza.Galtenix.Classes.AbstractRoom)oRoom)
                .RoomFunctionNumber + "\r\n" + "\r\n" +
               Languages.Language.GetLang("LANG_CONFIRM_CONTINUE"), (Window)this))
            {
                // Items of an addition order keep their room in a different table from ordinary
                // order items, so the UPDATE targets the table that matches the order type.
                var c_relation =
                    VulcanRTFuncs.Functions.IsInstanceOfUsual(
                    __Usual.op_Implicit((object)oOrder.Order), "ADDITIONORDER")
                    ? "addition_order_occurrence"
                    : "order_occurrence";
                // Only the room_id of this one occurrence changes; Refresh then reloads the list
                // to show the new room.
                string c_SQL = "UPDATE "+c_relation+" SET room_id=? WHERE occurrence_id=?";
                Vo.Library.SQLQuery o = new Vo.Library.SQLQuery(
                    oProject.Connection, c_SQL,
                    new __Array(new __Usual[2]
                    {
                        (__Usual)((Torvoza.Galtenix.Classes.DBRecord)oRoom).ID,
                        (__Usual)oOrder.OccurrenceId
                    }),
                    (__Usual)false);
                ((Torvoza.Galtenix.Library.CSQLQuery)o).Close();
                Refresh();
            }
        }
        Library.Functions.ShowNormalCursor();
    }

    public override void DoOpenMenuCommand()
    {
        if (oStatusManager.Open(false))
            UpdateAggregated();
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a)
    {
        // Deleting an item does not erase the record; it takes the item out of consignation.
        RemoveFromConsignation();
    }

    public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        DoOpenMenuCommand();
    }

    [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
    public override void OnKey(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual wKeyCode = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
                wKeyCode = a[1];
        }
        base.OnKey(oControl, wKeyCode);
        // The base handles the key first; the status manager then maps the key to a status, and a
        // true result means a status was set.
        if (
            oStatusManager.OnKey(wKeyCode))
            UpdateAggregated();
    }

    [ClipperCallingConvention(new string[] { })]
    public override void PrintLabel(params __Usual[] a)
    {
        __Array aRecords = this.GetSelectedDBRecords();
        int arrayLength = checked((int)VulcanRTFuncs.Functions.ALen(aRecords));
        // Nothing is sent to printLabels when no item is selected.
        if (arrayLength == 0)
            return;
        VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit((object)
            oProject.ConsignationManager), "printLabels", (__Usual)aRecords,
            __Usual.op_Implicit((object)this));
    }

    [ClipperCallingConvention(new string[] { })]
    public override void SetColumns(params __Usual[] a)
    {
        string c_AltIDCustom = "";
        // Entries with three elements take a field from the ROOM related object; plain strings are
        // fields of the equipment item. The names, widths and types arrays below must stay in the
        // same order and have the same 15 entries.
        aListViewColumFields = new __Array(new __Usual[]
        {
            (__Usual) new __Array(new __Usual[3]
            {
                (__Usual) 2,
                (__Usual) new __Symbol("ROOM"),
                (__Usual) "RoomFunctionNumber"
            }),
           (__Usual) new __Array(new __Usual[3]
            {
                (__Usual) 2,
                (__Usual) new __Symbol("ROOM"),
                (__Usual) "ArcitectNumber"
            }),
            (__Usual) new __Array(new __Usual[3]
           {
                (__Usual) 2,
                (__Usual) new __Symbol("ROOM"),
                (__Usual) "UserRoomNumber"
           }),
            (__Usual) new __Array(new __Usual[3]
            {
                (__Usual) 2,
                (__Usual) new __Symbol("ROOM"),
                (__Usual) "FullName"
            }),
            (__Usual) "AlternativID",
            (__Usual) "SerialNo",
            (__Usual) "IndividNo",
            (__Usual) "BarCode",
            (__Usual) "OrderedQuantity",
            (__Usual) "Quantity",
            (__Usual) "Status",
            (__Usual) "Comment",
            (__Usual) "FollowUpText",
            (__Usual) "FollowupBy",
            (__Usual) "FollowupDeadline"
        });
        // A user preference can replace the AlternativID column heading; when it is empty, the
        // default language text is used.
        c_AltIDCustom =
            Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue(
            (Infrastructure.Preferences.IUserPreferenceService)oProject.AppData, "alt-id-custom");
        aListViewColumNames = new __Array(new __Usual[]
        {
            (__Usual) (Languages.Language.GetLang("LANG_ROOM_FUNC_NO") + ":"),
            (__Usual) (Languages.Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":"),
            (__Usual) (Languages.Language.GetLang("LANG_USERROOMNO") + ":"),
            (__Usual) (Languages.Language.GetLang("LANG_NAME") + ":"),
            (__Usual) (((VulcanRTFuncs.Functions.Empty((__Usual) c_AltIDCustom) ? 0 : 1) == 0
            ? Languages.Language.GetLang("LANG_ALT_ID")
            : c_AltIDCustom) + ":"),
            (__Usual) (Languages.Language.GetLang("LANG_SERIAL_NO") + ":"),
            (__Usual) (Languages.Language.GetLang("LANG_INDIVID_NO") + ":"),
            (__Usual) (Languages.Language.GetLang("LANG_BARCODE") + ":"),
            (__Usual) Languages.Language.GetLang("LANG_ORDERED_QUANTITY"),
            (__Usual) Languages.Language.GetLang("LANG_QUANTITY_RECEIVED"),
            (__Usual) Languages.Language.GetLang("LANG_STATUS"),
            (__Usual) Languages.Language.GetLang("LANG_COMMENT"),
            (__Usual) Languages.Language.GetLang("LANG_FOLLOWUP"),
            (__Usual) Languages.Language.GetLang("LANG_RESPONSIBILITY"),
            (__Usual) Languages.Language.GetLang("LANG_DEADLINE")
        });
        aListViewColumWidth = new __Array(new __Usual[]
        {
            (__Usual) 10,
            (__Usual) 8,
            (__Usual) 8,
            (__Usual) 15,
            (__Usual) 10,
            (__Usual) 7,
            (__Usual) 7,
            (__Usual) 7,
            (__Usual) 7,
            (__Usual) 7,
            (__Usual) 10,
            (__Usual) 10,
            (__Usual) 7,
            (__Usual) 7,
            (__Usual) 8
        });
        // Only the ordered and received quantity columns are typed "I".
        aListViewColumType = new __Array(new __Usual[]
        {
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "I",
            (__Usual) "I",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) "",
            (__Usual) ""
        });
    }

    [ClipperCallingConvention(new string[] { })]
    public override void UpdateAggregated(params __Usual[] a)
    {
        // Nothing to reload when this window has no article window.
        if (VulcanRTFuncs.Functions.Empty(
            __Usual.op_Implicit((object)oArticleWin)))
            return;
        oArticleWin.ReloadSelectedItem();
        this.SetFocus();
    }

    public override void SetStatus(string cStatus)
    {
        if (oStatusManager.SetStatus(cStatus))
            UpdateAggregated();
    }
}
