/*
 * Groups OrderOccurrenceToInclude objects under one accumulated article line, so they can be
 * switched on together and written into an order as new rows. AddOccurrence collects them, and the
 * Include setter passes the choice on to each one. Save copies each included occurrence from
 * agreement_occurrence into order_occurrence in one batch, and does nothing unless the line itself
 * is included.
 */
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Vulcan;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Classes
{
    public class OrderOccurrenceAccumulatedToInclude : OrderOccurrenceAccumulated
    {
        protected Vulcan.__Array aOccurrences;
        protected bool lInclude;
        protected int nQuantityOption;

        public OrderOccurrenceAccumulatedToInclude(DBItem oItem, DBItem oOccursIn, Project oProject)
            : base(oItem, oOccursIn, oProject)
        {
            // Starts as an empty array, so the loops run cleanly before any occurrence is added.
            aOccurrences = new Vulcan.__Array(new Vulcan.__Usual[] { });
        }

        public virtual void AddOccurrence(OrderOccurrenceToInclude o)
        {
            VulcanRTFuncs.Functions.AAdd(aOccurrences, __Usual.op_Implicit(o));
        }

        public virtual bool Include
        {
            get
            {
                return lInclude;
            }
            set
            {
                lInclude = value;

                // Switching off clears every occurrence. Switching on skips any occurrence that
                // has a quantity option or zero quantity: given occurrences with quantity 3,
                // quantity 0, and option 2, only the first becomes included.
                uint nLen = VulcanRTFuncs.Functions.ALen(aOccurrences);
                for (uint i = 1;i <= nLen; i++)
                {
                    OrderOccurrenceToInclude o = (OrderOccurrenceToInclude)Vulcan.__Usual.ToObject(aOccurrences.__GetElement((int)i - 1));

                    // If we have a quantity option, we don't want to change inclusion
                    if (value && (o.QuantityOption > 0 || o.Quantity == 0))
                        continue;

                    o.Include = value;
                }
            }
        }

        /// <summary>
        /// Returns the collected array itself, not a copy.
        /// </summary>
        public override Vulcan.__Array Occurrences
        {
            get
            {
                return aOccurrences;
            }
        }

        public virtual int QuantityOption
        {
            get
            {
                return nQuantityOption;
            }
            set
            {
                nQuantityOption = value;
            }
        }
        
		public override bool Save()
		{
			bool lRet;
			string cQuery = "";
			Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[] { });

			if (!lInclude)
			{
				lRet = true;
			}
			else
			{
				uint nLen = VulcanRTFuncs.Functions.ALen(aOccurrences);
				for (uint nXi = 1; nXi <= nLen; nXi++)
				{
					// Exclude non-included occurrences
					OrderOccurrenceToInclude oOccurrence = (OrderOccurrenceToInclude)Vulcan.__Usual.ToObject(aOccurrences.__GetElement((int)nXi - 1));
					if (!oOccurrence.Include)
						continue;

                    // Each statement copies one agreement occurrence under the order given by
                    // oOccursIn.ID and adds its quantity_option to quantity. Parameters go in
                    // pairs, so two included occurrences give two statements and the parameters
                    // [order, occ1, order, occ2].
                    cQuery += "INSERT INTO order_occurrence (occurrence_id, order_id, agreement_id, tender_id, quantity, room_id, owner) " +
                        "SELECT occurrence_id,?,agreement_id, tender_id, quantity+quantity_option, room_id, owner " +
                        "FROM agreement_occurrence WHERE occurrence_id=?; ";

					VulcanRTFuncs.Functions.AAdd(aParams, oOccursIn.ID);
					VulcanRTFuncs.Functions.AAdd(aParams, oOccurrence.ID);
				}

				// When no occurrence is included the string stays empty and no query is sent.
				if (VulcanRTFuncs.Functions.Empty(cQuery))
				{
					lRet = true;
				}
				else
				{
					Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, aParams, false);
					if (!oQuery.Success)
					{
						oQuery.Close();
						lRet = false;
					}
					else
					{
						oQuery.Close();
						lRet = true;
					}
				}
			}

			return lRet;
		}

    }
}
