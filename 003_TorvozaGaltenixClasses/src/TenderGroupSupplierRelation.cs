/*
 * Represents a supplier's assignment to a tender group, with an optional contact, as one row of
 * supplier_tendergroup_map keyed by the supplier and tender group ids together. Save inserts,
 * deletes or updates that row according to the lNew, lDeleted and lHasChanged flags, and resets
 * all three when the statement succeeds. Load returns false without reading anything.
 */
using Torvoza.Galtenix.SQL;
using Domain.Services;
using System.Windows;

using Vulcan;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using VulcanVOWin32APILibrary;

using Library;


namespace Torvoza.Galtenix.Classes
{
    public class TenderGroupSupplierRelation : DBRecord
    {
        /// <summary>A supplier's link to a tender group, with the supplier's contact for it; new until saved.</summary>
        public TenderGroupSupplierRelation(TenderGroup oTenderGroup, Supplier oSupplier, SupplierContact oContact = null) : base(0, oTenderGroup.Project)
        {
            this.oTenderGroup = oTenderGroup;
            this.oSupplier = oSupplier;
            this.oContact = oContact;
        }

        /// <summary>
        /// Positional form: argument 0 is the tender group, 1 the supplier, and 2, when passed, the
        /// contact.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oTenderGroup", "oSupplier", "oContact" })]
        public TenderGroupSupplierRelation(params __Usual[] a) : this((TenderGroup)__Usual.ToObject(a[0]), (Supplier)__Usual.ToObject(a[1]), a.Length > 2 ? (SupplierContact)__Usual.ToObject(a[2]) : null)
        {
        }


        protected TenderGroup oTenderGroup;
        protected SupplierContact oContact;
        protected Supplier oSupplier;

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            bool lSuccess = false;

            return lSuccess;
        }
        public virtual SupplierContact Contact
        {
            get
            {
                return oContact;
            }
            set
            {
                // Compared by reference, so assigning a different object for the same contact
                // still marks the record changed.
                if (oContact != value)
                {
                    oContact = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual Supplier Supplier
        {
            get
            {
                return oSupplier;
            }
        }

        public override bool Save()
        {
            Vo.Library.SQLQuery oQuery;

            if (lNew)
            {
                // A missing contact is stored as 0, since Empty is true for a null object.
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO supplier_tendergroup_map (supplier_id, tender_group_id, supplier_contact) VALUES (?,?,?)",
                                        new __Array(new object[] { oSupplier.ID, oTenderGroup.ID, !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContact)) ? oContact.ID : 0 }), new __Array(new object[] { false, false, true }));
            }
            else if (lDeleted)
            {
                // Rows are identified by supplier and tender group ids together, so oSupplier and
                // oTenderGroup must both be set.
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM supplier_tendergroup_map WHERE supplier_id=? AND tender_group_id=?", new __Array(new object[] { oSupplier.ID, oTenderGroup.ID }), false);
            }
            else if (lHasChanged) {
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE supplier_tendergroup_map SET supplier_contact=? WHERE supplier_id=? AND tender_group_id=?",
                                        new __Array(new object[] { !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContact)) ? oContact.ID : 0, oSupplier.ID, oTenderGroup.ID }), new __Array(new object[] { true, false, false }));
            }
            else {
                // Nothing changed, so no statement runs and the call counts as success.
                return true;
            }

            
            // Resetting all three flags here lets a second Save with no new changes return true
            // without a query.
            if (oQuery.Success){
                lNew = false;
                lDeleted = false;
                lHasChanged = false;

                return true;
            }
            else
            {
                return false;
            }
        }
        public virtual TenderGroup TenderGroup
        {
            get
            {
                return oTenderGroup;
            }
        }
        
    }
}
