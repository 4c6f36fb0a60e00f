/*
 * A purchase occurrence for a tender article that adds an option quantity and an agreement number.
 * Save either deletes the occurrence row or writes quantity, option quantity and owner back when
 * changed, and Load reads nothing and returns false.
 */
using Vulcan;
using Domain;
using Library;
using Torvoza.Galtenix.SQL;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
	public class TenderOccurrence : PurchaseOccurrence
	{
		protected int nQuantityOption;
		protected string cAgreementNo = "";

		/// <summary>
		/// Arguments arrive as __Usual and are unwrapped and cast before reaching the base
		/// constructor, so a wrongly typed value fails with a cast exception.
		/// </summary>
		public TenderOccurrence(__Usual oItem, __Usual oOccursIn, __Usual oProject, __Usual oQuery, Domain.EquipmentListType oListType)
			: base((DBItem)__Usual.ToObject(oItem), (DBItem)__Usual.ToObject(oOccursIn), (Project)__Usual.ToObject(oProject), (SQLQuery)__Usual.ToObject(oQuery), oListType)
		{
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

		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}

		public virtual string AgreementNo
		{
			get
			{
				return cAgreementNo;
			}
			set
			{
				cAgreementNo = value;
			}
		}


		public override bool Save()
		{
			SQLQuery oQuery;

			// A deleted occurrence is removed outright, and pending changes are not written first.
			if (IsDeleted)
			{
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM purchase_occurrence WHERE occurrence_id=? ", new __Array(new __Usual[] { nID }));
				bool lSuccess = oQuery.Success;
				oQuery.Close();
				return lSuccess;
			}

			if (lHasChanged)
			{
				// The four flags line up one-to-one with the four placeholders, and only the owner
				// value is flagged true.
				oQuery = new SQLQuery(oProject.Connection, "UPDATE tender_occurrence SET quantity=?, quantity_option=?, owner=? WHERE occurrence_id=?", new __Array(new __Usual[] { nQuantity, nQuantityOption, cOwner, nID }), new __Array(new __Usual[] { false, false, true, false }));
				bool lSuccess = oQuery.Success;
				oQuery.Close();
				if (!lSuccess)
				{
					return false;
				}
				// The change flag is cleared only after a successful update, so a failed update
				// is retried on the next save.
				lHasChanged = false;
			}

			return true;
		}
	
		public virtual TenderArticle TenderArticle
		{
			get
			{
				return (TenderArticle)oItem;
			}
		}

		public virtual int TenderId
		{
			get
			{
				return this.TenderArticle.Tender.ID;
			}
		}
	}
}
