/*
 * Shows a concept hierarchy as a tree, starting from a top concept GUID. RebuildTree fetches that
 * concept, creates one factory with the top item as parent, clears the tree and builds it.
 * _BuildLevelItems adds the factory's levels. GetFactoryForExpandingItem points the same factory
 * at each node being expanded.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Ifd;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;


namespace ProjectLibrary
{
	public class IFDChooseTreeWindow : DBItemChooseTreeWindow
	{
		/// <summary>
		/// Last top GUID used, so RebuildTree("") can rebuild the same root.
		/// </summary>
		protected string cCurrentTopGUID;
		protected IFDWebServiceWrapper oIFDWrapper;


		public override bool _BuildLevelItems(LevelItemFactory oFactory)
		{
			// Any other factory type is rejected with false and adds nothing.
			if (!IsInstanceOfUsual(__Usual.op_Implicit(oFactory), "IFDLEVELITEMFACTORY"))
			{
				return (false);
			}
			IFDLevelItemFactory oFactoryIFD = (IFDLevelItemFactory) oFactory;
			__Array aLevels = oFactoryIFD.GetLevels();
			uint iLast = ALen(aLevels);
			// The loop counts from 1 and reads element i - 1.
			for (uint i = 1; i <= iLast; ++i)
			{
				((PartialLevelItemTreeWindow) this)._AddLevelItem((LevelItem) __Usual.ToObject(aLevels.__GetElement((int) i - 1)));
			}
			return true;
		}
		
		public override LevelItemFactory GetFactoryForExpandingItem(LevelItem oParentLevelItem)
		{
			if (IsInstanceOfUsual(__Usual.op_Implicit(oParentLevelItem), "IFDLEVELITEM"))
			{
				IFDLevelItem oIFDLevelItem = (IFDLevelItem) oParentLevelItem;
				// One factory is shared; its parent is reset on each expansion, so it yields
				// children of the node being expanded. Non-IFD items get the factory with its
				// previous parent.
				IFDLevelItemFactory oLevelItemIFDFactory = (IFDLevelItemFactory) oItemFactory;
				oLevelItemIFDFactory.ParentLevelItem = oIFDLevelItem;
			}
			return (oItemFactory);
		}



		public override void RebuildTree(string cTopGUID)
		{
			// An empty GUID falls back to the previous one.
			if (Empty((__Usual) cTopGUID))
			{
				cTopGUID = cCurrentTopGUID;
			}
			cCurrentTopGUID = cTopGUID;
			IfdConcept oCon = oIFDWrapper.GetConceptByGuid(cTopGUID);

			IFDLevelItem oTopLevelItem = new IFDLevelItem(oCon, oProject);
			IFDLevelItemFactory oLevelItemIFDFactory = new IFDLevelItemFactory(oProject, oIFDWrapper);
			oItemFactory = oLevelItemIFDFactory;
			// The build factory list holds only this new factory.
			aBuildFactories = new __Array(new __Usual[] { oItemFactory });
			oLevelItemIFDFactory.ParentLevelItem = oTopLevelItem;		
			if (!Empty(oTreeView))
			{
				// The tree is cleared only when it already has a root item.
				if (!Empty(oTreeView.GetRootItem()))
				{
					oTreeView.DeleteAll();
				}
			}
			this.oTopLevelItem = oTopLevelItem;
			((LevelItemTreeWindow) this).BuildTreeView();
		}
		
	}
}
