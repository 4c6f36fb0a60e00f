/*
 * Rebuilds a menu with one item per equipment list type from the project's room preferences. It
 * keeps a map from each list type to its menu id. EnableEquipmentType and DisableEquipmentType use
 * this map to toggle the item for a given list type, so Rebuild must run before them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Action = Torvoza.Galtenix.Classes.Action;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomEquipmentMenu : _Menu
	{
		protected IDictionary<EquipmentListType, int> aIds;

		public override void Rebuild(DynamicTabWindow oWin)
		{
			Rebuild(oWin, null);
		}

		public override void Rebuild(DynamicTabWindow oWin, _Menu oMenuToRegister)
		{
			Action oAction;
			HyperLabelWithCargo oHL;
			int nMenuId;
			foreach (int nMenuId_loopVariable in aIds.Values)
			{
				nMenuId = nMenuId_loopVariable;
				DeleteItem(nMenuId);
			}

			// The map is replaced only after the old items are deleted. Add throws if the same
			// list type appears twice.
			aIds = new Dictionary<EquipmentListType, int>();
			foreach (EquipmentListType oListType_loopVariable in oProject.RoomPreferencesManager.EquipmentListTypes)
			{
				EquipmentListType oListType = oListType_loopVariable;
				nMenuId = _NextMenuId;
				oHL = new HyperLabelWithCargo(new __Usual[]{new __Symbol("EQUIPMENTINROOM"),
					(string) oListType.Name,
					__Usual._NIL,
					(string) oListType.Name});
				// The cargo is the list type object itself, not its name.
				oHL.Cargo = __Usual.op_Implicit(oListType);
				oAction = new Action(new __Usual[]{nMenuId,
					132,
					0,
					"",
					3,
					2,
					__Usual.op_Implicit(oHL)});
				AppendItem(__Usual.op_Implicit(oAction));
				EnableItem(nMenuId);
				aIds.Add(oListType, nMenuId);
				if (! (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oMenuToRegister))))
					oMenuToRegister.RegisterItem(oAction.AID,
						__Usual.op_Implicit(oAction.HyperLabel));
			}
		}

		public override bool EnableEquipmentType(EquipmentListType oListType)
		{
			// The list type must be a key from the last Rebuild, otherwise the indexer throws
			// KeyNotFoundException. Both toggles always return true.
			EnableItem(aIds[oListType]);
			bool result = true;
			return result;
		}

		public override bool DisableEquipmentType(EquipmentListType oListType)
		{
			DisableItem(aIds[oListType]);
			bool result = true;
			return result;
		}
	}
}
