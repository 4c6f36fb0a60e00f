/*
 * Represents one order occurrence row for an offered article in a room, and writes changes back to
 * order_occurrence. The constructor takes the room ID from the object the occurrence sits in and,
 * when a query row is given, also reads the agreement and order IDs. RoomId sets lHasChanged, and
 * Save uses that flag together with IsDeleted to choose between a delete, an update or no database
 * work.
 */
using VulcanRTFuncs;
using Vulcan;

using Torvoza.Galtenix.Library;
using Library;
using Torvoza.Galtenix.Classes;
using Domain;


namespace Torvoza.Galtenix.Classes
{
	public class OrderOccurrence : PurchaseOccurrence
	{
		protected int nAgreementId;
		protected int nOrderId;
		protected int nOfferedAricleID;
		
		protected int nQuantityInAgreement;
		protected int nQuantityInConsignation;
		
		protected int nRoomId;

		public OrderOccurrence(Vulcan.__Usual oItem, Vulcan.__Usual oOccursIn, Vulcan.__Usual oProject, Vulcan.__Usual oQuery, Domain.EquipmentListType oListType) :
			base((DBItem)Vulcan.__Usual.ToObject(oItem), (DBItem)Vulcan.__Usual.ToObject(oOccursIn), (Project)Vulcan.__Usual.ToObject(oProject), (Vo.Library.SQLQuery)Vulcan.__Usual.ToObject(oQuery), oListType)
		{
			// The room ID is read by name from the occurs-in object, so that object must expose an
			// ID.
			nRoomId = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oOccursIn), "ID");

			if (!VulcanRTFuncs.Functions.Empty(oQuery))
			{
				Vo.Library.SQLQuery oQueryWrap = (Vo.Library.SQLQuery)Vulcan.__Usual.ToObject(oQuery);
				nAgreementId = (int)oQueryWrap.FieldGetByName("agreement_id");
				nOrderId = (int)oQueryWrap.FieldGetByName("order_id");
			}
		}

		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return (OfferedArticle)oItem;
			}
		}

		public virtual int QuantityInAgreement
		{
			set
			{
				nQuantityInAgreement = value;
			}
			get
			{
				return nQuantityInAgreement;
			}
		}

		/// <summary>
		/// A deleted occurrence is removed by occurrence ID. Otherwise an update runs only after a
		/// change, and with nothing to write the method returns true without touching the database.
		/// </summary>
		public override bool Save()
		{
			bool lRet;
			Vo.Library.SQLQuery oQuery;

			if (this.IsDeleted)
			{
				#region Delete
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,
					"DELETE FROM order_occurrence WHERE occurrence_id=? ",
					new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
				#endregion
			}
			else if (lHasChanged)
			{
				oQuery = new Vo.Library.SQLQuery(oProject.Connection,
					"UPDATE order_occurrence SET room_id=?, quantity=?, owner=? WHERE occurrence_id=?",
					new Vulcan.__Array(new Vulcan.__Usual[] { nRoomId, nQuantity, cOwner, nID }),
					(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { false, false, true, false }));

				lHasChanged = false;
			}
			else
			{
				return true;
			}

			lRet = oQuery.Success;

			oQuery.Close();

			return lRet;
		}

		public virtual int RoomId
		{
			set
			{
				// Assigning the current value leaves the change flag alone, so Save skips the
				// update.
				if (value != nRoomId)
				{
					lHasChanged = true;
					nRoomId = value;
				}
			}
		}

		public virtual int QuantityInConsignation
		{
			get
			{
				return nQuantityInConsignation;
			}
			set
			{
				nQuantityInConsignation = value;
			}
		}

		/// <summary>
		/// Returns false without reading anything; the values come from the constructor.
		/// </summary>
		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			return false;
		}
	}
}
