/*
 * Builds Offer tree items from the rows of its Query, which lists every offer of every tender in a
 * project together with the full supplier row.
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
    public class OfferLevelItemFactory : LevelItemFactory
    {

        /// <summary>
        /// Returns null for an empty query. Otherwise one row produces both the Offer and its
        /// Supplier, because the Query selects s.* alongside the offer columns. The offer number is
        /// converted from the no column.
        /// </summary>
        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object) oQuery)))
            {
                return null;
            }
            Offer oOffer = new Offer(oQuery.FieldGetByName("supplier_id"), oQuery.FieldGetByName("tender_id"), oQuery.FieldGetByName("name"), new Vulcan.__Usual((object) oProject), false);
            oOffer.Supplier = new Supplier(new Vulcan.__Usual((object) oProject), Vulcan.__Usual._NIL, new Vulcan.__Usual((object) oQuery));
            oOffer.No = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("no"));
            return oOffer;
        }

        public override string Query
        {
            get
            {
                // The single placeholder is the project id. Rows come ordered by offer number,
                // then by supplier name.
                return "SELECT o.tender_id, o.no, s.* FROM supplier s JOIN offer o USING (supplier_id) JOIN tender USING (tender_id) WHERE project_id=? ORD" +
                "ER BY o.no, s.name";
            }
        }

    }
}
