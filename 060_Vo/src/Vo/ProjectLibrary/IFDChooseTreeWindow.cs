using Vulcan;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    public partial class IFDChooseTreeWindow : DBItemChooseTreeWindow
    {
        protected string cCurrentTopGUID;
        protected Vo.Library.IFDWebServiceWrapper oIFDWrapper;

        /// <summary>
        /// Only an IFDLevelItemFactory is handled; any other factory returns false without adding
        /// items.
        /// </summary>
        public override bool _BuildLevelItems(LevelItemFactory oFactory)
        {
            if (!(oFactory is IFDLevelItemFactory))
            {
                return false;
            }
            IFDLevelItemFactory oFct = (IFDLevelItemFactory)oFactory;
            __Array aResult = oFct.GetLevels();
            uint nLen = VulcanRTFuncs.Functions.ALen(aResult);
            // Vulcan arrays are counted from 1, so element i is read at index i - 1.
            for (uint i = 1; i <= nLen; i++)
            {
                _AddLevelItem((LevelItem)__Usual.ToObject(aResult.__GetElement((int)i - 1)));
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the whole tree below the concept with the given GUID; an empty GUID keeps the
        /// last top concept, e.g. after a language change.
        /// </summary>
        public virtual void RebuildTree(string cTopGUID)
        {
            if (VulcanRTFuncs.Functions.Empty(cTopGUID))
            {
                cTopGUID = cCurrentTopGUID;
            }
            cCurrentTopGUID = cTopGUID;

            Torvoza.Galtenix.Ifd.IfdConcept oCon = oIFDWrapper.GetConceptByGuid(cTopGUID);

            IFDLevelItem oLvlItem;
            oLvlItem = new IFDLevelItem(oCon, oProject);
            IFDLevelItemFactory oRootFactory;
            oRootFactory = new IFDLevelItemFactory(oProject, oIFDWrapper);
            // One root factory is shared by all levels; GetFactoryForExpandingItem repoints its
            // parent before each expansion.
            oItemFactory = oRootFactory;
            aBuildFactories = new __Array(new __Usual[] { __Usual.op_Implicit(oItemFactory) });
            oRootFactory.ParentLevelItem = oLvlItem;

            // Wenn es schon Inhalte gibt, löschen. Siehe SWA dieselbe Thematik.
            if (oTreeView != null)
            {
                // Existing nodes are deleted before building so a rebuild does not add a second
                // tree beside the old one.
                if (!VulcanRTFuncs.Functions.Empty(oTreeView.GetRootItem()))
                {
                    oTreeView.DeleteAll();
                }
            }

            oTopLevelItem = oLvlItem;
            base.BuildTreeView();
        }

        /// <summary>
        /// Sets the shared factory's parent to the expanding item so GetLevels loads that item's
        /// children; other item types get the factory unchanged.
        /// </summary>
        public override LevelItemFactory GetFactoryForExpandingItem(LevelItem oParentLevelItem)
        {
            LevelItemFactory oRet;
            if (oParentLevelItem is IFDLevelItem)
            {
                IFDLevelItem oPar = (IFDLevelItem)oParentLevelItem;
                IFDLevelItemFactory oFct = (IFDLevelItemFactory)oItemFactory;
                oFct.ParentLevelItem = oPar;
            }
            oRet = oItemFactory;
            return oRet;
        }
    }
}
