/*
 * Dynamic field data bound to one offer. When its item is an Offer, InitializeSettings points the
 * base class at table offer_data and keys the rows by that offer's tender and supplier ids.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class OfferFieldData : DynamicFieldData
    {
    
        /// <summary>
        /// The query-based constructor also hands the project's TenderWindowCache to the base
        /// class.
        /// </summary>
        public OfferFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.TenderWindowCache)
        {
        }

        public OfferFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // For any other item type, the key parameters and the table are left unset.
            if (_CheckItem(oItem, new Vulcan.__Symbol("OFFER")))
            {
                Offer oOffer = (Offer) (oItem);
                // Names and values are parallel arrays: tender_id pairs with TenderID, and
                // supplier_id pairs with SupplierID.
                aIdParams = new Vulcan.__Array(new Vulcan.__Usual[] { "tender_id", "supplier_id" });
                aIdValues = new Vulcan.__Array(new Vulcan.__Usual[] { oOffer.TenderID, oOffer.SupplierID });
                cDataTable = "offer_data";
            }
        }
    }
}
