/*
 * Shows every supplier that a tender was sent to or that has an offer on it. The user can add
 * recipients, set the sent date, delete a sent record or open a supplier. Load must run first: it
 * stores the tender that Add, EditSendt and Delete use as the tender id in their SQL, and it fills
 * the list from tender_sendt_to, offer and supplier. Each row carries the hidden supplier_id and
 * rsendt values, which the editing methods read back from the selected item. Add reloads the whole
 * list through Load, while EditSendt and Delete patch the selected row in place.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


using Vulcan;
using Vulcan.Internal;
using Domain;
using Tender = Torvoza.Galtenix.Classes.Tender;
using Languages;
using Vo.Library;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Classes;
using Library;

namespace Vo.ProjectLibrary
{
    public class TenderSendtListWindow : ListWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject): the project its queries run on.
        /// </summary>
        public TenderSendtListWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // The project comes from the second constructor argument; with fewer arguments it is
            // null.
            oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as Project : null;
            // The columns of Load's query: the supplier's name, e-mail and addresses, when it was sent and when
            // its offer came; the sent-record and supplier ids stay hidden (Delete, EditSendt and Properties read
            // them).
            aListViewColumFields = new __Array(new __Usual[] { "name", "email", "address", "address2", "sendt", "recived", "supplier_id", "rsendt" });
            aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_NAME"), Language.GetLang("LANG_EMAIL"), Language.GetLang("LANG_POSTAL_ADDRESS"), Language.GetLang("LANG_DELIVERY_ADDRESS"), Language.GetLang("LANG_SENDT"), Language.GetLang("LANG_RECEIVED"), "", "" });
            // A width of 0 hides the two trailing id columns while their values stay on each item.
            // All eight columns are character type.
            aListViewColumWidth = new __Array(new __Usual[] { 20, 15, 15, 15, 10, 10, 0, 0 });
            aListViewColumType = new __Array(new __Usual[] { "C", "C", "C", "C", "C", "C", "C", "C" });
            // BuildListView builds the columns from the four arrays above, so they must be set
            // first.
            BuildListView();
        }

        protected Project oProject;
        /// <summary>
        /// Set by Load; the other methods take the tender id from here.
        /// </summary>
        protected Tender oTender;

        [ClipperCallingConvention(new string[] { })]
        public virtual void Add(params __Usual[] a)
        {
            // A checkbox supplier picker whose tick state comes from the query's checked column.
            var oSelector = new SelectSupplierDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            oSelector.CheckBoxes = true;
            oSelector.CheckBoxValueField = "checked";

            cSQLConnection oConn = oProject.Connection;

            // Lists suppliers this tender has not yet been sent to. checked is true for suppliers
            // mapped to the tender's parent group, so they start ticked. The first parameter is
            // the parent's id, the second the tender's id.
            string cQuerySql = "SELECT s.supplier_id, s.name, CASE WHEN m.supplier_id IS NOT NULL THEN TRUE ELSE FALSE END as checked FROM supplier s LEFT JOIN supplier_tendergroup_map m ON(s.supplier_id=m.supplier_id AND m.tender_group_id=?) WHERE NOT EXISTS (SELECT * FROM tender_sendt_to t WHERE s.supplier_id=t.supplier_id AND tender_id=?) ORDER BY m.supplier_id, name;";
            SQLQuery oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { ((DBRecord)oTender.Parent).ID, oTender.ID }), false);
            if (oQuery.Success)
            {
                // If the query fails, the picker is shown empty.
                oSelector.FillListView(oQuery);
            }
            oQuery.Close();

            oSelector.Show(3);
            if (oSelector.Result == 1)
            {
                // Ids come back as strings, and Val turns each into a number. An id that converts
                // to 0 gets no insert.
                __Array aSel = oSelector.GetSelectedValues(new __Symbol("SUPPLIER_ID"));
                int nSupplierID = 0;

                for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(aSel); i++)
                {
                    nSupplierID = (int)VulcanRTFuncs.Functions.Val((string)aSel.__GetElement(i - 1));

                    if(nSupplierID != 0)
                    {
                        oConn = oProject.Connection;
                        cQuerySql = "INSERT INTO tender_sendt_to (supplier_id, tender_id) VALUES (?,?)";
                        oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { nSupplierID, oTender.ID }), false);
                        oQuery.Close();

                        // Each inserted recipient sets the tender's Locked flag; if no id is
                        // inserted, the flag keeps its state.
                        oTender.Locked = true;
                    }
                }

                // The forced reload shows the new recipients together with the hidden ids that
                // EditSendt and Delete read.
                this.Load(oTender, true);
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void EditSendt(params __Usual[] a)
        {
            // Only users with write rights on tenders may change the sent date.
            if (oProject.User.TenderRights != PermissionLevel.Write)
                return;

            Vulcan.VO.ListViewItem oItem = GetSelectedItem();
            if (!VulcanRTFuncs.Functions.Empty(oItem))
            {
                // The dialog is titled with the supplier's name and holds one field of type P,
                // preset to the row's current sent value.
                var dialog = new DynamicGUIDialog(this, 1, oItem.GetText(new __Symbol("NAME")),
                    new __Array(new __Usual[] { Language.GetLang("LANG_SENDT") }),
                    new __Array(new __Usual[] { "P" }),
                    new __Array(new __Usual[] { oItem.GetValue(new __Symbol("SENDT")) }), true, (__Array)null, (__Array)null);

                dialog.Show();
                if (dialog.Result == 1)
                {
                    var oVal = dialog.Values;

                    cSQLConnection oConn = oProject.Connection;
                    // A row can exist only through an offer, with no tender_sendt_to record yet.
                    // The count decides between updating the existing record and inserting one
                    // that carries the date.
                    string cQuerySql = "SELECT count(*) FROM tender_sendt_to WHERE tender_id=? AND supplier_id=?";
                    SQLQuery oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { oTender.ID, oItem.GetValue(new __Symbol("SUPPLIER_ID")) }));

                    if (oQuery.FieldGet(1) > 0)
                    {
                        oQuery.Close();
                        oConn = oProject.Connection;
                        cQuerySql = "UPDATE tender_sendt_to SET sendt=? WHERE tender_id=? AND supplier_id=?";
                        oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { oVal.__GetElement(0), oTender.ID, oItem.GetValue(new __Symbol("SUPPLIER_ID")) }));
                    }
                    else
                    {
                        oQuery.Close();
                        oConn = oProject.Connection;
                        cQuerySql = "INSERT INTO tender_sendt_to (supplier_id, tender_id, sendt) VALUES (?,?,?)";
                        oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { oItem.GetValue(new __Symbol("SUPPLIER_ID")), oTender.ID, oVal.__GetElement(0) }));
                    }

                    oQuery.Close();

                    // The row is patched with the string form of the entered date instead of
                    // reloading the list.
                    oItem.SetText(VulcanRTFuncs.Functions.AsString(oVal.__GetElement(0)), new __Symbol("SENDT"));
                    oItem.SetValue(VulcanRTFuncs.Functions.AsString(oVal.__GetElement(0)), new __Symbol("SENDT"));
                    oListView.SetItemAttributes(oItem);
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void AddMenuCommand(params __Usual[] a)
        {
            this.Add(new __Usual[0]);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual Delete(params __Usual[] a)
        {
            Vulcan.VO.ListViewItem oItem = GetSelectedItem();

			
			// No selection counts as success.
			if (VulcanRTFuncs.Functions.Empty(oItem))
				return true;

			// rsendt is tender_sendt_to's supplier id and is empty when the row exists only
			// through an offer. Such a row is not deleted here: the user gets a message and the
			// method returns false.
			if (VulcanRTFuncs.Functions.Empty(oItem.GetValue(new __Symbol("RSENDT"))))
			{
				global::Library.Functions.InformationBox("", Language.GetLang("LANG_DELETE_OFFER_IN_TREE"), this);
				return false;
			}

			
            cSQLConnection oConn = oProject.Connection;
            // Removes only the sent record for this tender and supplier, leaving any offer row
            // alone. The list row is then dropped without a reload.
            string cQuerySql = "DELETE FROM tender_sendt_to WHERE tender_id=? AND supplier_id=?";
            SQLQuery oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { oTender.ID, oItem.GetValue(new __Symbol("SUPPLIER_ID")) }));
            oQuery.Close();

            oListView.DeleteItem(oItem.ItemIndex);

            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
        {
            this.Properties();
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Properties(params __Usual[] a)
        {
            Vulcan.VO.ListViewItem oItem = GetSelectedItem();
            if (VulcanRTFuncs.Functions.Empty(oItem))
                return;

            // The supplier is loaded by the hidden supplier id column, converted from its string
            // form.
            Supplier oSupplier = new Supplier(__Usual.op_Implicit(oProject), VulcanRTFuncs.Functions.Val((string)oItem.GetValue(new __Symbol("SUPPLIER_ID"))));
            var oWin = new SimpleSupplierDialog(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oSupplier), true);
            oWin.Load(oSupplier, true);
            oWin.Show();
        }

        public virtual int GetImageIndex(SQLQuery oQuery)
        {
            // Icon 2 is for rows whose offer_approved and supplier_approved are both true; every
            // other row gets 1.
            if (global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("approved")))
                return 2;

            return 1;
        }

        public virtual bool Load(Tender oTender, bool lForeceReload)
        {
            // The tender is stored even when empty, so later commands use the latest tender passed
            // in. The list is filled only for a non-empty tender and a successful query, which is
            // what the return value reports.
            this.oTender = oTender;
            bool lDone = false;

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTender)))
            {
                cSQLConnection oConn = oProject.Connection;
                // The FULL JOIN on tender and supplier gives one row per supplier that has a sent
                // record, an offer, or both. rsendt is null when only an offer exists. The same
                // tender id fills both placeholders.
                string cQuerySql = "SELECT t.supplier_id as rsendt, s.supplier_id, s.email, s.name, s.address, s.address2, t.sendt, (o.offer_approved AND o.supplier_approved) as approved, o.recived FROM tender_sendt_to t FULL JOIN offer o ON (t.tender_id=o.tender_id AND t.supplier_id=o.supplier_id) JOIN supplier s ON (o.supplier_id=s.supplier_id or t.supplier_id=s.supplier_id) WHERE o.tender_id=? or t.tender_id=?";
                SQLQuery oQuery = new SQLQuery(oConn, cQuerySql, new __Array(new __Usual[] { oTender.ID, oTender.ID }), false);

                if (oQuery.Success)
                {
                    this.FillListView(__Usual.op_Implicit(oQuery));
                    lDone = true;
                }
                oQuery.Close();
            }
            return lDone;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void PropertiesMenuCommand(params __Usual[] a)
        {
            this.Properties();
        }
    }
}
