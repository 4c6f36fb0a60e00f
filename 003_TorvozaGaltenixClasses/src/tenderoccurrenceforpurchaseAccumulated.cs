/*
 * Accumulated tender occurrence that groups per-room TenderOccurrenceForPurchase items. Setting
 * Include pushes the same flag onto every room item through the IncludeBlock codeblock.
 * SaveForPurchase turns the included room items into one batch of move_to_tender calls run as a
 * single query.
 */
using Vulcan;
using Domain;
using Library;
using Torvoza.Galtenix.SQL;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
	public partial class TenderOccurrenceForPurchaseAccumulated : TenderOccurrenceAccumulated
	{
		public TenderOccurrenceForPurchaseAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, oProject)
		{
		}


		protected __Array aRoomOccurrences;
		protected bool lInclude;
	
		public virtual void AddRoomOccurrence(TenderOccurrenceForPurchase oTAR)
		{
			VulcanRTFuncs.Functions.AAdd(aRoomOccurrences, __Usual.op_Implicit(oTAR));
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
				// AEval runs the block once per room occurrence, so choices made on individual
				// room items are overwritten by this value.
				VulcanRTFuncs.Functions.AEval(aRoomOccurrences, new IncludeBlock(lInclude));
			}
		}

		public virtual __Array RoomOccurrences
		{
			get 
			{
				return aRoomOccurrences;
			}
		}
		
		public virtual bool SaveForPurchase(params __Usual[] aArgs)
		{
			
			// An excluded group writes nothing and counts as success.
			if (!lInclude)
			{
				return true;
			}

			string cQry = "";
			__Array aParams = new __Array(new __Usual[0]);
			__Array aParamsLocal = new __Array(new __Usual[0]);
			
			uint nCount = VulcanRTFuncs.Functions.ALen(aRoomOccurrences);
			// Each included room item appends one statement with exactly seven parameters and
			// seven matching flags, keeping both arrays aligned with the placeholders; e.g. two
			// included items give fourteen parameters.
			for (int i = 0; i < nCount; i++)
			{
				TenderOccurrenceForPurchase oTenderOccurrence = (TenderOccurrenceForPurchase)__Usual.ToObject(aRoomOccurrences.__GetElement(i));
				if (oTenderOccurrence.Include)
				{
					cQry += "SELECT move_to_tender(?,?,?,?,?,?,?);";
					VulcanRTFuncs.Functions.AAdd(aParams, ((PurchaseOccurrence)oTenderOccurrence).QuantityId);
					VulcanRTFuncs.Functions.AAdd(aParams, oTenderOccurrence.OccursIn.ID);
					// Item and OccursIn here are the group's own article and tender, shared by all
					// statements, while the other values come from the room item.
					VulcanRTFuncs.Functions.AAdd(aParams, Item.ID);
					VulcanRTFuncs.Functions.AAdd(aParams, oTenderOccurrence.Quantity);
					VulcanRTFuncs.Functions.AAdd(aParams, oTenderOccurrence.QuantityOption);
					VulcanRTFuncs.Functions.AAdd(aParams, OccursIn.ID);
					VulcanRTFuncs.Functions.AAdd(aParams, oTenderOccurrence.Owner);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, false);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, false);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, false);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, false);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, false);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, false);
					VulcanRTFuncs.Functions.AAdd(aParamsLocal, true);
				}
			}
			
			// With no included room items, no query is sent.
			if (VulcanRTFuncs.Functions.ALen(aParams) > 0)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection, cQry, aParams, aParamsLocal);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			}

			return true;
		}

		private sealed class IncludeBlock : Codeblock
		{
			private readonly bool lInclude;

			internal IncludeBlock(bool lInclude)
				: base(1)
			{
				this.lInclude = lInclude;
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual oElement = Codeblock._BlockArg(aArgs, 0);
				return VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(oElement), "Include", lInclude);
			}
		}
	}
}
