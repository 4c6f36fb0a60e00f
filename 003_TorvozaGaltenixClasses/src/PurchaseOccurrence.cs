/*
 * Abstract base for purchase occurrences that adds an owner, a status text, a quantity and a
 * quantity id to Occurrence. The constructor either reads the occurrence and quantity ids from a
 * query row or, when no query is given, marks the object as new. Subclasses such as
 * ArticleIndividual build on that state in their Load and Save. The Owner and Quantity setters set
 * lHasChanged only on real changes.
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
    public abstract class PurchaseOccurrence : Occurrence
    {
        protected int nQuantityId;
        protected int nQuantity;

        public virtual Room Room
        {
            get
            {
                // Casts whatever oOccursIn holds to Room; the cast throws if it holds another
                // type.
                return (Room) (object) (oOccursIn);
            }
        }

        public virtual int OccurrenceId
        {
            get
            {
                return nID;
            }
        }

        protected string cOwner;
        protected string cStatus;

        public virtual string Owner
        {
            get
            {
                return cOwner;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cOwner))
                {
                    cOwner = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Unlike Owner, assigning a status does not set lHasChanged.
        /// </summary>
        public override string Status
        {
            get
            {
                return cStatus;
            }
            set
            {
                cStatus = value;
            }
        }

        public virtual int Quantity
        {
            get
            {
                return nQuantity;
            }
            set
            {
                if (value != nQuantity)
                {
                    lHasChanged = true;
                    nQuantity = value;
                }
            }
        }

        public virtual int QuantityId
        {
            get
            {
                return nQuantityId;
            }
        }

        public PurchaseOccurrence(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery, Domain.EquipmentListType oListType) : base(oItem, oOccursIn, oListType, oProject)
        {
            // Both strings start empty rather than null.
            cOwner = "";
            cStatus = "";
            // An empty query means the object has no row yet. In that case lNew is set, and nID
            // and nQuantityId keep their default of zero.
            if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object) oQuery)))
            {
                nID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("occurrence_id"));
                nQuantityId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_id"));
            }
            else
            {
                lNew = true;
            }
        }
    }
}
