/*
 * Manages field data for an offer. Both Create overloads wrap a new OfferFieldData for the
 * manager's current item and register it through _Append. Get loads that offer's stored field
 * values, joined with their field types.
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
    public class OfferFieldDataManager : FieldDataManager
    {
    
        public OfferFieldDataManager(Project oProject) : base(oProject)
        {
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            return _Append(new OfferFieldData(oQuery, oProject, oItem));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new OfferFieldData(oFieldCache, oProject, oItem));
        }

        /// <summary>
        /// Assumes oItem is an Offer; the cast throws for any other type. Rows are limited to the
        /// offer's tender and supplier and sorted by flag, group, group element and field number,
        /// so related fields arrive together.
        /// </summary>
        public override Vulcan.__Array Get(string cFlagNo)
        {
            Offer oOffer = (Offer) (oItem);
            return _Get(cFlagNo, "SELECT d.*, f.type FROM offer_data d NATURAL JOIN purchase_field f WHERE tender_id=? AND supplier_id=? " + "ORDER BY flag_no, group_no, group_element_no, field_no", new Vulcan.__Array(new Vulcan.__Usual[] { oOffer.TenderID, oOffer.SupplierID }));
        }

        /// <summary>
        /// Always false for offers.
        /// </summary>
        public override bool MarkElements
        {
            get
            {
                return false;
            }
        }
    }
}
