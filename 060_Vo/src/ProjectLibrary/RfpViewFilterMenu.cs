/*
 * Rebuilds a menu of RFP view filters from the project's filter data each time it is called. The
 * old items are deleted through the ids in aIds. Then one item is appended per filter type,
 * labelled with the filter's Label and carrying its Name as cargo. The item whose Name matches the
 * window's current view type is checked, and each item can also be registered with a second menu.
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
	public class RfpViewFilterMenu : _Menu
	{
		protected __Array aIds;

		public override void Rebuild(DynamicTabWindow oWin)
		{
			// Passing null means no item is registered, because the empty menu check below skips
			// registration.
			Rebuild(oWin, null);
		}

		public override void Rebuild(DynamicTabWindow oWin, _Menu oMenuToRegister)
		{
			Action oAction;
			HyperLabelWithCargo oHL;
			int nMenuId;

			for (int i = 1, upperBound = (int)(VulcanRTFuncs.Functions.ALen(aIds)); i <= upperBound; i++)
				DeleteItem(aIds.__GetElement(i - 1));
			aIds = new __Array(new __Usual[]
			{
				
			});
			// The filter data is reloaded before it is read, so the menu reflects the current
			// data.
			oProject.LoadRfpViewFilterData();
			__Array aViewFilterTypes = oProject.RfpViewFilterData;
			for (int i = 1, upperBound = (int)(VulcanRTFuncs.Functions.ALen(aViewFilterTypes)); i <= upperBound; i++)
			{
				nMenuId = _NextMenuId;
				oHL = new HyperLabelWithCargo(new __Usual[]{new __Symbol("VIEWFILTER"),
					(string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aViewFilterTypes.__GetElement(i - 1)), "Label"),
					__Usual._NIL,
					(string) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aViewFilterTypes.__GetElement(i - 1)), "Label")});
				oHL.Cargo = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aViewFilterTypes.__GetElement(i - 1)), "Name");
				oAction = new Action(new __Usual[]{nMenuId,
					132,
					0,
					"",
					3,
					2,
					__Usual.op_Implicit(oHL)});
				AppendItem(__Usual.op_Implicit(oAction));
				EnableItem(nMenuId);
				// An item is checked only when the window has a cache filter whose ViewType equals
				// this filter's Name.
				if (!(oWin.DynamicCacheFilter == null) && (__Usual) oWin.DynamicCacheFilter.ViewType == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aViewFilterTypes.__GetElement(i - 1)), "Name"))
					CheckItem(nMenuId);
				VulcanRTFuncs.Functions.AAdd(aIds, nMenuId);
				if (! (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oMenuToRegister))))
					oMenuToRegister.RegisterItem(oAction.AID,
						__Usual.op_Implicit(oAction.HyperLabel));
			}
		}
	}
}
