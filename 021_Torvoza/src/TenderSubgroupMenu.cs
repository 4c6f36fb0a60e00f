/*
 * Builds a context menu listing a tender's subgroups. Each rebuild deletes the item IDs stored in
 * aIds and then appends one action per subgroup. Each action's label is "No - Name" and its cargo
 * is the group, and the item for the tender's current subgroup filter is checked.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

	public class TenderSubgroupMenu : _Menu
	{
		/// <summary>
		/// VO's Init(oProject, nPermissionGroup) as the tender's article and offered-article lists make it for their
		/// context menu: the menu starts with no subgroup items (RebuildFromArray adds one per subgroup).
		/// </summary>
		public TenderSubgroupMenu(params Vulcan.__Usual[] args) : base(args)
		{
			aIds = new Vulcan.__Array(new Vulcan.__Usual[0]);
		}
		protected Vulcan.__Array aIds;
		protected int nMenuIDCount;
	public virtual void RebuildFromArray(Tender oTender)
	{
		int nSeq;
		for (nSeq = 1; nSeq <= VulcanRTFuncs.Functions.ALen(aIds); nSeq++)
		{
			base.DeleteItem(aIds[nSeq - 1]);
		}
		__Array aChildren;
		TenderGroup oItem;
		HyperLabelWithCargo oHLWC;
		Torvoza.Galtenix.Classes.Action oAction;
		aChildren = oTender.GetSubgroups();
		for (nSeq = 1; nSeq <= VulcanRTFuncs.Functions.ALen(aChildren); nSeq++)
		{
			oItem = (TenderGroup)__Usual.ToObject(aChildren[nSeq - 1]);
			// nMenuIDCount starts at 0 and is never reset, so IDs keep growing across rebuilds.
			// For example, three subgroups get IDs 1-3 on the first build and 4-6 on the next.
			nMenuIDCount = nMenuIDCount + 1;
			oHLWC = new HyperLabelWithCargo(new __Symbol("FILTERINSUBGROUP"), oItem.No + " - " + oItem.Name, __Usual._NIL, oItem.No);
			oHLWC.Cargo = __Usual.op_Implicit(oItem);
			oAction = new Torvoza.Galtenix.Classes.Action(nMenuIDCount, 132, 0, "", 3, 4, __Usual.op_Implicit(oHLWC));
			base.AppendItem(__Usual.op_Implicit(oAction));
			base.EnableItem(nMenuIDCount);
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTender.SubGroupFilter)) && oTender.SubGroupFilter.ID == oItem.ID)
			{
				base.CheckItem(nMenuIDCount);
			}
			VulcanRTFuncs.Functions.AAdd(aIds, nMenuIDCount);
		}
	}

	};
