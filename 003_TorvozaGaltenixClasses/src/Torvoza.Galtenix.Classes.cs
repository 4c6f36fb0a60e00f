 
/*
 * Holds two row classes read from SQL query results. PurchaseSummaryOccurrence turns one
 * purchase-summary row into article, tender, offer and room objects, a numeric stage in the
 * inherited nStatus, and display strings for each quantity stage. Its read-only properties only
 * return what Load stored, so they hold empty strings or nulls until Load has run. A stage's
 * quantity is kept only when that stage's room is the occurs-in room. When the rooms differ, a
 * separate Room is built and a room-move text may go into cStatus. _Export copies export-report
 * metadata from a row into inherited Report fields, and its Save always returns false.
 */
namespace Torvoza.Galtenix.Classes
{ 
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class PurchaseSummaryOccurrence : global::Torvoza.Galtenix.Classes.Occurrence
	{ 

		/// <summary>
		/// Each stage-room field is set by Load. It stays null when the row's room id is 0, gets a
		/// new Room when the id differs from the occurs-in room, and for most stages points at the
		/// occurs-in room object when the ids match.
		/// </summary>
		protected global::Torvoza.Galtenix.Classes.Room oPlannedInRoom		;

		protected global::Torvoza.Galtenix.Classes.Room oWasPlannedInRoom		;

		protected global::Torvoza.Galtenix.Classes.Room oAgreedInRoom		;

		protected global::Torvoza.Galtenix.Classes.Room oOrderedInRoom		;

		protected global::Torvoza.Galtenix.Classes.Room oAddOrderedInRoom		;

		protected global::Torvoza.Galtenix.Classes.Article oPlannedArticle		;

		protected global::Torvoza.Galtenix.Classes.TenderArticle oTenderArticle		;

		protected global::Torvoza.Galtenix.Classes.OfferedArticle oOfferedArticle		;

		/// <summary>
		/// Converts a raw column value to display text. A NIL value gives "" rather than going
		/// through AsString, so a missing quantity shows as blank and the PlannedQuantity join
		/// treats it as absent.
		/// </summary>
		public virtual string __Quantity2String(global::Vulcan.__Usual n)
		{
			
			if(n == global::Vulcan.__Usual._NIL)
				return "";
			
			return (string)(global::VulcanRTFuncs.Functions.AsString(n));
			
		}

		public virtual string AgreedQuantity
		{
			 get
 {
				return cAgreedQuantity;
			 }
		}            

		public virtual string OrderedQuantity
		{
			 get
 {
				return cOrderedQuantity;
			 }
		}            

		public virtual global::Torvoza.Galtenix.Classes.TenderArticle TenderArticle
		{
			 get
 {
				return (global::Torvoza.Galtenix.Classes.TenderArticle)(oTenderArticle);
			 }
		}

		/// <summary>
		/// Every quantity string starts as "" and is only overwritten in Load's matching-room
		/// branches, so a stage held in another room, or none, reads as blank.
		/// </summary>
		protected string cPlannedQuantityGross =  "";

		protected string cPlannedQuantityNet =  "";

		protected string cWasPlannedQuantity =  "";

		protected string cTenderQuantity =  "";

		protected string cTenderQuantityOption =  "";

		protected string cAgreedQuantity =  "";

		protected string cAgreedQuantityOption =  "";

		protected string cOrderedQuantity =  "";

		protected string cAdditionOrderedQuantity =  "";

		protected string cReceivedQuantity =  "";

		protected string cStatus =  "";

		/// <summary>
		/// Only forwards to the base constructor. All row data arrives later through Load, and
		/// oOccursIn must be a Room for Load to work.
		/// </summary>
		public PurchaseSummaryOccurrence(global::Torvoza.Galtenix.Classes.DBItem oItem, global::Torvoza.Galtenix.Classes.DBItem oOccursIn, Domain.EquipmentListType oListType, global::Torvoza.Galtenix.Classes.Project oProject): base(oItem, oOccursIn, oListType, oProject)
		{
		}

		public virtual string AdditionOrderedQuantity
		{
			 get
 {
				return cAdditionOrderedQuantity;
			 }
		}            

		public virtual string ReceivedQuantity
		{
			 get
 {
				return cReceivedQuantity;
			 }
		}            

		public virtual string AgreedQuantityOption
		{
			 get
 {
				return cAgreedQuantityOption;
			 }
		}            

		public virtual global::Torvoza.Galtenix.Classes.Article PlannedArticle
		{
			 get
 {
				return (global::Torvoza.Galtenix.Classes.Article)(oPlannedArticle);
			 }
		}            

		/// <summary>
		/// Later assignments to nStatus overwrite earlier ones, so the result is the last matching
		/// step. It runs planned article 99, tender occurrence 2, offered article 4 or 5, then
		/// consignment 10 or 11. Always returns true.
		/// </summary>
		public override bool Load(global::Vo.Library.SQLQuery oQuery)
		{
			int nPlannedInRoomID = 0;

			int nWasPlannedInRoomID = 0;

			int nAgreedInRoomID = 0;

			int nOrderedInRoomID = 0;

			int nAddOrderedInRoomID = 0;

			// This hard cast throws if the occurs-in item is not a Room. Every room comparison
			// below also reads its ID.
			global::Torvoza.Galtenix.Classes.Room oOccursInRoom = (global::Torvoza.Galtenix.Classes.Room)(object)oOccursIn;
			
			int nArticleId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")); 
			
			// Empty treats an int 0 as empty, so a zero article_id leaves oPlannedArticle null and
			// nStatus unchanged.
			if(!global::VulcanRTFuncs.Functions.Empty(nArticleId))
			 {
				oPlannedArticle = new global::Torvoza.Galtenix.Classes.Article(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id"))
					, oProject, (global::Vo.Library.SQLQuery)null
					, false);
				oPlannedArticle.ArticleNumber = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no")));
				oPlannedArticle.Name = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_article_name")));
				nStatus = (99);
			} 
			int nOccurrenceId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("occurrence_id")); 
			
			// A tender occurrence replaces the plain planned article with the tender article, so
			// PlannedArticle then returns the TenderArticle instance.
			if(!global::VulcanRTFuncs.Functions.Empty(nOccurrenceId))
			 {
				int nTenderNumberId = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")));

				Tender oTender = new global::Torvoza.Galtenix.Classes.Tender(new global::Vulcan.__Usual[] { nTenderNumberId
					, "", 0, new global::Vulcan.__Usual(oProject)
					, global::Vulcan.__Usual._NIL });
				// The TenderArticle gets the whole query row and the freshly built Tender. The
				// number and name are then set from the row's own columns.
				oTenderArticle = new global::Torvoza.Galtenix.Classes.TenderArticle(new global::Vulcan.__Usual[] { new global::Vulcan.__Usual(oProject)
					, new global::Vulcan.__Usual(oQuery), new global::Vulcan.__Usual(oTender)
					, false });
				oTenderArticle.ArticleNumber = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no")));
				oTenderArticle.Name = (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_article_name")));
				oPlannedArticle = (Article)oTenderArticle;
				nStatus = (2);
			} 
			int nOfferedArticleId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")); 
			
			// The OfferedArticle is linked to oTenderArticle, which is still null when
			// occurrence_id was empty. A non-NIL ordered_quantity marks the row as ordered (5),
			// otherwise offered only (4).
			if(!global::VulcanRTFuncs.Functions.Empty(nOfferedArticleId))
			 {
				int nSupplierId = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id")));

				int nTenderNumberId = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")));

				Offer oOffer = new global::Torvoza.Galtenix.Classes.Offer(new global::Vulcan.__Usual[] { nSupplierId, nTenderNumberId
					, "", new global::Vulcan.__Usual(oProject), false });
				oOfferedArticle = new global::Torvoza.Galtenix.Classes.OfferedArticle(nOfferedArticleId, oProject
					, oOffer, oTenderArticle);
				oOfferedArticle.SupplierName = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name")));

				oOfferedArticle.ModelNo = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_article_no")));

				oOfferedArticle.Name = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_article_name")));

				if(oQuery.FieldGetByName("ordered_quantity") != global::Vulcan.__Usual._NIL)
				{
					nStatus = (5);
				} 
				else
				{
					nStatus = (4);
				}
			}  else {
				if(!global::VulcanRTFuncs.Functions.Empty(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")))) {
					
					nOfferedArticleId = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")));

					int nSupplierId = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id")));

					int nTenderNumberId = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")));

					Offer oOffer = new global::Torvoza.Galtenix.Classes.Offer(new global::Vulcan.__Usual[] { nSupplierId, nTenderNumberId
						, "", new global::Vulcan.__Usual(oProject), false });
					oOfferedArticle = new global::Torvoza.Galtenix.Classes.OfferedArticle(nOfferedArticleId, oProject
						, oOffer, oTenderArticle);
					oOfferedArticle.SupplierName = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name")));

					oOfferedArticle.ModelNo = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_article_no")));

					oOfferedArticle.Name = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_article_name")));

					nStatus = (6);
				} 
			}

			// Equal order and consignment counts give 10 and override every earlier status, and
			// that includes 0 and 0. For example, order_count 3 with consignation_count 1 gives
			// 11, while 3 with 0 keeps the earlier status.
			cReceivedQuantity = (string)(__Quantity2String(oQuery.FieldGetByName("received_quantity")));
			if(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))
				)
			{
				nStatus = (10);
			} 
			else
			
			if(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))
				> 0)
			{
				nStatus = (11);
			} 
			// Cleared before the move checks below, so only a move detected in this call can leave
			// text in Status.
			cStatus = "";
			
			// The same three-way pattern repeats for each stage. An id of 0 leaves the room field
			// and the quantity untouched. Another room gets a Room carrying only its function
			// number from the prefixed column. The occurs-in room keeps the quantities.
			nPlannedInRoomID = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("planned_room")));
			
			if(nPlannedInRoomID == 0)
			 {
				
			} 
			else
			
			if(nPlannedInRoomID
				!= ((global::Torvoza.Galtenix.Classes.DBRecord)oOccursInRoom).ID)
			{
				oPlannedInRoom = new global::Torvoza.Galtenix.Classes.Room(nPlannedInRoomID, oProject
					, (global::Vo.Library.SQLQuery)null, false);
				oPlannedInRoom.RoomFunctionNumber = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("pr_room_func_no")));
			} 
			else {
				oPlannedInRoom = oOccursInRoom;
				cPlannedQuantityGross = (string)(__Quantity2String(oQuery.FieldGetByName("planned_quantity_gross"))
					);

				cPlannedQuantityNet = (string)(__Quantity2String(oQuery.FieldGetByName("planned_quantity_net"))
					);
			}
			// The tender quantities hang on the was-planned room too, so they are blank whenever
			// the was-planned room is another room.
			nWasPlannedInRoomID = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("was_planned_room")));
			if(nWasPlannedInRoomID == 0)
			 {
				
			} 
			else
			
			if(nWasPlannedInRoomID
				!= ((global::Torvoza.Galtenix.Classes.DBRecord)oOccursInRoom).ID)
			{
				oWasPlannedInRoom = new global::Torvoza.Galtenix.Classes.Room(nWasPlannedInRoomID, oProject
					, (global::Vo.Library.SQLQuery)null, false);
				oWasPlannedInRoom.RoomFunctionNumber = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("wr_room_func_no")));
			} 
			else {
				
				cWasPlannedQuantity = (string)(__Quantity2String(oQuery.FieldGetByName("was_planned_quantity"))
					);
				cTenderQuantity = (string)(__Quantity2String(oQuery.FieldGetByName("tender_quantity")));

				cTenderQuantityOption = (string)(__Quantity2String(oQuery.FieldGetByName("tender_quantity_option")));
				
			}
			// The agreed room feeds the move checks below, which read
			// oAgreedInRoom.RoomFunctionNumber whenever nAgreedInRoomID is non-zero.
			nAgreedInRoomID = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("agreement_room")));
			if(nAgreedInRoomID == 0)
			 {
				
			} 
			else
			
			if(nAgreedInRoomID
				!= ((global::Torvoza.Galtenix.Classes.DBRecord)oOccursInRoom).ID)
			{
				oAgreedInRoom = new global::Torvoza.Galtenix.Classes.Room(nAgreedInRoomID, oProject
					, (global::Vo.Library.SQLQuery)null, false);
				oAgreedInRoom.RoomFunctionNumber = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ar_room_func_no")));
			} 
			else {
				oAgreedInRoom = oOccursInRoom;
				cAgreedQuantity = (string)(__Quantity2String(oQuery.FieldGetByName("agreement_quantity"))
					);

				cAgreedQuantityOption = (string)(__Quantity2String(oQuery.FieldGetByName("agreement_quantity_option"))
					);
			}
			// The ordered quantity and room follow the same rule. OrderedQuantity stays "" even
			// when the row has an ordered_quantity held in another room.
			nOrderedInRoomID = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ordered_room")));
			if(nOrderedInRoomID == 0)
			 {
				
			} 
			else
			
			if(nOrderedInRoomID
				!= ((global::Torvoza.Galtenix.Classes.DBRecord)oOccursInRoom).ID)
			{
				oOrderedInRoom = new global::Torvoza.Galtenix.Classes.Room(nOrderedInRoomID, oProject
					, (global::Vo.Library.SQLQuery)null, false);
				oOrderedInRoom.RoomFunctionNumber = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ordered_room_func_no")));
			} 
			else {
				oOrderedInRoom = oOccursInRoom;
				cOrderedQuantity = (string)(__Quantity2String(oQuery.FieldGetByName("ordered_quantity"))
					);
			}
			nAddOrderedInRoomID = (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("addition_order_room")));
			// The addition quantity is shown here only when the addition room is the occurs-in room.
			if(nAddOrderedInRoomID == 0)
			 {
				
			} 
			else
			
			if(nAddOrderedInRoomID
				!= ((global::Torvoza.Galtenix.Classes.DBRecord)oOccursInRoom).ID)
			{
				// Unlike the other stages, no function number is copied for the addition room.
				oAddOrderedInRoom = new global::Torvoza.Galtenix.Classes.Room(nAddOrderedInRoomID, oProject
					, (global::Vo.Library.SQLQuery)null, false);
			} 
			else {
				oAddOrderedInRoom = oOccursInRoom;
				cAdditionOrderedQuantity = (string)(__Quantity2String(oQuery.FieldGetByName("addition_order_quantity"))
					);
			}
			// The checks run planned-to-agreed, then planned-to-ordered, then agreed-to-ordered,
			// and each match overwrites cStatus. Example: planned 10, agreed 12, ordered 14 keeps
			// only the agreed-to-ordered text.
			if(!global::VulcanRTFuncs.Functions.Empty(nPlannedInRoomID) 
				)
			{
				if(!global::VulcanRTFuncs.Functions.Empty(nAgreedInRoomID) 
					&& (nPlannedInRoomID != nAgreedInRoomID))
				
				
				{
					// When the planned room is the occurs-in room, oPlannedInRoom is that object,
					// so its function number comes from the occurs-in room.
					cStatus = (string)("Flyttet i avtale fra " + oPlannedInRoom.RoomFunctionNumber + " til " + oAgreedInRoom.RoomFunctionNumber);
				}
				if(!global::VulcanRTFuncs.Functions.Empty(nOrderedInRoomID)
					 && (nPlannedInRoomID
					!= nOrderedInRoomID))
				
				{
					cStatus = (string)("Flyttet i bestilling fra " + oPlannedInRoom.RoomFunctionNumber + " til " + oOrderedInRoom.RoomFunctionNumber);
				}
			}
			// This check does not depend on the planned room, so it also covers rows with no
			// planned room.
			if(!global::VulcanRTFuncs.Functions.Empty(nAgreedInRoomID))
			 {
				if(!global::VulcanRTFuncs.Functions.Empty(nOrderedInRoomID) 
					&& (nAgreedInRoomID != nOrderedInRoomID)
					)
				
				{
					cStatus = (string)("Flyttet i bestilling fra " + oAgreedInRoom.RoomFunctionNumber + " til " + oOrderedInRoom.RoomFunctionNumber);
				}
			} 
			return true;
		}

		public virtual global::Torvoza.Galtenix.Classes.OfferedArticle OfferedArticle
		{
			 get
 {
				return (global::Torvoza.Galtenix.Classes.OfferedArticle)(oOfferedArticle);
			 }
		}            

		/// <summary>
		/// Joins gross and net with "/" only when both are non-empty. For example, "4" and "3" give
		/// "4/3", "4" and "" give "4", and two blanks give "".
		/// </summary>
		public virtual string PlannedQuantity
		{
			 get
 {
				if(global::VulcanRTFuncs.Functions.Empty(cPlannedQuantityGross) || global::VulcanRTFuncs.Functions.Empty(cPlannedQuantityNet))
				{
					return (string)(cPlannedQuantityGross + cPlannedQuantityNet);
				} 
				else {
					return (string)(cPlannedQuantityGross + "/" + cPlannedQuantityNet);
				}
			 }
		}            

		public virtual string PlannedQuantityGross
		{
			 get
 {
				return cPlannedQuantityGross;
			 }
		}            

		public virtual string PlannedQuantityNet
		{
			 get
 {
				return cPlannedQuantityNet;
			 }
		}             

		/// <summary>
		/// Returns the room-move text built in Load, not the numeric nStatus, so rows without a
		/// detected move give "".
		/// </summary>
		public override string Status
		{
			 get
 {
				return cStatus;
			 }
		}

		public virtual string TenderQuantity
		{
			 get
 {
				return cTenderQuantity;
			 }
		}            

		public virtual string TenderQuantityOption
		{
			 get
 {
				return cTenderQuantityOption;
			 }
		}            

		public virtual string WasPlannedQuantity
		{
			 get
 {
				return cWasPlannedQuantity;
			 }
		} 
	} 

	/// <summary>
	/// Report row for an export definition. Its values come from Load, and it cannot be written
	/// back because Save returns false.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class _Export : global::Torvoza.Galtenix.Classes.Report
	{ 

		/// <summary>
		/// Holds the raw "type" column after Load and is "" before it.
		/// </summary>
		public string cType=  "";

		public _Export(int nId, string cName, global::Torvoza.Galtenix.Classes.Project oProject): base(nId, cName, oProject)
		{
		}

		public override bool Load(global::Vo.Library.SQLQuery oQuery)
		{
			// The "uri" column is stored in the inherited cStaticChoices field.
			cFlagNo = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("flag_no")));

			cStaticChoices = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("uri")));

			cModule = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("module")));

			cDescription = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description")));

			// Every export loaded here is flagged as built in, whatever the row holds.
			lBuiltIn = true;

			cType = (string)(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"))
				);
			return true;
		}

		/// <summary>
		/// Always returns false without writing anything, so callers get a failure result for every
		/// save of an export.
		/// </summary>
		public override bool Save()
		{
			return false;
		} 

	} 

} 
