/*
 * Shows the consignation rows of one order in a list view and routes status changes for the
 * selected rows through a status manager. The constructor sets up the column tables, builds the
 * list and creates the context menu; it then creates the status manager with that menu's id map.
 * Load takes an Order and fills aItems from its ConsignationOccurrences. Menu commands, keys,
 * DoOpen, Delete and SetStatus all go to oStatusManager, and whenever it returns true,
 * RefreshOccurrences reloads the selected rows from the database and redraws them through
 * _UpdateItem. The user's ConsignationRights decide both lReadOnly and which menu commands
 * MenuInit enables.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Domain;

using Article = Torvoza.Galtenix.Classes.Article;
using Order = Torvoza.Galtenix.Classes.Order;
namespace Torvoza.Galtenix.Gui.Windows
{
    // Consignation statuses are menu commands as specified in: ConsignationStatusListManager

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ConsignationArticleWindow : PurchaseArticleOccurrenceWindow
    {
        /// <summary>
        /// Created in the constructor from the context menu's StatusMenuIdMap, so status ids and
        /// menu ids come from one map. The event handlers use it without a null check, so it must
        /// be assigned before any menu, key or open event arrives.
        /// </summary>
        protected ConsignationStatusListManager oStatusManager;

        /// <summary>
        /// The list holds ConsignationOrderEquipmentAccumulated rows, not offered articles. An
        /// OfferedArticle passed in is first swapped for the row that wraps it, so the base class
        /// updates a row it actually has; any other record goes to the base unchanged.
        /// </summary>
        public override void _UpdateItem(DBRecord oItem, __Symbol sAction)
        {
            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))      // Only to be run upon the condition that its an instance of OfferedArticle
            {
                ConsignationOrderEquipmentAccumulated ofl = null;
                bool lSuccess = false;
                // Linear search through aItems, comparing each row's OfferedArticle with == and
                // stopping at the first match, so if two rows share an article only the first is
                // updated.
                for (int i = 0; i < Functions.ALen(aItems); i++)
                {
                    ofl = (ConsignationOrderEquipmentAccumulated)__Usual.ToObject(aItems.__GetElement(i));
                    if (ofl.OfferedArticle == oItem)
                    {
                        lSuccess = true;
                        break;
                    }
                }

                // When no row wraps the article, a debug message is written and nothing is
                // updated, not even by the base class.
                if (!lSuccess)
                {
                    global::Library.Functions.DebugOutput("Offered article not found");
                    return;
                }

                oItem = ofl;
            }

            base._UpdateItem(oItem, sAction);
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] paramArray)
        {
            // Delete does not remove any database record here; it forwards to
            // RemoveFromConsignation, which lets the status manager decide and refreshes only if
            // it reports a change.
            RemoveFromConsignation();
        }

        //-------------------------------------------------------------------------------
        public override void DoOpen(DBRecord oItem)
        {
            // The record passed in is ignored; opening always goes through the status manager for
            // the current selection.
            DoOpenMenuCommand();
        }

        public virtual void DoOpenMenuCommand()
        {  
            // Rows are reloaded only when the manager's Open reports true; a false result leaves
            // the list as it is.
            if (oStatusManager.Open(true))
            {
                RefreshOccurrences();
            }
        }

        #region public  methods
        //-------------------------------------------------------------------------------
        [ClipperCallingConvention(new string[] { })]
        public virtual DBRecord OpenOfferedArticleSpesification(params __Usual[] args)
        {
            // The selection must be an accumulated equipment row, because the cast throws for any
            // other record type.
            ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)GetSelectedDBRecord();
            OfferedArticle oOfferedArticle = null;
            DBRecord result;

            if (!Functions.Empty(__Usual.op_Implicit(oEquipment)))
            {
                oOfferedArticle = oEquipment.OfferedArticle;

                // Reloads the selected offered article by its ID, with the manufacturer name from
                // a left join so an article with no manufacturer still returns a row.
                // part_of_func_no is the top article's func no when part_of is set, otherwise an
                // empty string. evaluation_sum, sum_price_corrections and present_value are fixed
                // zeros, and the price is converted by the database function
                // value_to_base_currency.
                SQLQuery oSQLQuery = new SQLQuery(oProject.Connection,
                    "SELECT oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price AS oa_price, oa.currency, oa.article_no, oa.article_name, oa.manufacturer_id, m.name as manufacturer_name, oa.article_model, " +
                    "oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.part_of, oa.oa_status, " +
                        "CASE WHEN oa.part_of IS NULL THEN '' ELSE (SELECT aTopPart.article_func_no FROM article aTopPart WHERE aTopPart.article_id=(select oaTop.article_id from offered_article oaTop where oaTop.offered_article_id=oa.part_of)) END AS part_of_func_no, " +
                        "0 AS evaluation_sum,  " +
                        "0 AS sum_price_corrections, 0 as present_value, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price " +
                        "FROM offered_article oa " +
                        "LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) " +
                        "WHERE offered_article_id=?",
                    new __Array(oOfferedArticle.ID), false);

                // The specification window opens only if the query succeeded; the query is closed
                // on both paths.
                if (oSQLQuery.Success)
                {
                    oOfferedArticle.Load(oSQLQuery);

                    OfferedArticleSpesificationWindow oWindow = new OfferedArticleSpesificationWindow(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(this));

                    oWindow.Load(oOfferedArticle, false, false);
                    oWindow.Show();
                }

                oSQLQuery.Close();
            }
            // Returns null when nothing is selected; otherwise returns the offered article, even
            // if the reload query failed.
            result = oOfferedArticle;
            return result;
        }     

        //-------------------------------------------------------------------------------
        //Geneate individuals aside from the original article
        [ClipperCallingConvention(new string[] { })]
        public virtual void GenerateIndividuals(params __Usual[] args)
        {
            OfferedArticle oOfferedArticle;
            ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)GetSelectedDBRecord();

            if (!Functions.Empty(__Usual.op_Implicit(oEquipment)))
            {
                oOfferedArticle = oEquipment.OfferedArticle;
                // Individuals are created only after the user confirms, and they are tied to the
                // window's loaded record, cast to LevelItem.
                if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_INDIVIDUAL"), Language.Language.GetLang("LANG_GENERATE_INDIVIDUAL"), this))
                {
                    oOfferedArticle.CreateIndividuals((LevelItem)oItem);
                    Refresh();
                }
            }
        }

        //---------------------------------------------------------------------------
        public ConsignationArticleWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
            : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit(oListType))
        {
            // Each field entry lines up by position with aListViewColumNames, aListViewColumWidth
            // and aListViewColumType; all four hold 13 entries. Adding or removing a field means
            // editing the same position in all four arrays. The first nine entries are nested
            // arrays, while the last four are plain property names.
            aListViewColumFields = new __Array(
                new __Array(2, new __Symbol("ITEM"), "TenderArticleNumber"),
                new __Array(2, new __Symbol("ITEM"), "TenderArticleName"),

                // These fields can be added/removed as needed, just remember to make room for them in the listview and update aListViewColumN
                new __Array(2, new __Symbol("ITEM"), "TenderArticleBimId"),
                new __Array(2, new __Symbol("ITEM"), "ModelNo"),
                new __Array(2, new __Symbol("ITEM"), "Fabricate"),
                new __Array(2, new __Symbol("ITEM"), "ManufacturerName"),
                new __Array(2, new __Symbol("ITEM"), "ModelName"),
                new __Array(2, new __Symbol("ITEM"), "Name"),
                new __Array(2, new __Symbol("ITEM"), "PartOfArticleNumber"),
                // Mapped to the two quantity columns, if the columns are removed, convert these to format [nListViewColNo, nListViewFieldNo]
                "OrderedQuantity",
                "Quantity",
                "CommonStatus",
                "AnyFolloupText"
            );

            // Add all of the columns fields here indicating collumn name for that field, double as the label
            aListViewColumNames = new __Array(
                 Language.Language.GetLang("LANG_ARTICLE_NO") + ":",
                 Language.Language.GetLang("LANG_NAME") + ":",
                 Language.Language.GetLang("LANG_BIM_ID") + ":",
                 Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),
                 Language.Language.GetLang("LANG_MANUFACTURE") + ":",
                 Language.Language.GetLang("LANG_MANUFACTURER") + ":",
                 Language.Language.GetLang("LANG_MODEL") + ":",
                 Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"),
                 Language.Language.GetLang("LANG_SUB_COMPONENT_OF") + ":",
                 Language.Language.GetLang("LANG_ORDERED_QUANTITY") + ":",
                 Language.Language.GetLang("LANG_QUANTITY_RECEIVED") + ":",
                 Language.Language.GetLang("LANG_STATUS") + ":",
                 Language.Language.GetLang("LANG_FOLLOWUP") + ":"     
            );


            // Add all of the columns fields here indicating collumn Widths for that field
            aListViewColumWidth = new __Array(8, 10, 8, 10, 10, 10, 10, 10, 10, 8, 8, 10, 8);
            // Only the tenth and eleventh columns, the ordered and received quantities, are marked
            // "I".
            aListViewColumType = new __Array("", "", "", "", "", "", "", "", "", "I", "I", "", ""); // first letter of aListViewColumType to be I if list is right justified

            BuildListView();

            // The menu is created before the status manager because the manager needs the menu's
            // StatusMenuIdMap. The same menu object then becomes the list view's context menu.
            ConsignationArticleMenu oMenu = new ConsignationArticleMenu(oProject);
            oStatusManager = new ConsignationStatusListManager(oProject, __Usual.op_Implicit(this), __Usual.op_Implicit(oMenu.StatusMenuIdMap));
            oListView.ContextMenu = oMenu;
            // Any rights value above 1 makes the window read-only. For example, rights 2 gives
            // lReadOnly true, and MenuInit never enables 3002 or 3003 for it, since those need
            // rights equal to 1.
            lReadOnly = (int)this.oProject.User.ConsignationRights > 1;
           
        }

        //-------------------------------------------------------------------------------
        // Override to return the corresponding column in the listview that specifies name of article (as opposed to the default name)
        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override __Usual GetListItemDesc(params __Usual[] args)
        {
            
            // Arguments are read by position, and a missing one becomes NIL.
            __Usual oEnum = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
            __Usual cDefaultName = args != null && args.Length > 1 ? args[1] : __Usual._NIL;
            __Usual result;
            // For a non-empty row, the label is the offered article's TenderArticleNumber and the
            // article itself becomes the item. Otherwise the caller's default name and the
            // original item are used.
            ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)__Usual.ToObject(oEnum);

            // If an recipt generated article is selected, modify the name to read the generated articles name
            if (!Functions.Empty(__Usual.op_Implicit(oEquipment)))
            {
                OfferedArticle oOfferedArticle = oEquipment.OfferedArticle;               
                result = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(oOfferedArticle.TenderArticleNumber, Vulcan.__Usual.op_Implicit(oOfferedArticle)));

            }else
             {
                 result = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(cDefaultName, oEnum));
             }

            return result;
        }

        #endregion

        //-------------------------------------------------------------------------------
        #region others
        public override bool Load(DBItem oItem, bool lForceReload)
        {
            bool result;

            // Check if same window
            if (Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                // An empty item leaves the current contents untouched and still returns true; Load
                // returns true on every path.
                result = true;
            }
            else
            {
                // The same order is not reloaded unless lForceReload is set; NewPartOf passes true
                // so a newly saved part shows up.
                if (!Functions.Empty(__Usual.op_Implicit(this.oItem)) && !lForceReload && this.oItem == oItem)
                {
                    result = true;
                }
                else
                {
                    // Hourglass pointer
                    this.Pointer = new Vulcan.VO.Pointer(5);
                    this.oItem = oItem;
                    // The item must be an Order; the cast throws for any other DBItem.
                    Order order = (Order)oItem;
             
                    // aItems is replaced wholesale by the order's consignation rows before the
                    // list view is redrawn from it.
                    aItems = order.ConsignationOccurrences;

                    Caption = Language.Language.GetLang("LANG_CONSIGNATION") + " - " + ((DBRecord)oItem).Name;

                    RefreshListView();

                    // Arrow pointer
                    this.Pointer = new Vulcan.VO.Pointer(6);

                    result = true;
                }
            }

            return result;
        }

        #endregion

        #region menu and key events
        [ClipperCallingConvention(new string[] { "oMCE" })]
        public override __Usual MenuCommand(params __Usual[] args)
        {
            __Usual oMCE = args != null && args.Length > 0 ? args[0] : __Usual._NIL;

            // The base class handles the command first; the same event is then passed to the
            // status manager, and rows are refreshed only when it reports that it handled a status
            // change.
            base.MenuCommand(oMCE);

            // If status command
            if (oStatusManager.MenuCommand((MenuCommandEvent)__Usual.ToObject(oMCE)))
            {
                RefreshOccurrences();
            }

            // Returns NIL in every case, whether or not a command was handled.
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuInit(params __Usual[] args)
        {
            __Usual oEvent = args != null && args.Length > 0 ? args[0] : __Usual._NIL;

            base.MenuInit(oEvent);

            // Beyond the base handling, nothing is done when the event is empty or its Menu
            // property is not a _MENU.
            if (Functions.Empty(oEvent) || !Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "_MENU"))
            {
                return __Usual._NIL;
            }
            
            _Menu oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));

            // Disable commands, they are enabled below as applicable
            oMenu.DisableItem(1335);
            // Every command in this group starts disabled, so each menu opening recomputes its
            // state from the current selection.
            oMenu.DisableItem(3002);
            oMenu.DisableItem(3003);
            oMenu.DisableItem(1334);
            oMenu.DisableItem(1334);
          

            // If 1 or more items selected, enable relevant rcommands
            if (Functions.ALen(GetSelectedDBRecords()) == 1)
            {       
                // Enabled for exactly one selected row, whatever the user's rights.
                oMenu.EnableItem(1334);
            }          
            if((Functions.ALen(GetSelectedDBRecords()) != 0) && 
                (int)oProject.User.ConsignationRights == 1)
            {                
                // Enabled for any non-empty selection, but only when ConsignationRights is exactly
                // 1. For example, two selected rows with rights 1 enable 3002 and 3003 while 1334
                // and 1335 stay disabled.
                oMenu.EnableItem(3002);
                oMenu.EnableItem(3003);

                if (Functions.ALen(GetSelectedDBRecords()) == 1)
                {
                    // Do not allow the removal of a sub article which is part of an assembled product
                    ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)GetSelectedDBRecord();
                    OfferedArticle oOfferedArticle = oEquipment.OfferedArticle;

                     // Command 1335 additionally needs a single selection whose offered article
                     // has no PartOfArticleNumber.
                     if(Functions.Empty(oOfferedArticle.PartOfArticleNumber))
                     {
                          oMenu.EnableItem(1335);
                     }
                }
            }

           
            return __Usual._NIL;
        }

        //-------------------------------------------------------------------------------
        [ClipperCallingConvention(new string[] { })]
        public virtual void RemoveFromConsignation(params __Usual[] args)
        {
            // If removed, update items
            if (oStatusManager.RemoveFromConsignation())
            {
                // Rows are refreshed only when the manager reports that something was removed.
                RefreshOccurrences();
            }
        }
        //-------------------------------------------------------------------------------
        [ClipperCallingConvention(new string[] { })]
        public virtual void NewPartOf(params __Usual[] args)
        {
            ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)GetSelectedDBRecord();
            if (Functions.Empty(__Usual.op_Implicit(oEquipment)))
            {
                return;
            }
            OfferedArticle oOfferedArticle = oEquipment.OfferedArticle;
            // An article that is already a sub-component cannot get parts of its own; this only
            // writes a debug message and returns.
            if (!Functions.Empty(oOfferedArticle.PartOfArticleNumber))
            {
                global::Library.Functions.DebugOutput("Already part of!");
                return;
            }
            // The new part starts with ID 0 and no article, belongs to the same offer and points
            // to the selected article's ID as its parent.
            PartOfOfferedArticle oNewPart = new PartOfOfferedArticle(0, oProject, oOfferedArticle.Offer, (Article)null, oOfferedArticle.ID);
            NewOfferedArticleDialog appltialogOaNew = new NewOfferedArticleDialog(__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oNewPart));
            appltialogOaNew.Show(3);
            // The part is saved only when the dialog returns 1 and the user confirms. After
            // saving, Load is forced so aItems is rebuilt from the order.
            if (appltialogOaNew.Result == 1)
            {
                if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_CONFIRM"), Language.Language.GetLang("LANG_ADD_PART_OF_WARN"), this))
                {
                    oNewPart.Save();
                    Load(oItem, true);
                }
            }
        }

        //-------------------------------------------------------------------------------
        [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
        public override void OnKey(params __Usual[] args)
        {
            __Usual oControl = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
            __Usual wKeyCode = args != null && args.Length > 1 ? args[1] : __Usual._NIL;

            // Key handling runs in the base class first; the status manager then checks the same
            // key code and returns true if it changed a status.
            base.OnKey(oControl, wKeyCode);

            // If status key, update list
            if (oStatusManager.OnKey(wKeyCode))
            {
                RefreshOccurrences();
            }
        }
        #endregion

        #region standard methods
        //-------------------------------------------------------------------------------
        public virtual Order Order
        {
            get
            {
                // Casts the loaded item, so reading this before an Order is loaded, or with
                // another record type, fails or returns null.
                return (Order)oItem;
            }
        }

        //-------------------------------------------------------------------------------
        [ClipperCallingConvention(new string[] { })]
        public virtual void PrintLabel(params __Usual[] args)
        {
            __Array aRecords = GetSelectedDBRecords();
            int x;
            int nLen = (int)Functions.ALen(aRecords);

            // An empty selection prints nothing and does not call the consignation manager.
            if (nLen == 0)
            {
                return;
            }

            __Array aArticleLabelPropertyValues = new __Array();

            for (x = 0; x < nLen; x++)
            {
                ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)__Usual.ToObject(aRecords.__GetElement(x));

                // Label values from each selected row's offered article for the loaded order are
                // appended in selection order into one array.
                aArticleLabelPropertyValues = global::Library.Functions.ArrayMerge(aArticleLabelPropertyValues, oEquipment.OfferedArticle.GetConsignationOrderEquipment((Order)oItem));
            }
            
            // Send the label values to the consignation manager for printing
            Functions.__InternalSend(Vulcan.__Usual.op_Implicit(oProject.ConsignationManager), "printLabels", new __Usual[] { aArticleLabelPropertyValues, __Usual.op_Implicit(this) });               
        }

        //-------------------------------------------------------------------------------
        [ClipperCallingConvention(new string[] { })]
        public virtual void RefreshOccurrences(params __Usual[] args)
        {
            // Does nothing at all, not even reloading rows, unless an occurrence window is
            // attached.
            if (!Functions.Empty(__Usual.op_Implicit(oOccurrenceInItemWin)))
            {
                oOccurrenceInItemWin.Refresh();

                // Only the selected rows are reloaded; unselected rows keep their current data
                // until the next full Load.
                __Array aRecords = GetSelectedDBRecords();
                DBItem oItem;

                for (int x = 0; x < Functions.ALen(aRecords); x++)
                {
                    oItem = (DBItem)__Usual.ToObject(aRecords.__GetElement(x));

                    // Load data into object from database
                    ((DBRecord)oItem).Load((SQLQuery)null);
                    // The rows passed here are equipment rows, so _UpdateItem hands them straight
                    // to the base update without searching.
                    _UpdateItem((DBRecord)oItem, new Vulcan.__Symbol("UPDATE"));
                }
                SetFocus();
            }
        }
        
        //-------------------------------------------------------------------------------

        [ClipperCallingConvention(new string[] { })]
        public virtual void RemoveIndividuals(params __Usual[] args)
        {
            ConsignationOrderEquipmentAccumulated oEquipment = (ConsignationOrderEquipmentAccumulated)GetSelectedDBRecord();

            if (!Functions.Empty(__Usual.op_Implicit(oEquipment)))
            {
                OfferedArticle oOfferedArticle = oEquipment.OfferedArticle;
                // Like GenerateIndividuals: removal happens only after the user confirms, and the
                // list is then refreshed.
                if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_INDIVIDUAL"), Language.Language.GetLang("LANG_REMOVE_INDIVIDUAL"), this))
                {
                    oOfferedArticle.RemoveIndividuals((LevelItem)oItem);
                    Refresh();
                }    
            }
        }

        /// <summary>
        /// The status string is passed unchanged to the manager, and the selected rows are reloaded
        /// only when it reports success.
        /// </summary>
        public virtual void SetStatus(string cStatus)
        {
            // If status set, update items
            if (oStatusManager.SetStatus(cStatus))
            {
                RefreshOccurrences();
            }
        }

        #endregion
    }
}
