/*
 * Makes tree levels from the web service for one parent item at a time. The tree window sets the
 * parent through the write-only ParentLevelItem property. It then calls GetLevels, which asks the
 * service for the parent's child concepts. GetLevels wraps each child as an IFDLevelItem, appends
 * it to the parent and returns the parent's Children.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    public partial class IFDLevelItemFactory : LevelItemFactory
    {
        /// <summary>
        /// Set only through ParentLevelItem. It decides which node the next GetLevels fills.
        /// </summary>
        protected IFDLevelItem oParentLevelItem;
        protected Vo.Library.IFDWebServiceWrapper oIFDWrapper;

        public IFDLevelItemFactory(Torvoza.Galtenix.Classes.Project oProject, Vo.Library.IFDWebServiceWrapper oIFDWrapper) : base(oProject)
        {
            this.oIFDWrapper = oIFDWrapper;
        }

        public override LevelItem Create(Vo.Library.SQLQuery oQuery, Torvoza.Galtenix.Classes.Project oProject)
        {
            global::Library.Functions.DebugOutput("ERROR - not implemeted dev");
            return null;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
        public override LevelItem CreateChild(params __Usual[] uParams)
        {
            global::Library.Functions.DebugOutput("ERROR - not implemeted dev");
            return null;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual __Array GetLevels(params __Usual[] uParams)
        {
            // With no parent set, the result is an empty array and the service is not called.
            if (oParentLevelItem == null)
            {
                return new __Array(new __Usual[0]);
            }
            else
            {
                // Children are looked up by the parent's StrId, which is the concept's Guid.
                __Array aResult = oIFDWrapper.GetChildrenConcepts(oParentLevelItem.StrId);

                int nLen = (int)VulcanRTFuncs.Functions.ALen(aResult);
                for (int i = 1; i <= nLen; i++)
                {
                    Torvoza.Galtenix.Ifd.IfdConceptInRelationship oCon;
                    oCon = (Torvoza.Galtenix.Ifd.IfdConceptInRelationship)__Usual.ToObject(aResult.__GetElement(i - 1));
                    IFDLevelItem oLvl;
                    oLvl = new IFDLevelItem(oCon, oProject);
                    // Each child is attached to the parent here, so building levels also builds
                    // the item hierarchy.
                    oParentLevelItem.AppendChild(oLvl);
                }

                // The parent's whole Children array is returned, not only the items made in this
                // call.
                return oParentLevelItem.Children;
            }
        }

        public virtual IFDLevelItem ParentLevelItem
        {
            set
            {
                oParentLevelItem = value;
            }
        }

        public override string Query
        {
            get
            {
                global::Library.Functions.DebugOutput("ERROR - not implemeted dev");
                string cQuery = "";
                return cQuery;
            }
        }
    }
}
