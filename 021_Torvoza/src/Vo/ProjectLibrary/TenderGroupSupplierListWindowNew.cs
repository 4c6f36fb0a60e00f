/*
 * Lists the suppliers linked to a tender group and lets the user link more. Load stores the group
 * and sets the caption, and RefreshListView takes the rows from the group's Suppliers.
 * AddMenuCommand offers every supplier not yet mapped to the group, saves a relation for each one
 * picked and adds it to the list. oTenderGroup is set only in Load, so Load must run before the
 * other two.
 */
using System;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using VulcanRTFuncs;
using Languages;


namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The TenderGroupSupplierListWindowNew class.
	/// </summary>
	public class TenderGroupSupplierListWindowNew : Vo.ProjectLibrary.SupplierTenderGroupRelationListWndow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as TenderGroupTabWindow makes its SUPPLIERS page: one row per supplier
		/// relation of the tender group (TenderGroup.Suppliers), showing the supplier's name and the contact person's
		/// fields that query reads, labelled as the firm and firm contact mappers label them.
		/// </summary>
		public TenderGroupSupplierListWindowNew(params Vulcan.__Usual[] args) : base(args)
		{
			this.aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] {
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("SUPPLIER"), "Name" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "FirstName" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "LastName" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "PhoneWork" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "PhoneCell" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "Fax" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "Email" }),
				new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("CONTACT"), "Position" }) });
			this.aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {
				Language.GetLang("LANG_SUPPLIER"),
				Language.GetLang("LANG_FIRSTNAME"),
				Language.GetLang("LANG_LASTNAME"),
				Language.GetLang("LANG_PHONE_WORK"),
				Language.GetLang("LANG_PHONE_CELL"),
				Language.GetLang("LANG_FAX"),
				Language.GetLang("LANG_EMAIL"),
				Language.GetLang("LANG_POSITION2") });
			this.aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 20, 10, 10, 10, 10, 10, 15, 10 });
			this.aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] { "", "", "", "", "", "", "", "" });
			this.BuildListView();
		}

		protected Torvoza.Galtenix.Classes.TenderGroup oTenderGroup;

        public virtual void AddMenuCommand(params Vulcan.__Usual[] a)
		{
            SelectSupplierDialog oDialog = new SelectSupplierDialog(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
            oDialog.CheckBoxes = true;

            // NOT EXISTS leaves out suppliers already mapped to this group, so the dialog never
            // offers one twice. If the query fails, the dialog opens with an empty list.
            SQLQuery oSQL = new SQLQuery(oProject.Connection,
                "SELECT * FROM supplier s WHERE NOT EXISTS (SELECT * FROM supplier_tendergroup_map m WHERE s.supplier_id=m.supplier_id AND m.tender_group_id=?) ORDER BY s.name",
                new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oTenderGroup.ID }), (Vulcan.__Usual)false);
			if (oSQL.Success)
			{
				oDialog.FillListView (oSQL);
			}
			oSQL.Close();

			oDialog.Show((Vulcan.__Usual)3);
			// Only a Result of 1 adds the checked suppliers; any other result leaves the list
			// unchanged.
			if (oDialog.Result==(Vulcan.__Usual)1)
			{
                Vulcan.__Array aIDs = oDialog.GetSelectedValues(new Vulcan.__Symbol("SUPPLIER_ID"));

				int i;
				// ALen counts from 1 while __GetElement is zero-based, hence i-1. The selected IDs
				// come back as strings, and Val turns each into a number.
				for (i=1;i<=(Int32)Functions.ALen(aIDs);i++)
				{
					int nSupplierID = (int)Functions.Val ((string)aIDs.__GetElement(i-1));
                    Supplier oSupplier = new Supplier(Vulcan.__Usual.op_Implicit(oProject), (Vulcan.__Usual)nSupplierID);
                    TenderGroupSupplierRelation oRelation = new TenderGroupSupplierRelation(Vulcan.__Usual.op_Implicit(oTenderGroup), Vulcan.__Usual.op_Implicit(oSupplier));
					// if a contact is known, add him as contact person
					if (Functions.ALen (oSupplier.Contacts)!=0)
					{
						SetContactPerson (oRelation);
					}
					// A relation joins the list only after it saved. A failed save skips that
					// supplier, and the loop goes on with the next.
					if (oRelation.Save())
					{
						Add(oRelation);
					}
				}
			}
		}

		public override void RefreshListView(params Vulcan.__Usual[] a)
		{
			// Reassigned on every refresh, so the rows always reflect the group's current
			// Suppliers.
			this.aItems = oTenderGroup.Suppliers;
			base.RefreshListView ();
		}

		public virtual bool Load(Torvoza.Galtenix.Classes.TenderGroup oItem, bool lForceReload)
		{
			bool r;
			// The test compares references. The same group object without lForceReload keeps the
			// current rows, while a different object, even for the same group, reloads and
			// retitles the window.
			if (!Functions.Empty(Vulcan.__Usual.op_Implicit(this.oTenderGroup)) && (object)this.oTenderGroup==(object)oItem && !lForceReload)
			{
				r = true;
			}
			else
			{
				this.Caption = (Vulcan.__Usual)(Languages.Language.GetLang (
					"LANG_POSSIBLE_SUPPLIERS") + " - " + oItem.Name);
				oTenderGroup = oItem;
				RefreshListView();
				r = true;
			}
			return r;
		}
	}
}
