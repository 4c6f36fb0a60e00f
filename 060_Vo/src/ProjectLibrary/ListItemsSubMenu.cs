/*
 * Rebuilds a submenu from an array of ListItemDesc objects and removes the items of the previous
 * build first. The ids of the created items are kept in aItemIDs, so the next rebuild can delete
 * exactly those items. NextItems holds a flag that callers read and set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Action = Torvoza.Galtenix.Classes.Action;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ListItemsSubMenu : _Menu
	{
		protected __Array aItemIDs;

		protected bool lNext;

		public virtual bool NextItems
		{
			get
			{
				var result = lNext;
				return result;
			}
			set
			{
				lNext = value;
			}
		}

		public virtual __Array ItemIds
		{
			get
			{
				var result = aItemIDs;
				return result;
			}
			set
			{
				aItemIDs = value;
			}
		}

		public virtual void RebuildFromArray(__Array a, int nPermissionGroup, int nPermission)
		{
			// Loops run from 1 to ALen, but __GetElement is 0-based, hence i - 1. The old items
			// are deleted before aItemIDs is reset, so repeated rebuilds do not stack items.
			for (int i = 1, upperBound = (int)(VulcanRTFuncs.Functions.ALen(aItemIDs)); i <= upperBound; i++)
				DeleteItem(aItemIDs.__GetElement(i - 1));
			aItemIDs = new __Array(new __Usual[]
			{
				
			});
			for (int i = 1, upperBound1 = (int)(VulcanRTFuncs.Functions.ALen(a)); i <= upperBound1; i++)
			{
				int nMenuId;
				Action oAction;
				HyperLabel oHL;
				ListItemDesc oDesc = (ListItemDesc) (__Usual.ToObject(a.__GetElement(i - 1)));
				// Ids are offset from the descriptor index: Index 3 gives id 50003. Two
				// descriptors with the same Index get the same id.
				nMenuId = (int) (50000 + oDesc.Index);
				oHL = new HyperLabel(new __Usual[]{new __Symbol("LISTWINDOWNEXTITEM"),
					oDesc.Name,
					__Usual._NIL,
					oDesc.Name});
				oAction = new Action(new __Usual[]{nMenuId,
					132,
					0,
					"",
					nPermission,
					nPermissionGroup,
					__Usual.op_Implicit(oHL)});
				AppendItem(__Usual.op_Implicit(oAction));
				VulcanRTFuncs.Functions.AAdd(aItemIDs, nMenuId);
			}
		}
	}
}
