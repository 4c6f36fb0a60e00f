/*
 * Persists one addition-order occurrence row in the addition_order_occurrence table according to
 * its state flags. Save picks one action. On a new object it draws an id from the purchase
 * occurrence sequence, saves the offered article first if it is new, and inserts the row. On a
 * deleted object it deletes the row by occurrence id. On a changed object it updates room,
 * quantity and owner. Otherwise it does nothing and reports success. The OrderId and AgreementId
 * setters are write-only and feed only the insert.
 */
using Vo.Library;
using Vulcan;
using Library;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	public class AdditionOrderOccurrence : OrderOccurrence
	{
		public AdditionOrderOccurrence(__Usual oItem, __Usual oOccursIn, __Usual oProject, __Usual oQuery) : base(oItem, oOccursIn, oProject, oQuery, null)
		{
		}


        public virtual int AgreementId
        {
            set { this.nAgreementId = value; }
        }

        public override bool Save()
        {
            SQLQuery oSQL;
            if (lNew)  
            {
				oSQL = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(
					"purchase_occurrence_occurrence_id_seq"));
                if (!oSQL.Success)
                {
                    oSQL.Close();
                    return false;
                }
                // The sequence value becomes this occurrence's id and is written both as the
                // insert key and later as the key for delete and update.
                nID = (int)oSQL.FieldGet(1);

				var offeredArticle = (OfferedArticle) oItem;

				// The insert reads offeredArticle.ID and TenderId, so an article still marked new
				// is saved before the row is written.
				if (offeredArticle.IsNew)
					offeredArticle.Save();

                oSQL = new SQLQuery(
					oProject.Connection,
					"INSERT INTO addition_order_occurrence(" +
                    "occurrence_id, order_id, agreement_id, tender_id, quantity, room_id, offered_article_id, owner) VALUES (?,?,?,?,?,?,?,?)",
                    new __Array(
						nID,
						nOrderId,
						nAgreementId,
						offeredArticle.TenderId,
						nQuantity,
						nRoomId,
						offeredArticle.ID,
						cOwner),
					new __Array(
						false,
						false,
						false,
						false,
						false,
						false,
						false,
						true));
				lNew = false;
				lHasChanged = false;
			}
			else if (lDeleted)
			{
				oSQL = new SQLQuery(oProject.Connection,
					"DELETE FROM addition_order_occurrence WHERE occurrence_id=? ",
					new __Array(
						nID));
			}
			else if (lHasChanged)
			{
				// Only room, quantity and owner can change after insertion; order, agreement,
				// tender and article stay as first inserted.
				oSQL = new SQLQuery(oProject.Connection,
					"UPDATE addition_order_occurrence " +
					"SET room_id=?, quantity=?, owner=? " +
					"WHERE occurrence_id=?",
					new __Array(
						nRoomId,
						nQuantity,
						cOwner,
						nID),
					new __Array(
						false,
						false,
						true,
						false)
				);
				lHasChanged = false;
			}
			else
				return true;
            // Every branch that ran a statement ends here, and Success is read before Close
            // releases the query.
            bool bSuccess = oSQL.Success;
            oSQL.Close();
            return bSuccess;
        }

		public virtual int OrderId
		{
			set { this.nOrderId = value; }
		}
    }
}
