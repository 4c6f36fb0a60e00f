/*
 * Lists a tender article's occurrences, one row per room, and lets the user edit an occurrence's
 * owner, swap its quantity with its option quantity, or delete it. Each of these three actions is
 * refused with a message while the tender is locked. GetOccurrenceObjectsFromItem feeds the list
 * from the current article, and GetListItemDesc labels each row by its room's function number.
 * MenuInit enables or disables menu items from the selected record and the number of selected
 * rows. DoOpen and DoOpenMenuCommand lead to Properties, which edits the current selection rather
 * than its argument.
 */
using System.Windows;
using System.Windows.Forms;


using Vulcan;
using Vulcan.Internal;
using Domain;
using Room = Torvoza.Galtenix.Classes.Room;
using Tender = Torvoza.Galtenix.Classes.Tender;
using Languages;
using Library;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Classes;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;

namespace Vo.ProjectLibrary
{
    public class TenderOIRWin : PurchaseOccurrenceInRoomWindow
    {
        public TenderOIRWin(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Id of the menu item that MenuInit enables while any row is selected and disables when
        /// none is, together with items 1151 and 1142.
        /// </summary>
        protected int nSwapBuyOptionValuesMenuId;

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] a)
        {
            // With no article loaded there is nothing to delete, and the lock check below needs
            // the article's tender.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
                return;

            TenderArticle oTenderArticle = (TenderArticle)oItem;
            Tender oTender = oTenderArticle.Tender;
            // A locked tender only gets a message; otherwise the base class performs the deletion.
            if (oTender.Locked)
                global::Library.Functions.InformationBox(Language.GetLang("LANG_TENDER_IS_LOCKED"), Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
            else
                base.Delete(new __Usual[0]);
        }

        public override void DoOpen(DBRecord oItem)
        {
            // Users without write rights on tenders get no edit dialog when an item is opened.
            if (oProject.User.TenderRights == PermissionLevel.Write)
                Properties(oItem);
        }

        public override DBRecord Properties(DBRecord oItem)
        {
            // The edited record comes from the list's current selection, which is why
            // DoOpenMenuCommand can pass null through DoOpen.
            TenderOccurrence oTenderOccurrence = (TenderOccurrence)GetSelectedDBRecord();
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTenderOccurrence)))
                return null;

            if (oTenderOccurrence.TenderArticle.Tender.Locked)
            {
                global::Library.Functions.InformationBox(Language.GetLang("LANG_TENDER_IS_LOCKED"), Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
                return null;
            }

            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            // The dialog has one field, a combo box of the project's article owners preset to the
            // occurrence's current owner.
            GUIElement oOwnerGUI = new GUIElementComboBox(oProject.ArticleOwner, 5);
            oOwnerGUI.DefaultVal = oTenderOccurrence.Owner;
            oDrawer.Add(Language.GetLang("LANG_OWNER"), Vulcan.__Usual.op_Implicit(oOwnerGUI));
            
            var dialog = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_EDIT"), Vulcan.__Usual.op_Implicit(oDrawer));

            dialog.Show();
            // Result 1 means the user confirmed, and the first dialog value is the chosen owner.
            // After saving, _UpdateItem refreshes this row in the list.
            if (dialog.Result == 1)
            {
                var l = dialog.Values;
                oTenderOccurrence.Owner = (string)(l.__GetElement(0));

                oTenderOccurrence.Save();
                this._UpdateItem(oTenderOccurrence, new __Symbol("UPDATE"));

            }
            // The occurrence is returned whether or not the dialog was confirmed; only the empty
            // and locked cases return null.
            return oTenderOccurrence;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DoOpenMenuCommand(params __Usual[] a)
        {
            DoOpen(null);
        }

        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override __Usual GetListItemDesc(params __Usual[] a)
        {
            DBItem oItem = null;
            object cDefaultName = "";
            if(a != null && a.Length > 0)
            {
                oItem = (DBItem)__Usual.ToObject(a[0]);
                if (a.Length > 1)
                {
                    cDefaultName = a[1];
                }
            }
            // The row is labelled with the room's function number and carries the room itself as
            // its value.
            TenderOccurrence oOccurrence = (TenderOccurrence)oItem;

            Room oRoom = (Room)oOccurrence.OccursIn;
            return Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(oRoom.RoomFunctionNumber, Vulcan.__Usual.op_Implicit(oRoom)));
        }

        public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
        {
            // An item that is not a tender article is reported on the console output and yields an
            // empty list.
            if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "TENDERARTICLE"))
            {
                VulcanRTFuncs.Functions.QOut("TenderGroupOIRWin:GetOccurrenceObjectsFromItem() item is not a tenderarticle");
                VulcanRTFuncs.Functions.QOut(__Usual.op_Implicit(oItem));
                return new __Array(new __Usual[0]);
            }

            TenderArticle oContainer = (TenderArticle)oItem;
            return oContainer.Occurrences;

        }

        [ClipperCallingConvention(new string[] { "oME" })]
        public override __Usual MenuInit(params __Usual[] a)
        {
            __Usual oME = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oME = a[0];
            }

            // The menu is read from the Menu property of the object passed as oME.
            Vulcan.VO.Menu oMenu = (Vulcan.VO.Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));

            // the tender window does have the sec. buy not defined menyalternative
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(GetSelectedDBRecord()), "PURCHASEOCCURRENCE"))
            {
                // must be defined
                PurchaseOccurrence occurrence = (PurchaseOccurrence)GetSelectedDBRecord();
                // Item 1076 follows the selected purchase occurrence: it is enabled only when that
                // occurrence's ListType is non-empty.
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(occurrence.ListType)))
                {
                    oMenu.DisableItem(1076);
                }
                else
                {
                    oMenu.EnableItem(1076);
                }
            }


            // The remaining items depend on the window's current item being a tender article with
            // a tender. Otherwise the menu keeps the state set so far and NIL is returned.
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TENDERARTICLE"))
            {
                return __Usual._NIL;
            }

            TenderArticle oArt = (TenderArticle)oItem;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArt)))
            {
                return __Usual._NIL;
            }

            Tender oTender = oArt.Tender;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTender)))
            {
                return __Usual._NIL;
            }

            // Items 1151, 1142 and the swap item need at least one selected row.
            if (SelectedCount == 0)
            {
                oMenu.DisableItem(1151);
                oMenu.DisableItem(1142);

                // set property for swap buy options
                oMenu.DisableItem(nSwapBuyOptionValuesMenuId);
            }
            else
            {
                oMenu.EnableItem(1151);
                oMenu.EnableItem(1142);

                // set property for swap buy options
                oMenu.EnableItem(nSwapBuyOptionValuesMenuId);
            }

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void SwapBuyOptionValues(params __Usual[] a)
        {
            // Each selected occurrence is checked, swapped, saved and refreshed in turn. A locked
            // tender found partway stops the loop, and the rows before it stay swapped.
            __Array oItems = GetSelectedDBRecords();

            // lets update allready loaded objects..
            for (uint nIdx = (uint)1; (nIdx <= VulcanRTFuncs.Functions.ALen(oItems)); nIdx++)
            {
                // The loop counts from 1 like a VO array, while __GetElement takes a 0-based
                // index, hence nIdx - 1.
                TenderOccurrence oPO = (TenderOccurrence)__Usual.ToObject(oItems.__GetElement((int)(nIdx - 1)));
                if (oPO.TenderArticle.Tender.Locked)
                {
                    global::Library.Functions.InformationBox(Language.GetLang("LANG_TENDER_IS_LOCKED"), Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
                    return;
                }

                // The swap goes through a temporary: Quantity 4 with QuantityOption 6 becomes
                // Quantity 6 with QuantityOption 4.
                int nTmp = oPO.QuantityOption;
                oPO.QuantityOption = oPO.Quantity;
                oPO.Quantity = nTmp;

                // save to db
                oPO.Save();

                // update the list, inly reason for newly added occurrencens must
                // be visible without manual reload 
                _UpdateItem(oPO, new __Symbol("UPDATE"));
            }

            // reload window also? 
            if (!VulcanRTFuncs.Functions.Empty(oArticleWin))
            {
                ((PurchaseOccurrenceWindow)(oArticleWin)).ReloadSelectedItem();
            }
        }
    }
}
