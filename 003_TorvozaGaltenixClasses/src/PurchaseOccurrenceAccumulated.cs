/*
 * Abstract occurrence that holds only a quantity. It has the same change tracking as
 * PurchaseOccurrence but no owner, no status and no query-based ids, and its constructor just
 * forwards to Occurrence.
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
    public abstract class PurchaseOccurrenceAccumulated : Occurrence
    {
        protected int nQuantity;

        public virtual int Quantity
        {
            get
            {
                return nQuantity;
            }
            set
            {
                // Setting an equal quantity leaves lHasChanged untouched.
                if (value != nQuantity)
                {
                    lHasChanged = true;
                    nQuantity = value;
                }
            }
        }

        public PurchaseOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType, Project oProject) : base(oItem, oOccursIn, oListType, oProject)
        {
        }
    }
}
